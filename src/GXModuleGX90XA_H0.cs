/*
 * Defines a four-channel high-speed analog module whose offered intervals depend on the unit
 * number. CheckChannelValidation marks which channels stay usable for a given interval,
 * per-channel measurement mode and unit suffix code, and switches disabled channels to Skip.
 * GetModuleMode always emits the 4CH mode with the current integration type and ignores Mode.
 */
namespace MelviRix.Device.GX
{
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class GXModuleGX90XA_H0 : GXModuleAI
    {
        /// <summary>
        /// Stored before Initialize runs, so the channel constructors receive it.
        /// </summary>
        [DataMember]
        protected bool isCelsius;

        public GXModuleGX90XA_H0(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo, bool isCelsius) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.isCelsius = isCelsius;
            Initialize();
        }

        /// <summary>
        /// For suffix -1 the index and the interval together decide which channels stay valid; for
        /// suffix -2 only the interval does. Example with suffix -1 and time_10ms: index 0 or 1
        /// keeps all channels, index 2 keeps channels 0 and 1, and index 3 or more invalidates
        /// every channel.
        /// </summary>
        public void CheckChannelValidation(int index, IntervalType interval, UnitMeasMode measMode, string unitSuffixCode)
        {
            if (measMode != UnitMeasMode.None)
            {
                if (inputChannels != null)
                {
                    // Suffix codes other than -1 and -2 leave every channel unchanged.
                    if (unitSuffixCode == "-1")
                    {
                        for (int n = 0; n < inputChannels.Count; n++)
                        {
                            var valid = false;
                            // With suffix -1, 1ms keeps channel 0 at index 0, 2ms keeps channels 0
                            // and 1 at index 0, and 5ms keeps all channels at index 0 and channel
                            // 0 at index 1. Any other index leaves valid false. Intervals other
                            // than 1, 2, 5 and 10ms keep every channel.
                            if (interval == IntervalType.time_1ms)
                            {
                                if (index == 0) valid = (n == 0);
                            }
                            else if (interval == IntervalType.time_2ms)
                            {
                                if (index == 0) valid = (n < 2);
                            }
                            else if (interval == IntervalType.time_5ms)
                            {
                                if (index == 0) valid = true;
                                else if (index == 1) valid = (n == 0);
                            }
                            else if (interval == IntervalType.time_10ms)
                            {
                                if (index < 2) valid = true;
                                else if (index < 3) valid = (n < 2);
                            }
                            else
                            {
                                valid = true;
                            }
                            inputChannels[n].Valid = valid;
                            // Invalid channels are also forced to Skip; valid ones keep their
                            // current input type.
                            if (valid == false) inputChannels[n].InputType = InputType.Skip;
                        }
                    }
                    else if (unitSuffixCode == "-2")
                    {
                        for (int n = 0; n < inputChannels.Count; n++)
                        {
                            var valid = false;
                            if (interval == IntervalType.time_1ms)
                            {
                                // With suffix -2, 1ms keeps channel 0 and 2ms keeps channels 0 and
                                // 1; every other interval keeps all channels.
                                valid = (n < 1);
                            }
                            else if (interval == IntervalType.time_2ms)
                            {
                                valid = (n < 2);
                            }
                            else
                            {
                                valid = true;
                            }
                            inputChannels[n].Valid = valid;
                            if (valid == false) inputChannels[n].InputType = InputType.Skip;
                        }
                    }
                }
            }
            else  // 채널 단위별 측정 종류 상이 기능이 꺼진 경우
            {
                // Every channel becomes valid again, but input types set to Skip by an earlier
                // call are not restored.
                for (int n = 0; n < inputChannels.Count; n++)
                {
                    inputChannels[n].Valid = true;
                }
            }
        }

        private void Initialize()
        {
            moduleType = ModuleType.GX90XA_H0;

            //PACKING: 13MH3
            Mode = ModuleAIMode.None;
            // ADIntegrateType None renders as Auto through ConvertADIntegrateType.
            ADIntegrateType = ModuleAIADIntegrateType.None;

            //PACKING: 13MH3
            if (UnitNo == 0)
            {
                // Only unit 0 offers the 1ms to 50ms intervals; other units start at 100ms.
                intervals.Add(IntervalType.time_1ms);
                intervals.Add(IntervalType.time_2ms);
                intervals.Add(IntervalType.time_5ms);
                intervals.Add(IntervalType.time_10ms);
                intervals.Add(IntervalType.time_20ms);
                intervals.Add(IntervalType.time_50ms);
            }
            intervals.Add(IntervalType.time_100ms);
            intervals.Add(IntervalType.time_200ms);
            intervals.Add(IntervalType.time_500ms);
            intervals.Add(IntervalType.time_1s);
            intervals.Add(IntervalType.time_2s);
            intervals.Add(IntervalType.time_5s);

            // PACKING : 11EY1, 4EH1
            inputTypes.Add(InputType.Skip);
            inputTypes.Add(InputType.Volt);
            inputTypes.Add(InputType.GS);
            inputTypes.Add(InputType.TC);
            inputTypes.Add(InputType.RTD);
            inputTypes.Add(InputType.DI);

            // Unit 0, module 5 gives channel numbers 501 to 504.
            for (int n = 0; n < 4; n++)
            {
                GXChannel channel;
                channel = new GXChannelAIHighSpeed(MakeChannelNo(n), isCelsius);
                channel.Initialize();
                inputChannels.Add(channel);
            }
        }

        public override string GetModuleMode(bool mathOption)
        {
            //PACKING: 13MH3
            string integ = GXModuleAI.ConvertADIntegrateType(ADIntegrateType);

            // Example: unit 0, module 5 with the default None integration gives
            // SModeAI,0,5,4CH,Auto.
            return string.Format("SModeAI,{0},{1},4CH,{2}", UnitNo, ModuleNo, integ);
        }
    }
}
