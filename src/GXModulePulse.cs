using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// 计数式模块的共通类（GX90XP，GX90YP）。
    /// </summary>
    [DataContract]
    public abstract class GXModulePulse : GXModule
    {
        /// <summary>
        /// constructor.
        /// </summary>
        public GXModulePulse(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo)
            : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
        }

    } // GXModulePulse
}
