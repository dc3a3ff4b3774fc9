/*
 * Each test checks that a device setting line survives a read and write-back: StringHelper splits
 * the line and strips its quotes, ChannelNoHelper converts channel numbers between text and full
 * form, and each channel class parses a line with SetRange, SetAlarmInfo or SetAlarmHys and writes
 * it back with the matching Get method. Every channel is built and initialized before a line is
 * applied. Alarm lines come back as four levels joined by semicolons.
 */
using MelviRix.Utility;
using Xunit;

namespace MelviRix.Device.GX.Tests
{
    public class HelperAndChannelLineTests
    {
        [Fact]
        public void SplitParamLineKeepsQuotedCommaInOneField()
        {
            // The comma inside 'Tank, A' does not split the field, and the quotes stay on the
            // field until TrimSingleQuotationMark removes them.
            string[] fields = StringHelper.SplitParamLine("STagIO,1,'Tank, A','T-01'");

            Assert.Equal(new[] { "STagIO", "1", "'Tank, A'", "'T-01'" }, fields);
            Assert.Equal("Tank, A", StringHelper.TrimSingleQuotationMark(fields[2]));
        }

        [Theory]
        [InlineData("0101", 101u, "0101", 101u)]
        [InlineData("A001", 0x01000001u, "A001", 1u)]
        [InlineData("A1", 0x01000001u, "A001", 1u)]
        [InlineData("C012", 0x0200000Cu, "C012", 12u)]
        public void ChannelNumbersRoundTrip(string text, uint full, string back, uint setNo)
        {
            // "A001" and "A1" both give 0x01000001, and "C012" gives 0x0200000C, whose low part
            // 0x0C is 12. A plain number such as "0101" stays 101.
            Assert.Equal(full, ChannelNoHelper.Convert(text));
            // Converting back pads the number to three digits, so "A1" returns as "A001".
            Assert.Equal(back, ChannelNoHelper.Convert(full));
            // ConvertFromFullStr keeps only the number after the letter, so "C012" gives 12 and
            // "0101" gives 101.
            Assert.Equal(setNo, ChannelNoHelper.ConvertFromFullStr(back));
        }

        [Fact]
        public void AIScaleLineIsWrittenBackAsRead()
        {
            var ch = new GXChannelAI(1, true);
            ch.Initialize();
            ch.ChInfo.unit = "m3/h";   // FChInfo sets the unit before the range is read

            Assert.True(ch.SetRange("SRangeAI,1,Volt,2V,Scale,-20000,20000,0,1,0,1000,'m3/h'"));
            Assert.Equal("SRangeAI,1,Volt,2V,Scale,-20000,20000,0,1,0,1000,'m3/h'", ch.GetRange());
        }

        [Fact]
        public void TCLineKeepsItsOffsetAndAlarm()
        {
            var ch = new GXChannelAI(2, true);
            ch.Initialize();

            // The last field, 15, is read as tenths.
            Assert.True(ch.SetRange("SRangeAI,2,TC,K,Off,-2000,13700,15"));
            Assert.Equal(1.5, ch.Offset);
            Assert.Equal("SRangeAI,2,TC,K,Off,-2000,13700,15", ch.GetRange());

            Assert.True(ch.SetAlarmInfo("SAlarmIO,2,1,On,H,8005,On,DO,201"));
            Assert.True(ch.SetAlarmHys("SAlmHysIO,2,1,20"));
            // Only level 1 was set; levels 2 to 4 are written back as bare "Off" entries after it.
            Assert.Equal("SAlarmIO,2,1,On,H,8005,On,DO,201;SAlarmIO,2,2,Off;SAlarmIO,2,3,Off;SAlarmIO,2,4,Off", ch.GetAlarmInfo());
            Assert.Equal("SAlmHysIO,2,1,20", ch.GetAlarmHys());
        }

