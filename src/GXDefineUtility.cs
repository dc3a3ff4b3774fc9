/*
 * Maps a hyphen-separated model string to a ModuleType by its first segment, and reads the third
 * segment only to pick among the GX90XA variants; it also holds a shared alarm level count.
 */
namespace MelviRix.Device.GX
{
    public class GXDefineUtility
    {
        public static ModuleType ConvertToModuleType(string moduleTypeStr)
        {
            // This starting value survives only when the first segment is GX90XA and the third
            // segment is none of U2, C1, L1 or T1; every other path overwrites it.
            ModuleType moduleType = ModuleType.GX90XA_U2;

            // For example "GX90XA-10-C1" splits into three parts: part 0 picks the family and part
            // 2 the variant. A GX90XA string must therefore have at least three parts.
            string[] moduleInfo = moduleTypeStr.Split(new char[] { '-' });

            if(moduleInfo[0] == "GX20")
            {
                // A GX20 prefix maps to GM10, not to a GX20 member.
                moduleType = ModuleType.GM10;
            }
            else if(moduleInfo[0] == "GX90EX")
            {
                moduleType = ModuleType.GX90EX;
            }
            else if (moduleInfo[0] == "GX90XA")
            {
                if (moduleInfo[2] == "U2") moduleType = ModuleType.GX90XA_U2;
                else if (moduleInfo[2] == "C1") moduleType = ModuleType.GX90XA_C1;
                else if (moduleInfo[2] == "L1") moduleType = ModuleType.GX90XA_L1;
                else if (moduleInfo[2] == "T1") moduleType = ModuleType.GX90XA_T1;
            }
            else if(moduleInfo[0] == "GX90XD")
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
                // Any other prefix, including an empty string (which splits into one empty part),
                // gives None.
                moduleType = ModuleType.None;
            }

            return moduleType;
        }

        public const int AlarmLevelNum = 4;
    }
}
