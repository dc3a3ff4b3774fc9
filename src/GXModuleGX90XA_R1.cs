/*
 * Defines a six-channel analog module limited to RTD and OHM inputs besides Skip, with intervals
 * from 100ms to 5s. Its mode is preset to LowNoise_6CH, so the inherited GetModuleMode sends 6CH.
 * Each channel has BurnOutValid turned off after it is initialized.
 */
namespace MelviRix.Device.GX
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class GXModuleGX90XA_R1 : GXModuleAI
    {
        [DataMember]
        protected bool isCelsius;

        public GXModuleGX90XA_R1(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo, bool isCelsius) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.isCelsius = isCelsius;
            // Channels are built with isCelsius, so it is assigned before Initialize.
            Initialize();
        }

        private void Initialize()
        {
            // Module Type
            moduleType = ModuleType.GX90XA_R1;

            //PACKING: 10EY3
            Mode = ModuleAIMode.LowNoise_6CH;

            //PACKING: 11HS1
            intervals.Add(IntervalType.time_100ms);
            intervals.Add(IntervalType.time_200ms);
            intervals.Add(IntervalType.time_500ms);
            intervals.Add(IntervalType.time_1s);
            intervals.Add(IntervalType.time_2s);
            intervals.Add(IntervalType.time_5s);

            //PACKING: 10EY1, 6EY1, 6EY2, 4EH1, 7Z1Q1, 7Z1Q2, 7Z1Q3, 7Z1Q4
            inputTypes.Add(InputType.Skip);
            inputTypes.Add(InputType.RTD);
            inputTypes.Add(InputType.OHM);

            // The loop variable is typed GXChannelAI rather than GXChannel so that BurnOutValid
            // can be set on it.
            for (int n = 0; n < 6; n++)
            {
                GXChannelAI channel;
                channel = new GXChannelAI(MakeChannelNo(n), isCelsius);
                channel.Initialize();
                // Assigned after Initialize, so this is the value in effect when the channel is
                // stored.
                channel.BurnOutValid = false;
                inputChannels.Add(channel);
            }
        }
    }
}
