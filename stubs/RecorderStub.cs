// Stand-in for the recorder, a device these machines don't have: an in-process IComm that
// answers the recorder's text command protocol from a device profile (see GM10.profile.txt).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelviRix.Data.Core;

namespace MelviRix.Device.GX.Stubs
{
    /// <summary>
    /// The profile holds the greeting, the login and, under each "[query]" header, the lines the
    /// recorder answers to that query. Each Send queues one CRLF-ended reply, which Receive hands
    /// out. Setting commands replace or add the line with the same command and identifying
    /// fields, so a later query answers what was written.
    /// </summary>
    public class RecorderStub : IComm
    {
        private const string RefusedCode = "201";

        private readonly Dictionary<string, List<string>> answers = new Dictionary<string, List<string>>();
        // Per query, the place of each line by its identifying fields.
        private readonly Dictionary<string, Dictionary<string, int>> lineIndex = new Dictionary<string, Dictionary<string, int>>();
        private readonly List<byte[]> replies = new List<byte[]>();
        private string[] login = { "", "", "" };

        public RecorderStub(IEnumerable<string> profile)
        {
            List<string> section = null;
            foreach (string line in profile.Select(l => l.TrimEnd('\r')))
            {
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = new List<string>();
                    answers[line.Substring(1, line.Length - 2)] = section;
                }
                else if (section != null)
                {
                    section.Add(line);
                }
                else if (line.StartsWith("greeting "))
                {
                    QueueReply(line.Substring("greeting ".Length));
                }
                else if (line.StartsWith("login "))
                {
                    login = line.Substring("login ".Length).Split(',');
                }
            }
        }

        public bool Send(byte[] data, int length)
        {
            string text = Encoding.UTF8.GetString(data, 0, length);
            if (text.EndsWith("\r\n"))
            {
                text = text.Substring(0, text.Length - 2);
            }

            string[] commands = SplitOutsideQuotes(text, ';');
            string reply;
            if (commands.Length == 1 && TryAnswer(commands[0], out reply))
            {
                QueueReply(reply);
                return true;
            }

            // A setting that the recorder does not hold is refused; the others still apply.
            List<string> errors = new List<string>();
            for (int i = 0; i < commands.Length; i++)
            {
                if (!ApplySetting(commands[i]))
                {
                    errors.Add(string.Format("{0}:{1}:1", RefusedCode, i + 1));
                }
            }
            QueueReply(errors.Count == 0 ? "E0" : "E1," + string.Join(",", errors));
            return true;
        }

        public bool Receive(byte[] buffer, ref int length)
        {
            return Receive(buffer, 0, buffer.Length, ref length);
        }

        public bool Receive(byte[] buffer, ref int length, int timeout)
        {
            return Receive(buffer, 0, buffer.Length, ref length);
        }

        /// <summary>
        /// Hands out the queued reply, at most size bytes of it, cut after a line end where one
        /// fits; the rest stays queued. With nothing queued it returns false, as a timeout does.
        /// </summary>
        public bool Receive(byte[] buffer, int offset, int size, ref int length)
        {
            length = 0;
            if (replies.Count == 0)
            {
                return false;
            }
            byte[] reply = replies[0];
            length = Math.Min(reply.Length, size);
            if (length < reply.Length)
            {
                int lineEnd = Array.LastIndexOf(reply, (byte)'\n', length - 1);
                length = lineEnd >= 0 ? lineEnd + 1 : length;
                replies[0] = reply.Skip(length).ToArray();
            }
            else
            {
                replies.RemoveAt(0);
            }
            Array.Copy(reply, 0, buffer, offset, length);
            return true;
        }

        private void QueueReply(string reply)
        {
            replies.Add(Encoding.UTF8.GetBytes(reply + "\r\n"));
        }

        /// <summary>
        /// Answers the commands that are no settings: login, logout, operations and queries.
        /// </summary>
        private bool TryAnswer(string command, out string reply)
        {
            reply = "E0";
            string[] fields = SplitOutsideQuotes(command, ',');
            if (fields[0] == "CLogin")
            {
                string[] given = fields.Skip(1).Select(f => f.Trim('\'')).ToArray();
                bool match = given.Length == 3 ? given.SequenceEqual(login)
                    : given.Length == 2 && given[0] == login[0] && given[1] == login[2];
                reply = match ? "E0" : "E1,13:1:2";
                return true;
            }
            if (fields[0] == "CLogout" || command == "FSysConf,1" || fields[0] == "OInit")
            {
                return true;
            }
            if (fields[0] == "OSetMeasMode" && fields.Length > 1)
            {
                answers["FisMeasMode"] = new List<string> { fields[1] };
                return true;
            }

            List<string> lines;
            if (command.EndsWith("?"))
            {
                // "SModeAI,0,1?" answers only the lines that begin with "SModeAI,0,1,".
                string query = command.Substring(0, command.Length - 1).Trim();
                int nameEnd = query.IndexOf(',');
                string name = nameEnd < 0 ? query : query.Substring(0, nameEnd);
                if (!answers.TryGetValue(name + "?", out lines))
                {
                    reply = string.Format("E1,{0}:1:0", RefusedCode);
                    return true;
                }
                lines = lines.Where(l => nameEnd < 0 || l.StartsWith(query + ",")).ToList();
            }
            else if (!answers.TryGetValue(command, out lines))
            {
                return false;
            }
            reply = string.Join("\r\n", new[] { "EA" }.Concat(lines).Concat(new[] { "EN" }));
            return true;
        }

        private bool ApplySetting(string command)
        {
            string[] fields = SplitOutsideQuotes(command, ',');
            string name = fields[0].Trim();
            List<string> lines;
            if (!answers.TryGetValue(name + "?", out lines))
            {
                return false;
            }
            int keyCount = IdentifyingFieldCount(name);
            Dictionary<string, int> index;
            if (!lineIndex.TryGetValue(name, out index))
            {
                index = new Dictionary<string, int>();
                for (int i = 0; i < lines.Count; i++)
                {
                    index.TryAdd(Key(SplitOutsideQuotes(lines[i], ','), keyCount), i);
                }
                lineIndex[name] = index;
            }
            string key = Key(fields, keyCount);
            int at;
            if (index.TryGetValue(key, out at))
            {
                lines[at] = command;
            }
            else
            {
                index[key] = lines.Count;
                lines.Add(command);
            }
            return true;
        }

        /// <summary>
        /// The fields after the command name that say which line a setting replaces: the channel
        /// for most, channel and level for alarms, none for a single setting.
        /// </summary>
        private static int IdentifyingFieldCount(string name)
        {
            if (name == "SMasterScanGrp" || name == "SModClient" || name == "OMath" || name == "ORec")
            {
                return 0;
            }
            if (name.StartsWith("SAlarm") || name.StartsWith("SAlmHys") || name == "SRecEvent"
                || name == "SScanGroup" || name.StartsWith("SMode"))
            {
                return 2;
            }
            return 1;
        }

        // Numbers match by value ("0001" is 1) and words without regard to case.
        private static string Key(string[] fields, int keyCount)
        {
            return string.Join(",", fields.Take(keyCount + 1).Select(f =>
            {
                long number;
                return long.TryParse(f.Trim(), out number) ? number.ToString() : f.Trim().ToUpperInvariant();
            }));
        }

        private static string[] SplitOutsideQuotes(string text, char separator)
        {
            List<string> parts = new List<string>();
            int start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\'')
                {
                    quoted = !quoted;
                }
                else if (text[i] == separator && !quoted)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts.ToArray();
        }
    }
}
