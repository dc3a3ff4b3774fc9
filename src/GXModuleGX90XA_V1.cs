/*
 * Sets up a GXModuleAI-derived module of type GX90XA_V1: the constructor stores the Celsius flag
 * and then runs Initialize, which fills the inherited interval and input-type lists and adds ten
 * GXChannelAI channels, each built from MakeChannelNo(i) and that same flag.
 */
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// GXModuleGX90XA_V1。
    /// </summary>
    [DataContract]
    public class GXModuleGX90XA_V1 : GXModuleAI
    {
        /// <summary>
        /// 単位設定 ①摄氏(℃) ②华氏(°F)
        /// </summary>
        [DataMember]
        protected bool isCelsius;

        /// <summary>
        /// constructor
        /// </summary>
        public GXModuleGX90XA_V1(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo, bool isCelsius)
            : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            // Must come before Initialize, because each channel created there receives this flag;
            // assigning it afterward would give every channel the field's default of false.
            this.isCelsius = isCelsius;
            this.Initialize();
        }

        /// <summary>
        /// Initialize().
        /// </summary>
        private void Initialize()
        {
            this.moduleType = ModuleType.GX90XA_V1;

            this.intervals.Add(IntervalType.time_100ms);
            this.intervals.Add(IntervalType.time_200ms);
            this.intervals.Add(IntervalType.time_500ms);
            this.intervals.Add(IntervalType.time_1s);
            this.intervals.Add(IntervalType.time_2s);
            this.intervals.Add(IntervalType.time_5s);

            this.inputTypes.Add(InputType.Skip);
            this.inputTypes.Add(InputType.Volt);
            this.inputTypes.Add(InputType.GS);
            this.inputTypes.Add(InputType.TC);
            this.inputTypes.Add(InputType.DI);
            
            // Ten channels, indexes 0 to 9, and each one is initialized before it joins
            // inputChannels.
            for (int i = 0; i < 10; ++i)
            {
                var chan = new GXChannelAI(MakeChannelNo(i), this.isCelsius);
                chan.Initialize();
                this.inputChannels.Add(chan);
            }
        }
    }
}
