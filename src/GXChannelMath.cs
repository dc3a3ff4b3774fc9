/*
 * Handles a calculated channel: its on/off flag, expression text, scaled range, tag and alarms,
 * read from and written as "SRangeMath", "STagMath" and "SAlarmMath" lines. SetRange takes on/off
 * from index 2, the expression from index 4 and the decimal point and bounds from indices 5 to 7.
 * From these it sets origMin and origMax, a wide rangeMin and rangeMax, and the display min and
 * max. GetRange scales min and max back to integers with the same decimal point, and GetAlarmInfo
 * writes one entry per alarm slot. GetRange writes the full line whenever Used is set, whatever
 * Valid is.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXChannelMath : GXChannel
    {
        [DataMember]
        public bool Used { get; set; }
        /// <summary>
        /// Stored without its surrounding single quotes, which GetRange adds back.
        /// </summary>
        [DataMember]
        public string MathExpression { get; set; }
        public GXChannelMath(int chNo) : base(chNo)
        {
            this.ChInfo.type = (int)ChType.INS;
        }

        public override void Initialize()
        {
            base.Initialize();
            Used = false;
        }
        public override bool IsUsed()
        {
            return Valid && Used;
        }
        public override bool SetRange(string line)
        {
            bool ret = false;
            string[] param = StringHelper.SplitParamLine(line);
            // With fewer than three fields nothing changes and false is returned.
            if (param.Length > 2)
            {
                ret = true;
                Used = (param[2] == "On");
                // The expression is replaced only when index 4 exists, so shorter lines keep the
                // previous expression.
                if (param.Length > 4)
                {
                    this.MathExpression = StringHelper.TrimSingleQuotationMark(param[4]);
                }
                if (param.Length >= 8 )
                {
                    int decimalPoint = 0;
                    int min = 0;
                    int max = 0;
                    int.TryParse(param[5], out decimalPoint);
                    int.TryParse(param[6], out min);
                    int.TryParse(param[7], out max);

                    // Example: decimal point 1, min -1000 and max 2000 give origMin -100.0 and
                    // origMax 200.0.
                    double factor = Math.Pow(10, decimalPoint);
                    this.ChInfo.origMin = min / factor;
                    this.ChInfo.origMax = max / factor;
                    // The allowed range is the fixed scaled limits divided by the factor. With
                    // decimal point 2 this gives -99999.99 to 999999.99.
                    this.ChInfo.rangeMin = -9999999.0 / factor;
                    this.ChInfo.rangeMax = 99999999.0 / factor;
                    this.ChInfo.min = this.ChInfo.origMin;
                    this.ChInfo.max = this.ChInfo.origMax;
                    this.ChInfo.decimalPoint = decimalPoint;
                }
                else
                {
                    // With three to seven fields every range value falls back to -100 to 100 with
                    // no decimals.
                    this.ChInfo.origMin = -100.0;
                    this.ChInfo.origMax = 100.0;
                    this.ChInfo.rangeMin = -100.0;
                    this.ChInfo.rangeMax = 100.0;
                    this.ChInfo.min = -100.0;
                    this.ChInfo.max = 100.0;
                    this.ChInfo.decimalPoint = 0;
                }
            }
            return ret;
        }
        public override string GetRange()
        {
            double factor = Math.Pow(10, this.ChInfo.decimalPoint);
            // Example: max 123.45 with decimal point 2 is written as 12345.
            int min = (int)Math.Round(this.ChInfo.min * factor);
            int max = (int)Math.Round(this.ChInfo.max * factor);
            
            string line = "";
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no)); 
            if(Used)
            {
                // The third field is always written as "Normal", and the expression is quoted
                // again.
                line = string.Format("SRangeMath,{0},{1},{2},'{3}',{4},{5},{6},'{7}'",
                chNo, "On", "Normal", this.MathExpression, ChInfo.decimalPoint, min, max, this.ChInfo.unit);
            }
            else
            {
                line = string.Format("SRangeMath,{0},{1}", chNo, "Off");
            }
            
            return line;
        }
        public override string GetTag()
        {
            string comment = StringHelper.ConvertUnicodeToUtf8(this.ChInfo.tagComment);
            string tagNo = this.ChInfo.tagNo;
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));

            return string.Format("STagMath,{0},'{1}','{2}'",
                chNo, comment, tagNo);
        }
        public override string GetAlarmInfo()
        {
            string line = "";
            double factor = Math.Pow(10, this.ChInfo.decimalPoint);

             for (int i = 0; i < (int)AlarmType.MAXTYPE; i++)
            {
                short type = this.ChInfo.alarmTypes[i];
                // Alarm values are scaled by the same decimal-point factor, e.g. 2.5 with decimal
                // point 2 becomes 250.
                int value = (int)Math.Round(this.ChInfo.alarmValues[i] * factor);
                uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));
                // A slot with no alarm writes "Off". Other slots add the type label, value, detect
                // flag and output type, plus the output number when output is not Off.
                if (type == (int)AlarmType.NONE)
                {
                    line += string.Format("SAlarmMath,{0},{1},{2}",
                        chNo, i + 1, "Off");
                }
                else
                {

                    line += string.Format("SAlarmMath,{0},{1},{2},{3},{4},{5},{6}",
                        chNo, i + 1, "On", AlarmHelper.GetAlarmTypeLable((AlarmType)type).ToUpper(), value,
                        this.AlarmDetect[i] ? "On" : "Off", this.AlarmOutput[i]);
                    if (this.AlarmOutput[i] != AlarmOutputType.Off)
                    {
                        line += "," + this.AlarmOutputNo[i];
                    }
                }

                // Entries are separated by ';' with none after the last slot.
                if (i < (int)AlarmType.MAXTYPE - 1)
                {
                    line += ";";
                }
            }
            return line;
        }

    }
}
