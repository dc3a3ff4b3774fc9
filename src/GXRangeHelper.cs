/*
 * Holds two static lookup tables of measurement ranges, one with temperature limits in Fahrenheit
 * and one in Celsius, and looks rows up by input-type and range-type strings. Each row is a
 * GXRangeInfo that gives limits, a decimal-place count, a unit string and an optional list of
 * module types that may use it. FindRangeInfo picks the table from the isCelsius flag. It then
 * either returns the first row that matches both names or lists every row of one input type that a
 * given module type supports. Non-temperature rows are the same in both tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviRix.Device.GX
{
    /// <summary>
    /// One range row. It is a value type, so a row returned from a table is a copy of its fields
    /// but still refers to the same supportModuleTypes list. The default value, returned when a
    /// lookup finds nothing, has null strings, zero limits and a null module list.
    /// </summary>
    public struct GXRangeInfo
    {
        /// <summary>
        /// Private, and null for most rows; null opens the row to every module type, while a list
        /// limits it to the types it contains.
        /// </summary>
        List<ModuleType> supportModuleTypes;
        /// <summary>
        /// Both name fields are compared with == in FindRangeInfo, so a lookup must match them
        /// exactly, including case and punctuation such as "K-H" or "0.4-2V".
        /// </summary>
        public string inputType;
        public string rangeType;

        public double rangeMin;
        public double rangeMax;
        /// <summary>
        /// Decimal-place count for the row, e.g. 3 for the 20mV row (-20.000 to 20.000), 4 for 1V
        /// and 2V, and 0 for the DI and PulseInput rows.
        /// </summary>
        public int deciPos;

        /// <summary>
        /// Unit text; it is empty for DI and PulseInput rows and "K" for the two Kelvin rows, which
        /// keep the same limits in both tables.
        /// </summary>
        public string unit;

        /// <summary>
        /// The optional last parameter defaults to null, which makes the row available to all
        /// module types.
        /// </summary>
        public GXRangeInfo(string inputType, string rangeType, 
            double rangeMin, double rangeMax,
            int deciPos ,string unit,
            List<ModuleType> supportModuleTypes = null)
        {
            this.supportModuleTypes = supportModuleTypes;
            this.inputType = inputType;
            this.rangeType = rangeType;
            this.rangeMin = rangeMin;
            this.rangeMax = rangeMax;
            this.deciPos = deciPos;
            this.unit = unit;
        }


        /// <summary>
        /// Returns true when no module list was given, and otherwise whether the list contains
        /// type; e.g. the Pt500 and Pt1000 rows answer true only for GX90XA_R1, and the 100V row
        /// only for GX90XA_H0.
        /// </summary>
        public bool SupportModuleType(ModuleType type)
        {
            bool isSupport = false;
            if (supportModuleTypes == null)
            {
                isSupport = true;
            }
            else
            {
                isSupport = supportModuleTypes.Contains(type);
            }
            return isSupport;
        }
    }

    /// <summary>
    /// Static-only helper; both tables are built once, when the class is first used, and nothing
    /// here modifies them afterward.
    /// </summary>
    class GXRangeHelper
    {
        /// <summary>
        /// Fahrenheit table, used when isCelsius is false. Its °F limits are the Celsius-table
        /// limits converted as F = C × 1.8 + 32, e.g. TC R: 1760 °C → 3200 °F, and TC K: -270 °C →
        /// -454 °F. The voltage, current, DI, pulse, resistance and Kelvin rows are unchanged. Row
        /// order matters: single lookups return the first match, and range lists keep this order.
        /// </summary>
        static GXRangeInfo[] fahrenhiteRangeTable = new GXRangeInfo[]
        {
		    new GXRangeInfo("Volt",   "20mV",   -20.000,   20.000, 3, "mV"),
		    new GXRangeInfo("Volt",   "60mV",   -60.00,   60.00, 2, "mV"),
		    new GXRangeInfo("Volt",   "200mV",  -200.00,   200.00, 2, "mV"),
		    new GXRangeInfo("Volt",   "1V",     -1.0000,   1.0000, 4, "V"),
		    new GXRangeInfo("Volt",   "2V",     -2.0000,   2.0000, 4, "V"),
		    new GXRangeInfo("Volt",   "6V",     -6.000,    6.000, 3, "V"),
		    new GXRangeInfo("Volt",   "20V",    -20.000,   20.000, 3, "V"),
		    new GXRangeInfo("Volt",   "50V",    -50.00,   50.00, 2, "V"),
		    new GXRangeInfo("Volt",   "100V",   -100.00,  100.00, 2, "V", new List<ModuleType>() { ModuleType.GX90XA_H0 }),
		    
		    new GXRangeInfo("GS",     "0.4-2V",  0.32,   2.08, 4, "V"),
		    new GXRangeInfo("GS",     "1-5V",    0.8,   5.2, 4, "V"),
		    
		    new GXRangeInfo("TC",     "R",        32.00,   3200.0, 1, "°F"),
		    new GXRangeInfo("TC",     "S",        32.00,   3200.0, 1, "°F"),
		    new GXRangeInfo("TC",     "B",        32.00,   3308.0, 1, "°F"),
		    new GXRangeInfo("TC",     "K",     -454.00,   2498.0, 1, "°F"),
		    new GXRangeInfo("TC",     "K-H",   -328.00,    932.0, 1, "°F"),
		    new GXRangeInfo("TC",     "E",     -454.00,   1472.0, 1, "°F"),
		    new GXRangeInfo("TC",     "J",     -328.00,   2012.0, 1, "°F"),
		    new GXRangeInfo("TC",     "T",     -454.00,    752.0, 1, "°F"),
		    new GXRangeInfo("TC",     "N",     -454.00,   2372.0, 1, "°F"),
		    new GXRangeInfo("TC",     "W",      32.00,   4199.0, 1, "°F"),
		    new GXRangeInfo("TC",     "L",     -328.00,   1652.0, 1, "°F"),
		    new GXRangeInfo("TC",     "U",     -328.00,    752.0, 1, "°F"),
		    new GXRangeInfo("TC",     "WRe3-25",  32.00,   4208.0, 1, "°F"),
		    new GXRangeInfo("TC",     "PLATINEL", 32.00,   2543.0, 1, "°F"),
		    new GXRangeInfo("TC",     "PR20-40",  32.00,   3452.0, 1, "°F"),
		    new GXRangeInfo("TC",     "KpvsAu7Fe", 0.00,    300.0, 1, "K"),
		    new GXRangeInfo("TC",     "NiNiMo",   32.00,   2390.0, 1, "°F"),
		    new GXRangeInfo("TC",     "WWRe26",   32.00,   4208.0, 1, "°F"),
		    new GXRangeInfo("TC",     "N14",      32.00,   2372.0, 1, "°F"),
		    new GXRangeInfo("TC",     "XK",     -328.00,   1112.0, 1, "°F"),
		    
		    new GXRangeInfo("RTD",    "Pt100",  -328.00,   1562.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt100-H", -238.0,    302.0, 2, "°F"),
		    new GXRangeInfo("RTD",    "JPt100", -328.00,   1022.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "JPt100-H",-238.0,    302.0, 2, "°F"),
		    new GXRangeInfo("RTD",    "Cu10GE", -328.00,    572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu10LN", -328.00,    572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu10WEED",-328.00,   572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu10BAILEY", -328.00,   572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu10a392", -328.00,   572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu10a393", -328.00,   572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu25",   -328.00,    572.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu53",    -58.0,    302.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu100",   -58.0,    302.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "J263B",     0.0,    300.0, 1, "K"),
		    new GXRangeInfo("RTD",    "Ni100SAMA", -328.00,  482.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Ni100DIN", -76.0,    356.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Ni120",   -94.0,    392.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt25",    -328.00,   1022.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt50",    -328.00,   1022.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt200WEED", -148.0,   482.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu10G",   -328.00,    392.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu50G",   -328.00,    392.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Cu100G",  -328.00,    392.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt46G",   -328.00,   1022.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt100G",  -328.00,   1112.0, 1, "°F"),
		    new GXRangeInfo("RTD",    "Pt500",   -328.00,   1562.0, 1, "°F", new List<ModuleType>() { ModuleType.GX90XA_R1 }),
		    new GXRangeInfo("RTD",    "Pt1000",  -328.00,   1562.0, 1, "°F", new List<ModuleType>() { ModuleType.GX90XA_R1 }),
		    
		    new GXRangeInfo("DI",     "Level",     0.0,    1.0, 0, ""),
		    new GXRangeInfo("DI",     "DI",        0.0,    1.0, 0, ""),
		    
		    new GXRangeInfo("Current",  "0-20mA",   0.000,    20.000, 3, "mA"),
		    new GXRangeInfo("GS",       "4-20mA",   4.000,    20.000, 3, "mA"),
		    
		    new GXRangeInfo("PulseInput",  "LevelRange",   0.0,     200000.0, 0, ""),
		    new GXRangeInfo("PulseInput",  "ContactRange", 0.0,     200000.0, 0, ""),
		    
		    new GXRangeInfo("OHM",    "20ohm",   0.0,    20.0, 3, "Ω"),
		    new GXRangeInfo("OHM",    "200ohm",  0.0,   200.0, 2, "Ω"),
		    new GXRangeInfo("OHM",    "2000ohm", 0.0,  2000.0, 1, "Ω"),
        };

        /// <summary>
        /// Celsius table, used when isCelsius is true. Its rows pair one-to-one, in the same order,
        /// with the Fahrenheit table, so a row added to one table and not the other makes that
        /// range available in only one unit. The GS voltage rows run 5% of the span past each
        /// nominal end, e.g. 0.4-2V spans 0.32 to 2.08 (1.6 V × 5% = 0.08), while the 4-20mA GS row
        /// has no such margin.
        /// </summary>
        static GXRangeInfo[] celsiusRangeTable = new GXRangeInfo[]
        {
		    new GXRangeInfo("Volt",   "20mV",   -20.000,   20.000, 3, "mV"),
		    new GXRangeInfo("Volt",   "60mV",   -60.00,   60.00, 2, "mV"),
		    new GXRangeInfo("Volt",   "200mV",  -200.00,   200.00, 2, "mV"),
		    new GXRangeInfo("Volt",   "1V",     -1.0000,   1.0000, 4, "V"),
		    new GXRangeInfo("Volt",   "2V",     -2.0000,   2.0000, 4, "V"),
		    new GXRangeInfo("Volt",   "6V",     -6.000,    6.000, 3, "V"),
		    new GXRangeInfo("Volt",   "20V",    -20.000,   20.000, 3, "V"),
		    new GXRangeInfo("Volt",   "50V",    -50.00,   50.00, 2, "V"),
		    new GXRangeInfo("Volt",   "100V",   -100.00,  100.00, 2, "V", new List<ModuleType>() { ModuleType.GX90XA_H0 }),
		    
		    new GXRangeInfo("GS",     "0.4-2V",  0.32,   2.08,4, "V"),
		    new GXRangeInfo("GS",     "1-5V",    0.8,    5.2, 4, "V"),
		    
		    new GXRangeInfo("TC",     "R",           0.0,   1760.0, 1, "°C"),
		    new GXRangeInfo("TC",     "S",           0.0,   1760.0, 1, "°C"),
		    new GXRangeInfo("TC",     "B",           0.0,   1820.0, 1, "°C"),
		    new GXRangeInfo("TC",     "K",        -270.0,   1370.0, 1, "°C"),
		    new GXRangeInfo("TC",     "K-H",      -200.0,   500.0, 1, "°C"),
		    new GXRangeInfo("TC",     "E",        -270.0,   800.0, 1, "°C"),
		    new GXRangeInfo("TC",     "J",        -200.0,   1100.0, 1, "°C"),
		    new GXRangeInfo("TC",     "T",        -270.0,   400.0, 1, "°C"),
		    new GXRangeInfo("TC",     "N",        -270.0,   1300.0, 1, "°C"),
		    new GXRangeInfo("TC",     "W",           0.0,   2315.0, 1, "°C"),
		    new GXRangeInfo("TC",     "L",        -200.0,   900.0, 1, "°C"),
		    new GXRangeInfo("TC",     "U",        -200.0,   400.0, 1, "°C"),
		    new GXRangeInfo("TC",     "WRe3-25",   0.00,   2320.0, 1, "°C"),
		    new GXRangeInfo("TC",     "PLATINEL",     0,   1395.0, 1, "°C"),
		    new GXRangeInfo("TC",     "PR20-40",   0.0,   1900.0, 1, "°C"),
		    new GXRangeInfo("TC",     "KpvsAu7Fe", 0.0,    300.0, 1, "K"),
		    new GXRangeInfo("TC",     "NiNiMo",    0.0,   1310.0, 1, "°C"),
		    new GXRangeInfo("TC",     "WWRe26",    0.0,   2320.0, 1, "°C"),
		    new GXRangeInfo("TC",     "N14",       0.0,   1300.0, 1, "°C"),
		    new GXRangeInfo("TC",     "XK",     -200.0,   600.0, 1, "°C"),
		    
		    
		    new GXRangeInfo("RTD",    "Pt100",   -200.0,  850.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Pt100-H", -150.00, 150.00, 2, "°C"),
		    new GXRangeInfo("RTD",    "JPt100",  -200.0,  550.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "JPt100-H", -150.00, 150.00, 2, "°C"),
		    new GXRangeInfo("RTD",    "Cu10GE",  -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu10LN",  -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu10WEED", -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu10BAILEY", -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu10a392", -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu10a393", -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu25",    -200.0,  300.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu53",     -50.0,  150.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu100",    -50.0,  150.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "J263B",     0.00,  300.0, 1, "K"),
		    new GXRangeInfo("RTD",    "Ni100SAMA", -200.0, 250.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Ni100DIN",  -60.0,  180.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Ni120",     -70.0,  200.0 , 1,"°C"),
		    new GXRangeInfo("RTD",    "Pt25",    -200.0,  550.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Pt50",    -200.0,  550.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Pt200WEED", -100.0,    250.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu10G",  -200.0,  200.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu50G",  -200.0,  200.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Cu100G", -200.0, 200.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Pt46G",  -200.0,  550.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Pt100G", -200.0,  600.0, 1, "°C"),
		    new GXRangeInfo("RTD",    "Pt500",  -200.0,  850.0, 1, "°C", new List<ModuleType>() { ModuleType.GX90XA_R1 }),
		    new GXRangeInfo("RTD",    "Pt1000", -200.0,  850.0, 1, "°C", new List<ModuleType>() { ModuleType.GX90XA_R1 }),
		    
		    new GXRangeInfo("DI",     "Level",   0.0,  1.0, 0, ""),
		    new GXRangeInfo("DI",     "DI",      0.0,  1.0, 0, ""),
		    
		    new GXRangeInfo("Current",  "0-20mA",   0.000,    20.000, 3, "mA"),
		    new GXRangeInfo("GS",       "4-20mA",   4.000,    20.000, 3, "mA"),
		    
		    new GXRangeInfo("PulseInput",  "LevelRange",   0.0,     200000.0, 0, ""),
		    new GXRangeInfo("PulseInput",  "ContactRange", 0.0,     200000.0, 0, ""),
		    
		    new GXRangeInfo("OHM",    "20ohm",   0.0,    20.0, 3, "Ω"),
		    new GXRangeInfo("OHM",    "200ohm",  0.0,   200.0, 2, "Ω"),
		    new GXRangeInfo("OHM",    "2000ohm", 0.0,  2000.0, 1, "Ω"),
        };

        /// <summary>
        /// Returns the first row of the chosen table whose inputType and rangeType both equal the
        /// arguments. No match raises no error: FirstOrDefault on a struct yields
        /// default(GXRangeInfo), with null names and 0 for the limits and deciPos, so a caller can
        /// detect a miss by a null inputType. Null arguments match no row and give the same
        /// default.
        /// </summary>
        public static GXRangeInfo FindRangeInfo(bool isCelsius, string inputType, String rangeType)
        {
            // Placeholder only; both branches overwrite it.
            GXRangeInfo rangeInfo = new GXRangeInfo();
            if(isCelsius == true)
            {
                // E.g. (true, "TC", "K") gives -270.0 to 1370.0 with 1 decimal and "°C", while the
                // same call with false gives -454.00 to 2498.0 in "°F".
                rangeInfo = celsiusRangeTable.Where(r => r.inputType == inputType
                    && r.rangeType == rangeType).FirstOrDefault();
            }
            else
            {
                rangeInfo = fahrenhiteRangeTable.Where(r => r.inputType == inputType
                    && r.rangeType == rangeType).FirstOrDefault();
            }
            return rangeInfo;
        }

        /// <summary>
        /// Returns, in table order, every row of the given input type whose module list is null or
        /// contains type. E.g. "Volt" yields all nine Volt rows for GX90XA_H0 but only eight for
        /// other types, since the 100V row is restricted, and "RTD" drops Pt500 and Pt1000 unless
        /// type is GX90XA_R1. ToList gives an empty list, not null, when nothing matches.
        /// </summary>
        public static List<GXRangeInfo> FindRangeInfo(bool isCelsius, string inputType, ModuleType type)
        {
            // Overwritten in both branches, so callers never receive this null.
            List<GXRangeInfo> ret = null;
            if (isCelsius == true)
            {
                ret = celsiusRangeTable.Where(r => (r.inputType == inputType)
                    && r.SupportModuleType(type)).ToList();
            }
            else
            {
                ret = fahrenhiteRangeTable.Where(r => (r.inputType == inputType)
                    && r.SupportModuleType(type)).ToList();
            }
            return ret;
        }
    }
}
