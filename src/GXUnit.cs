/*
 * Holds the configuration of one recorder unit: its modules with their measurement channels, math
 * and communication channel lists, option strings, relay switches, monitor groups, math constants
 * and Modbus client servers and commands, of which only the DataMember fields are serialized.
 * Modules are built by a type switch in CreateModule and looked up either by unit and module
 * number or by list position. Channel queries walk the modules first and then the math and
 * communication lists, in that order. Option strings gate behaviour: Modbus entries are only
 * stored, and communication or math channel limits are only nonzero, when "/MC" or "/MT" is
 * present, so options must be loaded before those calls. The validation methods derive usable
 * channel counts from unit type, suffix code, measurement mode and the master group's monitor
 * interval, and create or flag channels to match, while static helpers compare the module lists of
 * two units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using MelviRix.Data.Core;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// Only DataMember items are serialized: the module, math and communication channel lists,
    /// monitor groups, UnitType, MeasMode and MasterMonitorGroupNo. The KnownType list lets the
    /// serializer rebuild each concrete module and channel subclass stored in those base-typed
    /// lists, so a new module or channel class must be listed here to round-trip.
    /// </summary>
    [DataContract]
    [KnownType(typeof(GXModuleGX90WD))]
    [KnownType(typeof(GXModuleGX90XA_C1))]
    [KnownType(typeof(GXModuleGX90XA_L1))]
    [KnownType(typeof(GXModuleGX90XA_T1))]
    [KnownType(typeof(GXModuleGX90XA_U2))]
    [KnownType(typeof(GXModuleGX90XA_H0))]
    [KnownType(typeof(GXModuleGX90XA_R1))]
    [KnownType(typeof(GXModuleGX90XA_V1))]
    [KnownType(typeof(GXModuleGX90XD))]
    [KnownType(typeof(GXModuleGX90XP))]
    [KnownType(typeof(GXModuleGX90YD))]
    [KnownType(typeof(GXModuleGX90EX))]
    [KnownType(typeof(GXChannelMath))]
    [KnownType(typeof(GXChannelComm))]
    [KnownType(typeof(GXModuleUnknown))]
    public class GXUnit
    {
        #region private member

        //! 2017.05.24 Add modules -> modules and installed modules
        [DataMember]
        protected List<GXModule> modules = new List<GXModule>();
        /// <summary>
        /// Not a DataMember, so installed modules are not serialized; SetDeserializeDefault
        /// recreates this list empty.
        /// </summary>
        protected List<GXModule> installedModules = new List<GXModule>();
        
        /// <summary>
        /// Math channels in insertion order; CheckMathChannelValidation appends to this list and
        /// marks validity by list position, and GetMathChannels hands out this same list object.
        /// </summary>
        [DataMember]
        protected List<GXChannel> mathChannels = new List<GXChannel>();
        /// <summary>
        /// Communication channels in insertion order; validity is set by position in
        /// CheckCommChannelValidation, and GetCANCommChannelEndIndex counts the run of valid
        /// entries from the start of this list.
        /// </summary>
        [DataMember]
        protected List<GXChannel> commChannels = new List<GXChannel>();

        /// <summary>
        /// Option strings tested by exact match in IsOptionOn; AddOption does no duplicate check,
        /// so the same option may appear more than once.
        /// </summary>
        protected List<String> options = new List<string>();
        /// <summary>
        /// Sub-units are found by GetSubUnit through a linear scan that returns the first entry
        /// with a matching UnitNo.
        /// </summary>
        protected List<GXSubUnit> subUnits = new List<GXSubUnit>();

        //! List of Relay Switch
        protected List<GXSwitch> switches = new List<GXSwitch>();

        //! List of MonitorGroups
        [DataMember]
        protected List<GXMonitorGroup> monitorGroups = null;

        //! Measurement mode
        protected UnitMeasMode measMode = UnitMeasMode.Normal;

        //! How many entries are reserved for command Channel which can be entered by CAN
        private static readonly int MaxCANReservedCommChannelNum = 200;

        //! Number limit of Modbus client commands, servers which WT can set
        public static readonly int WTUseModbusClientCountMax = 4;

        //! 登録した数式定数のリスト
        protected Dictionary<int, double> mathConstants = null;
        #endregion

        #region property
        /// <summary>
        /// Not serialized; CopyUnitInfo carries it over together with IsFtpPwd and FtpPort, and
        /// SetDeviceDirectory sets it from inside the assembly.
        /// </summary>
        public string DeviceDirectory
        {
            get;
            set;
        }

        public bool IsFtpPwd
        {
            get;
            set;
        }

        public string FtpPort
        {
            get;
            set;
        }

        //! GM10, GP10, GX20, GP20 or GX90XA
        [DataMember]
        public string UnitType
        {
            // Compared as exact strings by the channel limit and range methods; a value other than
            // those they name falls to their suffix-based branches or gets no type-specific limit.
            get;
            set;
        }

        //! -1 or -2
        public string UnitSuffixCode
        {
            // For unit types other than GP10 and GX10, only "-1" and "-2" select nonzero limits in
            // GetValidCommChannelNum and GetValidMathChannelNum; any other suffix leaves those
            // limits at 0.
            get;
            set;
        }

        public string SerialNo
        {
            get;
            set;
        }

        /// <summary>
        /// Parsed by GetVersionNo at fixed character positions; Initialize and deserialization both
        /// reset it to the empty string.
        /// </summary>
        public string VersionNo
        {
            get;
            set;
        }

        //! Get or Set Option List
        public List<String> Options
        {
            // Returns the live list, so a caller adding to or clearing it changes IsOptionOn
            // results at once; the setter swaps in the caller's list object.
            get { return options; }
            set { options = value; }
        }

        //! Get or Set segment of temperature("C" or "F")
        public bool IsCelsius
        {
            // CreateModule passes this flag to the analog module constructors that accept it, so
            // it has to be set before AddModule or AddInstalledModule for those modules to receive
            // it.
            get;
            set;
        }

        /// <summary>
        /// Initialize fills it with a DATA0, binary, date-named setting, while deserialization only
        /// creates a DataSaveSetting with its own defaults.
        /// </summary>
        public DataSaveSetting SaveSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Assignments through this setter, including the one Initialize makes, rebuild the monitor
        /// groups whenever the mode actually changes.
        /// </summary>
        [DataMember]
        public UnitMeasMode MeasMode
        {
            get { return measMode; }
            set
            {
                // Only a real change resets the groups, so setting the same mode again keeps
                // existing group intervals and recording settings.
                if (measMode != value)
                {
                    measMode = value;
                    // Replaces every group with fresh ones, group 1 plus group 2 when the new mode
                    // is DualInterval, which drops intervals and recording settings set on the old
                    // groups.
                    InitMonitorGroups();
                }
            }
        }
        
        public List<GXMonitorGroup> MonitorGroups
        {
            get
            {
                // Builds the default groups lazily when the field is null, for instance when
                // deserialized data carried no group list.
                if (monitorGroups == null)
                {
                    InitMonitorGroups();
                }
                return monitorGroups;
            }
            set
            {
                // Stores the list as given, including null, which the getter then replaces with
                // default groups on the next read.
                monitorGroups = value;
            }
        }

        /// <summary>
        /// Picks the group whose monitor interval drives the math and communication channel limits,
        /// and the only group that receives math and communication channels in
        /// MakeGroupCollectChannels; Initialize sets it to 1.
        /// </summary>
        [DataMember]
        public int MasterMonitorGroupNo
        {
            get;
            set;
        }

        /// <summary>
        /// Not serialized and not recreated in SetDeserializeDefault, so after deserialization it
        /// stays null until ClearModbusClientServer, ClearModbus or AddModbusClientServer creates a
        /// list.
        /// </summary>
        public List<GXModbusClientServer> ModbusClientServers
        {
            get;
            set;
        }

        /// <summary>
        /// Like the server list, this is null after deserialization until
        /// ClearModbusClientCommands, ClearModbus or AddModbusClientCommand creates it.
        /// </summary>
        public List<GXModbusClientCommand> ModbusClientCommands
        {
            get;
            set;
        }

        /// <summary>
        /// Not serialized; SetDeserializeDefault gives it a new default instance, and CopyUnitInfo
        /// replaces it with a clone of the source's setting.
        /// </summary>
        public GXModbusClientSetting ModbusClientSetting
        {
            get;
            set;
        }

        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GXUnit()
        {
            // Runs the same reset as Initialize, which also creates monitor group 1 and the
            // default save setting.
            Initialize();
        }

        public GXUnit(String unitType, String suffixCode, String serialNo, String versionNo)
        {
            // Initialize runs first so its empty defaults do not overwrite the identity strings
            // set below.
            Initialize();
            this.UnitType = unitType;
            this.UnitSuffixCode = suffixCode;
            this.SerialNo = serialNo;
            this.VersionNo = versionNo;
        }
        #endregion

        #region public method
        /// <summary>
        /// Initialize variables.
        /// </summary>
        public void Initialize() 
        {
            // Identity strings start empty rather than null, which lets GetVersionNo pad and parse
            // VersionNo directly.
            this.UnitType = "";
            this.UnitSuffixCode = "";
            this.SerialNo = "";
            this.VersionNo = "";

            this.IsCelsius = true;
            // Assigned through the property, so when the previous mode was not Normal the groups
            // are rebuilt here; the InitMonitorGroups call below rebuilds them in any case.
            MeasMode = UnitMeasMode.Normal;
            // InitMonitorGroups creates group 1 on every call, so the default master group exists
            // after each reset.
            MasterMonitorGroupNo = 1;

            // Rebuilding unconditionally drops any intervals or recording settings that callers
            // set on the previous groups.
            InitMonitorGroups();

            // A new DataSaveSetting object on each reset, so a caller still holding the old one no
            // longer changes this unit's setting.
            SaveSetting = new DataSaveSetting()
            {
                directoryName = "DATA0",
                fileFormatType = FileFormatType.Binary,
                fileHeader = "",
                fileNameType = DataFileNameType.Date,
                id = ""
            };

            // Clearing instead of reassigning keeps the same list objects, so lists returned
            // earlier by GXModules, GetMathChannels or GetCommChannels show the emptied contents.
            modules.Clear();
            installedModules.Clear();
            mathChannels.Clear();
            commChannels.Clear();
            options.Clear();
            subUnits.Clear();
            switches.Clear();
            // Null stands for no constants; AddMathConstant creates the dictionary on first use
            // and the getters treat null as empty.
            mathConstants = null;
            // The Modbus lists and setting are replaced with new objects rather than cleared,
            // unlike the lists above.
            ModbusClientServers = new List<GXModbusClientServer>();
            ModbusClientCommands = new List<GXModbusClientCommand>();
            ModbusClientSetting = new GXModbusClientSetting();
        }

        public void InitMonitorGroups()
        {
            // Goes through the property setter; the numbers 1 and 2 given here are what
            // GetMonitorGroup and the SetMonitorGroup methods search for.
            this.MonitorGroups = new List<GXMonitorGroup>();
            this.MonitorGroups.Add(new GXMonitorGroup(1));
            // Reads MeasMode, so when called from the MeasMode setter the new mode is already
            // stored and decides whether group 2 is created.
            if (MeasMode == UnitMeasMode.DualInterval)
            {
                MonitorGroups.Add(new GXMonitorGroup(2));
            }
        }

        public GXMonitorGroup GetMonitorGroup(int groupNo)
        {
            GXMonitorGroup monitorGroup = null;
            if (MonitorGroups != null)
            {
                // Stops at the first group whose MonitorGroupNo matches; a number with no group,
                // such as 2 outside DualInterval mode, leaves the result null.
                for (int i = 0; i < MonitorGroups.Count && monitorGroup == null; i++)
                {
                    if (MonitorGroups[i].MonitorGroupNo == groupNo)
                    {
                        monitorGroup = MonitorGroups[i];
                    }
                }
            }
            return monitorGroup;
        }

        public void SetMonitorGroupMonitorInterval(int groupNo, double interval)
        {
            // Does nothing when no group has that number, for example group 2 in Normal or
            // HighSpeed mode.
            GXMonitorGroup monitorGroup = MonitorGroups.Where(g => g.MonitorGroupNo == groupNo).FirstOrDefault();
            if (monitorGroup != null)
            {
                monitorGroup.MonitorInterval = interval;
            }
        }

        public void SetMonitorGroupRecordSetting(int groupNo, RecordingSetting recordSetting)
        {
            // Unknown group numbers are ignored, as in SetMonitorGroupMonitorInterval, so the
            // setting is lost without an error.
            GXMonitorGroup monitorGroup = MonitorGroups.Where(g => g.MonitorGroupNo == groupNo).FirstOrDefault();
            if (monitorGroup != null)
            {
                monitorGroup.RecordingSetting = recordSetting;
            }
        }

        public double GetMonitorGroupMonitorInterval(int groupNo)
        {
            // Falls back to 1.0 when the group does not exist. The channel validation methods
            // multiply this value by 1000 and truncate it to int before casting to IntervalType,
            // so 0.01 becomes 10 and the 1.0 fallback becomes 1000.
            double interval = 1.0;
            GXMonitorGroup monitorGroup = MonitorGroups.Where(g => g.MonitorGroupNo == groupNo).FirstOrDefault();
            if (monitorGroup != null)
            {
                interval = monitorGroup.MonitorInterval;
            }
            return interval;
        }

        /// <summary>
        /// Copies unit information of the specified unit..
        /// </summary>
        /// <param name="unit">Information of this unit is copied.</param>
        public void CopyUnitInfo(GXUnit unit) 
        {
            // UnitType is not copied, so the target keeps its own type, which CreateModule and the
            // limit methods read; modules, channels, monitor groups and math constants are not
            // copied either.
            this.UnitSuffixCode = unit.UnitSuffixCode;
            this.SerialNo = unit.SerialNo;
            this.VersionNo = unit.VersionNo;
            this.DeviceDirectory = unit.DeviceDirectory;
            this.IsFtpPwd = unit.IsFtpPwd;
            this.FtpPort = unit.FtpPort;
            // Options are copied first because AddModbusClientServer and AddModbusClientCommand
            // check for /MC. Modbus servers and commands are not cleared first, so entries already
            // here merge by RegisterNo or CommandNo. ModbusClientSetting is copied, not shared.
            this.Options.Clear();
            // Reads each option through GetOption and adds it to this unit's list, so the two
            // units do not share one list object.
            for (int i = 0; i < unit.GetOptionNum(); i++) 
            {
                this.AddOption(unit.GetOption(i));
            }

            // Clearing first makes the target's switch list mirror the source's, with each entry
            // passed through GXSwitch.Clone before it is added.
            this.ClearSwitch();
            int switchCount = unit.GetSwitchNum();
            for (int i = 0; i < switchCount; i++)
            {
                this.AddSwitch(GXSwitch.Clone(unit.GetSwitchByIndex(i)));
            }

            // Each server goes through AddModbusClientServer, so if the options just copied lack
            // "/MC" none of them are stored.
            int mcServerCount = unit.GetModbusClientServerNum();
            for (int i = 0; i < mcServerCount; i++)
            {
                this.AddModbusClientServer(GXModbusClientServer.Clone(unit.GetModbusClientServerByIndex(i)));
            }

            // Commands follow servers and are also dropped when "/MC" is absent from the copied
            // options.
            int mcCommandCount = unit.GetModbusClientCommandNum();
            for (int i = 0; i < mcCommandCount; i++)
            {
                this.AddModbusClientCommand(GXModbusClientCommand.Clone(unit.GetModbusClientCommandByIndex(i)));
            }

            this.ModbusClientSetting = GXModbusClientSetting.Clone(unit.ModbusClientSetting);
        }

        /// <summary>
        /// Packs the version string into one comparable integer: the digit at index 1 fills bits 24
        /// and up, the two characters at index 3 bits 16 to 23, and the two at index 6 bits 8 to
        /// 15, leaving the low byte 0.
        /// </summary>
        public int GetVersionNo() 
        {
            int vMajor = 0;
            int vMinor = 0;
            int vState = 0;

            // The substring positions need 8 characters, so a shorter string, such as the empty
            // default set by Initialize, is padded and its missing fields count as 0.
            string version = this.VersionNo.PadRight(8);
            // TryParse leaves 0 in the output when it fails, so a non-numeric character or a
            // padded blank contributes 0 to its field.
            int.TryParse(version.Substring(1, 1), out vMajor);
            int.TryParse(version.Substring(3, 2), out vMinor);
            int.TryParse(version.Substring(6, 2), out vState);

            // For a string laid out like "R1.02.03", major 1, minor 2 and state 3 give (1 << 24) |
            // (2 << 16) | (3 << 8) = 16777216 + 131072 + 768 = 16909056, so a later version
            // compares as a larger number.
            return (vMajor << 24) | (vMinor << 16) | (vState << 8);
        }

        public void AddSubUnit(int unitNo) 
        {
            // No check for an existing sub-unit with the same number; GetSubUnit then returns the
            // earliest one added.
            subUnits.Add(new GXSubUnit(unitNo));
        }

        public GXSubUnit GetSubUnit(int unitNo) 
        {
            GXSubUnit target = null;
            for (int i = 0; target == null && i < subUnits.Count; i++) 
            {
                if (subUnits[i].UnitNo == unitNo) 
                {
                    target = subUnits[i];
                }
            }
            // Null when no sub-unit carries that number.
            return target;
        }

        public void AddModule(Int32 unitNo, ModuleType type, Int32 moduleNo, String serialNo, String versionNo, string status) 
        {
            // The module is built for this unit's current UnitType and IsCelsius, so both should
            // be set first; a repeated unit and module number is not rejected, and GetModule
            // returns the earlier entry.
            modules.Add(CreateModule(this.UnitType, unitNo, type, moduleNo, serialNo, versionNo, status));
        }

        public void AddInstalledModule(Int32 unitNo, ModuleType type, Int32 moduleNo, String serialNo, String versionNo, string status)
        {
            // Same construction as AddModule, but the result goes to the separate unserialized
            // installed list, which channel queries, validation and HasModule do not read.
            installedModules.Add(CreateModule(this.UnitType, unitNo, type, moduleNo, serialNo, versionNo, status));
        }

        /// <summary>
        /// Determines whether the specified type module is installed in the unit.
        /// </summary>
        /// <param name="type">Module type.</param>
        /// <returns>true: installed; false: not installed.</returns>
        public bool HasModule(ModuleType type) 
        {
            bool excist = false;
            String typeName = type.ToString();
            for (int i = 0; i < modules.Count && !excist; i++) 
            {
                // Compares the end of the module's runtime class name with the enum name, so
                // ModuleType.GX90XD matches an instance of GXModuleGX90XD; the test uses the
                // class, not each module's ModuleType property, and the loop stops at the first
                // match.
                excist = modules[i].GetType().ToString().EndsWith(typeName);
            }
            return excist;
        }

        /// <summary>
        /// Determines whether an unknown module is installed.
        /// </summary>
        public bool HasUnknownModule()
        {
            bool excist = false;
            for (int i = 0; i < modules.Count && !excist; i++)
            {
                // Uses the ModuleType property rather than the class name, unlike HasModule, and
                // stops at the first Unknown entry.
                excist = (modules[i].ModuleType == ModuleType.Unknown);
            }
            return excist;
        }

        /// <summary>
        /// Gets the module from unit number and module number.
        /// </summary>
        /// <param name="unitNo">Unit number.</param>
        /// <param name="moduleNo">Module number.</param>
        public GXModule GetModule(Int32 unitNo, Int32 moduleNo) 
        {
            GXModule target = null;
            // Linear scan returning the first module that matches both numbers, or null when none
            // does.
            for (int i = 0; target == null && i < modules.Count; i++) 
            {
                if (modules[i].UnitNo == unitNo && modules[i].ModuleNo == moduleNo)
                {
                    target = modules[i];
                }
            }
            return target;
        }

        public GXModule GetInstalledModule(Int32 unitNo, Int32 moduleNo)
        {
            // Same lookup over the installed list; the overload further down takes a list position
            // instead of numbers.
            GXModule target = null;
            for (int i = 0; target == null && i < installedModules.Count; i++)
            {
                if (installedModules[i].UnitNo == unitNo && installedModules[i].ModuleNo == moduleNo)
                {
                    target = installedModules[i];
                }
            }
            return target;
        }

        /// <summary>
        /// Gets the module by index.
        /// </summary>
        /// <param name="moduleIndex">Module index.</param>
        public GXModule GetModuleByIndex(int moduleIndex)
        {
            GXModule target = null;
            // Out-of-range positions, negative ones included, return null instead of throwing.
            if (moduleIndex >= 0 && moduleIndex < modules.Count)
            {
                target = modules[moduleIndex];
            }
            return target;
        }

        /// <summary>
        /// Gets the module number.
        /// </summary>
        public Int32 GetModuleNum()
        {
            return modules.Count;
        }

        public Int32 GetInstalledModuleNum()
        {
            // Count() here is the LINQ extension, which on a List gives the same value as its
            // Count property.
            return installedModules.Count();
        }

        public GXModule GetInstalledModule(int index)
        {
            GXModule target = null;
            if (index >= 0 && index < installedModules.Count)
            {
                // ElementAt on a List indexes it directly, so this returns the entry at that
                // position.
                target = installedModules.ElementAt(index);
            }
            return target;
        }

        /// <summary>
        /// Determines whether all modules are valid or invalid.
        /// </summary>
        /// <returns>true: valid; false: not valid.</returns>
        public Boolean IsModuleValid()
        {
            // An empty module list counts as valid, and the loop stops at the first module whose
            // IsValid returns false.
            bool valid = true;
            int moduleCount = modules.Count;
            for (int i = 0; valid && i < moduleCount; i++) 
            {
                valid = GetModuleByIndex(i).IsValid();
            }
            return valid;
        }

        /// <summary>
        /// Adds the math channel.
        /// </summary>
        /// <param name="chNo">Channel number.</param>
        /// <returns>Added channel.</returns>
        public GXChannel AddMathChannel(Int32 chNo) 
        {
            // The channel is created from its number alone and appended without a duplicate check,
            // so GetMathChannel returns the earliest entry with that number.
            GXChannel channel = new GXChannelMath(chNo);
            mathChannels.Add(channel);

            return channel;
        }

        /// <summary>
        /// Adds the communication channel.
        /// </summary>
        /// <param name="chNo">Channel number.</param>
        /// <returns>Added channel.</returns>
        public GXChannel AddCommChannel(Int32 chNo)
        {
            // Appended without a duplicate check; GetCommChannel returns the earliest entry with a
            // given number.
            GXChannel channel = new GXChannelComm(chNo);
            commChannels.Add(channel);

            return channel;
        }

        /// <summary>
        /// Gets input channel instance.
        /// </summary>
        /// <param name="moduleIndex">Module index.</param>
        /// <param name="chIndex">Channel index.</param>
        public GXChannel GetInputChannel(int moduleIndex, int chIndex) 
        {
            GXChannel target = null;
            // A bad moduleIndex yields a count of 0 from GetInputChannelNumByModuleIndex, so the
            // count test below also keeps modules from being indexed out of range.
            int count = this.GetInputChannelNumByModuleIndex(moduleIndex);
            if (count > 0 && chIndex >= 0 && chIndex < count) 
            {
                target = modules[moduleIndex].GetInputChannel(chIndex);
            }
            return target;
        }

        /// <summary>
        /// Gets input output instance.
        /// </summary>
        /// <param name="moduleIndex">Module index.</param>
        /// <param name="chIndex">Channel index.</param>
        public GXChannel GetOutputChannel(int moduleIndex, int chIndex)
        {
            GXChannel target = null;
            // Same guard as GetInputChannel, using the module's output count.
            int count = this.GetOutputChannelNumByModuleIndex(moduleIndex);
            if (count > 0 && chIndex >= 0 && chIndex < count)
            {
                target = modules[moduleIndex].GetOutputChannel(chIndex);
            }
            return target;
        }

        /// <summary>
        /// Gets the measured channel.
        /// </summary>
        /// <param name="chNo">Channel number.</param>
        /// <returns>Found channel. If not found, returns null</returns>
        public GXChannel GetMeasChannel(Int32 chNo) 
        {
            GXChannel target = null;
            // Asks each module in list order for the channel number and keeps the first non-null
            // answer; math and communication channels are not searched.
            for (int i = 0; target == null && i < modules.Count; i++ ) 
            {
                target = modules[i].GetChannel(chNo);
            }
            return target;
        }

        /// <summary>
        /// Gets the math channel.
        /// </summary>
        /// <param name="chNo">Channel number.</param>
        /// <returns>Found channel. If not found, returns null</returns>
        public GXChannel GetMathChannel(Int32 chNo)
        {
            GXChannel target = null;
            for (int i = 0; target == null  && i < mathChannels.Count; i++) 
            {
                // Matches on ChInfo.no, the numeric channel number that CheckMathChannelValidation
                // gets from ChannelNoHelper.Convert for channels it creates.
                if (mathChannels[i].ChInfo.no == chNo) 
                {
                    target = mathChannels[i];
                }
            }
            return target;
        }

        /// <summary>
        /// Gets the communication channel.
        /// </summary>
        /// <param name="chNo">Channel number.</param>
        /// <returns>Found channel. If not found, returns null</returns>
        public GXChannel GetCommChannel(Int32 chNo)
        {
            GXChannel target = null;
            for (int i = 0; target == null && i < commChannels.Count; i++)
            {
                // Matches on ChInfo.no and returns the first communication channel with that
                // number, or null.
                if (commChannels[i].ChInfo.no == chNo)
                {
                    target = commChannels[i];
                }
            }
            return target;
        }


        /// <summary>
        /// Gets the math channel.
        /// </summary>
        /// <param name="chIndex">Channel index.</param>
        /// <returns>Found channel. If not found, returns null</returns>
        public GXChannel GetMathChannelByIndex(int chIndex)
        {
            GXChannel target = null;
            // Positions outside the list return null rather than throwing.
            if (chIndex >= 0 && chIndex < mathChannels.Count)
            {
                target = mathChannels[chIndex];
            }
            return target;
        }

        /// <summary>
        /// Gets the communication channel.
        /// </summary>
        /// <param name="chIndex">Channel index.</param>
        /// <returns>Found channel. If not found, returns null</returns>
        public GXChannel GetCommChannelByIndex(int chIndex)
        {
            GXChannel target = null;
            // Positions outside the list return null rather than throwing.
            if (chIndex >= 0 && chIndex < commChannels.Count)
            {
                target = commChannels[chIndex];
            }
            return target;
        }

        /// <summary>
        /// Gets the measure channel number.
        /// </summary>
        /// <returns>Measurement channel number.</returns>
        public Int32 GetMeasChNum() 
        {
            Int32 chNum = 0;

            // Adds each module's declared input and output counts whether or not the channels are
            // used or valid; GetUseChannelCount counts only used ones.
            foreach (GXModule module in modules)
            {
                chNum += module.InputChNum;
                chNum += module.OutputChNum;
            }
            return chNum;
        }

        /// <summary>
        /// Gets the math channel number.
        /// </summary>
        /// <returns>Math channel number</returns>
        public Int32 GetMathChNum() 
        {
            // Counts every entry, valid or not; CheckMathChannelValidation starts appending new
            // channels from this count.
            return mathChannels.Count;
        }

        /// <summary>
        /// Gets the communication channel number.
        /// </summary>
        /// <returns>Communication channel number</returns>
        public Int32 GetCommChNum() 
        {
            // Counts every entry, valid or not; CheckCommChannelValidation starts appending new
            // channels from this count.
            return commChannels.Count;
        }

        public Boolean HasDOChannel()
        {
            // Only a valid output channel of the GXChannelDO class counts; the break leaves just
            // the inner loop, so later modules are still walked but cannot turn the result back to
            // false.
            bool hasDO = false;
            foreach (GXModule module in modules)
            {
                if (module != null)
                {
                    int outputCount = module.OutputChNum;
                    for (int j = 0; j < outputCount; j++)
                    {
                        GXChannel channel = module.GetOutputChannel(j);
                        if (channel != null && channel is GXChannelDO && channel.Valid)
                        {
                            hasDO = true;
                            break;
                        }
                    }
                }
            }
            return hasDO;
        }

        /// <summary>
        /// Gets input channel number of specified module number.
        /// </summary>
        /// <param name="moduleNo">Module number.</param>
        public Int32 GetInputChannelNumByModuleNo(int unitNo, int moduleNo)
        {
            Int32 count = 0;
            // Returns 0 both for a missing module and for a module without inputs, so the two
            // cases look the same to callers.
            GXModule module = GetModule(unitNo, moduleNo);
            if (module != null)
            {
                count = module.InputChNum;
            }
            return count;
        }

        /// <summary>
        /// Gets output channel number of specified module number.
        /// </summary>
        /// <param name="moduleNo">Module number.</param>
        public Int32 GetOutputChannelNumByModuleNo(int unitNo, int moduleNo)
        {
            Int32 count = 0;
            // Returns 0 both for a missing module and for a module without outputs.
            GXModule module = GetModule(unitNo, moduleNo);
            if (module != null)
            {
                count = module.OutputChNum;
            }
            return count;
        }

        /// <summary>
        /// Gets input channel number of specified module index.
        /// </summary>
        /// <param name="moduleIndex">module index.</param>
        public Int32 GetInputChannelNumByModuleIndex(Int32 moduleIndex)
        {
            Int32 count = 0;
            // An index outside the module list gives 0, which GetInputChannel relies on as its
            // bounds check.
            if (moduleIndex >= 0 && moduleIndex < modules.Count) 
            {
                count = modules[moduleIndex].InputChNum;
            }
            return count;
        }

        /// <summary>
        /// Gets analog input channels
        /// </summary>
        public List<GXChannel> GetAIChannels()
        {
            // Collects input channels of the GXChannelAI or GXChannelAICurrent classes, in module
            // order and then channel order, without checking whether they are used or valid.
            List<GXChannel> aiChannels = new List<GXChannel>();
            int moduleCount = this.GetModuleNum();
            for (int i = 0; i < moduleCount; i++)
            {
                GXModule module = GetModuleByIndex(i);
                for (int j = 0; j < module.InputChNum; j++)
                {
                    GXChannel channel = module.GetInputChannel(j);
                    if (channel is GXChannelAI || channel is GXChannelAICurrent) 
                    {
                        aiChannels.Add(channel);
                    }
                }
            }
            return aiChannels;
        }

        public List<GXChannel> GetUseAIChannels()
        {
            // Keeps the module and channel order of GetAIChannels and drops entries whose IsUsed
            // is false.
            return this.GetAIChannels().FindAll(delegate(GXChannel item)
            {
                return item.IsUsed();
            });
        }

        public List<GXChannel> GetUseMathChannels()
        {
            // FindAll builds a new list, so callers can change it without altering the unit's math
            // list, while the channel objects themselves are shared.
            return this.mathChannels.FindAll(delegate(GXChannel item)
            {
                return item.IsUsed();
            });           
        }

        public List<GXChannel> GetUseCommChannels()
        {
            // Returns a new list of the used communication channels; the channel objects are the
            // same ones held by the unit.
            return this.commChannels.FindAll(delegate(GXChannel item)
            {
                return item.IsUsed();
            });           
        }

        /// <summary>
        /// Gets the math channels.
        /// </summary>
        public List<GXChannel> GetMathChannels()
        {
            // Returns the internal list itself, so additions or removals by callers change the
            // unit's math channels directly.
            return mathChannels;
        }

        /// <summary>
        /// Gets the communication channels.
        /// </summary>
        public List<GXChannel> GetCommChannels()
        {
            // Returns the internal list itself, so callers change the unit's communication
            // channels when they change it.
            return commChannels;
        }

        /// <summary>
        /// Gets output channel number of specified module index.
        /// </summary>
        /// <param name="moduleIndex">module index.</param>
        public Int32 GetOutputChannelNumByModuleIndex(Int32 moduleIndex)
        {
            Int32 count = 0;
            if (moduleIndex >= 0 && moduleIndex < modules.Count) 
            {
                // An index outside the module list gives 0, which GetOutputChannel relies on as
                // its bounds check.
                count = modules[moduleIndex].OutputChNum;
            }
            return count;
        }

        /// <summary>
        /// Adds the option.
        /// </summary>
        /// <param name="option">Option name.</param>
        public void AddOption(String option) 
        {
            // No duplicate or null check; GetOptionString joins entries exactly as stored.
            options.Add(option);
        }

        /// <summary>
        /// Determines whether or not the specified option is included.
        /// </summary>
        /// <param name="option"></param>
        public bool IsOptionOn(String option) 
        {
            // Exact string match, so the Modbus and channel limit checks only react to options
            // stored in exactly the form they test for.
            return options.Contains(option);
        }

        /// <summary>
        /// Gets the option string.
        /// </summary>
        public String GetOptionString() 
        {
            // Puts a comma and space only between entries, so the options "/MC" and "/MT" give
            // "/MC, /MT" and an empty list gives an empty string.
            String optionString = "";
            for (int i = 0; i < options.Count; i++) 
            {
                optionString += options[i];
                if (i < options.Count - 1) 
                {
                    optionString += ", ";
                }
            }
            return optionString;
        }

        /// <summary>
        /// Gets the option number.
        /// </summary>
        public int GetOptionNum()
        {
            return options.Count;
        }

        /// <summary>
        /// Gets the option.
        /// </summary>
        /// <param name="optionNo">Index of option.</param>
        public String GetOption(int optionNo) 
        {
            String optionString = "";
            // A position outside the list yields an empty string rather than null or an exception.
            if (optionNo >= 0 && optionNo < options.Count) 
            {
                optionString = options[optionNo];
            }
            return optionString;
        }

        /// <summary>
        /// Makes the collect channels.
        /// </summary>
        public List<ChannelInfo> MakeCollectChannels()
        {
            // Builds the list of used channels: for each module its inputs then outputs, followed
            // by used math channels and then used communication channels.
            List<ChannelInfo> channels = new List<ChannelInfo>();
            int moduleCount = modules.Count;
            for (int i = 0; i < moduleCount; i++)
            {
                GXModule module = modules[i];

                //! Add used measurement input channel
                int chNum = module.InputChNum;
                for (int j = 0; j < chNum; j++)
                {
                    GXChannel channel = module.GetInputChannel(j);
                    if (channel.IsUsed())
                    {
                        // Module channel info is cloned and the decimal position from GetDeciPos
                        // is written to the clone, not to channel.ChInfo.
                        ChannelInfo chInfo = (ChannelInfo)channel.ChInfo.Clone();
                        chInfo.decimalPoint = channel.GetDeciPos();
                        channels.Add(chInfo);
                    }
                }

                //! Add used measurement output channel
                chNum = module.OutputChNum;
                for (int j = 0; j < chNum; j++)
                {
                    GXChannel channel = module.GetOutputChannel(j);
                    if (channel != null && channel.IsUsed())
                    {
                        ChannelInfo chInfo = (ChannelInfo)channel.ChInfo.Clone();
                        chInfo.decimalPoint = channel.GetDeciPos();
                        channels.Add(chInfo);
                    }
                }
            }

            int count = mathChannels.Count;
            for (int i = 0; i < count; i++)
            {
                GXChannel channel = mathChannels[i];
                if (channel.IsUsed())
                {
                    // Math and communication entries are added as channel.ChInfo directly, without
                    // the clone and decimal position step used for module channels.
                    channels.Add(channel.ChInfo);
                }
            }

            count = commChannels.Count;
            for (int i = 0; i < count; i++)
            {
                GXChannel channel = commChannels[i];
                if (channel.IsUsed())
                {
                    channels.Add(channel.ChInfo);
                }
            }

            return channels;
        }

        public int GetUseChannelCount()
        {
            // Applies the same used tests in the same places as MakeCollectChannels, so it returns
            // the length that list would have without building it.
            int count = 0;
            int moduleCount = modules.Count;
            for (int i = 0; i < moduleCount; i++)
            {
                GXModule module = modules[i];

                //! Add used measurement input channel
                int chNum = module.InputChNum;
                for (int j = 0; j < chNum; j++)
                {
                    GXChannel channel = module.GetInputChannel(j);
                    if (channel.IsUsed())
                    {
                        count++;
                    }
                }

                //! Add used measurement output channel
                chNum = module.OutputChNum;
                for (int j = 0; j < chNum; j++)
                {
                    GXChannel channel = module.GetOutputChannel(j);
                    if (channel != null)
                    {
                        if (channel.IsUsed()) 
                        {
                            count++;
                        }
                    }
                }
            }

            count += mathChannels.Where(t => t.IsUsed()).Count();
            count += commChannels.Where(t => t.IsUsed()).Count();

            return count;
        }

        /// <summary>
        /// Gets the gx modules.
        /// </summary>
        /// <value>
        /// The gx modules.
        /// </value>
        public List<GXModule> GXModules
        {
            get 
            {
                // Exposes the internal module list with no copy, so changes made through it bypass
                // AddModule and CreateModule.
                return modules;
            }
        }

        /// <summary>
        /// Makes the monitor group collection channels.
        /// </summary>
        /// <param name="groupNo">The group no.</param>
        public List<ChannelInfo> MakeGroupCollectChannels(int groupNo) 
        {
            // Like MakeCollectChannels but only for modules assigned to groupNo; used math and
            // communication channels are added only when groupNo is the master group, so they
            // appear in that group's list alone.
            List<ChannelInfo> channels = new List<ChannelInfo>();
            int moduleCount = modules.Count;
            for (int i = 0; i < moduleCount; i++)
            {
                GXModule module = modules[i];
                // A module whose MonitorGroupNo matches no requested group contributes to no
                // group's list.
                if (module.MonitorGroupNo == groupNo) 
                {
                    //! Add used measurement input channel
                    int chNum = module.InputChNum;
                    for (int j = 0; j < chNum; j++)
                    {
                        GXChannel channel = module.GetInputChannel(j);
                        if (channel != null && channel.IsUsed())
                        {
                            ChannelInfo chInfo = (ChannelInfo)channel.ChInfo.Clone();
                            chInfo.decimalPoint = channel.GetDeciPos();
                            channels.Add(chInfo);
                        }
                    }

                    //! Add used measurement output channel
                    chNum = module.OutputChNum;
                    for (int j = 0; j < chNum; j++)
                    {
                        GXChannel channel = module.GetOutputChannel(j);
                        if (channel != null && channel.IsUsed())
                        {
                            ChannelInfo chInfo = (ChannelInfo)channel.ChInfo.Clone();
                            chInfo.decimalPoint = channel.GetDeciPos();
                            channels.Add(chInfo);
                        }
                    }
                }
            }

            if (MasterMonitorGroupNo == groupNo) 
            {
                int count = mathChannels.Count;
                for (int i = 0; i < count; i++)
                {
                    GXChannel channel = mathChannels[i];
                    if (channel.IsUsed())
                    {
                        channels.Add(channel.ChInfo);
                    }
                }

                count = commChannels.Count;
                for (int i = 0; i < count; i++)
                {
                    GXChannel channel = commChannels[i];
                    if (channel.IsUsed())
                    {
                        channels.Add(channel.ChInfo);
                    }
                }
            }
            return channels;
        }

        /// <summary>
        /// Adds the switch.
        /// </summary>
        /// <param name="gxSwitch">The gx switch.</param>
        public void AddSwitch(GXSwitch gxSwitch)
        {
            // Recreates the list when null, which matters after deserialization because the field
            // is neither serialized nor reset in SetDeserializeDefault.
            if (switches == null)
            {
                switches = new List<GXSwitch>();
            }
            switches.Add(gxSwitch);
        }

        /// <summary>
        /// Clears the switch.
        /// </summary>
        public void ClearSwitch()
        {
            // Leaves an empty, non-null list, the state CopyUnitInfo needs before adding cloned
            // switches.
            if (switches == null)
            {
                switches = new List<GXSwitch>();
            }
            switches.Clear();
        }

        /// <summary>
        /// Gets the switch number.
        /// </summary>
        public int GetSwitchNum()
        {
            int count = 0;
            // A null list counts as zero switches.
            if (switches != null)
            {
                count = switches.Count;
            }
            return count;
        }

        /// <summary>
        /// Gets the switch by index.
        /// </summary>
        /// <param name="index">The index.</param>
        public GXSwitch GetSwitchByIndex(int index)
        {
            GXSwitch gxSwitch = null;
            // Returns null for a null list or a position outside it.
            if (switches != null && index >= 0 && index < switches.Count)
            {
                gxSwitch = switches[index];
            }
            return gxSwitch;
        }

        /// <summary>
        /// Gets the switch by no.
        /// </summary>
        /// <param name="no">The no.</param>
        public GXSwitch GetSwitchByNo(int no)
        {
            GXSwitch swtch = null;
            if (switches != null)
            {
                // First switch with that No, or null; later switches sharing the number cannot be
                // reached this way.
                swtch = switches.Where(s => s.No == no).FirstOrDefault();
            }
            return swtch;
        }

        /// <summary>
        /// Adds the modbus client server setting
        /// </summary>
        /// <param name="server">The command server.</param>
        public void AddModbusClientServer(GXModbusClientServer server)
        {
            // Without "/MC" the server is dropped with no error, so options must be loaded first,
            // as CopyUnitInfo does.
            if (IsOptionOn("/MC"))
            {
                if (ModbusClientServers != null)
                {
                    GXModbusClientServer target = null;
                    for (int i = 0; i < ModbusClientServers.Count && target == null; i++)
                    {
                        // An existing entry with the same RegisterNo is updated in place, taking
                        // only ServerName and PortNo from the passed object, which is then not
                        // stored.
                        if (ModbusClientServers[i].RegisterNo == server.RegisterNo)
                        {
                            target = ModbusClientServers[i];
                        }
                    }

                    if (target != null)
                    {
                        target.ServerName = server.ServerName;
                        target.PortNo = server.PortNo;
                    }
                    else
                    {
                        ModbusClientServers.Add(server);
                    }
                }
                else
                {
                    // Starts a new list when none exists, the case after deserialization.
                    ModbusClientServers = new List<GXModbusClientServer>();
                    ModbusClientServers.Add(server);
                }
            }
        }

        /// <summary>
        /// Gets the modbus client server number.
        /// </summary>
        public int GetModbusClientServerNum()
        {
            int count = 0;
            // A null list counts as zero servers.
            if (ModbusClientServers != null)
            {
                count = ModbusClientServers.Count;
            }
            return count;
        }

        /// <summary>
        /// Clears the modbus client server.
        /// </summary>
        public void ClearModbusClientServer()
        {
            // Leaves an empty, non-null list whether or not one existed before.
            if (ModbusClientServers == null)
            {
                ModbusClientServers = new List<GXModbusClientServer>();
            }
            ModbusClientServers.Clear();
        }

        /// <summary>
        /// Gets the modbus server setting by index.
        /// </summary>
        /// <param name="index">The index.</param>
        public GXModbusClientServer GetModbusClientServerByIndex(int index)
        {
            GXModbusClientServer target = null;
            // Returns null for a position outside the current list.
            if (index >= 0 && index < ModbusClientServers.Count)
            {
                target = ModbusClientServers[index];
            }
            return target;
        }

        /// <summary>
        /// Gets the modbus client server by register no.
        /// </summary>
        /// <param name="registerNo">The register no.</param>
        public GXModbusClientServer GetModbusClientServerByRegisterNo(int registerNo)
        {
            GXModbusClientServer target = null;
            // Returns the first server with that register number, or null when none matches or the
            // list is null.
            if (ModbusClientServers != null)
            {
                for (int i = 0; i < ModbusClientServers.Count && target == null; i++)
                {
                    if (ModbusClientServers[i].RegisterNo == registerNo)
                    {
                        target = ModbusClientServers[i];
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Adds the modbus client command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void AddModbusClientCommand(GXModbusClientCommand command)
        {
            // Commands are ignored without "/MC", as servers are, and a null list is created on
            // first use.
            if (IsOptionOn("/MC"))
            {
                if (ModbusClientCommands == null)
                {
                    ModbusClientCommands = new List<GXModbusClientCommand>();
                }

                GXModbusClientCommand target = null;
                for (int i = 0; i < ModbusClientCommands.Count && target == null; i++)
                {
                    // A matching CommandNo updates the stored command's fields in place, so
                    // references to that object held elsewhere see the new values and the passed
                    // command is not stored.
                    if (ModbusClientCommands[i].CommandNo == command.CommandNo)
                    {
                        target = ModbusClientCommands[i];
                    }
                }

                if (target != null)
                {
                    target.CommandType = command.CommandType;
                    target.ServerNo = command.ServerNo;

                    target.UnitNo = command.UnitNo;

                    target.DataType = command.DataType;
                    target.ChannelType = command.ChannelType;
                    target.Register = command.Register;
                    target.StartChannelNo = command.StartChannelNo;
                    target.EndChannelNo = command.EndChannelNo;
                }
                else
                {
                    ModbusClientCommands.Add(command);
                }
            }
        }

        /// <summary>
        /// Clears the modbus client commands.
        /// </summary>
        public void ClearModbusClientCommands()
        {
            if (ModbusClientCommands == null)
            {
                ModbusClientCommands = new List<GXModbusClientCommand>();
            }
            ModbusClientCommands.Clear();
        }

        /// <summary>
        /// Gets the modbus client command number.
        /// </summary>
        public int GetModbusClientCommandNum()
        {
            int count = 0;
            if (ModbusClientCommands != null)
            {
                // Returns the count directly; the fallback 0 covers a null list.
                return ModbusClientCommands.Count;
            }
            return count;
        }

        /// <summary>
        /// Gets the modbus client command by index.
        /// </summary>
        /// <param name="index">The index.</param>
        public GXModbusClientCommand GetModbusClientCommandByIndex(int index)
        {
            GXModbusClientCommand target = null;
            // Returns null for a position outside the current list.
            if (index >= 0 && index < ModbusClientCommands.Count)
            {
                target = ModbusClientCommands[index];
            }
            return target;
        }

        /// <summary>
        /// Gets the modbus client command by command no.
        /// </summary>
        /// <param name="commandNo">The command no.</param>
        public GXModbusClientCommand GetModbusClientCommandByNo(int commandNo)
        {
            GXModbusClientCommand target = null;
            // Returns the first command with that number, or null when none matches or the list is
            // null.
            if (ModbusClientCommands != null)
            {
                for (int i = 0; i < ModbusClientCommands.Count && target == null; i++)
                {
                    if (ModbusClientCommands[i].CommandNo == commandNo)
                    {
                        target = ModbusClientCommands[i];
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Clears the modbus.
        /// </summary>
        public void ClearModbus()
        {
            // Empties both Modbus lists, creating them if null, and leaves ModbusClientSetting as
            // it is.
            if (ModbusClientServers == null)
            {
                ModbusClientServers = new List<GXModbusClientServer>();
            }
            ModbusClientServers.Clear();

            if (ModbusClientCommands == null)
            {
                ModbusClientCommands = new List<GXModbusClientCommand>();
            }
            ModbusClientCommands.Clear();
        }

        /// <summary>
        /// Adds a math constant.
        /// </summary>
        /// <param name="value">constant value.</param>
        public void AddMathConstant(Int32 no, double value)
        {
            // Dictionary.Add throws ArgumentException when the number is already present, so each
            // constant number can be added once until Initialize sets the dictionary back to null.
            if (mathConstants == null)
            {
                mathConstants = new Dictionary<int, double>();
            }
            mathConstants.Add(no, value);
        }

        /// <summary>
        /// Gets the math constant num.
        /// </summary>
        public int GetMathConstantNum()
        {
            // A null dictionary counts as zero constants.
            int count = 0;
            if (mathConstants != null)
            {
                count = mathConstants.Count;
            }
            return count;
        }

        /// <summary>
        /// Gets the math constant by index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="no">The no.</param>
        /// <param name="value">The value.</param>
        public void GetMathConstantByIndex(int index, out Int32 no, out double value)
        {
            no = -1;
            value = 0;

            // ElementAt walks the dictionary's enumeration order, which a Dictionary does not tie
            // to key order; an out-of-range position leaves no at -1 and value at 0.
            if (mathConstants != null && index >= 0 && index < mathConstants.Count)
            {
                no = mathConstants.ElementAt(index).Key;
                value = mathConstants.ElementAt(index).Value;
            }
        }


        /// <summary>
        /// 数式定数の値を取得する
        /// </summary>
        /// <param name="no">No.</param>
        /// <returns>値</returns>
        public double GetMathConstantValue(Int32 no)
        {
            // Returns 0 for an unknown number, the same as a constant whose value is 0.
            double value = 0;
            if (mathConstants != null && mathConstants.ContainsKey(no))
            {
                value = mathConstants[no];
            }
            return value;
        }


        /// <summary>
        /// CANから入力だけで使用する通信CHの設定範囲を取得する
        /// </summary>
        /// <param name="startIndex">通信入力専用チャンネルの開始Index</param>
        /// <param name="endIndex">通信入力専用チャンネルの終了Index</param>
        public void GetCANReserveCommChannelRange(out Int32 startIndex, out Int32 endIndex)
        {
            // Both outputs stay -1 without "/MC". Otherwise endIndex is the count of leading valid
            // communication channels and startIndex lies 200 below it, floored at 0: 300 leading
            // valid channels give 100 to 300, and 50 give 0 to 50.
            startIndex = -1;
            endIndex = -1;

            if (IsOptionOn("/MC"))
            {
                // The value is a count, so it is one past the last leading valid position rather
                // than that position itself.
                endIndex = GetCANCommChannelEndIndex();

                if (endIndex > -1)
                {
                    // MaxCANReservedCommChannelNum is 200, so the range covers at most the last
                    // 200 positions before endIndex.
                    startIndex = endIndex - MaxCANReservedCommChannelNum;
                    if (startIndex < 0)
                    {
                        startIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of leading valid communication channels.
        /// </summary>
        public int GetCANCommChannelEndIndex()
        {
            // Starts at -1 so that the first predicate call raises it to 0, the position of the
            // first channel.
            int endIndex = -1;
            // The counter is raised inside the SkipWhile predicate, which runs once per element
            // until the first invalid channel and then stops being called, so the counter ends at
            // that channel's position; ToList forces the enumeration before the counter is read.
            List<GXChannel> rest = commChannels.SkipWhile(ch =>
            {
                endIndex++;
                return ch.Valid;
            }).ToList();

            // When every channel is valid the predicate never returned false and the counter sits
            // on the last position, so one is added: valid, valid, invalid, valid gives 2, three
            // valid channels give 3, and an empty list goes from -1 to 0.
            if (rest == null || rest.Count == 0)
            {
                endIndex++;
            }
            return endIndex;
        }

        internal void SetDeviceDirectory(string dir)
        {
            // Same effect as setting DeviceDirectory; internal, so only code in this assembly can
            // call it.
            DeviceDirectory = dir;
        }
        #endregion

        #region private method

        /// <summary>
        /// Creates the module to specified type.
        /// </summary>
        /// <param name="unitNo">Unit number.</param>
        /// <param name="type">Type of module.</param>
        /// <param name="moduleNo">Module number.</param>
        /// <param name="serialNo">Serial number.</param>
        /// <param name="versionNo">Version number.</param>
        private GXModule CreateModule(string unitType, Int32 unitNo, ModuleType type, Int32 moduleNo, String serialNo, String versionNo, string status) 
        {
            GXModule module = null;

            // Maps each ModuleType to its module class, and analog types other than GX90XA_C1 also
            // receive the unit's IsCelsius. Any type without a case, such as None or GM10, falls
            // to default and becomes a GXModuleUnknown just like the Unknown case.
            switch (type) 
            { 
                case ModuleType.GX90XA_U2:
                    module = new GXModuleGX90XA_U2(unitType, unitNo, moduleNo, serialNo, versionNo, IsCelsius);
                    break;
                case ModuleType.GX90XA_H0:
                    module = new GXModuleGX90XA_H0(unitType, unitNo, moduleNo, serialNo, versionNo, IsCelsius);
                    break;
                case ModuleType.GX90XA_C1:
                    module = new GXModuleGX90XA_C1(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                case ModuleType.GX90XA_L1:
                    module = new GXModuleGX90XA_L1(unitType, unitNo, moduleNo, serialNo, versionNo, IsCelsius);
                    break;
                case ModuleType.GX90XA_T1:
                    module = new GXModuleGX90XA_T1(unitType, unitNo, moduleNo, serialNo, versionNo, IsCelsius);
                    break;
                case ModuleType.GX90XA_V1:
                    module = new GXModuleGX90XA_V1(unitType, unitNo, moduleNo, serialNo, versionNo, IsCelsius);
                    break;
                case ModuleType.GX90XA_R1:
                    module = new GXModuleGX90XA_R1(unitType, unitNo, moduleNo, serialNo, versionNo, IsCelsius);
                    break;
                case ModuleType.GX90XD:
                    module = new GXModuleGX90XD(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                case ModuleType.GX90YD:
                    module = new GXModuleGX90YD(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                case ModuleType.GX90WD:
                    module = new GXModuleGX90WD(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                case ModuleType.GX90XP:
                    module = new GXModuleGX90XP(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                case ModuleType.GX90EX:
                    module = new GXModuleGX90EX(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                case ModuleType.Unknown:
                    module = new GXModuleUnknown(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
                default:
                    module = new GXModuleUnknown(unitType, unitNo, moduleNo, serialNo, versionNo);
                    break;
            }

            if (module != null)
            {
                // Status is assigned after construction because none of the constructors take it.
                module.Status = status;
            }
            return module;
        }

        /// <summary>
        /// Sets the deserialize default.
        /// </summary>
        /// <param name="sc">The sc.</param>
        [OnDeserializing]
        void SetDeserializeDefault(StreamingContext sc)
        {
            //! mathChannels
            mathChannels = new List<GXChannel>();
            //! commChannels
            commChannels = new List<GXChannel>();
            // OnDeserializing runs before serialized members are assigned, and
            // DataContractSerializer runs neither constructors nor field initializers, so the
            // unserialized lists other methods index without a null check are created here;
            // mathChannels and commChannels above are replaced by the serialized lists when the
            // data holds them.
            installedModules = new List<GXModule>();
            options = new List<string>();
            subUnits = new List<GXSubUnit>();
            // Identity strings become empty so GetVersionNo can pad them; UnitType is left alone
            // because it comes from the serialized data.
            UnitSuffixCode = "";
            SerialNo = "";
            VersionNo = "";
            IsCelsius = true;
            // Unlike Initialize, this DataSaveSetting keeps its type's defaults rather than the
            // DATA0 values.
            SaveSetting = new DataSaveSetting();
            ModbusClientSetting = new GXModbusClientSetting();
        }

        /// <summary>
        /// Gets the valid comm channel number.
        /// </summary>
        /// <param name="unitType">Type of the unit. </param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="interval">The interval.</param>
        /// <param name="mode">The mode.</param>
        private int GetValidCommChannelNum(string unitType, String suffix, IntervalType interval, UnitMeasMode mode)
        {
            int validChNum = 0;
            // Without "/MC" the result is 0. In Normal mode GP10 and GX10 allow 50, and other
            // types 300 for suffix "-1" or 500 for "-2"; HighSpeed scales the Normal figure by the
            // interval in ms over 100, rounded down, and intervals without a case get the full
            // Normal figure.
            if (IsOptionOn("/MC"))
            {
                if (mode == UnitMeasMode.Normal)
                {
                    // GP10 and GX10 are tested before the suffix, so their suffix code does not
                    // change the result.
                    if (unitType == "GP10" || unitType == "GX10")
                    {
                        validChNum = 50;
                    }
                    else if (suffix == "-1")
                    {
                        validChNum = 300;
                    }
                    else if (suffix == "-2")
                    {
                        validChNum = 500;
                    }
                }
                else
                {
                    if (mode == UnitMeasMode.HighSpeed)
                    {
                        if (unitType == "GP10" || unitType == "GX10")
                        {
                            // For GP10 or GX10 in HighSpeed, 50 × ms / 100 rounded down gives 0,
                            // 1, 2, 5, 10 and 25 for 1, 2, 5, 10, 20 and 50 ms.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 1;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 25;
                                    break;
                                default:
                                    validChNum = 50;
                                    break;
                            }
                        }
                        else if (suffix == "-1")
                        {
                            // For suffix "-1" in HighSpeed, 300 × ms / 100 gives 3, 6, 15, 30, 60
                            // and 150 for 1 to 50 ms.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 3;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 6;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 15;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 30;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 60;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 150;
                                    break;
                                default:
                                    validChNum = 300;
                                    break;
                            }
                        }
                        else if (suffix == "-2")
                        {
                            // For suffix "-2" in HighSpeed, 500 × ms / 100 gives 5, 10, 25, 50,
                            // 100 and 250 for 1 to 50 ms.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 25;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 50;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 100;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 250;
                                    break;
                                default:
                                    validChNum = 500;
                                    break;
                            }
                        }
                    }
                    else if (mode == UnitMeasMode.DualInterval)
                    {
                        // DualInterval values are the HighSpeed values halved and rounded down,
                        // with the default halved too: for GP10 and GX10, 25 ms-free default and
                        // 0, 0, 1, 2, 5, 12 for 1 to 50 ms.
                        if (unitType == "GP10" || unitType == "GX10")
                        {
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 1;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 12;
                                    break;
                                default:
                                    validChNum = 25;
                                    break;
                            }
                        }
                        else if (suffix == "-1")
                        {
                            // For suffix "-1" in DualInterval, 5 to 50 ms give half the HighSpeed
                            // value rounded down (7, 15, 30, 75) and 1 and 2 ms give 0; the
                            // default is 150.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 7;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 15;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 30;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 75;
                                    break;
                                default:
                                    validChNum = 150;
                                    break;
                            }
                        }
                        else if (suffix == "-2")
                        {
                            // For suffix "-2" in DualInterval, half the HighSpeed values rounded
                            // down: 2, 5, 12, 25, 50 and 125 for 1 to 50 ms, and 250 otherwise.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 12;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 25;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 50;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 125;
                                    break;
                                default:
                                    validChNum = 250;
                                    break;
                            }
                        }
                    }
                }
            }

            return validChNum;
        }

        /// <summary>
        /// Gets the valid math channel number.
        /// </summary>
        /// <param name="unitType">Type of the unit.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="interval">The interval.</param>
        /// <param name="mode">The mode.</param>
        private int GetValidMathChannelNum(string unitType, String suffix, IntervalType interval, UnitMeasMode mode)
        {
            int validChNum = 0;

            // Math limits follow the same structure gated by "/MT": Normal gives 50 for GP10 and
            // GX10, 100 for "-1" and 200 for "-2", HighSpeed scales by ms over 100, and any other
            // case leaves 0.
            if (IsOptionOn("/MT"))
            {
                if (mode == UnitMeasMode.Normal)
                {
                    if (unitType == "GP10" || unitType == "GX10")
                    {
                        validChNum = 50;
                    }
                    else if (suffix == "-1")
                    {
                        validChNum = 100;
                    }
                    else if (suffix == "-2")
                    {
                        validChNum = 200;
                    }
                }
                else
                {
                    if (mode == UnitMeasMode.HighSpeed)
                    {
                        if (unitType == "GP10" || unitType == "GX10")
                        {
                            // GP10 and GX10 in HighSpeed use the same table as communication
                            // channels: 0, 1, 2, 5, 10, 25, and 50 for other intervals.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 1;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 25;
                                    break;
                                default:
                                    validChNum = 50;
                                    break;
                            }
                        }
                        else if (suffix == "-1")
                        {
                            // For suffix "-1", 100 × ms / 100 gives the interval itself in ms: 1,
                            // 2, 5, 10, 20 and 50, with 100 otherwise.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 1;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 20;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 50;
                                    break;
                                default:
                                    validChNum = 100;
                                    break;
                            }
                        }
                        else if (suffix == "-2")
                        {
                            // For suffix "-2", 200 × ms / 100 gives twice the interval: 2, 4, 10,
                            // 20, 40 and 100, with 200 otherwise.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 4;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 20;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 40;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 100;
                                    break;
                                default:
                                    validChNum = 200;
                                    break;
                            }
                        }
                    }
                    else if (mode == UnitMeasMode.DualInterval)
                    {
                        // DualInterval halves the HighSpeed figures, rounding down: for GP10 and
                        // GX10, 0, 0, 1, 2, 5 and 12, with 25 otherwise.
                        if (unitType == "GP10" || unitType == "GX10")
                        {
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 1;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 12;
                                    break;
                                default:
                                    validChNum = 25;
                                    break;
                            }
                        }
                        else if (suffix == "-1")
                        {
                            // For suffix "-1" in DualInterval, 1 and 2 ms give 0 and 5 to 50 ms
                            // give 2, 5, 10 and 25, with 50 otherwise.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 0;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 25;
                                    break;
                                default:
                                    validChNum = 50;
                                    break;
                            }
                        }
                        else if (suffix == "-2")
                        {
                            // For suffix "-2" in DualInterval, half of the HighSpeed figures: 1,
                            // 2, 5, 10, 20 and 50, with 100 otherwise.
                            switch (interval)
                            {
                                case IntervalType.time_1ms:
                                    validChNum = 1;
                                    break;
                                case IntervalType.time_2ms:
                                    validChNum = 2;
                                    break;
                                case IntervalType.time_5ms:
                                    validChNum = 5;
                                    break;
                                case IntervalType.time_10ms:
                                    validChNum = 10;
                                    break;
                                case IntervalType.time_20ms:
                                    validChNum = 20;
                                    break;
                                case IntervalType.time_50ms:
                                    validChNum = 50;
                                    break;
                                default:
                                    validChNum = 100;
                                    break;
                            }
                        }
                    }
                }
            }
            return validChNum;
        }


        /// <summary>
        /// 測定CHを各モジュールの構成に従って、有効無効を自動で設定する
        /// </summary>
        public void CheckMeasChannelValidation()
        {
            // For each monitor group, gathers that group's GX90XA_H0 modules and lets each set its
            // channel validity; afterwards every DI and DO module has all its channels turned off
            // in HighSpeed mode and on in any other mode.
            if (modules != null)
            {
                //! 機器として使用可能なチャンネル数を算出する
                for (int g = 0; g < MonitorGroups.Count; g++)
                {
                    // Built fresh for each group, so the position passed to CheckChannelValidation
                    // counts H0 modules within one group, starting at 0.
                    List<GXModuleGX90XA_H0> virtualModules= new List<GXModuleGX90XA_H0>();

                    //! 温度/高速仮想モジュールがあるかを確認するため、リストに入れる
                    for (int i = 0; i < modules.Count; i++)
                    {
                        GXModule module = modules[i];
                        if (module is GXModuleGX90XA_H0 && module.MonitorGroupNo == monitorGroups[g].MonitorGroupNo)
                        {
                            virtualModules.Add(module as GXModuleGX90XA_H0);
                        }
                    }

                    //! 温度/高速仮想モジュールのチャンネル有効自動設定
                    for (int i = 0; i < virtualModules.Count; i++)
                    {
                        GXModuleGX90XA_H0 virtualModule = virtualModules[i];
                        // Seconds times 1000 truncated to int gives the IntervalType value, so an
                        // interval of 0.01 becomes 10 before the cast; each module uses its own
                        // group's interval, not the master group's.
                        var intervalType = (IntervalType)(int)(GetMonitorGroupMonitorInterval(virtualModule.MonitorGroupNo) * 1000);
                        virtualModules[i].CheckChannelValidation(i, intervalType, MeasMode, UnitSuffixCode);
                    }
                }

                //! 温度/高速仮想モジュールと共有DI/DO、
                //! DIDOモジュールがOFFになる。
                for (int i = 0; i < modules.Count; i++)
                {
                    GXModule module = modules[i];
                    // The is checks also match subclasses of GXModuleDI and GXModuleDO, and every
                    // channel is set whether or not it is used.
                    if (module is GXModuleDI || module is GXModuleDO)
                    {
                        for (int j = 0; j < module.InputChNum; j++)
                        {
                            // Channels end valid in Normal and DualInterval modes and invalid in
                            // HighSpeed mode.
                            module.GetInputChannel(j).Valid = MeasMode == UnitMeasMode.HighSpeed ? false : true;
                        }

                        for (int j = 0; j < module.OutputChNum; j++)
                        {
                            module.GetOutputChannel(j).Valid = MeasMode == UnitMeasMode.HighSpeed ? false : true;
                        }                  
                    }
                }
            }
        }
        

        /// <summary>
        /// 演算CHを機器情報を元に有効無効を設定する
        /// </summary>
        public void CheckCommChannelValidation()
        {
            //! 予約済みの演算CHから最大CH数までを、機器が使用可能なチャンネル数分作る
            //! 有効設定は、機器が使用可能なチャンネルは有効、そうでなければ無効

            IntervalType master = (IntervalType)(int)(GetMonitorGroupMonitorInterval(MasterMonitorGroupNo) * 1000);
            // Uses measMode and the master group's interval; without "/MC" the count is 0, so
            // nothing is added and every existing communication channel becomes invalid.
            int validCommCh = GetValidCommChannelNum(UnitType, UnitSuffixCode, master, measMode);

            int commCh = GetCommChNum();
            // Channels are only appended, never removed: with 10 existing and 300 allowed,
            // channels for C011 to C300 are added, while with 300 existing and 50 allowed none are
            // added and positions from 50 up become invalid.
            for (int i = commCh; i < validCommCh; i++)
            {
                // The number comes from "C" plus i + 1 padded to three digits, converted by
                // ChannelNoHelper.Convert and cast to int.
                AddCommChannel((int)(ChannelNoHelper.Convert(String.Format("C{0:000}", i + 1))));
            }

            // Recounted after the top-up so the marking loop covers both old and new channels.
            commCh = GetCommChNum();
            for (int i = 0; i < commCh; i++)
            {
                GXChannel commChannel = GetCommChannelByIndex(i);
                if (commChannel != null)
                {
                    // Validity depends only on list position, so the first validCommCh channels
                    // are valid regardless of their channel numbers.
                    commChannel.Valid = (i < validCommCh);
                }
            }
        }

        /// <summary>
        /// 演算CHを機器情報を元に有効無効を設定する
        /// </summary>
        public void CheckMathChannelValidation()
        {
            //! 予約済みの演算CHから最大CH数までを、機器が使用可能なチャンネル数分作る
            //! 有効設定は、機器が使用可能なチャンネルは有効、そうでなければ無効

            IntervalType master = (IntervalType)(int)(GetMonitorGroupMonitorInterval(MasterMonitorGroupNo) * 1000);
            // Same steps as CheckCommChannelValidation, with the limit gated by "/MT"; without it
            // no channels are added and every existing math channel becomes invalid.
            int validMathCh = GetValidMathChannelNum(UnitType, UnitSuffixCode, master, measMode);

            int mathCh = GetMathChNum();
            // Appends channels from the current count up to the limit, so 0 existing and 100
            // allowed adds A001 to A100.
            for (int i = mathCh; i < validMathCh; i++)
            {
                AddMathChannel((int)(ChannelNoHelper.Convert(String.Format("A{0:000}", i + 1))));
            }

            mathCh = GetMathChNum();
            for (int i = 0; i < mathCh; i++)
            {
                GXChannel mathChannel = GetMathChannelByIndex(i);
                if (mathChannel != null)
                {
                    // Positions below the limit become valid and the rest invalid, regardless of
                    // channel number.
                    mathChannel.Valid = (i < validMathCh);
                }
            }
        }

        /// <summary>
        /// Updates the record channel number.
        /// </summary>
        public void UpdateRecordChannelNum()
        {
        }

        #endregion

        #region Modbus Communication Channel

        public void GetWTReserveCommChannelRange(out Int32 startIndex, out Int32 endIndex)
        {
            // Without "/MC" the range stays 0 to -1, which is empty. Otherwise endIndex is the
            // last leading valid communication position, capped at 99 for suffix "-1" and 199 for
            // "-2" on GM10, GP20 and GX20, and at 49 on GP10 and GX10; other types or suffixes get
            // no cap.
            startIndex = 0;
            endIndex = -1;

            if (IsOptionOn("/MC"))
            {
                // One less than the count of leading valid channels is the last valid position, so
                // 120 leading valid channels give 119, which a GX20 with "-1" then caps at 99, and
                // an empty list gives -1.
                endIndex = GetCANCommChannelEndIndex() - 1;

                if (UnitType == "GM10" || UnitType == "GP20" || UnitType == "GX20")
                {
                    if (UnitSuffixCode == "-1" && endIndex > 99)
                    {
                        endIndex = 99;
                        return;
                    }
                    else if (UnitSuffixCode == "-2" && endIndex > 199)
                    {
                        endIndex = 199;
                        return;
                    }
                }
                else if (UnitType == "GP10" || UnitType == "GX10")
                {
                    if (endIndex > 49)
                    {
                        endIndex = 49;
                    }
                }
            }
        }

        public void GetWTModbusClientCommandsRange(out Int32 startIndex, out Int32 endIndex)
        {
            // Unlike the reserve range, this ignores options and channel validity: 0 to 99 for
            // "-1" and 0 to 199 for "-2" on GM10, GP20 and GX20, 0 to 49 on GP10 and GX10, and the
            // empty range 0 to -1 otherwise.
            startIndex = 0;
            endIndex = -1;

            if (UnitType == "GM10" || UnitType == "GP20" || UnitType == "GX20")
            {
                if (UnitSuffixCode == "-1")
                {
                    endIndex = 99;
                    return;
                }
                else if (UnitSuffixCode == "-2")
                {
                    endIndex = 199;
                    return;
                }
            }
            else if (UnitType == "GP10" || UnitType == "GX10")
            {
                endIndex = 49;
                return;
            }
        }

        #endregion

        #region Check Function
        /// <summary>
        /// Determines whether [is unit module exist] [the specified unit].
        /// </summary>
        /// <param name="unit">The unit.</param>
        public static bool IsUnitModuleExist(GXUnit unit)
        {
            bool exist = false;
            int moduleCount = unit.GetModuleNum();
            // True once any module's ModuleType is something other than None, GM10 or GX90EX; a
            // unit without modules or with only those types gives false.
            for (int i = 0; !exist && i < moduleCount; i++) 
            {
                GXModule module = unit.GetModuleByIndex(i);
                exist = !(module.ModuleType == ModuleType.None
                        || module.ModuleType == ModuleType.GM10
                        || module.ModuleType == ModuleType.GX90EX);
            }
            return exist;
        }

        /// <summary>
        /// Determines whether [is unit module valid] [the specified unit].
        /// </summary>
        /// <param name="unit">The unit.</param>
        public static bool IsUnitModuleValid(GXUnit unit)
        {
            // Static wrapper around IsModuleValid, so a unit with no modules counts as valid.
            return unit.IsModuleValid();
        }

        /// <summary>
        /// Determines whether [is unit module matched] [the specified online unit].
        /// </summary>
        /// <param name="onlineUnit">The online unit.</param>
        /// <param name="offlineUnit">The offline unit.</param>
        public static bool IsUnitModuleMatched(GXUnit onlineUnit, GXUnit offlineUnit)
        {
            bool valid = true;
            int moduleCount_off = offlineUnit.GetModuleNum();
            int moduleCount_on = onlineUnit.GetModuleNum();

            // Matching is positional: both units need the same module count and the same
            // ModuleType at each index, so the same modules in a different order do not match, and
            // serial and version numbers are not compared; two empty units match.
            if (moduleCount_off == moduleCount_on)
            {
                for (int i = 0; valid && i < moduleCount_off; i++)
                {
                    valid = (offlineUnit.GetModuleByIndex(i).ModuleType == onlineUnit.GetModuleByIndex(i).ModuleType);
                }
            }
            else 
            {
                valid = false;
            }

            return valid;
        }
        #endregion
    }
}
