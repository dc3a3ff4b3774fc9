/*
 * Adds a per-channel filter on/off flag and coefficient to the analog channel, read from and
 * written to a separate filter line.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using MelviRix.Utility;
using MelviRix.Data.Core;

namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXChannelAIHighSpeed : GXChannelAI
    {
        #region プロパティ

        [DataMember]
        public bool IsFileterOn { get; set; }
        [DataMember]
        public int FilterCoefficient { get; set; }

        #endregion

        #region ユーザーメソッド

        public GXChannelAIHighSpeed(int chNo, bool isCelsius)
            : base(chNo, isCelsius)
        {
        }

        // フィルタ情報の設定有り無しを返す
        public bool SetFilter(string line)
        {
            bool ret = false;
            string[] param = StringHelper.SplitParamLine(line);
            // Only four-field lines are accepted. Field 2 turns the filter on only for an exact
            // On, and field 3 replaces the coefficient only when it parses as an integer.
            if(param.Length == 4)
            {
                ret = true;
                IsFileterOn = (param[2] == "On");
                int val;
                if(int.TryParse(param[3], out val))
                {
                    FilterCoefficient = val;
                }
            }
            return ret;
        }

        // フィルタ情報の設定有り無しを返す
        public string GetFilter()
        {
            string line = "";
            // Channels that are skipped or not valid produce an empty string instead of a filter
            // line.
            if(IsUsed())
            {
                string filterOn = IsFileterOn ? "On" : "Off";
                uint chNo = ChannelNoHelper.ConvertFromFullStr(ChannelNoHelper.Convert((uint)ChInfo.no));
                line = string.Format("SFilter,{0},{1},{2}", chNo, filterOn, FilterCoefficient);
            }
            return line;
        }

        #endregion
    }
}
