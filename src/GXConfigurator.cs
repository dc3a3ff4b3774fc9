/*
 * Configures a measuring unit over an IComm text protocol. Each command is sent as UTF-8 text
 * ending in CRLF. A one-line reply of E0 means the command was accepted, and query replies come
 * framed between an EA line and an EN line. SetupComm has to run first, then Login, then the read
 * sequences, which create or refresh the GXUnit model; later read steps look up modules and
 * channels that earlier steps created. WriteDeviceSetting turns the model back into commands: some
 * are sent at once, and the rest are queued in a file and sent in semicolon-joined batches of
 * fifty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MelviRix.Data.Core;
using MelviRix.Utility;
using MelviRix.Log;
using System.IO;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// Every exchange on one instance uses the same recvBuffer, dumpFileWriter and deviceUnit, so
    /// calls on one instance have to run one at a time. Read results become visible through Unit.
    /// </summary>
    public class GXConfigurator : IConfigurableDevice
    {
        /// <summary>
        /// Set only by the constructor, either to recv.txt inside the dump folder or to an empty
        /// string. Each read sequence reopens this file, which overwrites the previous dump.
        /// </summary>
        private readonly string recvDumpFilePath;
        /// <summary>
        /// Either send.txt in the same folder or an empty string. When it is set,
        /// WriteDeviceSetting queues its commands there and keeps the file after sending. When it
        /// is empty, the queue goes to a temporary file instead.
        /// </summary>
        private readonly string sendDumpFilePath;
        /// <summary>
        /// The one writer behind AppendDumpText. During the two read sequences it points at the
        /// receive dump, and during WriteDeviceSetting it points at the command queue. While it is
        /// null, every append is dropped without error.
        /// </summary>
        private StreamWriter dumpFileWriter;
        /// <summary>
        /// Used as the size of recvBuffer, with 10240 bytes of slack added, and as the chunk size
        /// that each binary receive asks comm for.
        /// </summary>
        private const int MSIZE_DataBuff = 49152;
		private IComm comm;
		/// <summary>
		/// Batch size for the queued commands, the record-slot Off commands and the record-channel
		/// assignments; each batch is joined into one command line. For 120 queued lines,
		/// WriteDeviceSetting sends three batches of 50, 50 and 20 lines.
		/// </summary>
		private const int cmdNumPerSend = 50;
		/// <summary>
		/// Length of the sub-unit table at the head of a multi-unit FSysConf reply.
		/// ParseSubUnitStatus accepts only a block of exactly this many lines, and every sub-unit
		/// block after the first also has this many lines.
		/// </summary>
		private const int subUnitMaxNum = 7;
        /// <summary>
        /// CloseAllRecordChannels switches off record slots 1 to 1000 in each monitor group. The
        /// progress reports inside both record-channel loops are also scaled by this count.
        /// </summary>
        private readonly int MAX_RECORD_CHANNEL_NUM = 1000;

        /// <summary>
        /// With an empty dump path, reads keep no dump. WriteDeviceSetting queues its commands in
        /// the send dump file, or in a temporary file that it deletes when the path is empty.
        /// </summary>
        public GXConfigurator(string dumpFilePath = "")
        {
            // Both dump paths are built in the given folder, but neither file is opened here. They
            // are opened only when a read or write sequence starts.
            if (dumpFilePath.Length > 0)
            {
                this.recvDumpFilePath = Path.Combine(dumpFilePath, "recv.txt");
                this.sendDumpFilePath = Path.Combine(dumpFilePath, "send.txt");
            }
            else
            {
                this.recvDumpFilePath = "";
                this.sendDumpFilePath = "";
            }

            this.dumpFileWriter = null;
        }

		#region IConfigurableDevice

		/// <summary>
		/// Stays null until the first read sequence creates it, unless a caller assigns Unit. The
		/// Read and Write helpers and WriteDeviceSetting use it without a null check, so a unit has
		/// to exist before they run.
		/// </summary>
		private GXUnit deviceUnit = null;
        /// <summary>
        /// Gives access to the model that reads fill and writes turn into commands. If a unit is
        /// assigned before a read, the read refreshes that same object through Initialize instead
        /// of creating a new one.
        /// </summary>
        public GXUnit Unit
        {
            get
            {
                return this.deviceUnit;
            }
            set
            {
                this.deviceUnit = value;
            }
        }

        /// <summary>
        /// Shared receive buffer. Each ReceiveLine and ReceiveMultiLine call decodes from index 0
        /// after comm fills it, so a reply's text has to be copied out before the next receive
        /// overwrites it.
        /// </summary>
        private byte[] recvBuffer = new byte[MSIZE_DataBuff + 10240];
        private byte[] scanData = new byte[MSIZE_DataBuff + 10240];

        /// <summary>
        /// Has to run before Login or any read or write, because every exchange goes through this
        /// comm and nothing here checks it for null.
        /// </summary>
        public void SetupComm(IComm comm)
        {
			this.comm = comm;
		}

        /// <summary>
        /// Nothing is sent first: it reads one line that the device is expected to have sent
        /// already, then picks a path by exact match. E0 returns None without any login command.
        /// One fixed reply gives UserFull, and another selects the login form that includes the
        /// user ID. Every other reply falls back to the name-and-password form, including the empty
        /// string left by a failed receive.
        /// </summary>
        public LoginErrorCode Login(string userName, string userID, string password)
        {
            LoginErrorCode retCode = LoginErrorCode.None;
            string response;

            ReceiveLine(out response);

            if (response == "E0")
            {
                retCode = LoginErrorCode.None;
            }
            else if (response == "E1,732:1:0")
            {
                retCode = LoginErrorCode.UserFull;
            }
            else if (response == "E1,401:1:0")
            {
                retCode = this.LoginImpl(false, userName, userID, password);
            }
            else if (response == "E1,402:1:0")
            {
                retCode = this.LoginImpl(true, userName, userID, password);
            }
            else
            {
                retCode = this.LoginImpl(false, userName, userID, password);
            }
            
            return retCode;
        }

        /// <summary>
        /// Returns true only when the exchange completes and the reply is exactly E0. Any other
        /// reply, or a failed send or receive, gives false.
        /// </summary>
        public bool Logout()
        {
            string response;
            string command = "CLogout";

            return SendAndRecvOneLine(command, out response) && (response == "E0");
        }

        /// <summary>
        /// Reads identity, options and the module layout, but no channel settings. Each step runs
        /// only while every earlier step returned OK, so the first error is the one returned. The
        /// dump file is closed whether or not a step failed, and the progress callback is never
        /// called here.
        /// </summary>
        public GXCommError ReadBasicDeviceSetting(ReportProgressFunc func = null)
        {
            // Opens the receive dump, or opens nothing when its path is empty. Every Read step
            // below appends the device lines it parsed.
            this.OpenDumpFile(recvDumpFilePath);

            string strType = "";
            string strSuffix = "";
            string serialNo = "";
            string versionNo = "";

            // Serial number, version and model come first because the unit is created or refreshed
            // from them, and every later step needs deviceUnit.
            GXCommError retCode = this.ReadSerialNoAndVersion(out serialNo, out versionNo);
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModel(out strType, out strSuffix);
            }
            if (retCode == GXCommError.OK)
            {
                // An existing unit is cleared with Initialize and then given the new identity. A
                // caller holding the Unit reference therefore sees the fresh data instead of a
                // second object.
                if (this.deviceUnit == null)
                {
                    this.deviceUnit = this.CreateUnit(strType, strSuffix, serialNo, versionNo);
                }
                else
                {
                    this.deviceUnit.Initialize();
                    this.deviceUnit.UnitType = strType;
                    this.deviceUnit.UnitSuffixCode = strSuffix;
                    this.deviceUnit.SerialNo = serialNo;
                    this.deviceUnit.VersionNo = versionNo;
                }
            }
            if (retCode == GXCommError.OK)
            {
                // ReadOption has to run before the DegF check below, because that check reads the
                // options ReadOption adds to the unit.
                retCode = this.ReadOption();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = ReadDST();
            }
            // ReadDST may add the /DST option. The temperature query is made only when the device
            // listed the DegF option.
            if (retCode == GXCommError.OK && deviceUnit.IsOptionOn("DegF"))
            {
                retCode = ReadTemperatureType();
            }
            if (retCode == GXCommError.OK)
            {
                // ReadModuleInfo and ReadInstallModuleInfo create the modules and sub-units that
                // ReadModuleStatus later looks up by unit and module number, so these three calls
                // have to stay in this order.
                retCode = this.ReadModuleInfo();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadInstallModuleInfo();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModuleStatus();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadMeasMode();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadSwitchInfo();
            }

            CloseDumpFile();

            return retCode;
        }

        /// <summary>
        /// Full read of identity, options, modules, measurement mode, monitor groups, intervals,
        /// storage and server settings, and then the measurement, math and comm channels. As in
        /// ReadBasicDeviceSetting, each step runs only after every earlier step returned OK. func
        /// receives 10, 30, 50, 60, 80 and 100 at fixed points, and those calls still happen after
        /// a step has failed.
        /// </summary>
        public GXCommError ReadDeviceSetting(ReportProgressFunc func = null)
        {
            this.OpenDumpFile(recvDumpFilePath);

            string strType = ""; 
            string strSuffix = "";
            string serialNo = "";
            string versionNo = "";

            GXCommError retCode = this.ReadSerialNoAndVersion(out serialNo, out versionNo);
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModel(out strType, out strSuffix);
            }
            if (retCode == GXCommError.OK)
            {
                if (this.deviceUnit == null)
                {
                    this.deviceUnit = this.CreateUnit(strType, strSuffix, serialNo, versionNo);
                }
                else
                {
                    this.deviceUnit.Initialize();
                    this.deviceUnit.UnitType = strType;
                    this.deviceUnit.UnitSuffixCode = strSuffix;
                    this.deviceUnit.SerialNo = serialNo;
                    this.deviceUnit.VersionNo = versionNo;
                }
            }
            if (func != null)
            {
                func(10);
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadOption();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = ReadDST();
            }
            if (retCode == GXCommError.OK && deviceUnit.IsOptionOn("DegF"))
            {
                retCode = ReadTemperatureType();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModuleInfo();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadInstallModuleInfo();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadMeasMode();
            }
            // Monitor group assignments are read only when ReadMeasMode reported DualInterval. The
            // result of the master group read does not change retCode.
            if (retCode == GXCommError.OK && this.deviceUnit.MeasMode == UnitMeasMode.DualInterval)
            {
                retCode = this.ReadMonitorGroupConfig();
                if (retCode == GXCommError.OK)
                {
                    this.ReadMasterMonitorGroup();
                }
            }
            // The /MC option from ReadOption decides whether the Modbus client queries are made.
            // ReadModbusSetting runs its three queries in a fixed order.
            if (retCode == GXCommError.OK && this.deviceUnit.IsOptionOn("/MC"))
            {
                retCode = this.ReadModbusSetting();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModuleStatus();
            }
            if (retCode == GXCommError.OK)
            {
                // ReadModuleMode walks the modules that ReadModuleInfo created, so it has to come
                // after that call.
                retCode = this.ReadModuleMode();
            }
            if (func != null)
            {
                func(30);
            }
            if (retCode == GXCommError.OK)
            {
                // Scan intervals, and record intervals below, are stored per monitor group. Each
                // reply can fill one or two groups.
                retCode = this.ReadFifoNumAndInterval();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadFileDirectory();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadSSecurity();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadSServer();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadRecordInterval();
            }
            if (retCode == GXCommError.OK)
            {
                // FChInfo creates the math and comm channels and resets every listed channel with
                // Initialize, so it has to come before each channel block below. It is skipped
                // when there are no measurement channels and neither /MT nor /MC is set.
                if (this.deviceUnit.GetMeasChNum() > 0 || this.deviceUnit.IsOptionOn("/MT") || this.deviceUnit.IsOptionOn("/MC"))
                {
                    retCode = this.ReadChNumAndDeciPosUnit();
                }
            }
            if (func != null)
            {
                func(50);
            }
            // GetMeasChNum counts the channels that the module reads created. The whole
            // measurement block is skipped when there are none.
            if (retCode == GXCommError.OK && this.deviceUnit.GetMeasChNum() > 0)
            {
                retCode = this.ReadAIChMinMax();
                // The mask keeps only the top byte of the packed version number. For example,
                // 0x02030000 passes this test and 0x01FF0000 does not, and only units that pass
                // get the AICurrent range query.
                if (retCode == GXCommError.OK && ((this.deviceUnit.GetVersionNo() & 0xFF000000) >= 0x02000000))
                {
                    retCode = this.ReadAICurrentChMinMax();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadDIChMinMax();
                }
                // DO ranges are read only when the unit reports an output channel. The pulse range
                // query depends on the module-type check that follows.
                if (retCode == GXCommError.OK && this.deviceUnit.HasDOChannel())
                {
                    retCode = this.ReadDOChMinMax();
                }
                if (retCode == GXCommError.OK && this.deviceUnit.HasModule(ModuleType.GX90XP))
                {
                    retCode = this.ReadPulseChMinMax();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMeasChTag();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMeasChBurnoutType();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMeasChAlarmInfo();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMeasChAlarmHys();
                }
                if (retCode == GXCommError.OK && this.deviceUnit.HasModule(ModuleType.GX90XA_H0))
                {
                    retCode = this.ReadFilter();
                }

                // Validation runs when the measurement block ends, whether or not the reads inside
                // it succeeded.
                this.deviceUnit.CheckMeasChannelValidation();
            }
            if (func != null)
            {
                func(60);
            }
            // Math channels exist only if FChInfo listed them, so this block depends on
            // ReadChNumAndDeciPosUnit having run earlier in the sequence.
            if (retCode == GXCommError.OK && this.deviceUnit.GetMathChNum() > 0)
            {
                retCode = this.ReadMathChMinMax();
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMathChTag();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMathChAlarmInfo();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadMathConstants();
                }

                this.deviceUnit.CheckMathChannelValidation();
            }
            if (func != null)
            {
                func(80);
            }
            // Comm channels are also created only by FChInfo. Their count decides whether range,
            // tag and alarm replies are read at all.
            if (retCode == GXCommError.OK && this.deviceUnit.GetCommChNum() > 0)
            {
                retCode = this.ReadCommChMinMax();
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadCommChTag();
                }
                if (retCode == GXCommError.OK)
                {
                    retCode = this.ReadCommChAlarmInfo();
                }

                this.deviceUnit.CheckCommChannelValidation();
            }
            if (retCode == GXCommError.OK)
            {
                // Switches are read last. ReadSwitchInfo adds each switch it parses to the unit.
                retCode = this.ReadSwitchInfo();
            }

            if (func != null)
            {
                func(100);
            }

            CloseDumpFile();

            return retCode;
        }

        /// <summary>
        /// Scan intervals go out first, and if any is refused the method returns
        /// SetScanIntervalError with nothing else sent. Next, monitor groups, the master group,
        /// record-slot clearing, record intervals and record-channel assignments are sent directly.
        /// The remaining helpers only append lines to the queue file, which is then sent in
        /// batches. func receives 5 per group for scan intervals, values in the 10s and 20s during
        /// the record-channel steps, and 30 to 100 while the batches go out.
        /// </summary>
        public GXCommError WriteDeviceSetting(ReportProgressFunc func = null)
        {
            GXCommError retCode = GXCommError.OK;

            if (WriteScanInterval(func))
            {
                // Path.GetTempFileName creates an empty temporary file, so the queue has a file to
                // use even when no send dump path was given.
                string queuePath = this.sendDumpFilePath.Length > 0 ? this.sendDumpFilePath : Path.GetTempFileName();
                this.OpenDumpFile(queuePath);
                // Saved here because CloseDumpFile, called below, sets dumpFileWriter back to
                // null.
                bool queueOpened = this.dumpFileWriter != null;

                // WriteMonitorGroup and WriteMasterMonitorGroup exchange commands with the device
                // immediately instead of appending to the queue.
                this.WriteMonitorGroup();
                this.WriteMasterMonitorGroup();
                // Record slots are switched off in every group before the record intervals and the
                // new channel lists are sent. Both record-channel helpers send their batches
                // directly.
                this.CloseAllRecordChannels(func);
                this.WriteRecordInterval();
                this.WriteRecordChannels(func);
                // From here on, each helper only appends command lines to the open queue.
                // AppendDumpText drops empty commands, so they never reach the device.
                this.WriteModuleMode();
                this.WriteMeasChMinMax();
                this.WriteMeasChTag();
                this.WriteMeasChBurnoutType();
                this.WriteMeasChAlarm();
                this.WriteMeasChAlarmHys();
                this.WriteFilter();
    
                // /MC and /MT come from the options found by the last read, so that read decides
                // whether comm and math settings are written at all.
                if (this.deviceUnit.IsOptionOn("/MC"))
                {
                    this.WriteCommChMinMax();
                    this.WriteCommChTag();
                    this.WriteModbusSetting();
                    this.WriteCommChAlarm();
                }

                if (this.deviceUnit.IsOptionOn("/MT"))
                {
                    this.WriteMathConstants();
                    this.WriteMathChMinMax();
                    this.WriteMathChTag();
                    this.WriteMathChAlarm();
                }
    
                // Closing the writer flushes it, so ReadAllLines below sees every queued line.
                this.CloseDumpFile();

                // The send dump file is used as the command queue. Every Write* step above only
                // appends lines to it through AppendDumpText, and the lines are sent from here. A
                // queue that could not be opened holds nothing, and nothing more is sent.
                string[] lines = queueOpened ? System.IO.File.ReadAllLines(queuePath) : null;
                // A temporary queue file is deleted after it is read. A configured send.txt is
                // kept as a record of the commands.
                if (queuePath != this.sendDumpFilePath)
                {
                    File.Delete(queuePath);
                }
                if (!queueOpened)
                {
                    retCode = GXCommError.SendDumpFileError;
                }
                // An empty queue sends nothing, and retCode stays OK when the queue opened.
                if (lines != null && lines.Length > 0)
                {
                    int nCmdSend = 0;
                    // Ceiling division by 50. For 120 lines, 120 / 50 is 2 with a remainder, so 3
                    // batches are sent; 100 lines give exactly 2.
                    if (lines.Length % cmdNumPerSend != 0)
                    {
                        nCmdSend = (lines.Length / cmdNumPerSend) + 1;
                    }
                    else
                    {
                        nCmdSend = lines.Length / cmdNumPerSend;
                    }

                    // The loop stops after the first failing batch. That batch's error becomes the
                    // result and the later batches are never sent.
                    for (int i = 0; i < nCmdSend && retCode == GXCommError.OK; i++)
                    {
                        int startIndex = i * cmdNumPerSend;
                        // Batch i covers lines i*50 to i*50+49, clipped to the last line. With 120
                        // lines, the third batch covers indexes 100 to 119.
                        int endIndex = ((i + 1) * cmdNumPerSend) - 1;
                        if (endIndex > lines.Length - 1)
                        {
                            endIndex = lines.Length - 1;
                        }

                        string response;
                        retCode = this.SendMultiCommand(lines, startIndex, endIndex, out response);

                        if (func != null)
                        {
                            // Maps batch progress onto 30 to 100. With 3 batches, the callback
                            // receives 53, 76 and 100.
                            func((int)(((i + 1) * 70.0 / nCmdSend) + 30));
                        }
                    }
                }
            }
            else
            {
                retCode = GXCommError.SetScanIntervalError;
            }
            return retCode;
        }

        #region for remote access and device test

        /// <summary>
        /// The return value only says whether the exchange worked. key stays empty when no KEY line
        /// came back.
        /// </summary>
        public bool ReadSettingKey(out string key)
        {
            return ReadConfigKey(out key);
        }

        public bool ReadModbusClientStateInfo(out List<string> values)
        {
            return this.ReadModbusClientInfo(out values);
        }

        /// <summary>
        /// Reconstruction and mode changes wait with the 40000 timeout and initialization with
        /// 30000. The other single-line commands here use comm's default receive.
        /// </summary>
        public bool ReconstructDevice()
        {
            string response;
            string command = "FSysConf,1";

            return SendAndRecvOneLine(command, out response, 40000) && (response == "E0");
        }

        public bool InitializeDevice()
        {
            string response;
            string command = "OInit,MEMORY:SECURITY:OTHERS,IP:SERVER";

            return SendAndRecvOneLine(command, out response, 30000) && (response == "E0");
        }

        public bool ChangeMeasMode(UnitMeasMode mode)
        {
            string response;
            // The enum name is sent as text, so DualInterval becomes OSetMeasMode,DualInterval.
            // Success needs the reply E0.
            string command = string.Format("OSetMeasMode,{0}", mode.ToString());

            return SendAndRecvOneLine(command, out response, 40000) && (response == "E0");
        }

        /// <summary>
        /// StartMath, StopMath and ResetMath send OMath with 0, 1 and 2. Each succeeds only when
        /// the reply is E0.
        /// </summary>
        public bool StartMath()
        {
            string response;
            string command = "OMath,0";

            return SendAndRecvOneLine(command, out response) && (response == "E0");
        }

        public bool StopMath()
        {
            string response;
            string command = "OMath,1";

            return SendAndRecvOneLine(command, out response) && (response == "E0");
        }

        public bool ResetMath()
        {
            string response;
            string command = "OMath,2";

            return SendAndRecvOneLine(command, out response) && (response == "E0");
        }

        /// <summary>
        /// Recording uses ORec with 0 to start and 1 to stop, and each is checked against E0 the
        /// same way.
        /// </summary>
        public bool StartRecord()
        {
            string response;
            string command = "ORec,0";

            return SendAndRecvOneLine(command, out response) && (response == "E0");
        }

        public bool StopRecord()
        {
            string response;
            string command = "ORec,1";

            return SendAndRecvOneLine(command, out response) && (response == "E0");
        }

        /// <summary>
        /// The return value only says whether the exchange worked. running becomes true only when a
        /// framed reply carries an OMath line whose field 1 is 0. If field 1 is missing, statusCode
        /// keeps 1 and running stays false.
        /// </summary>
        public bool IsMathRunning(out bool running)
        {
            running = false;

            string response;
            string command = "OMath?";
            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                // Needs at least EA, one data line and EN. The reply EA, OMath,0, EN splits into
                // exactly three lines.
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN" && lines[1].StartsWith("OMath"))
                {
                    string[] ss = StringHelper.SplitParamLine(lines[1]);
                    int statusCode = 1;
                    if (ss.Length > 1)
                    {
                        int.TryParse(ss[1], out statusCode);
                    }
                    running = (statusCode == 0);
                }
            }

            return ret;
        }

        /// <summary>
        /// Works like IsMathRunning, but queries ORec and checks for an ORec line.
        /// </summary>
        public bool IsRecordRunning(out bool running)
        {
            running = false;

            string response;
            string command = "ORec?";
            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN" && lines[1].StartsWith("ORec"))
                {
                    string[] ss = StringHelper.SplitParamLine(lines[1]);
                    int statusCode = 1;
                    if (ss.Length > 1)
                    {
                        int.TryParse(ss[1], out statusCode);
                    }
                    running = (statusCode == 0);
                }
            }

            return ret;
        }

        #endregion

        #endregion

        #region Implement

        /// <summary>
        /// When as1Mode is set, the command carries user name, user ID and password; otherwise it
        /// carries name and password, each value in single quotes. E0 gives None, any other reply
        /// gives PasswordNG, and a failed exchange gives NoResponse.
        /// </summary>
        private LoginErrorCode LoginImpl(bool as1Mode, string userName, string userID, string password)
        {
            string response;
            string command = "";
            if (as1Mode)
            {
                command = string.Format("CLogin,'{0}','{1}','{2}'", userName, userID, password);
            }
            else
            {
                command = string.Format("CLogin,'{0}','{1}'", userName, password);
            }
            bool ret = SendAndRecvOneLine(command, out response);
            LoginErrorCode retCode = LoginErrorCode.None;
            if (ret)
            {
                if (response == "E0")
                {
                    retCode = LoginErrorCode.None;
                }
                else
                {
                    retCode = LoginErrorCode.PasswordNG;
                }
            }
            else
            {
                retCode = LoginErrorCode.NoResponse;
            }

            return retCode;
        }

        #region for remote access and device test
        
        /// <summary>
        /// Keeps the data lines between EA and EN except the last two. A reply of six lines (EA,
        /// four data lines, EN) gives the first two data lines. A reply with fewer than five lines
        /// gives an empty list, but the method still returns true if the exchange worked.
        /// </summary>
        private bool ReadModbusClientInfo(out List<string> values)
        {
            values = new List<string>();

            string command = "FXProtoStat,ModC";
            string response;
            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 4 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 3; i++)
                    {
                        values.Add(lines[i]);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Looks for the first data line that starts with KEY, and returns the rest of that line.
        /// The line is dumped, flagged when the key is empty, but only while a read or write
        /// sequence has a writer open.
        /// </summary>
        private bool ReadConfigKey(out string keys)
        {
            keys = "";

            string command = "FStatEx,0";
            string response;
            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        if (lines[i].StartsWith("KEY,"))
                        {
                            // Substring(4) removes the four characters of the KEY, prefix, so
                            // KEY,abc gives abc.
                            keys = lines[i].Substring(4, lines[i].Length - 4);
                            AppendDumpText(lines[i], (keys.Length > 0));
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        #endregion

        #region Basic Device Setting

        /// <summary>
        /// Field 1 of the first _INF data line is the serial number and field 3 the version. A
        /// framed reply with missing fields still returns OK with empty strings; only a failed
        /// exchange gives NetworkError.
        /// </summary>
        private GXCommError ReadSerialNoAndVersion(out string serialNo, out string versionNo)
        {
            string command = "_INF";
            string response;
            serialNo = "";
            versionNo = "";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    string[] ss = StringHelper.SplitParamLine(lines[1]);
                    if (ss.Length > 1)
                    {
                        serialNo = ss[1];
                    }
                    if (ss.Length > 3)
                    {
                        versionNo = ss[3];
                    }

                    // Passing false as the second argument marks the dumped line with a tab and
                    // <-. Here that happens when either the serial number or the version is empty.
                    this.AppendDumpText(lines[1], (serialNo.Length > 0 && versionNo.Length > 0));
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Takes the model and suffix from the first _COD data line and trims single quotes from
        /// the model. The model starts at a fixed default, so a reply without a usable line is
        /// judged by that default. CheckUnit decides between OK and UnknownModel, and UnknownModel
        /// stops both read sequences before the unit is created or refreshed.
        /// </summary>
        private GXCommError ReadModel(out string model, out string suffixCode)
        {
            string command = "_COD";
            string response;
            model = "GM10";
            suffixCode = "";
            GXCommError retCode = GXCommError.OK;

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					string[] ss = StringHelper.SplitParamLine(lines[1]);
					if (ss.Length > 0)
					{
						model = StringHelper.TrimSingleQuotationMark(ss[0]);	
					}
					if (ss.Length > 1)
					{
						suffixCode = ss[1];
					}

                    this.AppendDumpText(lines[1], (ss.Length > 0 && ret));
				}
			}

            if (ret)
            {
                // Returns OK only when the model text parses as a UnitType value. A failed
                // exchange gives NetworkError no matter what the model is.
                retCode = CheckUnit(model) ? GXCommError.OK : GXCommError.UnknownModel;
            }
            else
            {
                retCode = GXCommError.NetworkError;
            }

            return retCode;
        }

        /// <summary>
        /// Each data line of the _OPT reply adds its first comma-separated field as an option name,
        /// and the rest of the line is ignored. The IsOptionOn checks in the read and write
        /// sequences test these names.
        /// </summary>
        private GXCommError ReadOption()
        {
			string command = "_OPT";
			string response;

            bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
                    {
						string[] ss = lines[i].Split(',');
						this.deviceUnit.AddOption(ss[0]);
                        this.AppendDumpText(lines[i]);
                    }
				}
			}

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Units whose version string gives a main number below 4 are set to Normal without any
        /// query; for example, R3.10 gives 3. From 4 up, FisMeasMode is sent and its first data
        /// line is parsed case-insensitively. Text that matches no UnitMeasMode member leaves the
        /// current mode.
        /// </summary>
        private GXCommError ReadMeasMode()
        {
            bool ret = true;
            if (GetMainVersionNo(deviceUnit.VersionNo) < 4)
            {
                deviceUnit.MeasMode = UnitMeasMode.Normal;
            }
            else
            {
                string response;
                string command = "FisMeasMode";
                ret = SendAndRecvMultiLine(command, out response);
                if (ret && response.Length > 0)
                {
                    string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                    {
                        UnitMeasMode mode;
                        if (Enum.TryParse<UnitMeasMode>(lines[1], true, out mode))
                        {
                            deviceUnit.MeasMode = mode;
                        }
                        AppendDumpText(lines[1]);
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Each SScanGroup line with at least four fields gives a unit, module and group number,
        /// and the matching module takes the group number. Lines for modules the unit lacks are
        /// only dumped, and fields that fail to parse count as 0.
        /// </summary>
        private GXCommError ReadMonitorGroupConfig()
		{
			string response;
			string command = "SScanGroup?";

            bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
                        int unitNo = 0;
                        int moduleNo = 0;
                        int groupNo = 0;
                        if (lines[i].StartsWith("SScanGroup,"))
                        {
                            string[] ss = StringHelper.SplitParamLine(lines[i]);
                            if (ss.Length > 3)
                            {
                                int.TryParse(ss[1], out unitNo);
                                int.TryParse(ss[2], out moduleNo);
                                int.TryParse(ss[3], out groupNo);

                                GXModule module = this.deviceUnit.GetModule(unitNo, moduleNo);
                                if (module != null)
                                {
                                    module.MonitorGroupNo = groupNo;
                                }
                            }
                        }
                        this.AppendDumpText(lines[i]);
					}
				}
			}

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
		}

        /// <summary>
        /// Only the first data line is used, and only if it starts with SMasterScanGrp,. Its field
        /// 1 becomes the master group number, or 0 when it does not parse.
        /// </summary>
        private GXCommError ReadMasterMonitorGroup()
        {
            string response;
            string command = "SMasterScanGrp?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    if (lines[1].StartsWith("SMasterScanGrp,"))
                    {
                        string[] ss = StringHelper.SplitParamLine(lines[1]);
                        if (ss.Length > 1)
                        {
                            int groupNo = 0;
                            int.TryParse(ss[1], out groupNo);
                            this.deviceUnit.MasterMonitorGroupNo = groupNo;
                        }
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// A first data line starting with DST adds the /DST option to the unit. Any other reply
        /// adds nothing but still returns OK.
        /// </summary>
        private GXCommError ReadDST()
        {
			string response;
			string command = "_TYP";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					if (lines[1].StartsWith("DST"))
					{
						this.deviceUnit.AddOption("/DST");
                        this.AppendDumpText(lines[1]);
					}
				}
			}

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Any non-empty reply first sets IsCelsius, and a data line starting with STemp,F then
        /// clears it. A failed or empty exchange leaves IsCelsius as it was.
        /// </summary>
        private GXCommError ReadTemperatureType()
        {
            string response;
            string command = "STemp?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                this.deviceUnit.IsCelsius = true;

                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        if (lines[i].StartsWith("STemp,F"))
                        {
                            this.deviceUnit.IsCelsius = false;
                            AppendDumpText(lines[i]);
                            break;
                        }
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Handles up to two SEventData lines, one per monitor group. lines[1] is parsed when there
        /// is at least one data line, and lines[2] only when the reply has four or more lines. Any
        /// further lines are ignored.
        /// </summary>
        public GXCommError ReadRecordInterval()
		{
			string response;
			string command = "SEventData?";
            
            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    int groupNo = 0;
                    RecordingSetting recordingSetting;
                    this.ParseRecordInterval(lines[1], out groupNo, out recordingSetting);
                    this.deviceUnit.SetMonitorGroupRecordSetting(groupNo, recordingSetting);
                }

                if (lines.Length > 3 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    int groupNo = 0;
                    RecordingSetting recordingSetting;
                    this.ParseRecordInterval(lines[2], out groupNo, out recordingSetting);
                    this.deviceUnit.SetMonitorGroupRecordSetting(groupNo, recordingSetting);
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Starts from defaults of data length 3600, Event file, Free mode and a 1-second interval,
        /// then overrides whatever the line provides. A line that does not start with SEventData,
        /// keeps every default with group 0 and is not dumped.
        /// </summary>
        private void ParseRecordInterval(string response, out int groupNo, out RecordingSetting recordSetting)
        {
            groupNo = 0;
            recordSetting = new RecordingSetting()
            {
                dataLength = 3600,
                fileType = FileType.Event,
                recordingMode = RecordingMode.Free,
                recordInterval = 1.0
            };

            if (response.StartsWith("SEventData,"))
            {
                string[] ss = StringHelper.SplitParamLine(response);
                if (ss.Length > 2)
                {
                    int.TryParse(ss[1], out groupNo);
                    
                    double val;
                    // Field 2 is an interval with a unit suffix: 500ms gives 0.5, 2min gives 120,
                    // and any other suffix has one character stripped, so 5s gives 5. If the
                    // number does not parse, TryParse leaves 0 and the interval becomes 0.
                    if (ss[2].EndsWith("ms"))
                    {
                        val = 1000;
                        double.TryParse(ss[2].Substring(0, ss[2].Length - 2), out val);
                        recordSetting.recordInterval = val / 1000;
                    }
                    else if (ss[2].EndsWith("min"))
                    {
                        val = 1;
                        double.TryParse(ss[2].Substring(0, ss[2].Length - 3), out val);
                        recordSetting.recordInterval = val * 60;
                    }
                    else
                    {
                        val = 1;
                        double.TryParse(ss[2].Substring(0, ss[2].Length - 1), out val);
                        recordSetting.recordInterval = val;
                    }
                }
                if (ss.Length > 3)
                {
                    RecordingMode mode = RecordingMode.Free;
                    // This Enum.TryParse call is case-sensitive, so a mode text that does not
                    // match exactly keeps Free.
                    if (Enum.TryParse<RecordingMode>(ss[3], out mode))
                    {
                        recordSetting.recordingMode = mode;
                    }
                }
                if (ss.Length > 4)
                {
                    int.TryParse(ss[1], out groupNo);

                    int val;
                    // Field 4 is the data length, converted to seconds: 30min gives 1800, 1h gives
                    // 3600 and 2day gives 172800. Any other suffix keeps the default of 3600.
                    if (ss[4].EndsWith("min"))
                    {
                        val = 1;
                        int.TryParse(ss[4].Substring(0, ss[4].Length - 3), out val);
                        recordSetting.dataLength = val * 60;
                    }
                    else if (ss[4].EndsWith("h"))
                    {
                        val = 1;
                        int.TryParse(ss[4].Substring(0, ss[4].Length - 1), out val);
                        recordSetting.dataLength = val * 60 * 60;
                    }
                    else if (ss[4].EndsWith("day"))
                    {
                        val = 1;
                        int.TryParse(ss[4].Substring(0, ss[4].Length - 3), out val);
                        recordSetting.dataLength = val * 60 * 60 * 24;
                    }
                }

                this.AppendDumpText(response);
            }
        }

        /// <summary>
        /// Uses the same two-line pattern as ReadRecordInterval, but reads SScan lines and stores
        /// each group's monitor interval.
        /// </summary>
        private GXCommError ReadFifoNumAndInterval()
		{
			string response;
			string command = "SScan?";

            bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    int groupNo = 0;
                    double interval = 0;
                    this.ParseScanInterval(lines[1], out groupNo, out interval);

                    this.deviceUnit.SetMonitorGroupMonitorInterval(groupNo, interval);
				}

                if (lines.Length > 3 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    int groupNo = 0;
                    double interval = 0;
                    this.ParseScanInterval(lines[2], out groupNo, out interval);

                    this.deviceUnit.SetMonitorGroupMonitorInterval(groupNo, interval);
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Needs exactly one data line. After upper-casing, a field 2 equal to LOGIN sets IsFtpPwd;
        /// nothing here ever sets it back to false.
        /// </summary>
        private GXCommError ReadSSecurity()
        {
            string command = "SSecurity?";
			string response;

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length == 3 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    string[] parsed = this.ParseSSecurity(lines[1].ToUpper());

                    // RemoveEmptyEntries drops empty fields, so the index counts only non-empty
                    // fields. A line with an empty field therefore shifts the later ones.
                    if (parsed[2] == "LOGIN")
                    {
                        this.deviceUnit.IsFtpPwd = true;
                    }
                }
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
        }

        private string[] ParseSSecurity(string response)
        {
            return response.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Looks through the data lines for the first one whose field 1 is FTP after upper-casing,
        /// and stores its field 3 as the port text. Any later FTP lines are ignored.
        /// </summary>
        private GXCommError ReadSServer()
        {
            string command = "SServer?";
            string response;

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length >= 3 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int ncnt = 1; ncnt <= (lines.Length - 2); ncnt++)
                    {
                        string[] parsed = this.ParseSServer(lines[ncnt].ToUpper());
                        if (parsed[1] == "FTP")
                        {
                            this.deviceUnit.FtpPort = parsed[3];
                            break;
                        }
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        private string[] ParseSServer(string response)
        {
            return response.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Needs exactly one data line. The directory is that line without the SDirectory, prefix
        /// and without any single quotes, so SDirectory,'DATA' gives DATA.
        /// </summary>
        private GXCommError ReadFileDirectory()
        {
            string command = "SDirectory?";
            string response;

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] {"\r\n"}, StringSplitOptions.None);
                if (lines.Length == 3 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    string strDirectory = this.ParseSDirectory(lines[1]);
                    this.deviceUnit.SetDeviceDirectory(strDirectory);
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        private string ParseSDirectory(string response)
        {
            return response.Replace("SDirectory,", "").Replace("'", "");
        }

        /// <summary>
        /// SScan,1,100ms gives group 1 and interval 0.1, and SScan,2,2s gives group 2 and 2.0 by
        /// stripping the last character. A line without the SScan, prefix gives group 0 and
        /// interval 0 and is not dumped.
        /// </summary>
        private void ParseScanInterval(string response, out int groupNo, out double interval)
        {
            groupNo = 0;
            interval = 0.0;

            if (response.StartsWith("SScan,"))
            {
                string[] ss = StringHelper.SplitParamLine(response);

                if (ss.Length > 2)
                {
                    int.TryParse(ss[1], out groupNo);

                    if (ss[2].EndsWith("ms"))
                    {
                        double.TryParse(ss[2].Substring(0, ss[2].Length - 2), out interval);
                        interval = interval / 1000;
                    }
                    else
                    {
                        interval = 1.0;
                        double.TryParse(ss[2].Substring(0, ss[2].Length - 1), out interval);
                    }
                }

                this.AppendDumpText(response);
            }
        }

        /// <summary>
        /// Parses one fixed-position line per channel. Math and comm channels are created here, and
        /// the unit text and decimal position are taken from the line. Unlike most readers here, a
        /// reply that is not framed by EA and EN counts as a failure.
        /// </summary>
        private GXCommError ReadChNumAndDeciPosUnit()
		{
			string response;
			string command = "FChInfo";
            
            bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
						string line = lines[i];
						// Characters 2 to 5 hold the channel text, which ChannelNoHelper.Convert
						// turns into the channel key. Character 2 then separates math channels (A)
						// and comm channels (C) from measurement channels.
						int chNo = (int)ChannelNoHelper.Convert(line.Substring(2, 4));
						GXChannel channel = null;
						if (line[2] == 'A')
						{
							// Math and comm channels are created from this listing, so the later
							// math and comm reads depend on this step. Measurement channels have
							// to exist already from the module reads.
							channel = this.deviceUnit.AddMathChannel(chNo);
						}
						else if (line[2] == 'C')
						{
							channel = this.deviceUnit.AddCommChannel(chNo);
						}
						else
						{
							channel = this.deviceUnit.GetMeasChannel(chNo);
						}

						if (channel != null)
						{
							// Initialize resets the channel before its unit text is set, so the
							// range, tag and alarm reads have to come after this call.
							channel.Initialize();

							// The unit text starts at index 7 and stops three characters before
							// the end; the last two characters hold the decimal position. For a
							// 20-character line, the unit is indexes 7 to 16 and the digits are at
							// 18 and 19.
							string unit = line.Substring(7, line.Length - 10);
							unit = StringHelper.TrimSpace(unit);
							channel.ChInfo.unit = StringHelper.ConvertUtf8ToUnicode(unit);

							int deciPos = 0;
							int.TryParse(line.Substring(line.Length - 2, 2), out deciPos);
							// Only math and comm channels take the parsed decimal position from
							// this line; measurement channels do not.
							if (line[2] == 'A' || line[2] == 'C')
							{
								channel.ChInfo.decimalPoint = deciPos;
							}
						}

                        this.AppendDumpText(lines[i], (channel != null));
					}
				}
				else
				{
					// An unframed reply is logged, and the method returns NetworkError.
					ret = false;
					LogWriter.Instance.WriteToLog(EventLogEntryType.Error, "Failed to get configure because FIFO not ready in ReadChNumAndDeciPosUnit().");
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
		
		/// <summary>
		/// Sends SScan for each monitor group in list order and stops at the first refusal. func
		/// receives 5, 10 and so on after each group. This runs before the queue is opened, so
		/// these commands go straight to the device.
		/// </summary>
		private bool WriteScanInterval(ReportProgressFunc func = null)
        {
            bool retCode = true;

            for (int i = 0; i < deviceUnit.MonitorGroups.Count && retCode; i++)
            {
                retCode = this.WriteScanInterval(deviceUnit.MonitorGroups[i].MonitorGroupNo, deviceUnit.MonitorGroups[i].MonitorInterval);
                if (func != null)
                {
                    func((i + 1) * 5);
                }
            }

            return retCode;
        }

        /// <summary>
        /// Sends one SEventData command per monitor group directly to the device instead of through
        /// the queue.
        /// </summary>
        private void WriteRecordInterval()
        {
            for (int i = 0; i < deviceUnit.MonitorGroups.Count; i++)
            {
                this.WriteRecordInterval(deviceUnit.MonitorGroups[i].MonitorGroupNo, deviceUnit.MonitorGroups[i].RecordingSetting.recordInterval, deviceUnit.MonitorGroups[i].RecordingSetting.dataLength);
            }
        }
        
        /// <summary>
        /// For each group, MakeGroupCollectChannels builds the list of channels to assign to record
        /// slots. Progress inside group i starts from 20 + 5i, and (i+1)*5 + 20 is reported after
        /// the group.
        /// </summary>
        private void WriteRecordChannels(ReportProgressFunc func = null)
        {
            for (int i = 0; i < deviceUnit.MonitorGroups.Count; i++)
            {
                List<ChannelInfo> collectChs = deviceUnit.MakeGroupCollectChannels(deviceUnit.MonitorGroups[i].MonitorGroupNo);
                this.WriteRecordChannels(deviceUnit.MonitorGroups[i].MonitorGroupNo, collectChs, func, 20 + i * 5);
                if (func != null)
                {
                    func((i + 1) * 5 + 20);
                }
            }
        }

        /// <summary>
        /// Assigns the channels to record slots 1, 2, 3 and so on in list order, 50 per batch, and
        /// sends each batch at once. A failed batch stops the remaining ones, and a null list sends
        /// nothing.
        /// </summary>
        private void WriteRecordChannels(int monitorGroupNo, List<ChannelInfo> channels, ReportProgressFunc func = null, int baseProgress = 20)
        {
            if (channels != null)
            {
                bool retCode = true;
                int n = 0;
                while (n < channels.Count && retCode)
                {
                    // store a command line for each channel
                    List<string> lines = new List<string>();
                    string response = "";
                    for (int j = 0; j < cmdNumPerSend; j++)
                    {
                        if (n >= channels.Count)
                        {
                            break;
                        }
                        // n is advanced before the command is built, so the first channel gets
                        // slot 1 and the fiftieth gets slot 50.
                        string strNo = ChannelNoHelper.ConvertToDeviceChannelNo((uint)channels[n++].no);
                        string strType = "IO";
                        // A device channel text containing A is sent as type Math and one
                        // containing C as type Com, in both cases with the first character removed
                        // from the number. Any other channel goes out as IO with the converted
                        // text unchanged.
                        if (strNo.Contains("A"))
                        {
                            strType = "Math";
                            strNo = strNo.Substring(1, strNo.Length - 1);
                        }
                        else if (strNo.Contains("C"))
                        {
                            strType = "Com";
                            strNo = strNo.Substring(1, strNo.Length - 1);
                        }
                        string strCommand = string.Format("SRecEvent,{0},{1},{2},{3}", monitorGroupNo.ToString(), n.ToString(), strType, strNo);
                        lines.Add(strCommand);
                    }

                    retCode = (SendMultiCommand(lines.ToArray(), 0, lines.Count - 1, out response) == GXCommError.OK);
                    if (func != null)
                    {
                        // Within a group, progress adds n/1000 of 5 to the base. After the first
                        // 50 channels from base 20, that is 20 + 0.25, reported as 20.
                        func((int)((n * 1.0 / MAX_RECORD_CHANNEL_NUM) * 5 + baseProgress));
                    }
                }
            }
        }

        /// <summary>
        /// Intervals of a second or more are sent as whole seconds (2.7 gives 2s), and shorter ones
        /// as milliseconds (0.5 gives 500ms). Success needs the reply E0 within the 30000 timeout.
        /// </summary>
        private bool WriteScanInterval(int groupNo, double interval)
        {
			string strInt = "";
			if (interval >= 1.0)
			{
				strInt = ((int)interval).ToString() + "s";
			}
			else
			{
				strInt = ((int)(interval * 1000)).ToString() + "ms";
			}

            string response;
            string command = string.Format("SScan,{0},{1}", groupNo, strInt);

			bool retCode = SendAndRecvOneLine(command, out response, 30000) && (response == "E0");
            
            return retCode;
        }

		/// <summary>
		/// Intervals of 60 or more become whole minutes (90 gives 1min), intervals of 1 or more
		/// whole seconds, and anything shorter milliseconds. The data length uses the largest unit
		/// it reaches: 7200 gives 2h, 5400 gives 1h, and 0 or less leaves the field empty. The mode
		/// is always sent as Free, and the reply does not affect the caller.
		/// </summary>
		private void WriteRecordInterval(int groupNo, double interval, int dataLength)
		{
			string strInt = "";
            string strLen = "";
			if (interval >= 60)
			{
				strInt = ((int)(interval / 60)).ToString() + "min";
			}
            else if (interval >= 1.0)
			{
				strInt = ((int)interval).ToString() + "s";
			}
			else
			{
				strInt = ((int)(interval * 1000)).ToString() + "ms";
			}
            if (dataLength >= 86400)
            {
                strLen = (dataLength / 86400).ToString() + "day";
            }
            else if (dataLength >= 3600)
            {
                strLen = (dataLength / 3600).ToString() + "h";
            }
            else if (dataLength >= 60)
            {
                strLen = (dataLength / 60).ToString() + "min";
            }
            else if (dataLength >= 1)
            {
                strLen = dataLength.ToString() + "s";
            }

			string command = string.Format("SEventData,{0},{1},Free,{2}", groupNo, strInt, strLen);
			string response;

            SendAndRecvOneLine(command, out response, 30000);
		}

        /// <summary>
        /// Sends SScanGroup with the unit, module and group numbers for each module except the
        /// class skipped below. Each module gets its own exchange, sent directly rather than
        /// through the queue. A reply other than E0 is broken down by DumpErrorResponse.
        /// </summary>
        private bool WriteMonitorGroup()
        {
            bool retCode = true;
            GXCommError err = GXCommError.OK;

            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                GXModule module = deviceUnit.GetModuleByIndex(i);
                if (module is GXModuleGX90EX)
                {
                    continue;
                }

                string command = string.Format("SScanGroup,{0},{1},{2}", module.UnitNo, module.ModuleNo, module.MonitorGroupNo);
                string response;
                if (SendAndRecvOneLine(command, out response))
                {
                    if (response == "E0")
                    {
                        err = GXCommError.OK;
                    }
                    else
                    {
                        err = GXCommError.SetMonitorGroupError;
                        DumpErrorResponse(command, response);
                    }
                }
                else
                {
                    err = GXCommError.NetworkError;
                }

                retCode = (err == GXCommError.OK);
            }

            return retCode;
        }

        /// <summary>
        /// Sent only when the unit has more than one monitor group, using the 10000 timeout. With
        /// one group it returns true without any exchange.
        /// </summary>
        private bool WriteMasterMonitorGroup()
        {
            bool retCode = true;

            if (this.deviceUnit.MonitorGroups.Count > 1)
            {
                string command = string.Format("SMasterScanGrp,{0}", this.deviceUnit.MasterMonitorGroupNo);
                string response;

			    retCode = SendAndRecvOneLine(command, out response, 10000);
                retCode = retCode && (response == "E0");
            }

            return retCode;
        }

        /// <summary>
        /// Each _MDS data line gives the unit (field 1), module (field 2), type (field 3, quotes
        /// trimmed), serial number (field 4), version (field 5) and, when present, status (field
        /// 10). A sub-unit is created the first time its number appears, and then the module is
        /// added to the unit.
        /// </summary>
        private GXCommError ReadModuleInfo()
        {
			string response;
			string command = "_MDS";
			
			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					int unitNo = 0;
					int modNo = 0;
					for (int i = 1; i < lines.Length - 1; i++)
					{
						// Each line has to carry at least six fields, because fields 1 to 5 are
						// indexed without a length check.
						string[] ss = StringHelper.SplitParamLine(lines[i]);
						int.TryParse(ss[1], out unitNo);
						int.TryParse(ss[2], out modNo);

                        if (this.deviceUnit.GetSubUnit(unitNo) == null)
                        {
                            this.deviceUnit.AddSubUnit(unitNo);
                        }

                        ModuleType type = ConvertToModuleType(StringHelper.TrimSingleQuotationMark(ss[3]));
						string serialNo = ss[4];
						string ver = ss[5];
                        string status = "";
                        if (ss.Length > 10)
                        {
                            status = ss[10];
                        }

                        this.AddModule(unitNo, type, modNo, serialNo, ver, status);
                        this.AppendDumpText(lines[i]);
					}
				}
			}

			if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Uses the same field layout as ReadModuleInfo, but adds the modules to the installed list
        /// through AddInstalledModule.
        /// </summary>
        private GXCommError ReadInstallModuleInfo()
        {
            string response;
            string command = "_MDR";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    int unitNo = 0;
                    int modNo = 0;
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string[] ss = StringHelper.SplitParamLine(lines[i]);
                        int.TryParse(ss[1], out unitNo);
                        int.TryParse(ss[2], out modNo);

                        if (this.deviceUnit.GetSubUnit(unitNo) == null)
                        {
                            this.deviceUnit.AddSubUnit(unitNo);
                        }

                        ModuleType type = ConvertToModuleType(StringHelper.TrimSingleQuotationMark(ss[3]));
                        string serialNo = ss[4];
                        string ver = ss[5];
                        string status = "";
                        if (ss.Length > 10)
                        {
                            status = ss[10];
                        }

                        this.AddInstalledModule(unitNo, type, modNo, serialNo, ver, status);
                        this.AppendDumpText(lines[i]);
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        private GXCommError ReadModuleStatus()
        {
            string response;
            string command = "FSysConf";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 3 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    // A unit block has 11 lines, or 4 for the two unit types checked below. The
                    // count includes the Unit: header line.
                    int unitLineNum = 11;
                    int subUnitLineNum = subUnitMaxNum;
                    if (deviceUnit.UnitType == UnitType.GX10.ToString() || deviceUnit.UnitType == UnitType.GP10.ToString())
                    {
                        unitLineNum = 4;
                    }

                    if (lines[1].StartsWith("Unit:"))
                    {
                        ret = (lines.Length >= 6);
                        if (ret)
                        {
                            string[] ss = new string[unitLineNum];
                            Array.Copy(lines, 1, ss, 0, unitLineNum);
                            ret = ParseUnitModuleStatus(ss, unitLineNum);
                        }
                    }
                    else
                    {
                        // A sub-unit table needs a reply of at least ten lines: EA, the seven
                        // table lines, at least one more line and EN.
                        ret = (lines.Length > (subUnitLineNum + 2));
                        int subUnitNum = 0;
                        if (ret)
                        {
                            string[] ss = new string[subUnitLineNum];
                            Array.Copy(lines, 1, ss, 0, subUnitLineNum);
                            ret = this.ParseSubUnitStatus(ss, out subUnitNum);
                        }
                        if (ret)
                        {
                            int index = 1 + subUnitLineNum;
                            for (int i = 0; i < subUnitNum; i++)
                            {
                                // A block is parsed only if it starts inside the reply. index then
                                // moves past the block's lines.
                                if (index < lines.Length)
                                {
                                    int lineNum = 0;
                                    if (i == 0)
                                    {
                                        lineNum = unitLineNum;
                                    }
                                    else
                                    {
                                        lineNum = subUnitLineNum;
                                    }
                                    string[] ss = new string[lineNum];
                                    Array.Copy(lines, index, ss, 0, lineNum);
                                    this.ParseUnitModuleStatus(ss, lineNum);
                                    index += lineNum;
                                }
                            }
                        }
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Accepts only a block of exactly seven lines. In each line, characters 1 and 2 are the
        /// sub-unit number, and the text from index 5 splits on spaces into installed type,
        /// recognized type and status. A sub-unit is updated and counted only when there are
        /// exactly three tokens and the sub-unit already exists. Every line is dumped, and a
        /// seven-line block returns true even if none was counted.
        /// </summary>
        private bool ParseSubUnitStatus(string[] unitLines, out int subUnitNum)
        {
            bool ret = false;
            subUnitNum = 0;

            if (unitLines.Length == subUnitMaxNum)
            {
                ret = true;
                for (int i = 0; i < subUnitMaxNum; i++)
                {
                    string numStr = unitLines[i].Substring(1, 2);
                    string strModuleStatus = unitLines[i].Substring(5);
                    int subUnitNo = 0;
                    if (int.TryParse(numStr, out subUnitNo) && subUnitNo >= 0)
                    {
                        string[] ss = strModuleStatus.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        ModuleType installedModuleType = ConvertToModuleType(ss[0]);
                        ModuleType recognizedModuleType = ConvertToModuleType(ss[1]);

                        GXSubUnit subUnit = this.deviceUnit.GetSubUnit(subUnitNo);

                        if (ss.Length == 3 && subUnit != null)
                        {
                            subUnit.InstalledModuleType = installedModuleType;
                            subUnit.RecognizedModuleType = recognizedModuleType;
                            subUnit.Status = ss[2];
                            subUnitNum++;
                        }
                    }
                    AppendDumpText(unitLines[i]);
                }
            }

            return ret;
        }
        
        /// <summary>
        /// The header has to be Unit: plus exactly two characters, such as Unit:01 for unit 1. In
        /// each following line, the first two characters are the module number and the text from
        /// index 3 holds the same three tokens as the sub-unit table. When there are three tokens,
        /// both the configured and the installed module with that number take the values, if they
        /// exist.
        /// </summary>
        private bool ParseUnitModuleStatus(string[] unitLines, int lineNum)
        {
            bool ret = false;

            if (unitLines[0].StartsWith("Unit:") && unitLines[0].Length == 7)
            {
                int unitNo = 0;
                AppendDumpText(unitLines[0]);
                if (int.TryParse(unitLines[0].Substring(5), out unitNo) && unitNo >= 0)
                {
                    ret = true;
                    
                    for (int i = 1; i < lineNum; i++)
                    {
                        string numStr = unitLines[i].Substring(0, 2);
                        string strModuleStatus = unitLines[i].Substring(3);
                        int moduleNo = 0;
                        if (int.TryParse(numStr, out moduleNo) && moduleNo >= 0)
                        {
                            string[] ss = strModuleStatus.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                            ModuleType installedModuleType = ConvertToModuleType(ss[0]);
                            ModuleType recognizedModuleType = ConvertToModuleType(ss[1]);

                            GXModule module = this.deviceUnit.GetModule(unitNo, moduleNo);
                            GXModule installedModule = this.deviceUnit.GetInstalledModule(unitNo, moduleNo);

                            if (ss.Length == 3)
                            {
                                if (module != null)
                                {
                                    module.InstalledModuleType = installedModuleType;
                                    module.RecognizedModuleType = recognizedModuleType;
                                    module.Status = ss[2];
                                }
                                if (installedModule != null)
                                {
                                    installedModule.InstalledModuleType = installedModuleType;
                                    installedModule.RecognizedModuleType = recognizedModuleType;
                                    installedModule.Status = ss[2];
                                }
                            }
                        }
                        
                        AppendDumpText(unitLines[i]);
                    }
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Queries each module's mode according to its class and stops at the first error. The
        /// GXModuleGX90XA_C1 check comes before the GXModuleAI check, so a module matching both
        /// gets the AICurrent query.
        /// </summary>
        private GXCommError ReadModuleMode()
        {
            GXCommError err = GXCommError.OK;

            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum && err == GXCommError.OK; i++)
            {
                GXModule module = deviceUnit.GetModuleByIndex(i);
                if (module is GXModuleGX90XA_C1)
                {
                    err = ReadAICurrentModuleMode(module as GXModuleGX90XA_C1);
                }
                else if (module is GXModuleAI)
                {
                    err = ReadAIModuleMode(module as GXModuleAI);
                }
                else if (module is GXModuleDI)
                {
                    err = ReadDIModuleMode(module as GXModuleDI);
                }
            }

            return err;
        }

        /// <summary>
        /// Field 3 of the SModeAI line is the mode and field 4 the integration type, each converted
        /// by GXModuleAI. A first data line for any other command is ignored.
        /// </summary>
        private GXCommError ReadAIModuleMode(GXModuleAI module)
        {
            string response;
            string command = string.Format("SModeAI,{0},{1}?", module.UnitNo, module.ModuleNo);

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
					if (lines[1].StartsWith("SModeAI"))
					{
						string[] ss = StringHelper.SplitParamLine(lines[1]);
						if (ss.Length >= 4)
						{
							module.Mode = GXModuleAI.ConvertAIMode(ss[3]);
						}
						if (ss.Length >= 5)
						{
                            module.ADIntegrateType = GXModuleAI.ConvertADIntegrateType(ss[4]);
						}

                        this.AppendDumpText(lines[1]);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
		
		/// <summary>
		/// Same as ReadAIModuleMode, but sends SModeAICurrent and expects that command name back.
		/// </summary>
		private GXCommError ReadAICurrentModuleMode(GXModuleGX90XA_C1 module)
        {
            string response;
            string command = string.Format("SModeAICurrent,{0},{1}?", module.UnitNo, module.ModuleNo);

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
					if (lines[1].StartsWith("SModeAICurrent"))
					{
						string[] ss = StringHelper.SplitParamLine(lines[1]);
						if (ss.Length >= 4)
						{
							module.Mode = GXModuleAI.ConvertAIMode(ss[3]);
						}
						if (ss.Length >= 5)
						{
						    module.ADIntegrateType = GXModuleAI.ConvertADIntegrateType(ss[4]);
						}

                        this.AppendDumpText(lines[1]);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
		
		/// <summary>
		/// For SModeDI, field 3 is the mode and field 4 the filter, each converted by GXModuleDI.
		/// </summary>
		private GXCommError ReadDIModuleMode(GXModuleDI module)
        {
			string response;
			string command = string.Format("SModeDI,{0},{1}?", module.UnitNo, module.ModuleNo);

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					if (lines[1].StartsWith("SModeDI"))
					{
						string[] ss = StringHelper.SplitParamLine(lines[1]);
						if (ss.Length >= 4)
						{
							module.Mode = GXModuleDI.ConvertDIMode(ss[3]);
						}
						if (ss.Length >= 5)
						{
							module.Filter = GXModuleDI.ConvertFilter(ss[4]);
						}

                        this.AppendDumpText(lines[1]);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Queues one mode command per module, built by GetModuleMode with the /MT flag. A module
		/// that returns empty text adds nothing.
		/// </summary>
		private void WriteModuleMode()
        {
			int totalModuleNum = deviceUnit.GetModuleNum();
			for (int i = 0; i < totalModuleNum; i++)
			{
				GXModule module = deviceUnit.GetModuleByIndex(i);

                bool mathOption = deviceUnit.IsOptionOn("/MT");
                string strModeCmd = module.GetModuleMode(mathOption);
                if (strModeCmd.Length > 0)
                {
                    this.AppendDumpText(strModeCmd);
                }
			}
        }

        /// <summary>
        /// In each SRangeAI line, field 1 names a measurement channel number, and the whole line
        /// goes to that channel's SetRange. A line for a channel the unit lacks, or one that
        /// SetRange rejects, is dumped with the &lt;- mark and sets ret to false for that line. The
        /// ret value left by the last line decides between OK and NetworkError.
        /// </summary>
        private GXCommError ReadAIChMinMax()
		{
			string response;
			string command = "SRangeAI?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetRange(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}	
			}


			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Same pattern as ReadAIChMinMax, applied to SRangeAICurrent lines.
		/// </summary>
		private GXCommError ReadAICurrentChMinMax()
		{
			string response;
			string command = "SRangeAICurrent?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetRange(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}


			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
		
		/// <summary>
		/// Same pattern as ReadAIChMinMax, applied to SRangeDI lines.
		/// </summary>
		private GXCommError ReadDIChMinMax()
		{
			string response;
			string command = "SRangeDI?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
						if (ch != null)
						{
							ret = ch.SetRange(line);
						}
						else
						{
							ret = false;
						}
                        this.AppendDumpText(lines[i], ret);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Same pattern as ReadAIChMinMax, applied to SRangeDO lines.
		/// </summary>
		private GXCommError ReadDOChMinMax()
		{
			string response;
			string command = "SRangeDO?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
						if (ch != null)
						{
							ret = ch.SetRange(line);
						}
						else
						{
							ret = false;
						}
                        this.AppendDumpText(lines[i], ret);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
		
        /// <summary>
        /// Same pattern as ReadAIChMinMax, applied to SRangePulse lines.
        /// </summary>
        private GXCommError ReadPulseChMinMax()
        {
            string response;
            string command = "SRangePulse?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string line = lines[i];
                        string[] ss = StringHelper.SplitParamLine(line);

                        int chNo = 1;
                        int.TryParse(ss[1], out chNo);
                        GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetRange(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

		/// <summary>
		/// Works like the range readers, but a line for a channel the unit lacks leaves ret
		/// unchanged instead of setting it to false.
		/// </summary>
		private GXCommError ReadMeasChTag()
		{
			string response;
			string command = "STagIO?";
			
			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetTag(line);
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Only GXChannelAI and GXChannelAICurrent channels accept a burnout line. Any other
		/// channel, or an unknown channel number, sets ret to false for that line.
		/// </summary>
		private GXCommError ReadMeasChBurnoutType()
		{
			string response;
			string command = "SBurnOut?";
			
			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
						if (ch != null && ch is GXChannelAI)
						{
							ret = (ch as GXChannelAI).SetBurnoutType(line);
						}
						else if (ch != null && ch is GXChannelAICurrent)
						{
							ret = (ch as GXChannelAICurrent).SetBurnoutType(line);
						}
						else
						{
							ret = false;
						}
                        this.AppendDumpText(lines[i], ret);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
        
		/// <summary>
		/// Same pattern as the range readers, but each line goes to SetAlarmInfo.
		/// </summary>
		private GXCommError ReadMeasChAlarmInfo()
		{
			string response;
			string command = "SAlarmIO?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetAlarmInfo(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}
		
		/// <summary>
		/// Same pattern as the range readers, but each line goes to SetAlarmHys.
		/// </summary>
		private GXCommError ReadMeasChAlarmHys()
		{
			string response;
			string command = "SAlmHysIO?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = 1;
						int.TryParse(ss[1], out chNo);
						GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetAlarmHys(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

        /// <summary>
        /// Only GXChannelAIHighSpeed channels accept filter lines. A line for any other channel
        /// sets ret to false for that line.
        /// </summary>
        private GXCommError ReadFilter()
        {
            string response;
            string command = "SFilter?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string line = lines[i];
                        string[] ss = StringHelper.SplitParamLine(line);
                        int chNo = 1;
                        int.TryParse(ss[1], out chNo);
                        GXChannel ch = this.deviceUnit.GetMeasChannel(chNo);
                        if (ch != null && ch is GXChannelAIHighSpeed)
                        {
                            ret = (ch as GXChannelAIHighSpeed).SetFilter(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Queues one range command for each valid input channel and then each valid output
        /// channel, module by module in index order. Channels not marked Valid are left out.
        /// </summary>
        private void WriteMeasChMinMax()
        {
            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                int inputChNum = deviceUnit.GetInputChannelNumByModuleIndex(i);
                int outputChNum = deviceUnit.GetOutputChannelNumByModuleIndex(i);

                for (int j = 0; j < inputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetInputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetRange();
                        this.AppendDumpText(command);
                    }
                }

                for (int j = 0; j < outputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetOutputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetRange();
                        this.AppendDumpText(command);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as WriteMeasChMinMax, but queues each valid channel's tag command.
        /// </summary>
        private void WriteMeasChTag()
        {
            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                int inputChNum = deviceUnit.GetInputChannelNumByModuleIndex(i);
                int outputChNum = deviceUnit.GetOutputChannelNumByModuleIndex(i);

                for (int j = 0; j < inputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetInputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetTag();
                        this.AppendDumpText(command);
                    }
                }

                for (int j = 0; j < outputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetOutputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetTag();
                        this.AppendDumpText(command);
                    }
                }
            }
        }

        /// <summary>
        /// Covers input channels only. GXChannelAI and GXChannelAICurrent channels supply burnout
        /// commands, and other channels add nothing.
        /// </summary>
        private void WriteMeasChBurnoutType()
        {
            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                int inputChNum = deviceUnit.GetInputChannelNumByModuleIndex(i);
                int outputChNum = deviceUnit.GetOutputChannelNumByModuleIndex(i);

                for (int j = 0; j < inputChNum; j++)
                {
                    string command = "";
                    GXChannel ch = deviceUnit.GetInputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        if (ch is GXChannelAI)
                        {
                            command = (ch as GXChannelAI).GetBurnoutType();
                        }
                        else if (ch is GXChannelAICurrent)
                        {
                            command = (ch as GXChannelAICurrent).GetBurnoutType();
                        }
                        if (command.Length > 0)
                        {
                            this.AppendDumpText(command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Covers both input and output channels, and skips channels whose alarm command is empty.
        /// </summary>
        private void WriteMeasChAlarm()
        {
            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                int inputChNum = deviceUnit.GetInputChannelNumByModuleIndex(i);
                int outputChNum = deviceUnit.GetOutputChannelNumByModuleIndex(i);

                for (int j = 0; j < inputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetInputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetAlarmInfo();
                        if (command != string.Empty)
                        {
                            this.AppendDumpText(command);
                        }
                    }
                }

                for (int j = 0; j < outputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetOutputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetAlarmInfo();
                        if (command != string.Empty)
                        {
                            this.AppendDumpText(command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Covers input channels only; output channels get no hysteresis command.
        /// </summary>
        private void WriteMeasChAlarmHys()
        {
            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                int inputChNum = deviceUnit.GetInputChannelNumByModuleIndex(i);
                int outputChNum = deviceUnit.GetOutputChannelNumByModuleIndex(i);

                for (int j = 0; j < inputChNum; j++)
                {
                    GXChannel ch = deviceUnit.GetInputChannel(i, j);
                    if (ch != null && ch.Valid)
                    {
                        string command = ch.GetAlarmHys();
                        if (command.Length > 0)
                        {
                            this.AppendDumpText(command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only GXModuleGX90XA_H0 modules contribute, one filter command for each valid
        /// GXChannelAIHighSpeed input.
        /// </summary>
        private void WriteFilter()
        {
            int totalModuleNum = deviceUnit.GetModuleNum();
            for (int i = 0; i < totalModuleNum; i++)
            {
                GXModule module = deviceUnit.GetModuleByIndex(i);
                if (module is GXModuleGX90XA_H0)
                {
                    for (int j = 0; j < module.InputChNum; j++)
                    {
                        GXChannelAIHighSpeed ch = module.GetInputChannel(j) as GXChannelAIHighSpeed;
                        if (ch != null && ch.Valid)
                        {
                            string command = ch.GetFilter();
                            this.AppendDumpText(command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads at most as many lines as the unit has math channels: with 3 math channels and 5
        /// data lines, only the first 3 are used. Field 1 is prefixed with A before
        /// ChannelNoHelper.Convert, so it maps to the channel key that FChInfo created.
        /// </summary>
        private GXCommError ReadMathChMinMax()
		{
			string response;
            string command = "SRangeMath?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    int maxMathCh = Math.Min(lines.Length - 2, deviceUnit.GetMathChNum());
                    for (int i = 1; i <= maxMathCh; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);
						int chNo = (int)ChannelNoHelper.Convert("A" + ss[1]);
						GXChannel ch = this.deviceUnit.GetMathChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetRange(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Same count limit and A prefix as ReadMathChMinMax, but each line goes to SetTag.
		/// </summary>
		private GXCommError ReadMathChTag()
		{
			string response;
            string command = "STagMath?";
			
			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    int maxMathCh = Math.Min(lines.Length - 2, deviceUnit.GetMathChNum());
                    for (int i = 1; i <= maxMathCh; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = (int)ChannelNoHelper.Convert("A" + ss[1]);
						GXChannel ch = this.deviceUnit.GetMathChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetTag(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}
			
			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Same count limit and A prefix as ReadMathChMinMax, but each line goes to SetAlarmInfo.
		/// </summary>
		private GXCommError ReadMathChAlarmInfo()
		{
			string response;
            string command = "SAlarmMath?";
			
			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
                    int maxMathCh = Math.Min(lines.Length - 2, deviceUnit.GetMathChNum());
                    for (int i = 1; i <= maxMathCh; i++)
                    {
                        string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = (int)ChannelNoHelper.Convert("A" + ss[1]);
						GXChannel ch = this.deviceUnit.GetMathChannel(chNo);
                        if (ch != null)
                        {
                            ret = ch.SetAlarmInfo(line);
                        }
                        else
                        {
                            ret = false;
                        }
                        this.AppendDumpText(lines[i], ret);
                    }
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Each SKConst line with at least three fields stores a constant number and value. A
		/// number or value that does not parse becomes 0.
		/// </summary>
		private GXCommError ReadMathConstants()
		{
			string response;
			string command = "SKConst?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
						string[] ss = StringHelper.SplitParamLine(lines[i]);
						if (ss.Length > 2)
						{
                            int no;
							int.TryParse(ss[1], out no);
							double val;
							double.TryParse(ss[2], out val);
							this.deviceUnit.AddMathConstant(no, val);
						}
					}
				}
			}

			// SWConst is queried only on major version 4 or later. Its constants are stored at
			// their number plus 100 so they stay apart from the SKConst numbers.
			if (ret && ((this.deviceUnit.GetVersionNo() & 0xFF000000) >= 0x04000000))
			{
				command = "SWConst?";
				ret = SendAndRecvMultiLine(command, out response);
				if (ret && response.Length > 0)
				{
					string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
					if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
					{
						for (int i = 1; i < lines.Length - 1; i++)
						{
							string[] ss = StringHelper.SplitParamLine(lines[i]);
							if (ss.Length > 2)
							{
                                int no;
								int.TryParse(ss[1], out no);
								double val;
								double.TryParse(ss[2], out val);
                                this.deviceUnit.AddMathConstant(no + 100, val);
							}
						}
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
        }

        /// <summary>
        /// Writes only when the unit has math channels. For example, a stored 103 goes out as
        /// SWConst,3,value and a stored 5 as SKConst,5,value.
        /// </summary>
        private void WriteMathConstants()
        {
            if (this.Unit.GetMathChNum() > 0)
            {
                int constNum = this.Unit.GetMathConstantNum();
                for (int i = 0; i < constNum; i++)
                {
                    int no = 0;
                    double val = 0.0;
                    this.Unit.GetMathConstantByIndex(i, out no, out val);

                    // Numbers above 100 go back out as SWConst with no % 100 and are skipped on
                    // firmware below version 4.
                    if (no > 100)
                    {
                        if (((this.deviceUnit.GetVersionNo() & 0xFF000000) >= 0x04000000))
                        {
                            this.AppendDumpText(string.Format("SWConst,{0},{1}", no % 100, val));
                        }
                    }
                    else
                    {
                        this.AppendDumpText(string.Format("SKConst,{0},{1}", no, val));
                    }
                }
            }
        }

        /// <summary>
        /// Queues a range command for every math channel in index order, with no Valid check.
        /// </summary>
        private void WriteMathChMinMax()
        {
            int totalMathChNum = deviceUnit.GetMathChNum();
            for (int i = 0; i < totalMathChNum; i++)
            {
                string command = deviceUnit.GetMathChannelByIndex(i).GetRange();
                this.AppendDumpText(command);
            }
        }

        /// <summary>
        /// Queues every math channel's tag command, in the same order as the ranges.
        /// </summary>
        private void WriteMathChTag()
        {
            int totalMathChNum = deviceUnit.GetMathChNum();
            for (int i = 0; i < totalMathChNum; i++)
            {
                string command = deviceUnit.GetMathChannelByIndex(i).GetTag();
                this.AppendDumpText(command);
            }
        }

        /// <summary>
        /// Queues every math channel's alarm command; AppendDumpText drops the empty ones.
        /// </summary>
        private void WriteMathChAlarm()
        {
            int totalMathChNum = deviceUnit.GetMathChNum();
            for (int i = 0; i < totalMathChNum; i++)
            {
                string command = deviceUnit.GetMathChannelByIndex(i).GetAlarmInfo();
                this.AppendDumpText(command);
            }
        }

		/// <summary>
		/// Same as ReadMathChMinMax, but uses the comm channel count and a C prefix for the channel
		/// key.
		/// </summary>
		private GXCommError ReadCommChMinMax()
		{
			string response;
            string command = "SRangeCom?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					int maxCommCh = Math.Min(lines.Length - 2, deviceUnit.GetCommChNum());
					for (int i = 1; i <= maxCommCh; i++)
					{
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = (int)ChannelNoHelper.Convert("C" + ss[1]);
						GXChannel ch = this.deviceUnit.GetCommChannel(chNo);
						if (ch != null)
						{
							ret = ch.SetRange(line);
						}
						else
						{
							ret = false;
						}
                        this.AppendDumpText(lines[i], ret);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Same count limit and C prefix as ReadCommChMinMax, but each line goes to SetTag.
		/// </summary>
		private GXCommError ReadCommChTag()
		{
			string response;
            string command = "STagCom?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					int maxCommCh = Math.Min(lines.Length - 2, deviceUnit.GetCommChNum());
					for (int i = 1; i <= maxCommCh; i++)
					{
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = (int)ChannelNoHelper.Convert("C" + ss[1]);
						GXChannel ch = this.deviceUnit.GetCommChannel(chNo);
						if (ch != null)
						{
							ret = ch.SetTag(line);
						}
						else
						{
							ret = false;
						}
                        this.AppendDumpText(lines[i], ret);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

		/// <summary>
		/// Same count limit and C prefix as ReadCommChMinMax, but each line goes to SetAlarmInfo.
		/// </summary>
		private GXCommError ReadCommChAlarmInfo()
		{
			string response;
            string command = "SAlarmCom?";

			bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					int maxCommCh = Math.Min(lines.Length - 2, deviceUnit.GetCommChNum());
					for (int i = 1; i <= maxCommCh; i++)
					{
						string line = lines[i];
						string[] ss = StringHelper.SplitParamLine(line);

						int chNo = (int)ChannelNoHelper.Convert("C" + ss[1]);
						GXChannel ch = this.deviceUnit.GetCommChannel(chNo);
						if (ch != null)
						{
							ret = ch.SetAlarmInfo(line);
						}
						else
						{
							ret = false;
						}
                        this.AppendDumpText(lines[i], ret);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
		}

        /// <summary>
        /// Each data line builds a switch from fields 1 to 4: number, output type, action type and
        /// power type, with enum names matched case-insensitively. A field that is missing or does
        /// not parse keeps whatever GXSwitch starts with.
        /// </summary>
        private GXCommError ReadSwitchInfo()
        {
            string response;
			string command = "SSwitch?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string[] ss = StringHelper.SplitParamLine(lines[i]);

                        GXSwitch swch = new GXSwitch();
                        if (ss.Length > 1)
                        {
                            int no = 0;
                            if (int.TryParse(ss[1], out no))
                            {
                                swch.No = no;
                            }
                        }
                        if (ss.Length > 2)
                        {
                            SwitchOutputType outputType = SwitchOutputType.Alarm;
                            if (Enum.TryParse<SwitchOutputType>(ss[2], true, out outputType))
                            {
                                swch.OutputType = outputType;
                            }
                        }
                        if (ss.Length > 3)
                        {
                            SwitchActionType actionType = SwitchActionType.And;
                            if (Enum.TryParse<SwitchActionType>(ss[3], true, out actionType))
                            {
                                swch.ActionType = actionType;
                            }
                        }
                        if (ss.Length > 4)
                        {
                            SwitchPowerType powerType = SwitchPowerType.Last;
                            if (Enum.TryParse<SwitchPowerType>(ss[4], true, out powerType))
                            {
                                swch.PowerType = powerType;
                            }
                        }

                        // Only a switch with a nonzero number is added, so a line without a
                        // parsable number, or with number 0, is dumped but not kept.
                        if (swch.No != 0)
                        {
                            this.deviceUnit.AddSwitch(swch);
                        }

                        this.AppendDumpText(lines[i]);
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }
        
		/// <summary>
		/// Reads the client setting, the command list and the server list in that order, stopping
		/// at the first error.
		/// </summary>
		private GXCommError ReadModbusSetting()
        {
            GXCommError retCode = this.ReadModbusClientSetting();
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModbusClientCommand();
            }
            if (retCode == GXCommError.OK)
            {
                retCode = this.ReadModbusClientServer();
            }

            return retCode;
        }

        /// <summary>
        /// Only lines with at least four fields are used: register number (field 1), server name
        /// (field 2) and port (field 3). A register or port that does not parse leaves that
        /// property at the item's default.
        /// </summary>
        private GXCommError ReadModbusClientServer()
        {
            string response;
            string command = "SModCList?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        string[] ss = StringHelper.SplitParamLine(lines[i]);
                        if (ss.Length > 3)
                        {
                            GXModbusClientServer item = new GXModbusClientServer();

                            int regNo = 0;
                            if (int.TryParse(ss[1], out regNo))
                            {
                                item.RegisterNo = regNo;
                            }
                            int portNo;
                            string serverName = ss[2];
                            // One single quote is removed from each end of the name, so 'host1'
                            // gives host1. Quotes inside the name stay.
                            if (serverName != null && serverName.Length > 0 && serverName.First() == '\'')
                            {
                                serverName = serverName.Substring(1, serverName.Length - 1);
                            }
                            if (serverName != null && serverName.Length > 0 && serverName.Last() == '\'')
                            {
                                serverName = serverName.Substring(0, serverName.Length - 1);
                            }
                            item.ServerName = serverName;
                            if (int.TryParse(ss[3], out portNo))
                            {
                                item.PortNo = portNo;
                            }

                            this.deviceUnit.AddModbusClientServer(item);
                        }
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// Each data line is handed to ParseLine on a new GXModbusClientCommand, which is then
        /// added. No fields are checked here.
        /// </summary>
        private GXCommError ReadModbusClientCommand()
        {
            string response;
            string command = "SModCCmd?";

            bool ret = SendAndRecvMultiLine(command, out response);
            if (ret && response.Length > 0)
            {
                string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
                {
                    for (int i = 1; i < lines.Length - 1; i++)
                    {
                        GXModbusClientCommand item = new GXModbusClientCommand();
                        item.ParseLine(lines[i]);
                        this.deviceUnit.AddModbusClientCommand(item);
                    }
                }
            }

            if (ret)
            {
                return GXCommError.OK;
            }
            else
            {
                return GXCommError.NetworkError;
            }
        }

        /// <summary>
        /// A data line whose field 1 is Modbus, in any case, creates a new client setting. Used is
        /// set only when field 2 is exactly On.
        /// </summary>
        private GXCommError ReadModbusClientSetting()
		{
			string response;
			string command = "SClient ?";

            bool ret = SendAndRecvMultiLine(command, out response);
			if (ret && response.Length > 0)
			{
				string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
				{
					for (int i = 1; i < lines.Length - 1; i++)
					{
						string[] ss = StringHelper.SplitParamLine(lines[i]);
						if (ss.Length > 2 && string.Compare(ss[1], "Modbus", true) == 0)
						{
							GXModbusClientSetting set = new GXModbusClientSetting();
							set.Used = (ss[2] == "On");
							this.deviceUnit.ModbusClientSetting = set;
						}
					}
				}
			}

			// SModClient? is sent only when the unit holds a client setting, and its first data
			// line is parsed into that setting.
			if (ret && this.deviceUnit.ModbusClientSetting != null)
			{
				command = "SModClient?";
				ret = SendAndRecvMultiLine(command, out response);
				if (ret && response.Length > 0)
				{
					string[] lines = response.Split(new string[] { "\r\n" }, StringSplitOptions.None);
					if (lines.Length > 2 && lines[0] == "EA" && lines[lines.Length - 1] == "EN")
					{
						this.deviceUnit.ModbusClientSetting.ParseLine(lines[1]);
					}
				}
			}

			if (ret)
			{
				return GXCommError.OK;
			}
			else
			{
				return GXCommError.NetworkError;
			}
        }

        /// <summary>
        /// Queues a range command for every comm channel in index order.
        /// </summary>
        private void WriteCommChMinMax()
        {
            int totalCommChNum = deviceUnit.GetCommChNum();
            for (int i = 0; i < totalCommChNum; i++)
            {
                string command = deviceUnit.GetCommChannelByIndex(i).GetRange();
                this.AppendDumpText(command);
            }
        }

        private void WriteCommChTag()
        {
            int totalCommChNum = deviceUnit.GetCommChNum();
            for (int i = 0; i < totalCommChNum; i++)
            {
                string command = deviceUnit.GetCommChannelByIndex(i).GetTag();
                this.AppendDumpText(command);
            }
        }

        private void WriteCommChAlarm()
        {
            int totalCommChNum = deviceUnit.GetCommChNum();
            for (int i = 0; i < totalCommChNum; i++)
            {
                string command = deviceUnit.GetCommChannelByIndex(i).GetAlarmInfo();
                this.AppendDumpText(command);
            }
        }

        /// <summary>
        /// Fixes the order of the queued Modbus commands: client setting first, then the server
        /// list, then the command list.
        /// </summary>
        private void WriteModbusSetting()
        {
            this.WriteModbusClientSetting();
            this.WriteModbusClientServer();
            this.WriteModbusClientCommand();
        }

        /// <summary>
        /// When a setting exists, its Used command is always queued. The full setting command
        /// follows only when Used is set.
        /// </summary>
        private void WriteModbusClientSetting()
        {
            if (this.deviceUnit.ModbusClientSetting != null)
            {
                string command = this.deviceUnit.ModbusClientSetting.GetUsedCommand();
                this.AppendDumpText(command);
                if (this.deviceUnit.ModbusClientSetting.Used)
                {
                    command = this.deviceUnit.ModbusClientSetting.GetSettingCommand();
                    this.AppendDumpText(command);
                }
            }
        }

        private void WriteModbusClientServer()
        {
            int totalItemNum = this.deviceUnit.GetModbusClientServerNum();
            for (int i = 0; i < totalItemNum; i++)
            {
                GXModbusClientServer item = this.deviceUnit.GetModbusClientServerByIndex(i);
                if (item != null)
                {
                    string command = item.GetCommand();
                    this.AppendDumpText(command);
                }
            }
        }

        private void WriteModbusClientCommand()
        {
            int totalItemNum = this.deviceUnit.GetModbusClientCommandNum();
            for (int i = 0; i < totalItemNum; i++)
            {
                GXModbusClientCommand item = this.deviceUnit.GetModbusClientCommandByIndex(i);
                if (item != null)
                {
                    string command = item.GetCommand();
                    this.AppendDumpText(command);
                }
            }
        }

        /// <summary>
        /// Appends CRLF, sends the UTF-8 bytes and reads one reply line. True means both the send
        /// and the receive worked; the caller still has to compare the reply with E0. A missing
        /// reply or one other than E0 is noted in the debug log.
        /// </summary>
        private bool SendAndRecvOneLine(string command, out string response)
		{
			response = "";
			command += "\r\n";
			byte[] sendData = Encoding.UTF8.GetBytes(command);
			bool ret = this.comm.Send(sendData, sendData.Length);
            // CLogin commands are logged as CLogin,*** so the credentials do not appear in the
            // debug log.
            string logCommand = command.StartsWith("CLogin") ? "CLogin,***" : command;
            LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("SendCommand:{0}", logCommand));
			if (ret)
			{
				ret = ReceiveLine(out response);
			}
            if (!ret || response != "E0")
            {
                LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("RecvCommand error:{0}", response));
            }

			return ret;
		}

        /// <summary>
        /// Same as the overload above, but passes timeout on to the receive.
        /// </summary>
        private bool SendAndRecvOneLine(string command, out string response, int timeout)
        {
            response = "";
            command += "\r\n";
            byte[] sendData = Encoding.UTF8.GetBytes(command);
            bool ret = this.comm.Send(sendData, sendData.Length);
            LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("SendCommand:{0}, timeout:{1}", command, timeout));
            if (ret)
            {
                ret = ReceiveLine(out response, timeout);
            }
            if (!ret || response != "E0")
            {
                LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("RecvCommand error:{0}", response));
            }

            return ret;
        }
        
        /// <summary>
        /// Sends one command and collects the framed EA to EN reply through ReceiveMultiLine. On
        /// success, the response ends with EN and has no final CRLF.
        /// </summary>
        private bool SendAndRecvMultiLine(string command, out string response)
		{
			response = "";
			command += "\r\n";
			byte[] sendData = Encoding.UTF8.GetBytes(command);
			bool ret = this.comm.Send(sendData, sendData.Length);
            LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("SendCommand:{0}", command));
			if (ret)
			{
				ret = this.ReceiveMultiLine(out response);
			}
            if (!ret || response != "E0")
            {
                LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("RecvCommand error:{0}", response));
            }

			return ret;
		}

        /// <summary>
        /// Joins lines[startIndex] to lines[endIndex] with semicolons into one command line and
        /// expects a single E0 for the whole batch; for example, A, B and C become A;B;C. A reply
        /// other than E0 gives DeviceResponseError and is broken down by DumpErrorResponse. A
        /// failed exchange gives NetworkError.
        /// </summary>
        private GXCommError SendMultiCommand(string[] lines, int startIndex, int endIndex, out string response)
        {
            GXCommError err = GXCommError.OK;
            string command = "";
            for (int i = startIndex; i <= endIndex; i++)
            {
                command += lines[i];
                if (i < endIndex)
                {
                    command += ";";
                }
            }

            if (this.SendAndRecvOneLine(command, out response))
            {
                if (response == "E0")
                {
                    err = GXCommError.OK;
                }
                else
                {
                    err = GXCommError.DeviceResponseError;
                    this.DumpErrorResponse(command, response);
                }
            }
            else
            {
                err = GXCommError.NetworkError;
            }

            return err;
        }

        /// <summary>
        /// Reads a text line, and when it contains EB, a binary block follows in recvBuffer. The
        /// block is an 8-byte header whose bytes 4 to 7 hold the payload length, then the payload.
        /// length returns the total number of bytes received, header included.
        /// </summary>
        private bool SendAndRecvBinaryData(string command, out int length)
        {
            command += "\r\n";
            byte[] sendData = Encoding.UTF8.GetBytes(command);
            bool ret = this.comm.Send(sendData, sendData.Length);
            LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("SendCommand:{0}", command));
            length = 0;
            string response = "";
            if (ret)
            {
                ret = ReceiveLine(out response, out length);
                if (ret && response.Contains("EB\r\n"))
                {
                    int n = 0;
                    // A short first read is topped up to the full 8-byte header before the length
                    // is taken.
                    if (length < 8)
                    {
                        ret = this.comm.Receive(recvBuffer, length, 8 - length, ref n);
                        length = length + n;
                    }
                    // BitConverter reads the four bytes in host order, and HostToNetworkOrder
                    // swaps them on a little-endian host. Bytes 00 00 01 00 therefore give 256,
                    // and reading continues until 264 bytes are in.
                    int dataLen = BitConverter.ToInt32(recvBuffer, 4);
                    dataLen = System.Net.IPAddress.HostToNetworkOrder(dataLen);
                    int totalLen = 8 + dataLen;
                    while (ret && length < totalLen)
                    {
                        n = 0;
                        ret = this.comm.Receive(recvBuffer, length, MSIZE_DataBuff, ref n);
                        if (ret)
                        {
                            length = length + n;
                        }
                    }
                }
            }
            if (!ret || response != "E0")
            {
                LogWriter.Instance.WriteDebugLog(EventLogEntryType.Information, string.Format("RecvCommand error:{0}", response));
            }

            return ret;
        }

		/// <summary>
		/// comm.Receive fills recvBuffer from index 0, and the last two characters are dropped as
		/// the line end, so E0 plus CRLF (4 bytes) gives E0. A reply of two bytes or fewer, or a
		/// failed receive, gives an empty string.
		/// </summary>
		private bool ReceiveLine(out string response)
		{
			int length = 0;
			bool ret = this.comm.Receive(recvBuffer, ref length);
			if (ret && length > 2)
			{
				response = Encoding.UTF8.GetString(recvBuffer, 0, length);
				response = response.Substring(0, response.Length - 2);
                return ret;
			}

            response = "";

            return ret;
		}

        /// <summary>
        /// Same as the overload above, but passes timeout on to comm.Receive.
        /// </summary>
        private bool ReceiveLine(out string response, int timeout)
        {
            int length = 0;
            bool ret = this.comm.Receive(recvBuffer, ref length, timeout);
            if (ret && length > 2)
            {
                response = Encoding.UTF8.GetString(recvBuffer, 0, length);
                response = response.Substring(0, response.Length - 2);
                return ret;
            }

            response = "";

            return ret;
        }

		/// <summary>
		/// Keeps receiving until the collected text ends with EN and CRLF. A failed or empty
		/// receive fails the whole reply. For EA, SScan,1,100ms and EN, each followed by CRLF, the
		/// trimmed response splits into three lines, which is why the readers require more than
		/// two.
		/// </summary>
		private bool ReceiveMultiLine(out string response)
		{
			bool ret = true;
			int totalLength = 0;
			response = "";
			while (ret)
			{
				int length = 0;
				ret = this.comm.Receive(recvBuffer, ref length);
				if (ret && length > 0)
				{
					string line = Encoding.UTF8.GetString(recvBuffer, 0, length);
					// Only the first chunk has to start with EA; later chunks are appended as they
					// arrive.
					if (totalLength == 0 && !line.StartsWith("EA"))
					{
						ret = false;
						break;
					}
					totalLength += length;
					
					response += line;
					if (response.EndsWith("EN\r\n"))
					{
						// Only the trailing CRLF is removed, so splitting on CRLF gives EN as the
						// last element.
						response = response.Substring(0, response.Length - 2);
						break;
					}
				}
				else
				{
					ret = false;
				}
			}

			return ret;
		}

        /// <summary>
        /// Like ReceiveLine, but also returns the byte count, so SendAndRecvBinaryData knows where
        /// the binary part continues.
        /// </summary>
        private bool ReceiveLine(out string response, out int length)
        {
            length = 0;
            bool ret = this.comm.Receive(recvBuffer, ref length);
            if (ret && length > 2)
            {
                response = Encoding.UTF8.GetString(recvBuffer, 0, length);
                response = response.Substring(0, response.Length - 2);
                return ret;
            }

            response = "";

            return ret;
        }

		/// <summary>
		/// True only when the model text parses as a UnitType value.
		/// </summary>
		private bool CheckUnit(string strType)
		{
            UnitType type;

            return System.Enum.TryParse<UnitType>(strType, out type);
		}

		/// <summary>
		/// The main version is the number between a leading R and the first dot, so R4.02 gives 4.
		/// Text without a leading R, or with a non-numeric first part, gives 0.
		/// </summary>
		private int GetMainVersionNo(string version)
		{
			int mainVersion = 0;
            if (version.Length > 1 && version[0] == 'R')
            {
                string[] ss = version.Substring(1).Split('.');
                if (ss.Length > 0)
                {
                    int.TryParse(ss[0], out mainVersion);
                }
            }

			return mainVersion;
		}

		private GXUnit CreateUnit(string type, string suffixCode, string serialNo, string versionNo)
		{
			return new GXUnit(type, suffixCode, serialNo, versionNo);
		}

		private void AddModule(int unitNo, ModuleType type, int moduleNo, string serialNo, string versionNo, string status)
		{
			if (this.deviceUnit != null)
			{
				this.deviceUnit.AddModule(unitNo, type, moduleNo, serialNo, versionNo, status);
			}
		}

		private void AddInstalledModule(int unitNo, ModuleType type, int moduleNo, string serialNo, string versionNo, string status)
		{
			if (this.deviceUnit != null)
			{
				this.deviceUnit.AddInstalledModule(unitNo, type, moduleNo, serialNo, versionNo, status);
			}
		}

		/// <summary>
		/// A string made only of dashes means no module. Otherwise the text before the first dash
		/// picks the type, and an unknown prefix gives Unknown. For the one family with variant
		/// members, the third dash-separated part picks the variant, so that family's text needs at
		/// least three parts; an unlisted variant leaves None.
		/// </summary>
		private ModuleType ConvertToModuleType(string moduleTypeStr)
		{
			ModuleType moduleType = ModuleType.None;
			if (moduleTypeStr != "----------------")
			{
				string[] moduleInfo = moduleTypeStr.Split('-');
				if (moduleInfo[0] == "GM10")
                {
                    moduleType = ModuleType.GM10;
                }
                else if (moduleInfo[0] == "GX90EX")
                {
                    moduleType = ModuleType.GX90EX;
                }
                else if (moduleInfo[0] == "GX90XA")
				{
					if (moduleInfo[2] == "U2")
					{
						moduleType = ModuleType.GX90XA_U2;
					}
					else if (moduleInfo[2] == "C1")
					{
						moduleType = ModuleType.GX90XA_C1;
					}
					else if (moduleInfo[2] == "L1")
					{
						moduleType = ModuleType.GX90XA_L1;
					}
					else if (moduleInfo[2] == "R1")
					{
						moduleType = ModuleType.GX90XA_R1;
					}
					else if (moduleInfo[2] == "T1")
					{
						moduleType = ModuleType.GX90XA_T1;
					}
					else if (moduleInfo[2] == "H0")
					{
						moduleType = ModuleType.GX90XA_H0;
					}
					else if (moduleInfo[2] == "V1")
					{
						moduleType = ModuleType.GX90XA_V1;
					}
				}
				else if (moduleInfo[0] == "GX90XD")
				{
					moduleType = ModuleType.GX90XD;
				}
				else if (moduleInfo[0] == "GX90YD")
				{
					moduleType = ModuleType.GX90YD;
				}
				else if (moduleInfo[0] == "GX90WD")
				{
					moduleType = ModuleType.GX90WD;
				}
				else if (moduleInfo[0] == "GX90XP")
				{
					moduleType = ModuleType.GX90XP;
				}
				else
				{
					moduleType = ModuleType.Unknown;
				}
			}

			return moduleType;
		}

        #region DumpFile

        /// <summary>
        /// Splits on colons: field 0 becomes totalKey, field 2 monitorKey and field 3 IOKey, and
        /// field 1 is not read. For example, 8:x:2:4 gives 8, 2 and 4, and fields that are missing
        /// or do not parse stay 0.
        /// </summary>
        private void ParseConfigKey(string keys, out int totalKey, out int monitorKey, out int IOKey)
        {
            totalKey = 0;
            monitorKey = 0;
            IOKey = 0;
            string[] ss = keys.Split(':');
            int n = 0;
            if (ss.Length != 0)
            {
                if (int.TryParse(ss[0], out n))
                {
                    totalKey = n;
                }
            }
            if (ss.Length > 2)
            {
                if (int.TryParse(ss[2], out n))
                {
                    monitorKey = n;
                }
            }
            if (ss.Length > 3)
            {
                if (int.TryParse(ss[3], out n))
                {
                    IOKey = n;
                }
            }
        }

        /// <summary>
        /// A writer still open from an earlier run is closed first. An empty path leaves
        /// dumpFileWriter null, and every AppendDumpText call then does nothing. The file is
        /// overwritten, not appended.
        /// </summary>
        private void OpenDumpFile(string path)
        {
            this.CloseDumpFile();
            try
            {
                if (path.Length > 0)
                {
                    this.dumpFileWriter = new StreamWriter(path, false, Encoding.UTF8);
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Instance.WriteToLog(ex);
            }
        }

        /// <summary>
        /// Empty text is never written. When normalMode is false, a tab and &lt;- are added after
        /// the line, which the readers use to flag a line they could not apply. Write errors are
        /// logged rather than thrown.
        /// </summary>
        private void AppendDumpText(string text, bool normalMode = true)
        {
            if (text.Length > 0)
            {
                try
                {
                    if (this.dumpFileWriter != null)
                    {
                        if (normalMode)
                        {
                            this.dumpFileWriter.WriteLine(text);
                        }
                        else
                        {
                            this.dumpFileWriter.WriteLine(text + "\t<-");
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Instance.WriteToLog(ex);
                }
            }
        }

        /// <summary>
        /// Closing flushes the writer. The field is then set to null, so later appends are dropped
        /// and a second close does nothing.
        /// </summary>
        private void CloseDumpFile()
        {
            try
            {
                if (this.dumpFileWriter != null)
                {
                    this.dumpFileWriter.Close();
                    this.dumpFileWriter = null;
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Instance.WriteToLog(ex);
            }
        }

        /// <summary>
        /// Splits the reply on commas, then each field after the first on colons; parts 1 and 2 are
        /// a 1-based command index within the batch and a parameter number. For the batch A;B;C, a
        /// field a:2:3 prints command B with parameter 3. Indexes outside the batch are skipped,
        /// and the output goes to the console only.
        /// </summary>
        private void DumpErrorResponse(string command, string response)
        {
            string[] errParams = response.Split(',');
            string[] commands = command.Split(';');
            if (errParams.Length > 1)
            {
                for (int i = 1; i < errParams.Length; i++)
                {
                    string[] errDetail = errParams[i].Split(':');
                    if (errDetail.Length > 2)
                    {
                        int errCommandNo = 0;
                        int errParamNo = 0;
                        int.TryParse(errDetail[1], out errCommandNo);
                        int.TryParse(errDetail[2], out errParamNo);
                        if (errCommandNo > 0 && errCommandNo <= commands.Length)
                        {
                            Console.Write("Error Command {0}, Error Param No {1}\n", commands[errCommandNo - 1], errParamNo);
                        }
                    }
                }
            }
        }

        #endregion

		/// <summary>
		/// Group i is cleared with a base progress of 10 + 5i, and (i+1)*5 + 10 is reported after
		/// the group.
		/// </summary>
		private void CloseAllRecordChannels(ReportProgressFunc func = null)
        {
            for (int i = 0; i < deviceUnit.MonitorGroups.Count; i++)
            {
                this.CloseAllRecordChannels(deviceUnit.MonitorGroups[i].MonitorGroupNo, func, 10 + i * 5);
                if (func != null)
                {
                    func((i + 1) * 5 + 10);
                }
            }
        }

        /// <summary>
        /// Sends SRecEvent,group,n,Off for n from 1 to 1000 in batches of 50, which is 20 exchanges
        /// per group, and stops after a failed batch. After the first batch n is 51, so progress
        /// from base 10 is 10.255, reported as 10. After the last batch n is 1001, which gives 15.
        /// </summary>
        private void CloseAllRecordChannels(int monitorGroupNo, ReportProgressFunc func = null, int baseProgress = 10)
        {
            bool retCode = true;
            int n = 1;
            while (n <= MAX_RECORD_CHANNEL_NUM && retCode)
            {
                List<string> lines = new List<string>();
                string response;
                for (int j = 0; j < cmdNumPerSend; j++)
                {
                    if (n > MAX_RECORD_CHANNEL_NUM)
                    {
                        break;
                    }

                    string strCommand = string.Format("SRecEvent,{0},{1},Off", monitorGroupNo.ToString(), n++.ToString());
                    lines.Add(strCommand);
                }

                retCode = (SendMultiCommand(lines.ToArray(), 0, lines.Count - 1, out response) == GXCommError.OK);
                if (func != null)
                {
                    func((int)((n * 1.0 / MAX_RECORD_CHANNEL_NUM) * 5 + baseProgress));
                }
            }
        }
        #endregion
        #endregion
    }
}
