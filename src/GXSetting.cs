/*
 * Settings holders for a device: a monitor group with default intervals and recording settings, a
 * sub-unit whose serialized module type depends on its unit number, and a switch record with copy
 * and compare helpers. Only members marked [DataMember] in the two [DataContract] classes take
 * part in data-contract serialization, and GXSwitch carries no such attributes.
 */
using System.Runtime.Serialization;
using MelviRix.Utility;

namespace MelviRix.Device.GX
{
    #region GXMonitorGroup

    /// <summary>
    /// GXMonitorGroup.
    /// </summary>
    [DataContract]
    public class GXMonitorGroup
    {
        /// <summary>
        /// MonitorGroup No.
        /// </summary>
        [DataMember]
        public int MonitorGroupNo { get; set; }

        /// <summary>
        /// Monitor Interval.
        /// </summary>
        [DataMember]
        public double MonitorInterval { get; set; }

        /// <summary>
        /// RecordingSetting.
        /// </summary>
        [DataMember]
        public RecordingSetting RecordingSetting { get; set; }

        /// <summary>
        /// constructor.
        /// </summary>
        public GXMonitorGroup(int groupNo)
        {
            // Defaults are a 1.0 monitor interval and a new RecordingSetting with a 1.0 record
            // interval, a data length of 3600, the Event file type and Free mode, so a freshly
            // built group already has a RecordingSetting.
            this.MonitorGroupNo = groupNo;
            this.MonitorInterval = 1.0;
            this.RecordingSetting = new RecordingSetting
            { recordInterval = 1.0, dataLength = 3600, fileType = FileType.Event, recordingMode = RecordingMode.Free };
        }
    }

    #endregion

    #region GXSubUnit
    /// <summary>
    /// GXSubUnit。
    /// </summary>
    [DataContract]
    public class GXSubUnit
    {
        /// <summary>
        /// GXSubUnit UnitNo.
        /// </summary>
        [DataMember]
        public int UnitNo { get; private set; }

        /// <summary>
        /// installedModuleType.
        /// </summary>
        public ModuleType InstalledModuleType { get; set; }

        /// <summary>
        /// recuognizedModuleType.
        /// </summary>
        public ModuleType RecognizedModuleType { get; set; }

        /// <summary>
        /// modules status.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// constructor.
        /// </summary>
        public GXSubUnit(int unitNo)
        {
            this.UnitNo = unitNo;
            // InstalledModuleType, RecognizedModuleType and Status lack [DataMember], so
            // data-contract serialization does not write them. Because deserialization does not
            // run this constructor, a deserialized object leaves them at their default values.
            this.InstalledModuleType = ModuleType.GX90EX;
            this.RecognizedModuleType = ModuleType.GX90EX;
            this.Status = "---------------";

            // Unit 0 gets GM10 and every other number gets GX90EX; the field initializer already
            // sets GX90EX, so only the unit-0 branch changes the value.
            if (unitNo == 0)
            {
                this.moduleType = ModuleType.GM10;
            }
            else
            {
                this.moduleType = ModuleType.GX90EX;
            }
        }


        /// <summary>
        /// moduleType.
        /// </summary>
        [DataMember]
        protected ModuleType moduleType = ModuleType.GX90EX;
    }
    #endregion

    #region GXSwitch
    /// <summary>
    /// GXSwitch。
    /// </summary>
    public class GXSwitch
    {
        /// <summary>
        /// Switch No
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// switchOutputType.
        /// </summary>
        public SwitchOutputType OutputType { get; set; }

        /// <summary>
        /// switchActionType.
        /// </summary>
        public SwitchActionType ActionType { get; set; }

        /// <summary>
        /// switchPowerType.
        /// </summary>
        public SwitchPowerType PowerType { get; set; }


        /// <summary>
        /// Copies the four properties into a new GXSwitch, and a null argument throws
        /// NullReferenceException. CompareSwitch checks these same four properties, so a property
        /// added to the class must be added to both methods.
        /// </summary>
        public static GXSwitch Clone(GXSwitch other)
        {
            return new GXSwitch
            {
                No = other.No,
                OutputType = other.OutputType,
                ActionType = other.ActionType,
                PowerType = other.PowerType,
            };
        }

        /// <summary>
        /// Field-by-field equality over No, OutputType, ActionType and PowerType, so two distinct
        /// objects with equal values compare true; a null for either argument throws.
        /// </summary>
        public static bool CompareSwitch(GXSwitch switch01, GXSwitch switch02)
        {
            return switch01.OutputType == switch02.OutputType &&
                switch01.ActionType == switch02.ActionType &&
                switch01.PowerType == switch02.PowerType &&
                switch01.No == switch02.No;
        }

    }
    #endregion

}
