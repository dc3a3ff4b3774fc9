/*
 * Configures a GXModulePulse-derived module of type GX90XP: the constructor passes the identity
 * fields to the base and calls Initialize, which registers six intervals, the Skip and PulseInput
 * input types, and ten GXChannelPulse channels.
 */
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// GXModuleGX90XP。
    /// </summary>
    [DataContract]
    public class GXModuleGX90XP : GXModulePulse
    {
        /// <summary>
        /// constructor.
        /// </summary>
        public GXModuleGX90XP(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo)
            : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize().
        /// </summary>
        private void Initialize()
        {
            this.moduleType = ModuleType.GX90XP;

            this.intervals.Add(IntervalType.time_100ms);
            this.intervals.Add(IntervalType.time_200ms);
            this.intervals.Add(IntervalType.time_500ms);
            this.intervals.Add(IntervalType.time_1s);
            this.intervals.Add(IntervalType.time_2s);
            this.intervals.Add(IntervalType.time_5s);

            this.inputTypes.Add(InputType.Skip);
            this.inputTypes.Add(InputType.PulseInput);

            // Channels are numbered through MakeChannelNo with indexes 0 to 9, and each is
            // initialized before being added, so inputChannels keeps index order.
            for (int i = 0; i < 10; ++i)
            {
                var chan = new GXChannelPulse(MakeChannelNo(i));
                chan.Initialize();
                this.inputChannels.Add(chan);
            }
        }

    } // GXModuleGX90XP
}
