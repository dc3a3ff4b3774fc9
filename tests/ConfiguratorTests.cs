/*
 * Drives GXConfigurator against an in-process RecorderStub built from a recorder profile. The
 * tests cover login outcomes, basic and full reads, dump files, writing and reading back, refused
 * writes, device operations and remote queries. Each test builds its own stub. A stub keeps
 * whatever settings are written to it, so a second configurator set up on the same stub reads the
 * changed values.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using MelviRix.Data.Core;
using MelviRix.Device.GX.Stubs;
using Xunit;

namespace MelviRix.Device.GX.Tests
{
    public class ConfiguratorTests
    {
        /// <summary>
        /// Each row pairs the recorder's greeting with the ID sent and the expected outcome. The
        /// stub checks a three-field CLogin against name, ID and password, and a two-field one
        /// against name and password only. So a wrong ID fails only when the configurator sends it.
        /// </summary>
        [Theory]
        [InlineData("E0", "wrong-id", LoginErrorCode.None)]
        [InlineData("E1,401:1:0", "wrong-id", LoginErrorCode.None)]        // name and password only
        [InlineData("E1,402:1:0", Recorder.UserID, LoginErrorCode.None)]
        [InlineData("E1,402:1:0", "wrong-id", LoginErrorCode.PasswordNG)]  // the ID is sent too
        [InlineData("E1,732:1:0", Recorder.UserID, LoginErrorCode.UserFull)]
        public void LoginAnswersEachGreeting(string greeting, string userID, LoginErrorCode expected)
        {
            var configurator = new GXConfigurator();
            configurator.SetupComm(new RecorderStub(Recorder.Profile("greeting E1,401:1:0", "greeting " + greeting)));

            // The stub answers a mismatched CLogin with "E1,13:1:2". Code 732 in the greeting
            // gives UserFull even with the right credentials.
            Assert.Equal(expected, configurator.Login(Recorder.User, userID, Recorder.Password));
        }

        [Fact]
        public void WrongPasswordIsPasswordNGAndLogoutIsAccepted()
        {
            var configurator = new GXConfigurator();
            configurator.SetupComm(new RecorderStub(Recorder.Profile()));

            // The stub answers any CLogout with E0, so Logout succeeds even though the login was
            // refused.
            Assert.Equal(LoginErrorCode.PasswordNG, configurator.Login(Recorder.User, "", "nope"));
            Assert.True(configurator.Logout());
        }

        [Fact]
        public void ReadBasicDeviceSettingReadsModelModulesAndStatus()
        {
            GXConfigurator configurator = Recorder.Connect(new RecorderStub(Recorder.Profile()));

            Assert.Equal(GXCommError.OK, configurator.ReadBasicDeviceSetting());
            // The model, suffix, serial, version, options, the three modules, the measuring mode
            // and switch 1 all come from the default profile's answers.
            GXUnit unit = configurator.Unit;
            Assert.Equal("GM10", unit.UnitType);
            Assert.Equal("-2", unit.UnitSuffixCode);
            Assert.Equal("S5T812345", unit.SerialNo);
            Assert.Equal("R4.02.01", unit.VersionNo);
            Assert.Equal(new List<string> { "/MT", "/MC", "/DST" }, unit.Options);
            Assert.Equal(3, unit.GetModuleNum());
            // Module 0-1 must be built as GXModuleGX90XD; for module 0-2 only the recognized type
            // is checked.
            Assert.IsType<GXModuleGX90XD>(unit.GetModule(0, 1));
            Assert.Equal(ModuleType.GX90YD, unit.GetInstalledModule(0, 2).RecognizedModuleType);
            Assert.True(unit.IsModuleValid());
            Assert.Equal(UnitMeasMode.Normal, unit.MeasMode);
            Assert.Equal(SwitchActionType.Or, unit.GetSwitchByNo(1).ActionType);
        }

        [Fact]
        public void ReadDeviceSettingReadsEverySettingAndDumpsTheReplies()
        {
            string dump = Directory.CreateTempSubdirectory().FullName;
            var progress = new List<int>();
            GXConfigurator configurator = Recorder.Connect(new RecorderStub(Recorder.Profile()), dump);

            // progress.Add collects each reported percentage, and the last one must be 100.
            Assert.Equal(GXCommError.OK, configurator.ReadDeviceSetting(progress.Add));
            GXUnit unit = configurator.Unit;
            Assert.Equal(100, progress[progress.Count - 1]);

            // Channel 1 checks a thermocouple range, an offset, burnout, a tag with a comma inside
            // its quotes, a non-ASCII unit and the first alarm slot with its output and
            // hysteresis.
            var tc = (GXChannelAI)unit.GetMeasChannel(1);
            Assert.Equal(InputType.TC, tc.InputType);
            Assert.Equal("K", tc.RangeType);
            Assert.Equal(1.5, tc.Offset);
            Assert.Equal(ChBurnoutType.Up, tc.BurnoutType);
            Assert.Equal("Tank, A", tc.ChInfo.tagComment);
            Assert.Equal("°C", tc.ChInfo.unit);
            Assert.Equal(1, tc.ChInfo.alarmTypes[0]);
            Assert.Equal(800.0, tc.ChInfo.alarmValues[0]);
            Assert.Equal(AlarmOutputType.DO, tc.AlarmOutput[0]);
            Assert.Equal(201, tc.AlarmOutputNo[0]);
            Assert.Equal(2.0f, tc.AlarmHys[0]);
            // Non-ASCII letters in a tag must come through as they stand.
            Assert.Equal("Débit vapeur", unit.GetMeasChannel(2).ChInfo.tagComment);
            Assert.Equal(100.0, unit.GetMeasChannel(2).ChInfo.max);
            // Channel 202 sits on the output module and is read as a GXChannelDO.
            Assert.Equal(OutputActionType.Reflash, ((GXChannelDO)unit.GetMeasChannel(202)).ActionType);
            Assert.Equal(ModuleAIMode.Normal, ((GXModuleAI)unit.GetModule(0, 0)).Mode);

            var math = (GXChannelMath)unit.GetMathChannelByIndex(0);
            Assert.True(math.Used);
            Assert.Equal("0001+0003", math.MathExpression);
            Assert.Equal(450.0, math.ChInfo.alarmValues[0]);
            Assert.Equal(AlarmOutputType.SW, math.AlarmOutput[0]);
            Assert.Equal(-0.25, unit.GetMathConstantValue(2));
            Assert.Equal(100.0, unit.GetMathConstantValue(101));   // SWConst,1
            // Index 1 is the second communication channel, whose tag also holds a comma and whose
            // lower limit is negative.
            var comm = unit.GetCommChannelByIndex(1);
            Assert.Equal("Level, tank 2", comm.ChInfo.tagComment);
            Assert.Equal(-50.0, comm.ChInfo.min);

            Assert.True(unit.ModbusClientSetting.Used);
            Assert.Equal(IntervalType.time_1s, unit.ModbusClientSetting.CommInterval);
            Assert.Equal("localhost", unit.GetModbusClientServerByRegisterNo(1).ServerName);
            Assert.Equal(30001, unit.GetModbusClientCommandByNo(1).Register);
            Assert.Equal(1.0, unit.GetMonitorGroupMonitorInterval(1));
            Assert.Equal(3600, unit.MonitorGroups[0].RecordingSetting.dataLength);
            Assert.Equal("DATA0", unit.DeviceDirectory);
            Assert.True(unit.IsFtpPwd);
            Assert.Equal("21", unit.FtpPort);
            Assert.Equal(SwitchPowerType.Last, unit.GetSwitchByNo(1).PowerType);

            // recv.txt holds the raw reply lines, with the channel written "0001" and the quotes
            // kept. No line may end with the "\t<-" marker.
            string[] recv = File.ReadAllLines(Path.Combine(dump, "recv.txt"));
            Assert.Contains("STagIO,0001,'Tank, A','T-01'", recv);
            Assert.DoesNotContain(recv, l => l.EndsWith("\t<-"));

            // A second read starts the unit afresh rather than adding to it.
            Assert.Equal(GXCommError.OK, configurator.ReadDeviceSetting());
            // The default profile has three math constants; adding them to the earlier unit would
            // have given six.
            Assert.Equal(3, configurator.Unit.GetMathConstantNum());
        }

        [Fact]
        public void ReadDeviceSettingRefusesAnUnknownModel()
        {
            GXConfigurator configurator = Recorder.Connect(new RecorderStub(Recorder.Profile("GM10,-2", "GX30,-2")));

            // A recorder that reports its model as GX30 makes the full read return UnknownModel.
            Assert.Equal(GXCommError.UnknownModel, configurator.ReadDeviceSetting());
        }

        [Fact]
        public void DualIntervalReadsTwoMonitorGroupsAndTheMasterGroup()
        {
            GXUnit unit = Recorder.ReadUnit("Normal", "DualInterval", "SMasterScanGrp,1", "SMasterScanGrp,2");

            Assert.Equal(2, unit.MonitorGroups.Count);
            Assert.Equal(2, unit.MasterMonitorGroupNo);
            Assert.Equal(2, unit.GetModule(0, 1).MonitorGroupNo);
            // In the list below, 101 is I/O channel 0101, 0x01000001 is math channel A001, and
            // 0x02000001 and 0x02000002 are communication channels C001 and C002, going by
            // ChannelNoHelper's kind bytes.
            Assert.Equal(0.1, unit.GetMonitorGroupMonitorInterval(2));
            // Group 2 holds the DI module and, as the master group, the math and comm channels.
            Assert.Equal(new[] { 101, 0x01000001, 0x02000001, 0x02000002 },
                unit.MakeGroupCollectChannels(2).ConvertAll(c => c.no));
        }

        [Fact]
        public void WrittenChangesAreReadBack()
        {
            // One stub serves both the write and the later read. It replaces each profile line
            // whose command and identifying fields match a written setting.
            var stub = new RecorderStub(Recorder.Profile());
            string dump = Directory.CreateTempSubdirectory().FullName;
            GXConfigurator configurator = Recorder.Read(stub, dump);
            GXUnit unit = configurator.Unit;
            unit.GetMeasChannel(1).ChInfo.tagComment = "Four °C";
            // Channel 3 moves to the 6V range with limits -6.0 to 6.0. Channel 2 gets an alarm of
            // type 1 at 95.5 in its first slot.
            GXChannel volt = unit.GetMeasChannel(3);
            volt.RangeType = "6V";
            volt.ChInfo.rangeMin = -6.0;
            volt.ChInfo.rangeMax = 6.0;
            unit.GetMeasChannel(2).ChInfo.alarmTypes[0] = 1;
            unit.GetMeasChannel(2).ChInfo.alarmValues[0] = 95.5;
            ((GXChannelMath)unit.GetMathChannelByIndex(0)).MathExpression = "0001-0003";
            var progress = new List<int>();

            Assert.Equal(GXCommError.OK, configurator.WriteDeviceSetting(progress.Add));
            Assert.Equal(100, progress[progress.Count - 1]);
            // send.txt logs the sent lines; the limits -6.0 and 6.0 appear there as -6000 and
            // 6000.
            Assert.Contains("SRangeAI,3,Volt,6V,Off,-6000,6000,0", File.ReadAllLines(Path.Combine(dump, "send.txt")));

            // A fresh configurator on the same stub, without logging in, must read back each
            // changed value.
            var reader = new GXConfigurator();
            reader.SetupComm(stub);
            Assert.Equal(GXCommError.OK, reader.ReadDeviceSetting());
            GXUnit back = reader.Unit;
            Assert.Equal("Four °C", back.GetMeasChannel(1).ChInfo.tagComment);
            Assert.Equal("6V", back.GetMeasChannel(3).RangeType);
            Assert.Equal(6.0, back.GetMeasChannel(3).ChInfo.rangeMax);
            Assert.Equal(1, back.GetMeasChannel(2).ChInfo.alarmTypes[0]);
            Assert.Equal(95.5, back.GetMeasChannel(2).ChInfo.alarmValues[0]);
            Assert.Equal("0001-0003", ((GXChannelMath)back.GetMathChannelByIndex(0)).MathExpression);
        }

        [Fact]
        public void WriteWithoutADumpFolderStillSendsTheSettings()
        {
            var stub = new RecorderStub(Recorder.Profile());
            GXConfigurator configurator = Recorder.Read(stub);
            configurator.Unit.GetMeasChannel(1).ChInfo.tagComment = "No dump";

            // With no dump folder the write still reaches the stub, as a second read from it
            // shows.
            Assert.Equal(GXCommError.OK, configurator.WriteDeviceSetting());
            Assert.Equal("No dump", Recorder.Read(stub).Unit.GetMeasChannel(1).ChInfo.tagComment);
        }

        [Fact]
        public void RefusedSettingIsDeviceResponseError()
        {
            // Settings are read from a full stub. The configurator then switches to a second stub
            // and logs in again, so the write sends the read settings there.
            GXConfigurator configurator = Recorder.Read(new RecorderStub(Recorder.Profile()), Directory.CreateTempSubdirectory().FullName);
            configurator.SetupComm(new RecorderStub(Recorder.Profile("[SBurnOut?]", "[not held]")));
            configurator.Login(Recorder.User, Recorder.UserID, Recorder.Password);

            // The stub refuses a setting whose query section it does not hold with an E1 reply
            // carrying code 201. The other commands on the same line still apply.
            Assert.Equal(GXCommError.DeviceResponseError, configurator.WriteDeviceSetting());
        }

        [Fact]
        public void RefusedScanIntervalStopsTheWrite()
        {
            string dump = Directory.CreateTempSubdirectory().FullName;
            GXConfigurator configurator = Recorder.Read(new RecorderStub(Recorder.Profile()), dump);
            // This change would reach the recorder only if the write went past the scan interval.
            configurator.Unit.GetMeasChannel(1).ChInfo.tagComment = "never sent";
            var refusing = new RecorderStub(Recorder.Profile("[SScan?]", "[not held]"));
            configurator.SetupComm(refusing);
            configurator.Login(Recorder.User, Recorder.UserID, Recorder.Password);

            Assert.Equal(GXCommError.SetScanIntervalError, configurator.WriteDeviceSetting());
            // Nothing after the refused scan interval reached the recorder.
            Assert.False(File.Exists(Path.Combine(dump, "send.txt")));
            // A raw STagIO? query over IComm shows that the recorder still holds the original tag,
            // not "never sent". Receive hands out up to 4096 bytes of the reply, cut after a line
            // end.
            byte[] query = Encoding.UTF8.GetBytes("STagIO?\r\n");
            byte[] reply = new byte[4096];
            int length = 0;
            Assert.True(refusing.Send(query, query.Length) && refusing.Receive(reply, ref length));
            Assert.Contains("'Tank, A'", Encoding.UTF8.GetString(reply, 0, length));
        }

        [Fact]
        public void DeviceOperationsChangeWhatTheRecorderReports()
        {
            GXConfigurator configurator = Recorder.Connect(new RecorderStub(Recorder.Profile()));

            // The stub keeps the mode from an OSetMeasMode command as its FisMeasMode answer, so
            // the next basic read sees HighSpeed.
            Assert.True(configurator.ChangeMeasMode(UnitMeasMode.HighSpeed));
            Assert.Equal(GXCommError.OK, configurator.ReadBasicDeviceSetting());
            Assert.Equal(UnitMeasMode.HighSpeed, configurator.Unit.MeasMode);

            // Each start or stop must show in the next status query.
            Assert.True(configurator.StartMath());
            Assert.True(configurator.IsMathRunning(out bool mathRunning) && mathRunning);
            Assert.True(configurator.StopMath());
            Assert.True(configurator.IsMathRunning(out mathRunning) && !mathRunning);
            Assert.True(configurator.ResetMath());
            Assert.True(configurator.StartRecord());
            Assert.True(configurator.IsRecordRunning(out bool recording) && recording);
            Assert.True(configurator.StopRecord());
            Assert.True(configurator.IsRecordRunning(out recording) && !recording);
            // For reconstruct and initialize only the returned flag is checked.
            Assert.True(configurator.ReconstructDevice());
            Assert.True(configurator.InitializeDevice());
        }

        [Fact]
        public void RemoteAccessQueriesReadKeyModbusStateAndRecordInterval()
        {
            GXConfigurator configurator = Recorder.Read(new RecorderStub(Recorder.Profile()));

            // The setting key and the Modbus client state lines must match the profile's text
            // exactly.
            Assert.True(configurator.ReadSettingKey(out string key));
            Assert.Equal("1000:1:500:500", key);
            Assert.True(configurator.ReadModbusClientStateInfo(out List<string> values));
            Assert.Equal(new[] { "ModC,1,'localhost',502,Connected", "ModC,CMD,1,Ready" }, values);
            Assert.Equal(GXCommError.OK, configurator.ReadRecordInterval());
        }
    }
}
