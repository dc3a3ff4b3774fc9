/*
 * Fallback module that holds only the base identity fields and ModuleType.Unknown, and adds no
 * intervals, input types or channels.
 */
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// GXModuleUnknown
    /// </summary>
    [DataContract]
    public class GXModuleUnknown : GXModule
    {
        /// <summary>
        /// constructor.
        /// </summary>
        public GXModuleUnknown(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo)
            : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            this.moduleType = ModuleType.Unknown;
        }
    }
}
