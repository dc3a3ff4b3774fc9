/*
 * Handles a current-input channel with the same range-line positions as the analog class, but
 * without the log and seven-field DI branches in SetRange. SetRange picks a parser by field count
 * and calc type. The parsers chain from ParseCurrentChWithoutMath, which reads input type, range,
 * calc type, limits and offset, through Delta, Scale, GS and Sqrt readers that each add fields.
 * GetRange writes the same positions back and always includes the offset. GetDeciPos sets the
 * decimal shift for offsets and, through the base class, for alarm values.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// 電流入力専用のch設定
    /// EC2Uのみ使用する
    /// </summary>
    [DataContract]
    public class GXChannelAICurrent : GXChannel
    {
        #region プロパティ

        [DataMember]
        public double Offset { get; set; }
        //バーンアウト
        [DataMember]
        public ChBurnoutType BurnoutType { get; set; }
        // 小信号切捨て有/無
        [DataMember]
        public bool CutLowSignal { get; set; }
        // 小信号切捨て値
        [DataMember]
        public int CutLowPoint { get; set; }
        // 小信号切捨て出力
        [DataMember]
        public CutLowOutputType CutLowOutput { get; set; }

        #endregion

        #region ユーザーメソッド

        public GXChannelAICurrent(int chNo)
            : base(chNo)
        {
            // Marks the channel type as ChType.INS; a DI range line with calc Off overwrites it.
            ChInfo.type = (int)ChType.INS;
        }

        // GX-KPリンク設定値初期化
        public override void Initialize()
        {
            // After the base reset, clears the offset and cut-low settings and turns burnout off.
            base.Initialize();
            CalcType = ChCalcType.Off;
            Offset = 0;
            BaseChNo = 0;
            CutLowSignal = false;
            CutLowPoint = 0;
            CutLowOutput = CutLowOutputType.Zero;
            BurnoutType = ChBurnoutType.Off;
        }

        // レンジ情報の設定
        public override bool SetRange(string line)
        {
            bool ret = true;
            string[] param = StringHelper.SplitParamLine(line);
            // Field count and calc type choose the parser: three fields is a skip line, 8 with Off
            // a plain channel, 9 Delta, 12 Scale, 14 a GS channel and 15 Sqrt. Anything else
            // returns false and changes nothing.
            if (param.Length == 3)
            {   // Skip CH
                ParseSkipCh(param);
            }
            else if (param.Length == 8 && param[4] == ChCalcType.Off.ToString())
            {   // ExtCH (EC2U/EC4U) calc type Off
                ParseCurrentChWithoutMath(param);
            }
            else if (param.Length == 9 && param[4] == ChCalcType.Delta.ToString())
            {   // Delta of CH
                ParseDeltaCh(param);
            }
            else if (param.Length == 12 && param[4] == ChCalcType.Scale.ToString())
            {   // Scale of CH
                ParseScaleCh(param);
            }
            else if (param.Length == 14 && param[2] == InputType.GS.ToString())
            {   // GSchCH
                ParseGSCh(param);
            }
            else if (param.Length == 15 && param[4] == ChCalcType.Sqrt.ToString())
            {   // Sqrt CH
                ParseSqrtCh(param);
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        // レンジ情報の取得
        public override string GetRange()
        {
            // Limits are shifted by the range table's decimal count and the offset by GetDeciPos;
            // for example, 4.0 with three range decimals is written as 4000.
            GXRangeInfo rangeInfo = GXRangeHelper.FindRangeInfo(true, InputType.ToString(), RangeType);
            double deciTbl = Math.Pow(10.0, rangeInfo.deciPos);
            int min = (int)Math.Round(ChInfo.rangeMin * deciTbl);
            int max = (int)Math.Round(ChInfo.rangeMax * deciTbl);

            int deciPos = GetDeciPos();
            double decimalTbl = Math.Pow(10.0, deciPos);
            int offset = (int)Math.Round(Offset * decimalTbl);

            string line = "";
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));
            if (InputType != InputType.Skip)
            {
                // The offset is always written here, so a plain line has the eight fields SetRange
                // expects.
                line = string.Format("SRangeAICurrent,{0},{1},{2},{3},{4},{5},{6}",
                    chNo, InputType, RangeType, CalcType, min, max, offset);

                if(CalcType == ChCalcType.Delta)
                {   //delta ch
                    line += "," + BaseChNo.ToString();
                }
                else if (CalcType == ChCalcType.Scale)
                {   // scale ch
                    // Scale limits use the channel's own decimal count, as ParseScaleCh stored
                    // them.
                    int scaleMin = (int)Math.Round(ChInfo.min * decimalTbl);
                    int scaleMax = (int)Math.Round(ChInfo.max * decimalTbl);

                    line += string.Format(",{0},{1},{2},'{3}'", ChInfo.decimalPoint, scaleMin, scaleMax, ChInfo.unit);
                    // GS channels add the cut-low flag and point, which gives the 14-field GS
                    // line.
                    if(InputType == InputType.GS)
                    {   //GSchチャンネルの場合
                        line += "," + (CutLowSignal ? "On" : "Off");
                        line += "," + CutLowPoint.ToString();
                    }
                }
                else if (CalcType == ChCalcType.Sqrt)
                {   // sqrt ch
                    int scaleMin = (int)Math.Round(ChInfo.min * decimalTbl);
                    int scaleMax = (int)Math.Round(ChInfo.max * decimalTbl);
                    line += string.Format(",{0},{1},{2},'{3}'", ChInfo.decimalPoint, scaleMin, scaleMax, ChInfo.unit);
                    // Sqrt lines always add all three cut-low fields, which gives 15 fields.
                    line += "," + (CutLowSignal ? "On" : "Off");
                    line += "," + CutLowPoint.ToString();
                    line += "," + CutLowOutput.ToString();
                }
            }
            else
            {
                // Skip channels write the three-field form that ParseSkipCh handles.
                line = string.Format("SRangeAICurrent,{0},{1}", chNo, "Skip");
            }

            return line;
        }

        // 小数点位置を返す
        public override int GetDeciPos()
        {
            int deciPos = 0;
            // Scale and Sqrt use the decimal count stored from the range line; every other calc
            // type uses the range table entry.
            if(CalcType == ChCalcType.Scale || CalcType == ChCalcType.Sqrt)
            {   // Scaleフラグがオンなら
                deciPos = base.GetDeciPos();
            }
            else
            {
                deciPos = GXRangeHelper.FindRangeInfo(true, InputType.ToString(), RangeType).deciPos;
            }
            return deciPos;
        }

        /// <summary>
        /// バーンアウト情報の取得
        /// </summary>
        public bool SetBurnoutType(string line)
        {
            bool ret = false;
            string[] param = StringHelper.SplitParamLine(line);
            // Returns true for any three-field line. Only a burnout name in field 2 that matches
            // case-sensitively replaces the stored type.
            if (param.Length == 3)
            {
                ret = true;
                ChBurnoutType type = ChBurnoutType.Off;
                if (Enum.TryParse<ChBurnoutType>(param[2], out type))
                {
                    BurnoutType = type;
                }
            }
            return ret;
        }

        /// <summary>
        /// バーンアウト情報の取得
        /// </summary>
        public string GetBurnoutType()
        {
            // Always produces a line; this class has no flag to suppress it.
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));
            return string.Format("SBurnOut,{0},{1}", chNo, BurnoutType);
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 数学演算無し電流
        /// </summary>
        private void ParseCurrentChWithoutMath(string[] param)
        {
            InputType inputType = InputType.Skip;
            // Fields 2 to 7 are input type, range name, calc type, the integer range limits and
            // the offset. An unparseable type name leaves the stored property unchanged.
            if (Enum.TryParse<InputType>(param[2], true, out inputType))
            {
                InputType = inputType;
            }
            RangeType = param[3];
            ChCalcType calcType = ChCalcType.Off;
            if (Enum.TryParse<ChCalcType>(param[4], true, out calcType))
            {
                CalcType = calcType;
            }
            int rangeMin = 0;
            int rangeMax = 0;
            int.TryParse(param[5], out rangeMin);
            int.TryParse(param[6], out rangeMax);

            // Limits and offset are all divided by 10 to the range table's decimal count, so a
            // limit of 20000 with three decimals becomes 20.0.
            GXRangeInfo rangeInfo = GXRangeHelper.FindRangeInfo(false, inputType.ToString(), RangeType);
            double deciTbl = Math.Pow(10.0, rangeInfo.deciPos);
            ChInfo.min = rangeMin / deciTbl;
            ChInfo.max = rangeMax / deciTbl;
            if(inputType == InputType.DI && calcType == ChCalcType.Off)
            {
                ChInfo.type = (int)ChType.DI;
                // 温度と違い小数点以下の情報は持たない
                ChInfo.decimalPoint = 0;
            }
            else if (calcType == ChCalcType.LogT1 || calcType == ChCalcType.LogT2 || calcType == ChCalcType.LogT3)
            {
                ChInfo.type = 1284;
            }

            ChInfo.rangeMin = rangeMin / deciTbl;
            ChInfo.rangeMax = rangeMax / deciTbl;
            int zero = 0;
            int.TryParse(param[7], out zero);
            Offset = zero / deciTbl;
        }

        /// <summary>
        /// 差分を設定しているCHの設定を読み込む
        /// </summary>
        private void ParseDeltaCh(string[] param)
        {
            ParseCurrentChWithoutMath(param);
            int baseCh = 0;
            // A missing or non-numeric base channel gives 0.
            int.TryParse(param[8], out baseCh);
            BaseChNo = baseCh;
        }

        /// <summary>
        /// スケールを設定しているCHの設定を読み込む
        /// </summary>
        private void ParseScaleCh(string[] param)
        {
            ParseCurrentChWithoutMath(param);
            int min = 0;
            int max = 0;
            int decimalPoint = 0;
            // Fields 8 to 11 are the scale's decimal count, integer limits and quoted unit; for
            // example, 2, 0 and 10000 give a 0.00 to 100.00 scale.
            int.TryParse(param[8], out decimalPoint);
            int.TryParse(param[9], out min);
            int.TryParse(param[10], out max);
            double decimalTbl = Math.Pow(10.0, decimalPoint);
            ChInfo.decimalPoint = decimalPoint;
            ChInfo.min = min / decimalTbl;
            ChInfo.max = max / decimalTbl;
            ChInfo.unit = GetParamStringValue(param[11]);

            // The offset is read again with the scale's decimal count, replacing the value
            // ParseCurrentChWithoutMath derived from the range table.
            int offset = 0;
            int.TryParse(param[7], out offset);
            Offset = offset / decimalTbl;
        }

        /// <summary>
        /// GSチャンネルの設定を読み込む
        /// </summary>
        private void ParseGSCh(string[] param)
        {
            ParseScaleCh(param);
            // Cut-low is on only for an exact On in field 12. Field 13 gives the point, 0 when
            // unparseable.
            CutLowSignal = (param[12] == "On");
            int cutLowPoint = 0;
            int.TryParse(param[13], out cutLowPoint);
            CutLowPoint = cutLowPoint;
        }

        /// <summary>
        /// 開平演算チャンネルの設定を読み込む
        /// </summary>
        private void ParseSqrtCh(string[] param)
        {
            ParseGSCh(param);
            CutLowOutputType cutLowOutput = CutLowOutputType.Zero;
            // Field 14 sets the output mode, parsed case-insensitively; ParseGSCh has already read
            // the scale and cut-low fields.
            Enum.TryParse<CutLowOutputType>(param[14], true, out cutLowOutput);
            CutLowOutput = cutLowOutput;
        }

        #endregion
    }
}
