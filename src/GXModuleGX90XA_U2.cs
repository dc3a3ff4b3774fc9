/*
 * Defines a ten-channel analog module that offers 100ms to 5s intervals and Volt, GS, TC, RTD and
 * DI inputs besides Skip. Each channel is built as GXChannelAI with the module's temperature unit
 * flag. It keeps the inherited Normal mode and Auto integration, so its mode command carries 10CH
 * and Auto.
 */
namespace MelviRix.Device.GX
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class GXModuleGX90XA_U2 : GXModuleAI
    {
        [DataMember]
        protected bool isCelsius;

        public GXModuleGX90XA_U2(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo, bool isCelsius) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.isCelsius = isCelsius;
            // Runs after the base constructor and after isCelsius is assigned, since UnitNo,
            // ModuleNo and the flag all feed channel creation.
            Initialize();
        }

        private void Initialize()
        {
            // Module Type
            moduleType = ModuleType.GX90XA_U2;

            //PACKING: 11HS1
            intervals.Add(IntervalType.time_100ms);
            intervals.Add(IntervalType.time_200ms);
            intervals.Add(IntervalType.time_500ms);
            intervals.Add(IntervalType.time_1s);
            intervals.Add(IntervalType.time_2s);
            intervals.Add(IntervalType.time_5s);

            //PACKING: 10EY1, 6EY1, 6EY2, 4EH1, 7Z1Q1, 7Z1Q2, 7Z1Q3, 7Z1Q4
            inputTypes.Add(InputType.Skip);
            inputTypes.Add(InputType.Volt);
            inputTypes.Add(InputType.GS);
            inputTypes.Add(InputType.TC);
            inputTypes.Add(InputType.RTD);
            inputTypes.Add(InputType.DI);

            // Unit 0, module 1 gives channel numbers 101 to 110.
            for (int n = 0; n < 10; n++)
            {
                GXChannel channel;
                channel = new GXChannelAI(MakeChannelNo(n), isCelsius);
                channel.Initialize();
                inputChannels.Add(channel);
            }
        }
    }
}
