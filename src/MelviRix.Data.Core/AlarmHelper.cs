namespace MelviRix.Data.Core
{
    public static class AlarmHelper
    {
        // Indexed by alarm type code, 1 to 8, as the command lines write them.
        private static readonly string[] alarmTypeLabels = { "", "H", "L", "DH", "DL", "RH", "RL", "TH", "TL" };

        /// <summary>
        /// Gives the type string of an alarm type code, or "" for a code outside 1 to 8.
        /// </summary>
        public static string GetAlarmTypeLable(AlarmType type)
        {
            int code = (int)type;
            return (code > 0 && code < alarmTypeLabels.Length) ? alarmTypeLabels[code] : "";
        }
    }
}
