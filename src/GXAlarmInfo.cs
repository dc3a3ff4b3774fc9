/*
 * Holds one alarm type string together with the short code the lookup table assigns to it.
 */
namespace MelviRix.Device.GX
{
    struct GXAlarmInfo
    {
        public string typeStr;
        public short type;
        public GXAlarmInfo(string typeStr, short type)
        {
            this.typeStr = typeStr;
            this.type = type;
        }
    }
}