        [Fact]
        public void DOReAlarmLineIsWrittenBackAsRead()
        {
            var ch = new GXChannelDO(201);
            ch.Initialize();

            Assert.True(ch.SetRange("SRangeDO,201,Alarm,0,1,'',Energize,Reflash,1s,Normal"));
            // The "1s" field of the line is parsed into the re-alarm interval enum.
            Assert.Equal(ReAlarmIntervalType.time_1s, ch.ReAlarmInterval);
            Assert.Equal("SRangeDO,201,Alarm,0,1,'',Energize,Reflash,1s,Normal", ch.GetRange());
        }

        [Fact]
        public void ScaledValuesAndUnitsAreWrittenBackAsRead()
        {
            // 0.29 and 0.57 are not exact in binary: times 100 they fall just below 29 and 57.
            var current = new GXChannelAICurrent(4);
            current.Initialize();
            Assert.True(current.SetRange("SRangeAICurrent,4,Current,0-20mA,Scale,0,20000,29,2,29,57,'L/h'"));
            Assert.Equal("SRangeAICurrent,4,Current,0-20mA,Scale,0,20000,29,2,29,57,'L/h'", current.GetRange());

            var di = new GXChannelDI(102);
            di.Initialize();
            Assert.True(di.SetRange("SRangeDI,102,DI,-,Scale,0,1,2,29,57,'pcs'"));
            Assert.Equal("SRangeDI,102,DI,-,Scale,0,1,2,29,57,'pcs'", di.GetRange());

            // The comm channel is built from the full number of "C003", but its lines carry only
            // the set number 3.
            var comm = new GXChannelComm((int)ChannelNoHelper.Convert("C003"));
            comm.Initialize();
            Assert.True(comm.SetRange("SRangeCom,3,On,2,-29,57,''"));
            Assert.True(comm.SetAlarmInfo("SAlarmCom,3,1,On,H,29,Off,Off"));
            Assert.Equal("SRangeCom,3,On,2,-29,57,''", comm.GetRange());
            // StartsWith checks level 1 only, leaving the other three levels unchecked.
            Assert.StartsWith("SAlarmCom,3,1,On,H,29,Off,Off;", comm.GetAlarmInfo());

            var manual = new GXChannelDO(203);
            manual.Initialize();
            // A Manual output line is shorter than an Alarm line and has no re-alarm fields, yet
            // it returns unchanged.
            Assert.True(manual.SetRange("SRangeDO,203,Manual,36000,0,'',Energize"));
            Assert.Equal("SRangeDO,203,Manual,36000,0,'',Energize", manual.GetRange());
        }

        [Fact]
        public void MathAndCommAlarmsAreWrittenBackAsRead()
        {
            var math = new GXChannelMath((int)ChannelNoHelper.Convert("A001"));
            math.Initialize();
            Assert.True(math.SetRange("SRangeMath,1,On,Normal,'0001+0002',1,0,1000"));
            Assert.True(math.SetAlarmInfo("SAlarmMath,1,2,On,L,-25,Off,Off"));
            // Level 2 sits in its own place, between the "Off" entries for levels 1, 3 and 4.
            Assert.Equal("SAlarmMath,1,1,Off;SAlarmMath,1,2,On,L,-25,Off,Off;SAlarmMath,1,3,Off;SAlarmMath,1,4,Off", math.GetAlarmInfo());

            var comm = new GXChannelComm((int)ChannelNoHelper.Convert("C002"));
            comm.Initialize();
            // This comm line has no quoted field at its end, unlike the '' line above, and it is
            // still accepted.
            Assert.True(comm.SetRange("SRangeCom,2,On,2,-500,12345"));
            Assert.True(comm.SetAlarmInfo("SAlarmCom,2,4,On,TL,300,On,SW,3"));
            Assert.Equal("SAlarmCom,2,1,Off;SAlarmCom,2,2,Off;SAlarmCom,2,3,Off;SAlarmCom,2,4,On,TL,300,On,SW,3", comm.GetAlarmInfo());
        }
    }
}
