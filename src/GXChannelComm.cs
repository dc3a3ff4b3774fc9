/*
 * Models a communication channel whose range, tag and alarm settings are read from and written to
 * comma-separated setting lines. SetRange splits a line with StringHelper, takes the on/off flag,
 * and turns scaled integer bounds into doubles using the decimal point. GetRange scales them back,
 * clamps them to RangeMin and RangeMax, and writes an "SRangeCom" line. GetTag and GetAlarmInfo
 * build "STagCom" and semicolon-joined "SAlarmCom" lines from the same ChInfo and alarm arrays.
 * Initialize clears every alarm slot and the Used flag.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXChannelComm : GXChannel
    {
        /// <summary>
        /// Bounds in scaled integer units that GetRange clamps the written values to. Min is only
        /// raised to RangeMin and max is only lowered to RangeMax.
        /// </summary>
        public static readonly int RangeMin = -9999999;
        public static readonly int RangeMax = 99999999;
        /// <summary>
        /// Set by SetRange only when the third field is exactly "On". Together with Valid it
        /// decides IsUsed and whether GetRange writes the full range or "Off".
        /// </summary>
        [DataMember]
        public bool Used { get; set; }
        public GXChannelComm(int chNo) : base(chNo)
        {
            this.ChInfo.type = (int)ChType.INS;
        }
        public override void Initialize()
        {
            base.Initialize();
            // Resets each alarm slot to no alarm with value 0 after base initialization, so
            // GetAlarmInfo reports every slot as "Off" until alarms are set.
            for (int i = 0; i < (int)AlarmType.MAXTYPE; i++)
            {
                this.ChInfo.alarmTypes[i] = (short)AlarmType.NONE;
                this.ChInfo.alarmValues[i] = 0.0;
            }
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
            // A line needs at least command, channel and on/off fields. With fewer, nothing is
            // changed and false is returned.
            if (param.Length > 2)
            {
                ret = true;
                Used = (param[2]=="On");
                // Six or more fields carry decimal point, min and max as scaled integers. TryParse
                // results are not checked, so unreadable fields become 0.
                if (param.Length >=6)
                {
                    int decimalPoint = 0;
                    int min = 0;
                    int max = 0;
                    int.TryParse(param[3], out decimalPoint);
                    int.TryParse(param[4], out min);
                    int.TryParse(param[5], out max);

                    // Example: decimal point 2, min -500 and max 12345 give min -5.0 and max
                    // 123.45.
                    double factor = Math.Pow(10, decimalPoint);
                    this.ChInfo.min = min / factor;
                    this.ChInfo.max = max / factor;

                    this.ChInfo.decimalPoint = decimalPoint;
                }
                else
                {
                    // With three to five fields, such as an "Off" line, the range falls back to
                    // 0.0 to 100.0 with two decimals.
                    this.ChInfo.min = 0.0;
                    this.ChInfo.max = 100.0;

                    this.ChInfo.decimalPoint = 2;
                }
            }
            return ret;
        }
        public override string GetRange()
        {
            double factor = Math.Pow(10, this.ChInfo.decimalPoint);
            // Scales back to integers, e.g. 123.45 * 100 = 12345, rounded to the nearest so a value
            // that is not exact in binary does not come out one less.
            long min = (long)Math.Round(this.ChInfo.min * factor);
            long max = (long)Math.Round(this.ChInfo.max * factor);

            // Example: a scaled min of -12000000 is written as -9999999.
            if (min < RangeMin)
            {
                min = RangeMin;
            }

            if (max > RangeMax)
            {
                max = RangeMax;
            }

            string line = "";
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));
            // The short form carries only the channel number and "Off", the three-field shape
            // SetRange also accepts.
            if(Valid && Used)
            {
                line = string.Format("SRangeCom,{0},{1},{2},{3},{4},'{5}'",
                    chNo, "On", ChInfo.decimalPoint, min, max, this.ChInfo.unit);
            }
            else
            {
                line = string.Format("SRangeCom,{0},{1}", chNo, "Off");
            }
            
            return line;
        }

        public override string GetTag()
        {
            string comment = StringHelper.ConvertUnicodeToUtf8(this.ChInfo.tagComment);
            string tagNo = this.ChInfo.tagNo;
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));

            return string.Format("STagCom,{0},'{1}','{2}'",
                chNo, comment, tagNo);
        }
        public override string GetAlarmInfo()
        {
            string line = "";
            // Alarm values use the same decimal-point factor as the range, e.g. 12.5 with decimal
            // point 1 is written as 125.
            double factor = Math.Pow(10, this.ChInfo.decimalPoint);

             for (int i = 0; i < (int)AlarmType.MAXTYPE; i++)
            {
                short type = this.ChInfo.alarmTypes[i];
                int value = (int)Math.Round(this.ChInfo.alarmValues[i] * factor);
                uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));
                // A slot with no alarm writes a short "Off" entry. Other slots write the
                // upper-cased type label, the scaled value, the detect flag and the output type,
                // then the output number unless output is Off.
                if (type == (int)AlarmType.NONE)
                {
                    line += string.Format("SAlarmCom,{0},{1},{2}",
                        chNo, i + 1, "Off");
                }
                else
                {

                    line += string.Format("SAlarmCom,{0},{1},{2},{3},{4},{5},{6}",
                        chNo, i + 1, "On", AlarmHelper.GetAlarmTypeLable((AlarmType)type).ToUpper(), value,
                        this.AlarmDetect[i] ? "On" : "Off", this.AlarmOutput[i]);
                    if (this.AlarmOutput[i] != AlarmOutputType.Off)
                    {
                        line += "," + this.AlarmOutputNo[i];
                    }
                }

                // Entries are joined with ';' and none follows the last one, so N slots give N
                // entries and N-1 separators.
                if (i < (int)AlarmType.MAXTYPE - 1)
                {
                    line += ";";
                }
            }
            return line;
        }       

    }
}
