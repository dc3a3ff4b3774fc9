/*
 * Abstract base for digital-output modules; it adds nothing to GXModule beyond passing constructor
 * arguments through.
 */
namespace MelviRix.Device.GX
{
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class GXModuleDO : GXModule
    {
        public GXModuleDO(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo): base(unitType, unitNo, moduleNo, serialNo, versionNo) { }
    }
}
