/*
 * Maps alarm type strings to the short codes stored for each channel, using a fixed table searched
 * by exact string match.
 */
using System.Linq;

namespace MelviRix.Device.GX
{
    class GXAlarmHelper
    {
        #region 定数定義
        // アラーム情報テーブル
        private static GXAlarmInfo[] alarmInfoTable =
        {
            new GXAlarmInfo("H", 1),
            new GXAlarmInfo("L", 2),
            new GXAlarmInfo("DH", 3),
            new GXAlarmInfo("DL", 4),
            new GXAlarmInfo("RH", 5),
            new GXAlarmInfo("RL", 6),
            new GXAlarmInfo("TH", 7),
            new GXAlarmInfo("TL", 8)
        };
        #endregion

        #region パブリックメソッド

        public static GXAlarmInfo FindAlarmInfo(string alarmStr)
        {
            // Linear, case-sensitive search; a string with no match yields the default struct,
            // whose type is 0.
            return alarmInfoTable.Where((a) =>
            {
                return a.typeStr == alarmStr;
            }).FirstOrDefault();
        }

        #endregion
    }
}
