namespace MelviRix.Utility
{
    /// <summary>
    /// Turns device channel text into full channel numbers and back. A full number keeps the
    /// channel kind in its top byte (0 I/O, 1 math "A", 2 communication "C") and the channel
    /// number in the low 24 bits.
    /// </summary>
    public static class ChannelNoHelper
    {
        private const uint MathKind = 0x01000000;
        private const uint CommKind = 0x02000000;
        private const uint NumberMask = 0x00FFFFFF;

        /// <summary>
        /// "0101" gives 101, "A001" or "A1" math channel 1, "C001" communication channel 1; text
        /// that is no channel gives 0.
        /// </summary>
        public static uint Convert(string chNo)
        {
            string text = chNo;
            uint kind = 0;
            if (text.StartsWith("A"))
            {
                kind = MathKind;
                text = text.Substring(1);
            }
            else if (text.StartsWith("C"))
            {
                kind = CommKind;
                text = text.Substring(1);
            }
            uint number;
            return uint.TryParse(text, out number) ? kind | (number & NumberMask) : 0;
        }

        /// <summary>
        /// 101 gives "0101", math channel 1 "A001", communication channel 1 "C001".
        /// </summary>
        public static string Convert(uint chNo)
        {
            uint number = chNo & NumberMask;
            switch (chNo & ~NumberMask)
            {
                case MathKind: return "A" + number.ToString("D3");
                case CommKind: return "C" + number.ToString("D3");
                default: return number.ToString("D4");
            }
        }

        /// <summary>
        /// The channel number without its kind, as the set commands write it: "A001" gives 1.
        /// </summary>
        public static uint ConvertFromFullStr(string chNo)
        {
            return Convert(chNo) & NumberMask;
        }

        public static string ConvertToDeviceChannelNo(uint chNo)
        {
            return Convert(chNo);
        }
    }
}
