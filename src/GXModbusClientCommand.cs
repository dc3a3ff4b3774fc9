/*
 * Holds the settings of one Modbus client command. It reads them from a parameter line and writes
 * them back as a comma-joined line that starts with "SModCCmd". GetCommand puts the fields at
 * positions 1 to 9 in the same order that ParseLine reads them. Clone and Compare let callers copy
 * a setting and check whether two settings differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    public class GXModbusClientCommand
    {
        public int CommandNo { get; set; }

        public GXModbusClientCommandType CommandType { get; set; }

        public int ServerNo { get; set; }

        public int UnitNo { get; set; }
         
        public GXModbusClientDataType DataType { get; set; }

        public int Register { get; set; }

        public GXChannelType ChannelType { get; set; }

        public int StartChannelNo { get; set; }
        public int EndChannelNo { get; set; }

        /// <summary>
        /// These defaults stay in place for any field that ParseLine cannot parse.
        /// </summary>
        public GXModbusClientCommand()
        {
            CommandNo = 1;
            CommandType = GXModbusClientCommandType.Off;
            ServerNo = 1;
            UnitNo = 255;
            DataType = GXModbusClientDataType.INT16;
            Register = 1;
            ChannelType = GXChannelType.IO;
            StartChannelNo = 1;
            EndChannelNo = 1;
        }

        /// <summary>
        /// Word 0 is skipped. With fewer than 10 words nothing changes. Otherwise each field is
        /// assigned only when its word parses, so a bad word keeps the previous or default value.
        /// </summary>
        public void ParseLine(string line)
        {
            String[] words = StringHelper.SplitParamLine(line);
            if (words.Length > 9)
            {
                int commandNo;
                if (Int32.TryParse(words[1], out commandNo))
                {
                    this.CommandNo = commandNo;
                }
                GXModbusClientCommandType commandType;
                // Enum.TryParse is case-sensitive here and also accepts numeric text, so both
                // "Read" and "2" give Read.
                if (Enum.TryParse(words[2], out commandType))
                {
                    this.CommandType = commandType;
                }
                int serverNo;
                if (Int32.TryParse(words[3], out serverNo))
                {
                    this.ServerNo = serverNo;
                }
                int unitNo;
                if (Int32.TryParse(words[4], out unitNo))
                {
                    this.UnitNo = unitNo;
                }
                GXModbusClientDataType dataType;
                if (Enum.TryParse<GXModbusClientDataType>(words[5], out dataType))
                {
                    this.DataType = dataType;
                }

                int register;
                if (Int32.TryParse(words[6], out register))
                {
                    this.Register = register;
                }

                GXChannelType channelType;
                if (Enum.TryParse(words[7], out channelType))
                {
                    this.ChannelType = channelType;
                }

                // Unlike the fields above, both channel numbers are assigned without a parse
                // check, from whatever ChannelNoHelper.Convert returns, cast to int.
                this.StartChannelNo = (int)ChannelNoHelper.Convert(words[8]);
                this.EndChannelNo = (int)ChannelNoHelper.Convert(words[9]);

            }
            
        }

        /// <summary>
        /// If an enum property holds a value with no named member, Enum.GetName returns null and
        /// String.Join writes it as an empty word, e.g. "SModCCmd,1,,1,...".
        /// </summary>
        public string GetCommand()
        {
            List<String> words = new List<string>();
            words.Add("SModCCmd");
            words.Add(this.CommandNo.ToString());
            words.Add(Enum.GetName(typeof(GXModbusClientCommandType), this.CommandType));
            words.Add(this.ServerNo.ToString());
            words.Add(this.UnitNo.ToString());
            words.Add(Enum.GetName(typeof(GXModbusClientDataType), this.DataType));
            words.Add(this.Register.ToString());
            words.Add(Enum.GetName(typeof(GXChannelType), this.ChannelType));
            // The channel numbers are masked before output, so only their low 24 bits are written.
            words.Add(ConvertCommChannelNo((uint)this.StartChannelNo));
            words.Add(ConvertCommChannelNo((uint)this.EndChannelNo));

            return String.Join(",", words);
        }

        
        /// <summary>
        /// Copies every property into a new instance. A null argument throws NullReferenceException
        /// on the first read.
        /// </summary>
        public static GXModbusClientCommand Clone(GXModbusClientCommand other)
        {
            GXModbusClientCommand clone = new GXModbusClientCommand();
            clone.CommandNo = other.CommandNo;
            clone.CommandType = other.CommandType;
            clone.ServerNo = other.ServerNo;
            clone.UnitNo = other.UnitNo;
            clone.DataType = other.DataType;
            clone.ChannelType = other.ChannelType;
            clone.Register = other.Register;
            clone.StartChannelNo = other.StartChannelNo;
            clone.EndChannelNo = other.EndChannelNo;
            return clone;
        }

        /// <summary>
        /// Two nulls are equal, and one null is unequal. Different command types are unequal.
        /// CommandNo is never compared, so two commands that differ only in number count as equal.
        /// </summary>
        public static bool Compare(GXModbusClientCommand command01, GXModbusClientCommand command02)
        {
            bool result = true;
            if (command01 != null && command02 != null)
            {
                if (command01.CommandType == command02.CommandType)
                {
                    // Two Off commands count as equal whatever their other fields hold.
                    if (command01.CommandType != GXModbusClientCommandType.Off)
                    {
                        result = command01.ServerNo == command02.ServerNo &&
                            command01.UnitNo == command02.UnitNo &&
                            command01.DataType == command02.DataType &&
                            command01.Register == command02.Register &&
                            command01.ChannelType == command02.ChannelType &&
                            command01.StartChannelNo == command02.StartChannelNo &&
                            command01.EndChannelNo == command02.EndChannelNo;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = false;
                }
            }
            else if (command01 == null && command02 == null)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Keeps the low 24 bits, e.g. 0x01000005 (16777221) gives "5". A negative channel number
        /// cast to uint wraps in the default unchecked context, so -1 gives "16777215".
        /// </summary>
        static private String ConvertCommChannelNo(UInt32 chNo)
        {
            UInt32 MASK_CHANNEL_NO = 0x00FFFFFF;
            return (chNo & MASK_CHANNEL_NO).ToString();

        }

        

    }
}
