/*
 * Handles an analog input channel whose range line carries input type, range name, calc type,
 * integer range limits and offset, plus fields that depend on the calc type. SetRange picks a
 * parser by field count and calc type. The parsers chain: Sqrt reads everything GS reads, GS
 * everything Scale reads, and Scale, Delta and Log start from ParseVoltTCRTDChWithoutMath.
 * GetRange writes the fields back in the same positions, mostly as decimal-shifted integers.
 * GetDeciPos takes the decimal count from the channel's own scale for Scale and Sqrt and from the
 * range table otherwise, and the base class scales alarms with it.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXChannelAI : GXChannel
    {
        #region プロパティ

        // 温度単位℃のフラグ
        [DataMember]
        public bool IsCelsius { get; private set; }
        /// <summary>
        /// Offset in engineering units. It is read from field 7 and divided by 10 to the decimal
        /// count, and written back rounded after multiplying by it.
        /// </summary>
        [DataMember]
        public double Offset { get; set; }
        // バーンアウト
        [DataMember]
        public ChBurnoutType BurnoutType { get; set; }
        // バーンアウト設定の有効/無効
        [DataMember]
        public bool BurnOutValid { get; set; }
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

        /// <summary>
        /// Marks the channel type as ChType.INS; a DI or log range line overwrites it later.
        /// Burnout output starts enabled.
        /// </summary>
        public GXChannelAI(int chNo, bool isCelsius)
            : base(chNo)
        {
            IsCelsius = isCelsius;
            ChInfo.type = (int)ChType.INS;
            BurnOutValid = true;
        }

        // GX-KPリンク設定値初期化
        public override void Initialize()
        {
            // Runs the base reset first, then clears the analog-only settings; BurnOutValid and
            // IsCelsius are left as they are.
            base.Initialize();
            Offset = 0;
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
            // The field count picks the parser and the calc type field confirms it. Three fields
            // is a skip line, 7 with DI and Off a plain digital channel, 8 with Off a plain analog
            // channel, 9 Delta, 12 Scale or a log type, 14 a GS channel and 15 Sqrt. Any other
            // shape returns false and changes nothing.
            if (param.Length == 3)
            {   // Skip CH
                ParseSkipCh(param);
            }
            else if (param.Length == 7 && param[2] == InputType.DI.ToString() && param[4] == ChCalcType.Off.ToString())
            {   // DInCH (EC2U/EC4U) calc type Off
                ParseDIChWithoutMath(param);
            }
            else if (param.Length == 8 && param[4] == ChCalcType.Off.ToString())
            {   // ExtCH (EC2U/EC4U) calc type Off
                ParseVoltTCRTDChWithoutMath(param);
            }
            else if (param.Length == 9 && param[4] == ChCalcType.Delta.ToString())
            {   // Delta of CH
                ParseDeltaCh(param);
            }
            else if (param.Length == 12 && param[4] == ChCalcType.Scale.ToString())
            {   // Scale of CH
                // Log lines also have 12 fields, so only the calc type field tells them apart from
                // Scale lines.
                ParseScaleCh(param);
            }
            else if (param.Length == 14 && param[2] == InputType.GS.ToString())
            {   // GSchCH
                ParseGSCh(param);
            }
            else if (param.Length == 15 && param[4] == ChCalcType.Sqrt.ToString())
            {   // Sqrt of CH
                ParseSqrtCh(param);
            }
            else if (param.Length == 12 && (param[4] == ChCalcType.LogT1.ToString() || param[4] == ChCalcType.LogT2.ToString() || param[4] == ChCalcType.LogT3.ToString()))
            {   // logT of CH
                ParseLogCh(param);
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
            // Range limits are shifted by the range table's decimal count. The offset uses
            // GetDeciPos, which for Scale and Sqrt is the channel's own decimal count. For
            // example, a limit of -2.0 with three range decimals is written as -2000.
            GXRangeInfo rangeInfo = GXRangeHelper.FindRangeInfo(IsCelsius, InputType.ToString(), RangeType);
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
                line = string.Format("SRangeAI,{0},{1},{2},{3},{4},{5}",
                    chNo, InputType, RangeType, CalcType, min, max);
                // DI channels carry no offset value, so that field is left empty.
                if(InputType != InputType.DI)
                {
                    line += "," + offset.ToString();
                }
                else
                {
                    line += ",";
                }

                if(CalcType == ChCalcType.Delta)
                {   //delta ch
                    line += "," + BaseChNo.ToString();
                }
                else if (CalcType == ChCalcType.Scale)
                {   // scale ch
                    // Scale limits use the channel's own decimal count, so 12.5 with one decimal
                    // becomes 125.
                    int scaleMin = (int)Math.Round(ChInfo.min * decimalTbl);
                    int scaleMax = (int)Math.Round(ChInfo.max * decimalTbl);

                    // The unit goes in single quotes. GS channels add the two cut-low fields,
                    // which gives the 14-field GS line that SetRange accepts.
                    line += string.Format(",{0},{1},{2},'{3}'", ChInfo.decimalPoint, scaleMin, scaleMax, ChInfo.unit);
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
                    // Sqrt lines always carry all three cut-low fields, which gives the 15 fields
                    // SetRange expects for Sqrt.
                    line += "," + (CutLowSignal ? "On" : "Off");
                    line += "," + CutLowPoint.ToString();
                    line += "," + CutLowOutput.ToString();
                }
                else if (CalcType == ChCalcType.LogT1 || CalcType == ChCalcType.LogT2 || CalcType == ChCalcType.LogT3)
                {   // Log ch
                    string formatStr;
                    // Log limits are written unscaled in exponent notation with one or two fixed
                    // mantissa decimals plus an optional digit, so 1500 becomes 1.5E+03 or
                    // 1.50E+03.
                    if (ChInfo.decimalPoint == 1)
                    {
                        formatStr = ",{0},{1:0.0#E+00},{2:0.0#E+00},'{3}'";
                    }
                    else
                    {
                        formatStr = ",{0},{1:0.00#E+00},{2:0.00#E+00},'{3}'";
                    }
                    line += string.Format(formatStr, ChInfo.decimalPoint, ChInfo.min, ChInfo.max, ChInfo.unit);
                }
            }
            else
            {
                // A skipped channel writes only the channel number and Skip, the three-field form
                // that SetRange passes to ParseSkipCh.
                line = string.Format("SRangeAI,{0},{1}", chNo, "Skip");
            }

            return line;
        }

        // 小数点位置を返す
        public override int GetDeciPos()
        {
            int deciPos = 0;
            // Every calc type other than Scale and Sqrt, including Delta and the log types, takes
            // its decimal count from the range table.
            if(CalcType == ChCalcType.Scale || CalcType == ChCalcType.Sqrt)
            {   // Scaleフラグがオンなら
                deciPos = base.GetDeciPos();
            }
            else
            {
                deciPos = GXRangeHelper.FindRangeInfo(IsCelsius, InputType.ToString(), RangeType).deciPos;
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
            // Returns true for a three-field line, and only a known burnout name there changes
            // the type.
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
            string line = "";
            // Nothing is written while BurnOutValid is false, so callers get an empty string.
            if(BurnOutValid)
            {
                uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));
                line = string.Format("SBurnOut,{0},{1}", chNo, BurnoutType);
            }
            return line;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 数学演算無しDI
        /// </summary>
        private void ParseDIChWithoutMath(string[] param)
        {

            InputType inputType = InputType.Skip;
            // Fields 2 to 6 are input type, range name, calc type and the two integer range
            // limits. An unparseable type name leaves the stored property unchanged.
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

            // Limits are divided by 10 to the range table's decimal count, so -2000 with three
            // decimals becomes -2.0. The same values fill both the display limits and the range
            // limits.
            GXRangeInfo rangeInfo = GXRangeHelper.FindRangeInfo(IsCelsius, inputType.ToString(), RangeType);
            double deciTbl = Math.Pow(10.0, rangeInfo.deciPos);
            ChInfo.min = rangeMin / deciTbl;
            ChInfo.max = rangeMax / deciTbl;
            // Only DI with calc Off and the three log calc types change the channel type here;
            // other shapes keep the stored type.
            if(inputType == InputType.DI && calcType == ChCalcType.Off)
            {
                ChInfo.type = (int)ChType.DI;
            }
            else if (calcType == ChCalcType.LogT1 || calcType == ChCalcType.LogT2 || calcType == ChCalcType.LogT3)
            {
                ChInfo.type = 1284;
            }
            
            ChInfo.rangeMin = rangeMin / deciTbl;
            ChInfo.rangeMax = rangeMax / deciTbl;
        }

        /// <summary>
        /// 数学演算無し電圧/熱電対/測温抵抗体
        /// </summary>
        private void ParseVoltTCRTDChWithoutMath(string[] param)
        {
            // GetDeciPos now sees the calc type and range just stored. For calc Off that is the
            // range table's count, so an offset of 15 with one decimal becomes 1.5.
            ParseDIChWithoutMath(param);
            int decimalPoint = GetDeciPos();
            double decimalTbl = Math.Pow(10.0, decimalPoint);
            int zero = 0;
            int.TryParse(param[7], out zero);
            Offset = zero / decimalTbl;
        }

        /// <summary>
        /// 差分を設定しているCHの設定を読み込む
        /// </summary>
        private void ParseDeltaCh(string[] param)
        {
            ParseVoltTCRTDChWithoutMath(param);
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
            ParseVoltTCRTDChWithoutMath(param);
            int min = 0;
            int max = 0;
            int decimalPoint = 0;
            // Fields 8 to 10 are the scale's decimal count and integer limits; for example, 1, 0
            // and 1000 give a 0.0 to 100.0 scale.
            int.TryParse(param[8], out decimalPoint);
            int.TryParse(param[9], out min);
            int.TryParse(param[10], out max);
            double decimalTbl = Math.Pow(10.0, decimalPoint);
            ChInfo.decimalPoint = decimalPoint;
            ChInfo.min = min / decimalTbl;
            ChInfo.max = max / decimalTbl;

            // The offset is read again with the new decimal count, because the earlier pass
            // through GetDeciPos used the count stored before this line.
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
            // Cut-low is on only for an exact On in field 12. Field 13 is the cut-low point, 0
            // when unparseable.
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
            // The output mode in field 14 is parsed case-insensitively, after ParseGSCh has read
            // the scale and cut-low fields.
            Enum.TryParse<CutLowOutputType>(param[14], true, out cutLowOutput);
            CutLowOutput = cutLowOutput;
        }

        /// <summary>
        /// ログチャンネルかを判定しログの情報を読み込む
        /// </summary>
        private void ParseLogCh(string[] param)
        {
            ParseVoltTCRTDChWithoutMath(param);
            // Fields 8 to 11 are the decimal count, the limits as floating-point numbers stored
            // without scaling, and the quoted unit.
            if (param.Length > 11)
            {
                int decimalPoint = 1;
                if(int.TryParse(param[8], out decimalPoint))
                {
                    ChInfo.decimalPoint = decimalPoint;
                }
                float min = 0;
                float max = 0;
                if(float.TryParse(param[9], out min))
                {
                    ChInfo.min = min;
                }
                if(float.TryParse(param[10], out max))
                {
                    ChInfo.max = max;
                }
                ChInfo.unit = GetParamStringValue(param[11]);
                // Sets bit 1024 on top of the type set by ParseDIChWithoutMath.
                ChInfo.type |= 1024;

                // The offset is read again with the log line's own decimal count, replacing the
                // value derived from the range table.
                double decimalTbl = Math.Pow(10.0, decimalPoint);

                int zero = 0;
                int.TryParse(param[7], out zero);
                Offset = zero / decimalTbl;
            }
        }

        #endregion
    }
}
