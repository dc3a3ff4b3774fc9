using System;
using System.IO;
using System.Linq;
using MelviRix.Data.Core;
using MelviRix.Device.GX.Stubs;
using Xunit;

namespace MelviRix.Device.GX.Tests
{
    /// <summary>
    /// The shipped GM10 profile, changed where a test needs it, and a GXConfigurator joined to its
    /// stand-in as the host program joins it.
    /// </summary>
    internal static class Recorder
    {
        public const string User = "admin";
        public const string UserID = "operator1";
        public const string Password = "gx-pass";

        // Pairs of whole lines: each "from" line of the shipped profile becomes its "to" line.
        public static string[] Profile(params string[] fromTo)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "GM10.profile.txt"));
            for (int i = 0; i < fromTo.Length; i += 2)
            {
                Assert.Contains(fromTo[i], lines);
                lines = lines.Select(l => l == fromTo[i] ? fromTo[i + 1] : l).ToArray();
            }
            return lines;
        }

        public static GXConfigurator Connect(RecorderStub stub, string dumpFolder = "")
        {
            GXConfigurator configurator = new GXConfigurator(dumpFolder);
            configurator.SetupComm(stub);
            Assert.Equal(LoginErrorCode.None, configurator.Login(User, UserID, Password));
            return configurator;
        }

        public static GXConfigurator Read(RecorderStub stub, string dumpFolder = "")
        {
            GXConfigurator configurator = Connect(stub, dumpFolder);
            Assert.Equal(GXCommError.OK, configurator.ReadDeviceSetting());
            return configurator;
        }

        public static GXUnit ReadUnit(params string[] fromTo)
        {
            return Read(new RecorderStub(Profile(fromTo))).Unit;
        }
    }
}
