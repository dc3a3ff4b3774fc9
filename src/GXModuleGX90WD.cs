/*
 * Defines a combined digital input/output module. Its constructor fills the supported intervals,
 * input types and output types, then creates eight DI channels followed by six DO channels. Output
 * types include Fail only for the GM10 unit type.
 */
namespace MelviRix.Device.GX
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class GXModuleGX90WD : GXModuleDI
    {
        public GXModuleGX90WD(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            // Runs after the base constructor, so UnitNo and ModuleNo are already set when
            // MakeChannelNo builds channel numbers.
            Initialize();
        }

        private void Initialize()
        {
            // Module Type
            moduleType = ModuleType.GX90WD;

            //PACKING: 11HS1
            intervals.Add(IntervalType.time_100ms);
            intervals.Add(IntervalType.time_200ms);
            intervals.Add(IntervalType.time_500ms);
            intervals.Add(IntervalType.time_1s);
            intervals.Add(IntervalType.time_2s);
            intervals.Add(IntervalType.time_5s);

            //PACKING: 7A4B1, 6EZF1, 6EZF2, 6EZF3
            inputTypes.Add(InputType.Skip);
            inputTypes.Add(InputType.DI);
            inputTypes.Add(InputType.Pulse);

            //PACKING: 7A4B1
            outputTypes.Add(OutputType.Alarm);
            outputTypes.Add(OutputType.Manual);
            // The unitType passed to the constructor decides this; any other unit type gets only
            // Alarm and Manual.
            if (unitType == "GM10") outputTypes.Add(OutputType.Fail);  //PACKING: 7A4A1

            // 채널 넘버 
            for(int n = 0; n < 8; n++)
            {
                GXChannel channel;                
                channel = new GXChannelDI(MakeChannelNo(n));
                channel.Initialize();
                inputChannels.Add(channel);
            }
            // Output channels continue the index at 8. With unit 0 and module 1, the DI channels
            // are 101 to 108 and the DO channels are 109 to 114.
            for (int n = 8; n < 14; n++)
            {
                GXChannel channel;
                channel = new GXChannelDO(MakeChannelNo(n));
                channel.Initialize();
                outputChannels.Add(channel);
            }

        }
    }
}
