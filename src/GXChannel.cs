/*
 * Holds one channel's settings and converts them to and from comma-separated setting lines. Each
 * Set method splits its line with StringHelper.SplitParamLine, checks the field count and stores
 * values in ChInfo and the per-level alarm arrays; each Get method rebuilds a line from the same
 * state, turning stored doubles back into integers. Integer fields are decimal-shifted by 10 to
 * the power of GetDeciPos, which subclasses override to depend on range and calc settings, so
 * alarm and hysteresis scaling follow whatever those settings hold at call time. SetAlarmHys keeps
 * only levels whose alarm type SetAlarmInfo has already set. Subclasses supply range parsing and
 * output.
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
    public abstract class GXChannel
    {
        #region 抽象メソッド

        // レンジ情報の設定
        public abstract bool SetRange(string line);
        // レンジ情報の取得
        public abstract string GetRange();

        #endregion

        #region プロパティ

        [DataMember]
        public InputType InputType { get; set; }
        [DataMember]
        public string RangeType { get; set; }
        [DataMember]
        public ChCalcType CalcType { get; set; }
        /// <summary>
        /// Read by the subclasses from the ninth field of a delta range line and written back only
        /// for delta channels; Initialize resets it to 0.
        /// </summary>
        [DataMember]
        public int BaseChNo { get; set; }
        [DataMember]
        public ChannelInfo ChInfo { get; set; }
        /// <summary>
        /// The four per-level alarm arrays are all sized GXDefineUtility.AlarmLevelNum and indexed
        /// by zero-based level, which is the level number in the line minus one.
        /// </summary>
        [DataMember]
        public float[] AlarmHys { get; set; }
        [DataMember]
        public bool[] AlarmDetect { get; set; }
        [DataMember]
        public AlarmOutputType[] AlarmOutput { get; set; }
        [DataMember]
        public int[] AlarmOutputNo { get; set; }
        /// <summary>
        /// IsUsed requires this to be true as well as a non-Skip input type.
        /// </summary>
        [DataMember]
        public bool Valid { get; set; }
        
        #endregion

        #region ユーザーメソッド

        /// <summary>
        /// Starts as a skipped, valid channel with zero-filled alarm arrays. Initialize applies
        /// fuller defaults, including a 0 to 100 scale with two decimals and detection on for every
        /// level.
        /// </summary>
        public GXChannel(int chNo)
        {
            InputType = InputType.Skip;
            RangeType = "";
            CalcType = ChCalcType.Off;
            BaseChNo = 0;

            ChInfo = new ChannelInfo();
            ChInfo.no = chNo;
            Valid = true;

            AlarmHys = new float[GXDefineUtility.AlarmLevelNum];
            AlarmDetect = new bool[GXDefineUtility.AlarmLevelNum];
            AlarmOutput = new AlarmOutputType[GXDefineUtility.AlarmLevelNum];
            AlarmOutputNo = new int[GXDefineUtility.AlarmLevelNum];
        }

        // GX-KPリンク設定値初期化
        public virtual void Initialize()
        {
            InputType = InputType.Skip;
            RangeType = "";
            CalcType = ChCalcType.Off;
            BaseChNo = 0;
            ChInfo.decimalPoint = 2;
            ChInfo.min = 0;
            ChInfo.max = 100;
            ChInfo.origMin = 0;
            ChInfo.origMax = 100;
            for (int i = 0; i < GXDefineUtility.AlarmLevelNum; i++)
            {
                AlarmHys[i] = 0;
                AlarmDetect[i] = true;
                AlarmOutput[i] = AlarmOutputType.Off;
                AlarmOutputNo[i] = 0;
            }
            Valid = true;
        }

        // 使用チャンネルかを返す
        public virtual bool IsUsed()
        {
            return (Valid && InputType != InputType.Skip);
        }

        // TAG情報の設定
        public virtual bool SetTag(string line)
        {
            bool ret = false;
            // Field 2 holds the quoted tag comment and field 3 the quoted tag number; fields 0 and
            // 1 are not read. A line with fewer than four fields leaves the tag unchanged and
            // returns false.
            string[] param = StringHelper.SplitParamLine(line);
            if(param.Length >= 4)
            {
                string tagComment = GetParamStringValue(param[2]);
                tagComment = StringHelper.TrimSpace(tagComment);
                // Only the comment goes through the UTF-8 conversion; GetTag applies the reverse
                // conversion before writing it.
                tagComment = StringHelper.ConvertUtf8ToUnicode(tagComment);
                string tagNo = GetParamStringValue(param[3]);
                tagNo = StringHelper.TrimSpace(tagNo);
                ChInfo.tagComment = tagComment;
                ChInfo.tagNo = tagNo;
                ret = true;
            }
            return ret;
        }

        // TAG情報の取得
        public virtual string GetTag()
        {
            string tagComment = StringHelper.ConvertUnicodeToUtf8(ChInfo.tagComment);
            string tagNo = ChInfo.tagNo;
            // The stored number goes through ChannelNoHelper.Convert and then ConvertFromFullStr
            // to produce the number written into the line, as in every Get method of these
            // classes.
            uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));
            // Both text fields are wrapped in single quotes, the same quotes SetTag strips when
            // reading.
            return string.Format("STagIO,{0},'{1}','{2}'", chNo, tagComment, tagNo);
        }

        // 小数点位置を返す
        public virtual int GetDeciPos()
        {
            return ChInfo.decimalPoint;
        }

        // アラーム情報の取得
        public virtual bool SetAlarmInfo(string line)
        {
            bool ret = false;
            string[] param = StringHelper.SplitParamLine(line);
            // Field 2 is the one-based alarm level; a non-numeric level leaves the index at 0.
            if (param.Length >= 4)
            {
                ret = true;
                int alarmIdx = 0;
                if (int.TryParse(param[2], out alarmIdx))
                {
                    alarmIdx--;
                }

                // An alarm is stored only when field 3 is exactly On and at least eight fields are
                // present. Otherwise the level's type and value are cleared, and GetAlarmInfo then
                // writes that level as Off. Either way the method returns true once four fields
                // exist.
                if (param.Length >= 8 && param[3] == "On")
                {
                    string typeStr = param[4];
                    int value = 0;
                    int.TryParse(param[5], out value);

                    // An unrecognised type string gives code 0, so the level reads back as having
                    // no alarm.
                    ChInfo.alarmTypes[alarmIdx] = GXAlarmHelper.FindAlarmInfo(typeStr).type;
                    // GetDeciPos depends on the channel's calc and range settings, so the scaling
                    // matches only once the range line has been applied. For example, 1234 with
                    // two decimals is stored as 12.34.
                    ChInfo.alarmValues[alarmIdx] = value / Math.Pow(10.0, GetDeciPos());
                    // Detection needs exactly On in field 6; the output type in field 7 is parsed
                    // case-insensitively.
                    AlarmDetect[alarmIdx] = (param[6] == "On");
                    AlarmOutputType output = AlarmOutputType.Off;
                    Enum.TryParse<AlarmOutputType>(param[7], true, out output);
                    AlarmOutput[alarmIdx] = output;
                    // The output number in field 8 is optional; without it the level keeps its
                    // previous number.
                    if (param.Length >= 9)
                    {
                        int outputNo = 0;
                        int.TryParse(param[8], out outputNo);
                        AlarmOutputNo[alarmIdx] = outputNo;
                    }
                }
                else
                {
                    ChInfo.alarmTypes[alarmIdx] = 0;
                    ChInfo.alarmValues[alarmIdx] = 0;
                }
            }
            return ret;
        }

        // アラーム情報の取得
        public virtual string GetAlarmInfo()
        {
            string line = "";
            double decimalTbl = Math.Pow(10.0, GetDeciPos());
            // Builds one segment per alarm level, joined by semicolons with none after the last,
            // so the line always holds AlarmLevelNum segments.
            for (int i = 0; i < GXDefineUtility.AlarmLevelNum; i++)
            {
                short type = ChInfo.alarmTypes[i];
                // Inverse of the read scaling: 12.34 with 2 decimals becomes 1234, rounded to the
                // nearest integer.
                int value = (int)Math.Round(ChInfo.alarmValues[i] * decimalTbl);
                uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));

                if (type == 0)
                {   // アラーム無し
                    // Level numbers are written one-based, mirroring the decrement in
                    // SetAlarmInfo.
                    line += string.Format("SAlarmIO,{0},{1},{2}", chNo, i + 1, "Off");
                }
                else
                {
                    // The stored code is cast to AlarmType and its label is upper-cased for the
                    // type field. The fields follow the positions SetAlarmInfo reads.
                    line += string.Format("SAlarmIO,{0},{1},{2},{3},{4},{5},{6}", chNo, i + 1, "On",
                        AlarmHelper.GetAlarmTypeLable((AlarmType)type).ToUpper(), value,
                        AlarmDetect[i] ? "On" : "Off", AlarmOutput[i].ToString());

                    // The output number is added only when an output is assigned, which gives the
                    // optional ninth field that SetAlarmInfo accepts.
                    if (AlarmOutput[i] != AlarmOutputType.Off)
                    {
                        line += "," + AlarmOutputNo[i].ToString();
                    }
                }

                if (i < GXDefineUtility.AlarmLevelNum - 1)
                {
                    line += ";";
                }
            }
            return line;
        }

        // アラームヒステリシス設定の取得
        public virtual bool SetAlarmHys(string line)
        {
            bool ret = false;
            string[] param = StringHelper.SplitParamLine(line);
            if (param.Length >= 4)
            {
                ret = true;
                int alarmIdx = 0;
                // Parses the level the same way SetAlarmInfo does.
                if (int.TryParse(param[2], out alarmIdx))
                {
                    alarmIdx--;
                }

                // The bounds check keeps out-of-range levels from indexing the arrays. Levels
                // without an alarm type are ignored, so SetAlarmInfo must run first or the
                // hysteresis is dropped. The method still returns true in these cases.
                if(0 <= alarmIdx && alarmIdx < GXDefineUtility.AlarmLevelNum && ChInfo.alarmTypes[alarmIdx] != 0)
                {
                    double decimalTbl = Math.Pow(10.0, GetDeciPos());
                    float value = 0;
                    if (float.TryParse(param[3], out value))
                    {
                        // For example, 5 with one decimal is stored as 0.5; an unparseable value
                        // resets the level to 0.
                        AlarmHys[alarmIdx] = (float)(value / decimalTbl);
                    }
                    else
                    {
                        AlarmHys[alarmIdx] = 0f;
                    }
                }
            }
            return ret;
        }
        
        // アラームヒステリシス設定の取得
        public virtual string GetAlarmHys()
        {
            string line = "";
            double decimalTbl = Math.Pow(10.0, GetDeciPos());
            for (int i = 0; i < GXDefineUtility.AlarmLevelNum; i++)
            {
                short type = ChInfo.alarmTypes[i];
                // The hysteresis value is rounded back to an integer using the same decimal
                // scaling as on read.
                int value = (int)Math.Round(AlarmHys[i] * decimalTbl);
                uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));

                // Levels without an alarm are skipped, so the result can be empty or list fewer
                // segments than there are levels.
                if (type != 0)
                {   // アラームがセットされているチャンネルのみ出力する
                    line += string.Format("SAlmHysIO,{0},{1},{2};", chNo, i + 1, value);
                }
            }
            // Each segment ends with a semicolon; the last one is removed so that semicolons only
            // separate segments.
            if(line.Length > 0 && line[line.Length-1] == ';')
            {   // ; を削除する
                line = line.Substring(0, line.Length - 1);
            }
            return line;
        }

        #endregion

        #region プロテクトメソッド

        /// <summary>
        /// Comで使用されないチャンネルをパース
        /// </summary>
        protected void ParseSkipCh(string[] param)
        {
            // Only a field 2 of exactly Skip changes anything. The input type becomes Skip and the
            // display limits are reset to the stored range limits.
            if (param[2] == InputType.Skip.ToString())
            {
                InputType = InputType.Skip;
                ChInfo.min = ChInfo.rangeMin;
                ChInfo.max = ChInfo.rangeMax;
            }
        }

        /// <summary>
        /// GX設定ファイルからスケール,LOGチャンネルで使用される設定値を取得する
        /// </summary>
        protected string GetParamStringValue(string param)
        {
            // 前後のシングルクォーテーションを削除
            return StringHelper.TrimSingleQuotationMark(param);
        }

        #endregion

        #region プライベートメソッド

        [OnDeserializing]
        private void SetDeserializeDefault(StreamingContext sc)
        {

        }
        #endregion
    }
}
