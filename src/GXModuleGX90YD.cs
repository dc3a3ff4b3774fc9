/*
 * Configures a GXModuleDO-derived module of type GX90YD that fills output rather than input lists:
 * six intervals, the Alarm and Manual output types, a Fail type for one unit type only, and six
 * GXChannelDO channels.
 */
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// GXModuleGX90YD。
    /// </summary>
    [DataContract]
    public class GXModuleGX90YD : GXModuleDO
    {
        /// <summary>
        /// constructor.
        /// </summary>
        public GXModuleGX90YD(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo)
            : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize().
        /// </summary>
        private void Initialize()
        {
            this.moduleType = ModuleType.GX90YD;

            this.intervals.Add(IntervalType.time_100ms);
            this.intervals.Add(IntervalType.time_200ms);
            this.intervals.Add(IntervalType.time_500ms);
            this.intervals.Add(IntervalType.time_1s);
            this.intervals.Add(IntervalType.time_2s);
            this.intervals.Add(IntervalType.time_5s);

            this.outputTypes.Add(OutputType.Alarm);
            this.outputTypes.Add(OutputType.Manual);

            // This is an exact, case-sensitive string comparison against the unitType held by the
            // base, so any other value, including null, leaves Fail out of outputTypes.
            if (this.unitType == "GM10")
            {
                this.outputTypes.Add(OutputType.Fail);
            }

            // Indexes 0 to 5 give six output channels.
            for (int i = 0; i < 6; ++i)
            {
                var chan = new GXChannelDO(MakeChannelNo(i));
                chan.Initialize();
                this.outputChannels.Add(chan);
            }
        }

    } // GXModuleGX90YD
}
