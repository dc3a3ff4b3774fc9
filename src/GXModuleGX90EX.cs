/*
 * A module that only sets moduleType to GX90EX and defines no intervals, input or output types, or
 * channels.
 */
namespace MelviRix.Device.GX
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GXModuleGX90EX : GXModule
    {
        public GXModuleGX90EX(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            moduleType = ModuleType.GX90EX; 
        }
    }
}
