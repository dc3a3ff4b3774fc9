/*
 * Adds the analog-input mode and A/D integration settings to GXModule and builds the SModeAI
 * command from them. Static converters map between device text and the two enums.
 */
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{
    [DataContract]
    public abstract class GXModuleAI : GXModule
    {
        [DataMember]
        public ModuleAIMode Mode { get; set; }
        [DataMember]
        public ModuleAIADIntegrateType ADIntegrateType { get; set; }
        
        public GXModuleAI(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo) : base(unitType, unitNo, moduleNo, serialNo, versionNo)
        {
            // These defaults render as 10CH and Auto in GetModuleMode.
            Mode = ModuleAIMode.Normal;
            ADIntegrateType = ModuleAIADIntegrateType.Auto;
        }

        public override string GetModuleMode(bool mathOption)
        {
            string R = "";

            // not None
            if(Mode != ModuleAIMode.None)
            {
                string aiMode = ConvertAIMode(Mode);
                string integ = ConvertADIntegrateType(ADIntegrateType);

                R = string.Format("SModeAI,{0},{1},{2},{3}", UnitNo, ModuleNo, aiMode, integ);

            }
            
            return R;
        }

        public static ModuleAIMode ConvertAIMode(string strAIMode)
        {
            // 4CH and any unknown text map to None, and 10CH maps to Normal.
            ModuleAIMode R = ModuleAIMode.None;

            if (strAIMode == "2CH") R = ModuleAIMode.LowNoise_2CH;
            else if (strAIMode == "6CH") R = ModuleAIMode.LowNoise_6CH;
            else if (strAIMode == "10CH") R = ModuleAIMode.Normal;
            else if (strAIMode == "4CH") R = ModuleAIMode.None; //PACKING: 11EY1

            return R;
        }

        public static string ConvertAIMode(ModuleAIMode AIMode)
        {
            // Every mode except the two low-noise ones, including None and Normal, renders as
            // 10CH, so the text and enum conversions are not exact inverses.
            string R = "10CH";  
            if (AIMode == ModuleAIMode.LowNoise_2CH) R = "2CH";
            else if(AIMode == ModuleAIMode.LowNoise_6CH) R = "6CH";

            return R;
        }

        public static ModuleAIADIntegrateType ConvertADIntegrateType(string strADIntegrateType)
        {
            // The final else catches every text other than Auto, 50Hz or 60Hz, including empty
            // text, as Common, so this converter never returns None.
            ModuleAIADIntegrateType R = ModuleAIADIntegrateType.None;

            if (strADIntegrateType == "Auto") R = ModuleAIADIntegrateType.Auto; //PACKING: 10EY1 // Auto
            else if(strADIntegrateType == "50Hz") R = ModuleAIADIntegrateType.Hz50; //PACKING: 6EY1    // 50Hz
            else if(strADIntegrateType == "60Hz") R = ModuleAIADIntegrateType.Hz60; //PACKING: 6EY2    // 60Hz
            else R = ModuleAIADIntegrateType.Common; //PACKING: 4EH1    // Common

            return R;
        }
        
        public static string ConvertADIntegrateType(ModuleAIADIntegrateType ADIntegrateType)
        {
            // None and Auto both render as Auto.
            string R = "Auto";  
            if (ADIntegrateType == ModuleAIADIntegrateType.Common) R = "Common";
            else if(ADIntegrateType == ModuleAIADIntegrateType.Hz50) R = "50Hz";
            else if (ADIntegrateType == ModuleAIADIntegrateType.Hz60) R = "60Hz";

            return R;
        }
    }
}
