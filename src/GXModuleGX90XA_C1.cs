namespace MelviRix.Device.GX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class GXModuleGX90XA_C1 : GXModuleAI
    {
        public GXModuleGX90XA_C1(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            Initialize();
        }

        /// <summary>
        /// Drops the first two ranges that the helper returns, the lowest being 0 to 5000. Fewer
        /// than two entries would throw.
        /// </summary>
        public override List<GXRangeInfo> GetGSRanges(bool isCelsius)
        {
            List<GXRangeInfo> rangeBoundsList = GXRangeHelper.FindRangeInfo(isCelsius, InputType.GS.ToString(), moduleType);

            // GS의 유저가 쓸 수 없는 레인지를 제거한다.
            // 가장 낮은 GS와 가장 낮은 GS의 그 다음이 제거된다.
            rangeBoundsList.RemoveAt(0);
            rangeBoundsList.RemoveAt(0); // 0~5000인 레인지를 없애 준다.
            // GS 제한이 있어 5000 이하인 레인지를 제거해 준다.  //PACKING: 11HS1  or GXChannelAICurrent

            return rangeBoundsList;
        }

        public override string GetModuleMode(bool mathOption)
        {
            // Only the command name changes, so a None mode still gives "".
            return base.GetModuleMode(mathOption).Replace("SModeAI", "SModeAICurrent"); //PACKING: 11HS1  or GXChannelAICurrent
        }

        private void Initialize()
        {
            // Module Type
            moduleType = ModuleType.GX90XA_C1;

            //PACKING: 11HS1
            intervals.Add(IntervalType.time_100ms);
            intervals.Add(IntervalType.time_200ms);
            intervals.Add(IntervalType.time_500ms);
            intervals.Add(IntervalType.time_1s);
            intervals.Add(IntervalType.time_2s);
            intervals.Add(IntervalType.time_5s);

            //PACKING: 10EY1, 6EY1, 6EY2, 4EH1, 7Z1Q1, 7Z1Q2, 7Z1Q3, 7Z1Q4
            inputTypes.Add(InputType.Skip);
            inputTypes.Add(InputType.GS);
            inputTypes.Add(InputType.Current);

            // 채널 넘버 
            for (int n = 0; n < 10; n++)
            {
                GXChannel channel;
                channel = new GXChannelAICurrent(MakeChannelNo(n));
                channel.Initialize();
                inputChannels.Add(channel);
            }
        }
    }
}
