/*
 * Each test reads a GXUnit from the GM10 profile through Recorder.ReadUnit, which logs in over
 * RecorderStub and reads the device setting. The tests then check the unit's queries: which
 * channels are in use, whether modules match, what CopyUnitInfo copies, the reserved ranges, the
 * module catalogue and a DataContractSerializer round trip. Recorder.ReadUnit can also swap
 * profile lines to give a changed unit.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace MelviRix.Device.GX.Tests
{
    public class UnitTests
    {
        [Fact]
        public void CollectsTheUsedChannels()
        {
            GXUnit unit = Recorder.ReadUnit();

            // Three AI, one DI, six DO, one math and two comm channels are in use.
            var collected = unit.MakeCollectChannels();
            Assert.Equal(13, collected.Count);
            Assert.Equal(13, unit.GetUseChannelCount());
            // Group 1 yields the same channel numbers in the same order as the full collect list.
            Assert.Equal(collected.Select(c => c.no), unit.MakeGroupCollectChannels(1).Select(c => c.no));
            // The first collected channel carries one decimal place.
            Assert.Equal(1, collected[0].decimalPoint);
            Assert.Equal(3, unit.GetUseAIChannels().Count);
            Assert.Single(unit.GetUseMathChannels());
            Assert.Equal(2, unit.GetUseCommChannels().Count);

            // An output that is out of use is left out of the list as it is out of the count.
            unit.GetMeasChannel(206).Valid = false;
            Assert.Equal(12, unit.MakeCollectChannels().Count);
            Assert.Equal(12, unit.GetUseChannelCount());
        }

        [Fact]
        public void ChecksModulesAgainstAnotherUnit()
        {
            GXUnit unit = Recorder.ReadUnit();
            // The profile line for the module at unit 0, slot 2 is replaced by an empty line, so
            // this unit lacks that output module.
            GXUnit withoutDO = Recorder.ReadUnit("_MDS,0,2,'GX90YD-06-11',S5M000103,R2.01.01,-,-,-,-,----------------", "");

            Assert.True(GXUnit.IsUnitModuleExist(unit));
            Assert.True(GXUnit.IsUnitModuleValid(unit));
            Assert.False(unit.HasUnknownModule());
            // Two separate reads of the same profile give units whose modules match.
            Assert.True(GXUnit.IsUnitModuleMatched(unit, Recorder.ReadUnit()));
            Assert.False(GXUnit.IsUnitModuleMatched(unit, withoutDO));
            // A new GXUnit has no modules, so the existence check fails.
            Assert.False(GXUnit.IsUnitModuleExist(new GXUnit()));
        }

        [Fact]
        public void CopyUnitInfoTakesDeviceInformationSwitchesAndModbus()
        {
            GXUnit unit = Recorder.ReadUnit();
            var copy = new GXUnit();

            // The copy takes the serial number, FTP port, options, switch count and Modbus client
            // commands that the profile supplies.
            copy.CopyUnitInfo(unit);

            Assert.Equal("S5T812345", copy.SerialNo);
            Assert.Equal("21", copy.FtpPort);
            Assert.True(copy.IsOptionOn("/MC"));
            Assert.Equal(1, copy.GetSwitchNum());
            Assert.Equal(1, copy.GetModbusClientServerNum());
            Assert.Equal(GXChannelType.Com, copy.GetModbusClientCommandByNo(1).ChannelType);
        }

        [Fact]
        public void ReservedRangesFollowModelAndSuffix()
        {
            GXUnit unit = Recorder.ReadUnit();

            // Each range comes back through two out parameters, and the tuple comparisons below
            // check both ends at once.
            unit.GetCANReserveCommChannelRange(out int canStart, out int canEnd);
            unit.GetWTReserveCommChannelRange(out int wtStart, out int wtEnd);
            unit.GetWTModbusClientCommandsRange(out int cmdStart, out int cmdEnd);

            Assert.Equal((300, 500), (canStart, canEnd));   // 500 comm channels on a GM10-2
            Assert.Equal((0, 199), (wtStart, wtEnd));
            Assert.Equal((0, 199), (cmdStart, cmdEnd));
        }

        [Fact]
        public void ModuleCatalogueOffersRangesIntervalsAndTypes()
        {
            GXUnit unit = Recorder.ReadUnit();
            GXModule ai = unit.GetModule(0, 0);

            // With true the K range tops out at 1370.0; with false the K range is given in °F.
            Assert.Contains(ai.GetInputRange(true, InputType.TC), r => r.rangeType == "K" && r.rangeMax == 1370.0);
            Assert.Contains(ai.GetInputRange(false, InputType.TC), r => r.rangeType == "K" && r.unit == "°F");
            Assert.Contains(InputType.DI, unit.GetModule(0, 1).GetInputTypes());
            // Assert.Single checks that the DI range list has exactly one entry and returns it, so
            // its maximum can be compared.
            Assert.Equal(1.0, Assert.Single(unit.GetModule(0, 1).GetInputRange(true, InputType.DI)).rangeMax);
            Assert.Contains(OutputType.Fail, unit.GetModule(0, 2).GetOutputTypes());
            Assert.Contains(IntervalType.time_100ms, ai.GetIntervals());
            Assert.Equal(ModuleType.GX90XA_U2, GXDefineUtility.ConvertToModuleType("GX90XA-10-U2"));
            // The model string "GX20-1" maps to the GM10 module type.
            Assert.Equal(ModuleType.GM10, GXDefineUtility.ConvertToModuleType("GX20-1"));
        }

        [Fact]
        public void UnitSavesAndRestoresThroughDataContractSerializer()
        {
            GXUnit unit = Recorder.ReadUnit();
            var serializer = new DataContractSerializer(typeof(GXUnit));
            var stream = new MemoryStream();

            serializer.WriteObject(stream, unit);
            // The stream is rewound, because ReadObject would otherwise start at its end.
            stream.Position = 0;
            var restored = (GXUnit)serializer.ReadObject(stream);

            Assert.Equal("GM10", restored.UnitType);
            Assert.True(GXUnit.IsUnitModuleMatched(unit, restored));
            // The tag with a quoted comma comes back whole after serialization.
            Assert.Equal("Tank, A", restored.GetMeasChannel(1).ChInfo.tagComment);
            Assert.Equal(800.0, restored.GetMeasChannel(1).ChInfo.alarmValues[0]);
            // This expression comes from the profile, so it differs from the one set by hand in
            // the channel tests.
            Assert.Equal("0001+0003", ((GXChannelMath)restored.GetMathChannelByIndex(0)).MathExpression);
            Assert.Equal(unit.GetCommChNum(), restored.GetCommChNum());

            // Installed modules are not saved; the restored unit starts with none and takes new ones.
            Assert.Equal(0, restored.GetInstalledModuleNum());
            // A restored unit takes new modules through AddInstalledModule, and the count rises
            // from 0 to 1.
            restored.AddInstalledModule(0, ModuleType.GX90XA_U2, 0, "S5M000101", "R2.01.01", "-");
            Assert.Equal(1, restored.GetInstalledModuleNum());
            // A new GXUnit reports version 0.
            Assert.Equal(0, new GXUnit().GetVersionNo());
        }
    }
}
