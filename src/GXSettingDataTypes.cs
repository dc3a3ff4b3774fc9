using System;
using System.Runtime.Serialization;
using MelviRix.Device;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    #region enum define

    /// <summary>
    /// Output Type
    /// </summary>
    public enum OutputType
    {
        Alarm,
        Manual,
        Fail,
    }

    /// <summary>
    /// Alarm action
    /// </summary>
    public enum OutputActionType
    {
        And,
        Or,
        Reflash,
    }


    /// <summary>
    /// Alarm Off DO action
    /// </summary>
    public enum OutputAlarmOffDOActionType
    {
        Normal,
        Reset,
    }


    /// <summary>
    /// Alarm hold
    /// </summary>
    public enum OutputHoldType
    {
        Hold,
        Nonhold,

    }


    /// <summary>
    /// Alarm DO energize type
    /// </summary>
    public enum OutputEnergizeType
    {
        Energize,
        De_energize,
    }

    /// <summary>
    /// Switch output type
    /// </summary>
    public enum SwitchOutputType
    {
        Alarm,
        Manual
    }

    /// <summary>
    /// Switch action
    /// </summary>
    public enum SwitchActionType
    {
        And,
        Or
    }

    /// <summary>
    /// Switch power type
    /// </summary>
    public enum SwitchPowerType
    {
        Last,
        On,
        Off,
    }

    /// <summary>
    /// Alarm output type
    /// </summary>
    public enum AlarmOutputType
    {
        Off,
        DO,
        SW,
    }

    /// <summary>
    /// unit type
    /// </summary>
    public enum ModuleType
    {
        None,          //装着無し

        GM10,

        GX90EX,

        GX90XA_U2,        //ユニバーサル入力

        GX90XA_C1,        //電流入力
        GX90XA_L1,        //低ノイズ
        GX90XA_T1,        //熱電対入力
        GX90XD,           //DI
        GX90YD,           //DO
        GX90WD,           //WE
        GX90XP,           //パルス入力

        GX90XA_H0,        //高分解能ユニバーサル入力

        GX90XA_R1,        //高分解能低ノイズ
        GX90XA_V1,        //高分解能電圧
        /// <summary>
        /// Unknown is pinned to 100, so members added before it do not move its value.
        /// </summary>
        Unknown = 100     //その他

    }



    /// <summary>
    /// Signal cutoff output method
    /// </summary>
    public enum CutLowOutputType
    {
        Zero,       // 0V、no pulse
        Linear,     // linear output below input low range limit
    }


    /// <summary>
    /// Recording mode
    /// </summary>
    public enum RecordingMode
    {
        Free,
        Repeat,
        Single
    }

    /// <summary>
    /// Sensor burnout type
    /// </summary>
    public enum ChBurnoutType
    {
        Off,
        Up,
        Down
    }

    /// <summary>
    /// Calculation method
    /// </summary>
    public  enum ChCalcType
    {
        Off,
        Delta,
        Scale,
        Sqrt,
        LogT1,
        LogT2,
        LogT3
    }

    /// <summary>
    /// Member names are written verbatim into the command line by GetCommand and parsed back by
    /// name, so renaming one changes the text format.
    /// </summary>
    public enum GXModbusClientCommandType
    {
        Off,
        Write,
        Read,
    }

    /// <summary>
    /// Data type
    /// </summary>
    public enum GXModbusClientDataType
    {
        /// <summary>
        /// The _B and _L suffixes mark byte-order variants of the same 32-bit type; the names are
        /// part of the command text.
        /// </summary>
        BIT,
        INT16,
        UINT16,
        INT32_B,
        INT32_L,
        UINT32_B,
        UINT32_L,
        FLOAT_B,
        FLOAT_L,
    }

    /// <summary>
    /// Member names appear verbatim in the command text, so they must not be renamed.
    /// </summary>
    public enum GXChannelType
    {
        IO,
        Math,
        Com,
    }

    public enum InputType
    {
        Skip,
        Volt,
        GS,
        TC,
        RTD,
        DI,
        Current,
        Pulse,
        PulseInput,
        OHM,

    }

    /// <summary>
    /// record interval
    /// </summary>
    public enum IntervalType
    {
        /// <summary>
        /// None is 0 and means no interval; the other members hold the interval in milliseconds, so
        /// time_1min is 60 × 1000 = 60000.
        /// </summary>
        None,

        time_1ms = 1,
        time_2ms = 2,
        time_5ms = 5,
        time_10ms = 10,
        time_20ms = 20,
        time_50ms = 50,
        time_100ms = 100,
        time_200ms = 200,
        time_500ms = 500,
        time_1s = 1000,
        time_2s = 2000,
        time_5s = 5000,
        time_10s = 10000,
        time_15s = 15000,
        time_20s = 20000,
        time_30s = 30000,
        time_1min = 60000,
        time_2min = 120000,
        time_5min = 300000,
        time_10min = 600000,
        time_15min = 900000,
        time_20min = 1200000,
        time_30min = 1800000,

    }

    /// <summary>
    /// Values are in seconds, unlike IntervalType, which uses milliseconds; for example, time_1h is
    /// 3600 and time_31day is 2678400, well within int range.
    /// </summary>
    public enum DataLengthType
    {
        time_2min = 120,
        time_5min = 300,
        time_10min = 600,
        time_20min = 1200,
        time_30min = 1800,
        time_1h = (60 * 60),
        time_2h = (60 * 60 * 2),
        time_3h = (60 * 60 * 3),
        time_4h = (60 * 60 * 4),
        time_6h = (60 * 60 * 6),
        time_8h = (60 * 60 * 8),
        time_12h = (60 * 60 * 12),
        time_1day = (60 * 60 * 24),
        time_2day = (60 * 60 * 24 * 2),
        time_3day = (60 * 60 * 24 * 3),
        time_5day = (60 * 60 * 24 * 5),
        time_7day = (60 * 60 * 24 * 7),
        time_14day = (60 * 60 * 24 * 14),
        time_31day = 60 * 60 * 24 * 31
    }

    /// <summary>
    /// time for re-alarm
    /// </summary>
    public enum ReAlarmIntervalType
    {
        /// <summary>
        /// Values are in milliseconds, like IntervalType.
        /// </summary>
        time_500ms = 500,
        time_1s = 1000,
        time_2s = 2000
    }

    /// <summary>
    /// module's measure mode
    /// </summary>
    public enum ModuleAIADIntegrateType
    {
        None,
        Auto,
        Hz50,
        Hz60,
        Common,
    }

    /// <summary>
    /// module's input mode
    /// </summary>
    public enum ModuleAIMode
    {
        None,
        LowNoise_2CH,
        LowNoise_6CH,
        Normal,
    }

    /// <summary>
    /// module's input mode
    /// </summary>
    public enum ModuleDIMode
    {
        None,
        Normal,
        Remote,
    }

    /// <summary>
    /// unit's measure mode
    /// </summary>
    public enum UnitMeasMode
    {
        Normal,
        HighSpeed,
        DualInterval,
        None,
    }

    /// <summary>
    /// result of a device read or write
    /// </summary>
    public enum GXCommError
    {
        OK,
        NetworkError,
        UnknownModel,
        SetScanIntervalError,
        SetMonitorGroupError,
        DeviceResponseError,
        SendDumpFileError,
    }

    /// <summary>
    /// unit type
    /// </summary>
    public enum UnitType
    {
        GM10,
        GX10,
        GX20,
        GP10,
        GP20,
    }

    public enum DataFileNameType
    {
        Date, //0
        Serial,
    }

    public enum FileFormatType
    {
        Binary,
        Text,
    }

    public enum FileType
    {
        /// <summary>
        /// Display_Event and Event follow on as 1 and 2.
        /// </summary>
        Display = 0x00,
        Display_Event,
        Event,
    }
    
    #endregion

    #region data defined

 
    [DataContract]
    public struct DataSaveSetting
    {
        [DataMember]
        public string directoryName;

        [DataMember]
        public string fileHeader;

        [DataMember]
        public DataFileNameType fileNameType;

        [DataMember]
        public string id;

        [DataMember]
        public FileFormatType fileFormatType;

    }

    [DataContract]
    public struct RecordingSetting
    {
        /// <summary>
        /// NonSerialized has no effect on DataContract serialization; this field is left out only
        /// because it lacks DataMember.
        /// </summary>
        [NonSerialized]
        public FileType fileType;

        /// <summary>
        /// Stored as a double, not as an IntervalType, so a serialized value is not limited to the
        /// enum members.
        /// </summary>
        [DataMember]
        public double recordInterval;

        /// <summary>
        /// Like fileType, this is excluded because it has no DataMember, so it takes its default
        /// value after deserialization.
        /// </summary>
        [NonSerialized]
        public RecordingMode recordingMode;

        [DataMember]
        public int dataLength;
    }

    #endregion
}
