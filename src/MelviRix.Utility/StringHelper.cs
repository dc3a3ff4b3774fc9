using System.Collections.Generic;
using System.Text;

namespace MelviRix.Utility
{
    public static class StringHelper
    {
        /// <summary>
        /// Splits a command line at the commas that stand outside single-quoted text, keeping the
        /// quotes: "STagIO,1,'Tank, A','T-01'" gives four fields.
        /// </summary>
        public static string[] SplitParamLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    continue;
                }
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                field.Append(c);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        /// <summary>
        /// Drops one leading and one trailing single quote, where they stand.
        /// </summary>
        public static string TrimSingleQuotationMark(string text)
        {
            if (text.StartsWith("'"))
            {
                text = text.Substring(1);
            }
            if (text.EndsWith("'"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }

        public static string TrimSpace(string text)
        {
            return text.Trim(' ');
        }

        /// <summary>
        /// The device's text reaches here already decoded from UTF-8 by the comm layer, so it is
        /// the .NET string as it stands.
        /// </summary>
        public static string ConvertUtf8ToUnicode(string text)
        {
            return text;
        }

        /// <summary>
        /// The comm layer encodes every command line as UTF-8 when sending, so the text goes out
        /// as it stands.
        /// </summary>
        public static string ConvertUnicodeToUtf8(string text)
        {
            return text;
        }
    }
}
