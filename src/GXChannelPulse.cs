/*
 * Reads and writes "SRangePulse" range lines for a pulse input channel. The layout is the DI one
 * shifted by one field, because index 4 holds a filter on/off flag and the calculation type sits
 * at index 5. Three fields mean skipped, eight Off, nine Delta with a base channel at index 8, and
 * twelve Scale with decimal point, scaled bounds and unit at indices 8 to 11. The Delta and Scale
 * parsers run the plain parser first. GetRange writes input type, range type, filter flag,
 * calculation type and raw bounds, then appends the base channel or the scale fields.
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
    public class GXChannelPulse : GXChannel
    {
        /// <summary>
        /// True only when index 4 reads exactly "On". GetRange writes it back as On or Off.
        /// </summary>
        [DataMember]
        public bool FilterOn { get; set; }
        public GXChannelPulse(int chNo) : base(chNo)
        {
            this.ChInfo.type = (int)ChType.INS;
        }
        public override bool SetRange(string line)
        {
            bool ret = true;
            string[] param = StringHelper.SplitParamLine(line);
            if (param.Length == 3)
            {
                //off
                ParseSkipCh(param);
            }
            else if (param.Length == 8 && param[5] == ChCalcType.Off.ToString())
            {
                //without math
                ParsePulseChWithoutMath(param);
            }
            else if (param.Length == 9 && param[5] == ChCalcType.Delta.ToString())
            {
                //can use delta
                ParseDeltaCh(param);
            }
            else if (param.Length == 12 && param[5] == ChCalcType.Scale.ToString())
            {
                //can use scale
                ParseScaleCh(param);
            }
            else
            {
                // Other field counts or calculation types return false and leave the channel as it
                // was.
                ret = false;
            }
            return ret;
        }
        public override string GetRange()
        {
            // The raw bounds stored by the plain parser are written back unchanged, separate from
            // any scaled min and max.
            int min = (int)this.ChInfo.rangeMin;
            int max = (int)this.ChInfo.rangeMax;

            string line = "";
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));
            if (this.InputType != InputType.Skip)
            {
                line = string.Format("SRangePulse,{0},{1},{2},{3},{4},{5},{6}", chNo, this.InputType, this.RangeType,
                    (this.FilterOn ? "On" : "Off"), this.CalcType, min, max);
                if (this.CalcType == ChCalcType.Delta)
                {
                    line += "," + this.BaseChNo;
                }
                else if (this.CalcType == ChCalcType.Scale)
                {
                    // Example: min 0.25 with decimal point 2 is written as 25.
                    double factor = Math.Pow(10, this.ChInfo.decimalPoint);
                    int scalemin = (int)Math.Round(this.ChInfo.min * factor);
                    int scalemax = (int)Math.Round(this.ChInfo.max * factor);
                    line += string.Format(",{0},{1},{2},'{3}'",  ChInfo.decimalPoint, scalemin, scalemax, this.ChInfo.unit);
                }
            }
            else
            {
                line = string.Format("SRangePulse,{0},{1}", chNo, "Skip");
            }
            return line;
        }

        public override int GetDeciPos()
        {
            int deciPos = 0;

            // Decimals come from the base class only for Scale and Sqrt. Any other calculation
            // gives 0.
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

        private void ParsePulseChWithoutMath(string[] param)
        {
            InputType inputType = InputType.Skip;
            // InputType and CalcType change only when the text parses. Unlike DI, ChInfo.type is
            // never changed here.
            if (Enum.TryParse<InputType>(param[2], true, out inputType))
            {
                this.InputType = inputType;
            }
            this.RangeType = param[3];
            // Any text but "On", including "on", leaves the filter off.
            this.FilterOn = (param[4] == "On");
            ChCalcType calType = ChCalcType.Off;
            if (Enum.TryParse<ChCalcType>(param[5], true, out calType))
            {
                this.CalcType = calType;
            }
            int lower = 0;
            int upper = 0;
            int.TryParse(param[6], out lower);
            int.TryParse(param[7], out upper);
            // The raw bounds also start as the display min and max, which ParseScaleCh then
            // replaces.
            this.ChInfo.rangeMin = lower;
            this.ChInfo.rangeMax = upper;
            this.ChInfo.min = lower;
            this.ChInfo.max = upper;
        }
        
        private void ParseDeltaCh(string[] param)
        {
            ParsePulseChWithoutMath(param);
            int baseCh;
            // The base channel is at index 8. An unreadable value gives 0.
            int.TryParse(param[8], out baseCh);

            this.BaseChNo = baseCh;
        }

        private void ParseScaleCh(string[] param)
        {
            ParsePulseChWithoutMath(param);
            int ScaleMin = 0;
            int ScaleMax = 0;
            int decimalPoint = 0;
            int.TryParse(param[8], out decimalPoint);
            int.TryParse(param[9], out ScaleMin);
            int.TryParse(param[10], out ScaleMax);

            // Example: decimal point 3, ScaleMin 0 and ScaleMax 5000 give min 0.0 and max 5.0. The
            // unit comes from index 11.
            double factor = Math.Pow(10, decimalPoint);
            this.ChInfo.decimalPoint = decimalPoint;
            this.ChInfo.min = ScaleMin / factor;
            this.ChInfo.max = ScaleMax / factor;
            this.ChInfo.unit = GetParamStringValue(param[11]);
        }
    }
}
