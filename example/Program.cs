/*
 * Runs one session against a recorder answered by a RecorderStub built from the profile file's
 * lines. It logs in, reads every setting while showing progress, prints the model, modules and
 * collected channels, writes the settings back unchanged and logs out. GXConfigurator gets the
 * dump folder when it is built and the comm channel through SetupComm. The exit code is 2 for too
 * few arguments, 1 for a refused login or a failed read or write, and 0 otherwise.
 */
using System;
using System.IO;
using MelviRix.Data.Core;
using MelviRix.Device.GX.Stubs;
using MelviRix.Utility;

namespace MelviRix.Device.GX.Example
{
    /// <summary>
    /// Does the host program's part: hands GXConfigurator a comm channel (the recorder's
    /// stand-in, made from a profile), reads the recorder's settings, prints them, writes them
    /// back and logs out.
    /// usage: Example profile dumpFolder [user] [password]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <profile> <dump folder> [user] [password]");
                return 2;
            }
            string user = args.Length > 2 ? args[2] : "";
            string password = args.Length > 3 ? args[3] : "";

            // Creates the dump folder, with any missing parents, before the configurator is handed
            // its path. A folder that already exists is left as it is.
            Directory.CreateDirectory(args[1]);
            GXConfigurator configurator = new GXConfigurator(args[1]);
            configurator.SetupComm(new RecorderStub(File.ReadAllLines(args[0])));

            // The user ID goes out empty; only name and password come from the command line.
            LoginErrorCode login = configurator.Login(user, "", password);
            Console.WriteLine("Login: {0}", login);
            if (login != LoginErrorCode.None)
            {
                return 1;
            }

            GXCommError read = configurator.ReadDeviceSetting(p => Console.Write("read {0}% ", p));
            Console.WriteLine();
            Console.WriteLine("Read: {0}", read);
            if (read == GXCommError.OK)
            {
                PrintUnit(configurator.Unit);
            }

            // The write runs even when the read failed, and both results decide the exit code; the
            // logout result is only printed.
            GXCommError write = configurator.WriteDeviceSetting(p => Console.Write("write {0}% ", p));
            Console.WriteLine();
            Console.WriteLine("Write: {0}", write);
            Console.WriteLine("Logout: {0}", configurator.Logout());
            return read == GXCommError.OK && write == GXCommError.OK ? 0 : 1;
        }

        private static void PrintUnit(GXUnit unit)
        {
            Console.WriteLine("Model {0}{1}, serial {2}, version {3}, options {4}",
                unit.UnitType, unit.UnitSuffixCode, unit.SerialNo, unit.VersionNo, unit.GetOptionString());
            for (int i = 0; i < unit.GetModuleNum(); i++)
            {
                GXModule module = unit.GetModuleByIndex(i);
                Console.WriteLine("Module {0}-{1}: {2}, {3} in, {4} out, {5}", module.UnitNo, module.ModuleNo,
                    module.ModuleType, module.InputChNum, module.OutputChNum, module.IsValid() ? "valid" : "not valid");
            }
            // channel.no keeps the channel kind in its top byte. So ChannelNoHelper prints I/O
            // channel 101 as "0101" and math channel 1 (0x01000001) as "A001".
            foreach (ChannelInfo channel in unit.MakeCollectChannels())
            {
                Console.WriteLine("Channel {0} '{1}' [{2}]: {3} to {4} {5}", ChannelNoHelper.Convert((uint)channel.no),
                    channel.tagComment, channel.tagNo, channel.min, channel.max, channel.unit);
            }
        }
    }
}
