using System;
using System.Runtime.Serialization;

namespace MelviRix.Data.Core
{
    /// <summary>
    /// A channel's number, kind, display and range limits, unit, tag and alarm slots.
    /// </summary>
    [DataContract]
    public class ChannelInfo : ICloneable
    {
        [DataMember]
        public int no;
        [DataMember]
        public int type;
        [DataMember]
        public int decimalPoint;
        [DataMember]
        public double min;
        [DataMember]
        public double max;
        [DataMember]
        public double origMin;
        [DataMember]
        public double origMax;
        [DataMember]
        public double rangeMin;
        [DataMember]
        public double rangeMax;
        [DataMember]
        public string unit = "";
        [DataMember]
        public string tagComment = "";
        [DataMember]
        public string tagNo = "";
        [DataMember]
        public short[] alarmTypes = new short[(int)AlarmType.MAXTYPE];
        [DataMember]
        public double[] alarmValues = new double[(int)AlarmType.MAXTYPE];

        // The copy gets its own alarm arrays, so changing it leaves this channel as it is.
        public object Clone()
        {
            ChannelInfo copy = (ChannelInfo)MemberwiseClone();
            copy.alarmTypes = (short[])alarmTypes.Clone();
            copy.alarmValues = (double[])alarmValues.Clone();
            return copy;
        }
    }
}
