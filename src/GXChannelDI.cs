/*
 * Reads and writes range lines for a digital-input channel. SetRange picks a parser by field count
 * and by the calculation type at index 4. Three fields mean a skipped channel, seven with Off a
 * plain range, eight with Delta a plain range plus base channel, and eleven with Scale a plain
 * range plus decimal point, scaled bounds and unit. The Delta and Scale parsers run the plain
 * parser first and then add or overwrite fields. GetRange rebuilds an "SRangeDI" line from the
 * same state, and GetDeciPos reports decimals only for Scale and Sqrt.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXChannelDI : GXChannel
    {
        public GXChannelDI(int chNo) : base(chNo)
        {
            this.ChInfo.type = (int)ChType.INS;
        }
        public override bool SetRange(string line)
        {
            bool ret = true;
            string[] param = StringHelper.SplitParamLine(line);
            // A three-field line marks the channel as skipped and is handled by ParseSkipCh.
            if (param.Length == 3)
            {
                //off
                ParseSkipCh(param);
            }
            else if (param.Length == 7 && param[4] == ChCalcType.Off.ToString())
            {
                //without math
                ParseDIChWithoutMath(param);
            }
            else if (param.Length == 8 && param[4] == ChCalcType.Delta.ToString())
            {
                //can use delta
                ParseDeltaCh(param);
            }
            else if (param.Length == 11 && param[4] == ChCalcType.Scale.ToString())
            {
                //can use scale
                ParseScaleCh(param);
            }
            else
            {
                // Any other shape, including an unknown calculation type, returns false without
                // touching the channel.
                ret = false;
            }

            return ret;
        }
        public override string GetRange()
        {
            // rangeMin and rangeMax hold the raw integer bounds the parsers stored, so the cast
            // gives back the values that were read.
            int min = (int)this.ChInfo.rangeMin;
            int max = (int)this.ChInfo.rangeMax;

            string line = "";
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));
            if (this.InputType != InputType.Skip)
            {
                // The range-type slot is written as "-", and the raw bounds follow the calculation
                // type.
                line = string.Format("SRangeDI,{0},{1},{2},{3},{4},{5}", chNo, this.InputType, "-", this.CalcType, min, max);
                if (this.CalcType == ChCalcType.Delta)
                {
                    line += "," + this.BaseChNo;
                }
                else if (this.CalcType == ChCalcType.Scale)
                {
                    // Scale bounds are turned back into integers, e.g. min 1.5 with decimal point
                    // 1 is written as 15.
                    double factor = Math.Pow(10, this.ChInfo.decimalPoint);
                    int scalemin = (int)Math.Round(this.ChInfo.min * factor);
                    int scalemax = (int)Math.Round(this.ChInfo.max * factor);
                    line += string.Format(",{0},{1},{2},'{3}'", ChInfo.decimalPoint, scalemin, scalemax, this.ChInfo.unit);
                }
            }
            else
            {
                line = string.Format("SRangeDI,{0},{1}", chNo, "Skip");
            }
            return line;
        }

        public override int GetDeciPos()
        {
            int deciPos = 0;

            // Only Scale and Sqrt channels take their decimal places from the base class. Every
            // other calculation type yields 0.
            if (this.CalcType == ChCalcType.Scale || this.CalcType == ChCalcType.Sqrt)
            {
                deciPos = base.GetDeciPos();
            }
            else
            {
                deciPos = 0;
            }
            return deciPos;
        }

        //// SRangeDI,Channel No.,Input Type,Range Type,CalcType,Lower Range,Upper Range
        private void ParseDIChWithoutMath(string[] param)
        {
            InputType inputType = InputType.Skip;
            // InputType and CalcType are overwritten only when the text parses, so a bad value
            // keeps the earlier setting.
            if (Enum.TryParse<InputType>(param[2], true, out inputType))
            {
                this.InputType = inputType;
            }
            this.RangeType = param[3];
            ChCalcType calType = ChCalcType.Off;
            if (Enum.TryParse<ChCalcType>(param[4], true, out calType))
            {
                this.CalcType = calType;
            }
            int lower = 0;
            int upper = 0;
            int.TryParse(param[5], out lower);
            int.TryParse(param[6], out upper);
            // The raw bounds stay in rangeMin and rangeMax for GetRange. min and max start equal
            // to them and are replaced with scaled values by ParseScaleCh.
            this.ChInfo.rangeMin = lower;
            this.ChInfo.rangeMax = upper;
            this.ChInfo.min = lower;
            this.ChInfo.max = upper;
            // Only a DI input with no calculation changes ChInfo.type from INS to DI. Otherwise
            // the type is left as it was.
            if (inputType == InputType.DI && calType == ChCalcType.Off)
            {
                this.ChInfo.type = (int)ChType.DI;
            }
        }
        //// SRangeDI,Channel No.,Input Type,Range Type,CalcType,Lower Range,Upper Range,baseCh
        private void ParseDeltaCh(string[] param)
        {
            // The plain parser reads indices 2 to 6, then the base channel comes from index 7. An
            // unreadable value gives 0.
            ParseDIChWithoutMath(param);
            int baseCh;
            int.TryParse(param[7], out baseCh);
            this.BaseChNo = baseCh;
        }

        //// SRangeDI,Channel No.,Input Type,Range Type,CalcType,Lower Range,Upper Range,decimalPoint,ScaleMin,ScaleMax, unit
        private void ParseScaleCh(string[] param)
        {
            ParseDIChWithoutMath(param);
            int ScaleMin = 0;
            int ScaleMax = 0;
            int decimalPoint = 0;
            int.TryParse(param[7], out decimalPoint);
            int.TryParse(param[8], out ScaleMin);
            int.TryParse(param[9], out ScaleMax);

            // Example: decimal point 2, ScaleMin 0 and ScaleMax 10000 give min 0.0 and max 100.0.
            // The unit comes from index 10.
            double factor = Math.Pow(10, decimalPoint);
            this.ChInfo.decimalPoint = decimalPoint;
            this.ChInfo.min = ScaleMin / factor;
            this.ChInfo.max = ScaleMax / factor;
            this.ChInfo.unit = GetParamStringValue(param[10]);
        }
    }
}
