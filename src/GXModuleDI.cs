/*
 * Adds digital-input mode and filter settings to GXModule. It returns fixed DI and Pulse range
 * entries instead of asking the range helper, and builds the SModeDI command.
 */
namespace MelviRix.Device.GX
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class GXModuleDI : GXModule
    {
        [DataMember]
        public ModuleDIMode Mode { get; set; }
        [DataMember]
        public bool Filter { get; set; }

        public GXModuleDI(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo) : base(unitType, unitNo, moduleNo, serialNo, versionNo) 
        {
            Mode = ModuleDIMode.Normal;
            Filter = false;
        }

        public override List<GXRangeInfo> GetInputRange(bool isCelsius, InputType inputType)
        {
            List<GXRangeInfo> rangeBoundsList = new List<GXRangeInfo>();
            // DI and Pulse each get one fixed entry; any other input type returns an empty list.
            if (inputType == InputType.DI)
            {
                rangeBoundsList.Add(new GXRangeInfo("DI", "-", 0, 1, 0, "", null));
            }
            else if (inputType == InputType.Pulse)
            {
                rangeBoundsList.Add(new GXRangeInfo("Pulse", "-", 0, 999999, 0, "", null));
            }

            return rangeBoundsList;
        }

        public override string GetModuleMode(bool mathOption)
        {
            string R = "";

            if (Mode != ModuleDIMode.None)
            {
                string mode = ConvertDIMode(Mode);
                string filter = ConvertFilter(Filter);


                // Example: unit 0, module 3, Normal with the filter on gives SModeDI,0,3,Normal,On
                // when mathOption is true, and SModeDI,0,3,Normal when it is false.
                if (mathOption)
                {
                    R = string.Format("SModeDI,{0},{1},{2},{3}", UnitNo, ModuleNo, mode, filter);
                }
                else
                {
                    R = string.Format("SModeDI,{0},{1},{2}", UnitNo, ModuleNo, mode);
                }
            }

            return R;
        }

        public static ModuleDIMode ConvertDIMode(string strDIMode)
        {
            ModuleDIMode R = ModuleDIMode.None;
            // TryParse matches enum names, and on failure it sets R to the enum's default value,
            // overriding the None initializer.
            Enum.TryParse<ModuleDIMode>(strDIMode, out R);

            return R;
        }

        public static string ConvertDIMode(ModuleDIMode mode)
        {
            return mode.ToString();
        }


        public static bool ConvertFilter(string strFilter)
        {
            // The comparison is case-sensitive, so only On returns true.
            return strFilter == "On";
        }

        public static string ConvertFilter(bool filter)
        {
            if (filter == false) return "Off";
            else return "On";
        }

    }
}
