/*
 * Holds a digital-output channel's settings and converts them between "SRangeDO" setting lines and
 * typed properties. SetRange chooses a parser from the field count, the output type at index 2 and
 * whether index 7 reads "Reflash". Alarm lines go to ParseDOChAlarm or ParseDOChReAlarm, and
 * manual and fail lines go to ParseDOChManual. Both alarm parsers call ParseDOChManual first for
 * the shared fields. GetRange writes the stored original bounds, unit and energize type. For alarm
 * outputs it adds the action, then either the hold type or the re-alarm interval, then the DO
 * action.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXChannelDO : GXChannel
    {
        /// <summary>
        /// Decides which layout GetRange writes: alarm outputs get the long form, and all other
        /// types get the short one.
        /// </summary>
        [DataMember]
        public OutputType OutType { get; set; }
        [DataMember]
        public OutputEnergizeType EnerizeType { get; set; }
        [DataMember]
        public OutputActionType ActionType { get; set; }
        [DataMember]
        public OutputHoldType HoldType { get; set; }
        [DataMember]
        public OutputAlarmOffDOActionType DOActionType { get; set; }
        /// <summary>
        /// GetRange drops the first five characters of this value's name, so a name such as
        /// time_500ms is written as 500ms.
        /// </summary>
        [DataMember]
        public ReAlarmIntervalType ReAlarmInterval { get; set; }
        public GXChannelDO(int chNo) : base(chNo)
        {
            this.ChInfo.type = (int)ChType.INS;
        }
        public override void Initialize()
        {
            base.Initialize();
            // Defaults after base initialization are an alarm output, energized, And action, hold,
            // normal DO action and a 500ms interval.
            this.OutType = OutputType.Alarm;
            this.EnerizeType = OutputEnergizeType.Energize;
            this.ActionType = OutputActionType.And;
            this.HoldType = OutputHoldType.Hold;
            this.DOActionType = OutputAlarmOffDOActionType.Normal;
            this.ReAlarmInterval = ReAlarmIntervalType.time_500ms;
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
            else if (param.Length == 10 && param[2] == OutputType.Alarm.ToString() && param[7] != "Reflash")
            {
                ParseDOChAlarm(param);
            }
            else if (param.Length == 10 && param[2] == OutputType.Alarm.ToString() && param[7] == "Reflash")
            {
                ParseDOChReAlarm(param);
            }
            else if (param.Length == 7 && param[2] == OutputType.Manual.ToString())
            {
                ParseDOChManual(param);
            }
            else if (param.Length == 7 && param[2] == OutputType.Fail.ToString())
            {
                // Fail lines share the seven-field manual layout, so they use the same parser, and
                // OutType takes its value from index 2.
                ParseDOChManual(param);
            }
            else
            {
                // Any other shape returns false and leaves every setting unchanged.
                ret = false;
            }

            return ret;
        }
        /// <summary>
        ///SRangeDO,27(Output no.),2(output type),36000(lower),0(upper), 'unit',0(ENERG),0(And),0(holding),1(dooffvalue),2(Normal) 
        ///SRangeDO,27(output no.),1(Output type),-36000(lower),-36000(upper), 'unit',0(engy),“500ms”(reflash),1<dooffvalue>,2(Normal)
        ///SRangeDO,2 (Output No.),0 (Output Type),0(lower),0(upper),’(unit),0(Energize),1000ms(D/o off value), Normal
        /// </summary>
        public override string GetRange()
        {
            // origMin and origMax are written rather than the display min and max, so the bounds
            // go out as they were read.
            int min = (int)this.ChInfo.origMin;
            int max = (int)this.ChInfo.origMax;
            string line = "";
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)this.ChInfo.no));
            if (OutType == OutputType.Alarm)
            {
                // And and Or actions write the hold type in the eighth slot. Any other action, as
                // stored from a Reflash line, writes the re-alarm interval there instead.
                if (this.ActionType == OutputActionType.And || this.ActionType == OutputActionType.Or)
                {
                    line = string.Format("SRangeDO,{0},{1},{2},{3},'{4}',{5},{6},{7},{8}",
                chNo, this.OutType, min, max, this.ChInfo.unit, this.EnerizeType, this.ActionType, this.HoldType, this.DOActionType);
                }
                else
                {
                    string RAlarmInterval = this.ReAlarmInterval.ToString();
                    // Example: "time_1s" becomes "1s", the same text ParseDOChReAlarm matches when
                    // reading.
                    RAlarmInterval = RAlarmInterval.Substring(5, RAlarmInterval.Length - 5);

                    line = string.Format("SRangeDO,{0},{1},{2},{3},'{4}',{5},{6},{7},{8}",
                            chNo, this.OutType, min, max, this.ChInfo.unit, this.EnerizeType, this.ActionType, RAlarmInterval, this.DOActionType);
                }
            }
            else
            {
                // Manual and fail outputs stop after the energize type, matching the seven-field
                // lines SetRange accepts for them.
                line = string.Format("SRangeDO,{0},{1},{2},{3},'{4}',{5}",
                chNo, this.OutType, min, max, this.ChInfo.unit, this.EnerizeType);
            }
            return line;
        }

        public override bool SetAlarmInfo(string line)
        {
            return true;
        }
        public override string GetAlarmInfo()
        {
            return "";
        }

        public override bool IsUsed()
        {
            // Depends only on Valid, since this channel has no separate Used flag.
            return Valid;
        }
        //SRangeDO,27(Output no.),2(output type),36000(lower),0(upper), 'unit',0(Energize)
        private void ParseDOChManual(string[] param)
        {
            OutputType outType = OutputType.Alarm;
            // TryParse results here are not checked. When a parse fails, the enum's default value
            // is stored.
            Enum.TryParse<OutputType>(param[2], true, out outType);
            this.OutType = outType;
            int lower = 0;
            int upper = 0;
            int.TryParse(param[3], out lower);
            int.TryParse(param[4], out upper);
            OutputEnergizeType energizeType = OutputEnergizeType.Energize;
            // The energize type is at index 6. Index 5, the quoted unit, is not read by this
            // parser.
            Enum.TryParse<OutputEnergizeType>(param[6], true, out energizeType);
            this.EnerizeType = energizeType;
            // The output state range is always 0 to 1. The lower and upper values from the line
            // are kept as origMin and origMax, which GetRange writes back, and as the display min
            // and max.
            this.ChInfo.rangeMin = 0;
            this.ChInfo.rangeMax = 1;
            this.ChInfo.origMin = lower;
            this.ChInfo.origMax = upper;
            this.ChInfo.min = this.ChInfo.origMin;
            this.ChInfo.max = this.ChInfo.origMax;
            this.ChInfo.type = (int)ChType.DO | (int)ChCalcType.Off;
            this.ChInfo.decimalPoint = 0;
        }
        //SRangeDO,27(output no.),2(output type),36000(lower),0(upper), 'unit',0(engy),0(And),0(holding),1(dooffvalue),2(Normal)
        private void ParseDOChAlarm(string[] param)
        {
            ParseDOChManual(param);
            OutputActionType actionType = OutputActionType.And;
            Enum.TryParse<OutputActionType>(param[7], true, out actionType);
            this.ActionType = actionType;
            OutputHoldType holdType = OutputHoldType.Hold;
            Enum.TryParse<OutputHoldType>(param[8], true, out holdType);
            this.HoldType = holdType;
            OutputAlarmOffDOActionType doType = OutputAlarmOffDOActionType.Normal;
            Enum.TryParse<OutputAlarmOffDOActionType>(param[9], true, out doType);
            this.DOActionType = doType;
        }
        //SRangeDO,27(output no.),1(Output type),-36000(lower),-36000(upper), 'unit',0(engy),“500ms”(reflash),1<dooffvalue>,2(Normal)
        private void ParseDOChReAlarm(string[] param)
        {
            ParseDOChManual(param);
            OutputActionType actionType = OutputActionType.And;
            Enum.TryParse<OutputActionType>(param[7], true, out actionType);
            this.ActionType = actionType;
            // The interval text must match exactly: "500ms" and "1s" map directly, and any other
            // text maps to the 2s interval.
            if(param[8] == "500ms")
            {
                this.ReAlarmInterval = ReAlarmIntervalType.time_500ms;
            }
            else if(param[8] == "1s")
            {
                this.ReAlarmInterval = ReAlarmIntervalType.time_1s;
            }
            else
            {
                this.ReAlarmInterval = ReAlarmIntervalType.time_2s;
            }
            OutputAlarmOffDOActionType doType = OutputAlarmOffDOActionType.Normal;
            // The DO action is read from index 9, the same slot the plain alarm form uses.
            Enum.TryParse<OutputAlarmOffDOActionType>(param[9], true, out doType);
            this.DOActionType = doType;
        }   
    }
}
