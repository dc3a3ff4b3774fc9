/*
 * Holds the Modbus client settings and clamps each value in its setter. ParseLine reads them from
 * a parameter line, and the class produces the on/off command and the SModClient command. Interval
 * enums map to device text by dropping the time_ prefix from the enum name, and map back by adding
 * it. Only the on/off flag and the interval reach the commands; wait time and keep-alive values
 * are kept but not sent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviRix.Utility;
using System;


namespace MelviRix.Device.GX
{
    [DataContract]
    public class GXModbusClientSetting
    {
        [DataMember]
        public bool Used { get; set; }

        /// <summary>
        /// Only commInterval and Used are serialized, so wait time and keep-alive settings fall
        /// back to their defaults after a restore (SetDeserializeDefault).
        /// </summary>
        [DataMember]
        private IntervalType commInterval;
        IntervalType waitTime;
        private int keepConnectedTime;


        /// <summary>
        /// Communication intervals CommInterval accepts as they are.
        /// </summary>
        private static readonly List<IntervalType> supportedCommInterval
        = new List<IntervalType> 
        { 
            IntervalType.time_100ms,
            IntervalType.time_200ms,
            IntervalType.time_500ms,
            IntervalType.time_1s,
            IntervalType.time_2s,
            IntervalType.time_5s,
            IntervalType.time_10s,
            IntervalType.time_20s,
            IntervalType.time_30s,
            IntervalType.time_1min
        };
        public IntervalType CommInterval
        {
            get
            {
                return commInterval;
            }
            set
            {
                if (supportedCommInterval.Contains(value))
                {
                    commInterval = value;
                }
                else
                {
                    // An unsupported value that compares below time_100ms in enum order is raised
                    // to time_100ms. Any other unsupported value is ignored, keeping the previous
                    // interval.
                    if(value < IntervalType.time_100ms)
                    {
                        commInterval = IntervalType.time_100ms;
                    }
                }
            }
        }
        
        /// <summary>
        /// Wait times WaitTime accepts; None is a valid choice here.
        /// </summary>
        private static readonly List<IntervalType> supportedWaitTime 
            = new List<IntervalType>
        {
            IntervalType.None,
            IntervalType.time_5s,
            IntervalType.time_10s,
            IntervalType.time_30s,
            IntervalType.time_1min,
            IntervalType.time_2min,
            IntervalType.time_5min
        };

        public IntervalType WaitTime
        {
            get
            {
                return waitTime;
            }
            set
            {
                if (supportedWaitTime.Contains(value))
                {
                    waitTime = value;
                }
                else
                {
                    // Any value outside the list falls back to time_2min, the same value the
                    // constructor and the deserialization hook use.
                    waitTime = IntervalType.time_2min;
                }
            }
        }
        public bool KeepConnected { get; set; }
        public int KeepConnectedTime
        {
            get
            {
                return keepConnectedTime;
            }
            set
            {
                // Keep-alive time is clamped to 1..10: 15 becomes 10, 0 or -3 becomes 1, and 7 is
                // kept.
                if (value > 0 && value < 11)
                {
                    keepConnectedTime = value;
                }
                    else if(value >10)
                {
                    keepConnectedTime = 10;
                }
                    else if(value < 1)
                {
                    keepConnectedTime = 1;
                }
            }
        }

        public GXModbusClientSetting()
        {
            Used = false;
            // Assigning through the properties runs the same validation as later assignments;
            // time_1s is in the supported list, so it is stored directly.
            CommInterval = IntervalType.time_1s;
            WaitTime = IntervalType.time_2min;
            KeepConnected = false;
            KeepConnectedTime = 1;
            
        }

        public static GXModbusClientSetting Clone(GXModbusClientSetting other)
        {
            // Shallow field copy; every field here is an enum, int or bool value.
            return (GXModbusClientSetting)other.MemberwiseClone();
        }

        /// <summary>
        /// The data contract serializer does not run the constructor, so this hook restores
        /// WaitTime and KeepConnectedTime, which are not data members. KeepConnected is not reset
        /// and keeps the bool default, false.
        /// </summary>
        [OnDeserializing]
        void SetDeserializeDefault(StreamingContext sc)
        {
            WaitTime = IntervalType.time_2min;
            KeepConnectedTime = 1;
        }

        public void ParseLine(string line)
        {
            string[] contents = StringHelper.SplitParamLine(line);
            // Field 0 is skipped, and fields 1 to 4 are each read only if present. The interval is
            // written to the backing field, bypassing the CommInterval clamp.
            if (contents.Length > 1) { commInterval = GetIntervalType(contents[1]); }//SendInterval
            if (contents.Length > 2) { WaitTime = GetIntervalType(contents[2]); }//SendTimeout
            // The comparison is case-sensitive, so only the exact text On enables keep-alive.
            if (contents.Length > 3) { KeepConnected = (contents[3] == "On"); }//KeepAlive
            if (contents.Length > 4) 
            {
                // int.TryParse sets time to 0 on failure, overriding this 1; the KeepConnectedTime
                // setter then raises 0 to 1.
                int time = 1; 
                int.TryParse(contents[4], out time); //KeepAliveTime
                KeepConnectedTime = time;
            }

        }

        public string GetUsedCommand()
        {
            if (!Used)
            {
                return "SClient,MODBUS,Off";
            }
            return "SClient,MODBUS,On";
        }

        public string GetSettingCommand()
        {
            List<string> setting = new List<string>();
            setting.Add("SModClient");
            // Only the interval is sent; for example time_500ms gives SModClient,500ms.
            setting.Add(GetIntervalString(CommInterval));
            return string.Join(",", setting);
        }

        private string GetIntervalString(IntervalType interval)
        {
            string interval_str = Enum.GetName(typeof(IntervalType), interval);
            // Names longer than five characters lose the time_ prefix, so time_1s becomes 1s;
            // shorter names such as None become Off.
            if (interval_str.Length > 5){ interval_str = interval_str.Replace("time_", ""); }
            else { interval_str = "Off"; }
            return interval_str;
        }

        private IntervalType GetIntervalType(string interval)
        {
            IntervalType intervalType = IntervalType.None;
            // The time_ prefix is added so that device text such as 2min maps to time_2min. On
            // failure TryParse sets the out value to the enum's default, not to the None
            // initializer.
            Enum.TryParse<IntervalType>("time_" + interval, out intervalType);
            return intervalType;
        }
    }
}
