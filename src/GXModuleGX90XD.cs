/*
 * Configures a GXModuleDI-derived module of type GX90XD: the constructor hands the identity fields
 * to the base and runs Initialize, which appends six intervals and three input types (Skip, DI,
 * Pulse) to inherited lists and creates sixteen GXChannelDI channels.
 */
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    /// <summary>
    ///  GXModuleClassGX90XD。
    /// </summary>
    [DataContract]
    public class GXModuleGX90XD : GXModuleDI
    {
        /// <summary>
        /// constructor.
        /// </summary>
        public GXModuleGX90XD(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo)
            : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.Initialize();
        }

        /// <summary>
        /// 功能：模块初始化。
        /// </summary>
        private void Initialize()
        {
            this.moduleType = ModuleType.GX90XD;

            // These calls append rather than replace, so each entry appears only once because
            // Initialize is private and called just once, from the constructor.
            this.intervals.Add(IntervalType.time_100ms);
            this.intervals.Add(IntervalType.time_200ms);
            this.intervals.Add(IntervalType.time_500ms);
            this.intervals.Add(IntervalType.time_1s);
            this.intervals.Add(IntervalType.time_2s);
            this.intervals.Add(IntervalType.time_5s);

            this.inputTypes.Add(InputType.Skip);
            this.inputTypes.Add(InputType.DI);
            this.inputTypes.Add(InputType.Pulse);

            for (int i = 0; i < 16; ++i)
            {
                var chan = new GXChannelDI(MakeChannelNo(i));
                chan.Initialize();
                this.inputChannels.Add(chan);
            }
        }
    } // GXModuleGX90XD
}
