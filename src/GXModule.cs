/*
 * Abstract base for one I/O module at a unit and module position. It holds identity, the supported
 * intervals and input/output types, and the input and output channel lists that subclass
 * constructors fill. Range lists for each input type come from GXRangeHelper keyed by the
 * moduleType field, so a subclass must set moduleType before ranges are requested. Channels are
 * found either by index within each list or by the number MakeChannelNo builds. The hardware
 * identity and status values are not data members; the OnDeserializing hook resets them, and
 * IsValid checks them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MelviRix.Device.GX
{

    /// <summary>
    /// Lists the channel subclasses so the data contract serializer can restore the concrete types
    /// stored in the GXChannel lists.
    /// </summary>
    [DataContractAttribute]
    [KnownType(typeof(GXChannelAI))]
    [KnownType(typeof(GXChannelAIHighSpeed))]
    [KnownType(typeof(GXChannelAICurrent))]
    [KnownType(typeof(GXChannelDI))]
    [KnownType(typeof(GXChannelDO))]
    [KnownType(typeof(GXChannelPulse))]
    [KnownType(typeof(GXChannelMath))]
    [KnownType(typeof(GXChannelComm))]
    public abstract class GXModule
    {
        [DataMember]
        public int UnitNo { get; private set; }
        [DataMember]
        public int ModuleNo { get; private set; }
        [DataMember]
        public int MonitorGroupNo { get; set; }

        /// <summary>
        /// SerialNo and VersionNo are not data members; they come from the constructor and become
        /// empty after deserialization.
        /// </summary>
        public string SerialNo { get; private set; }
        public string VersionNo { get; private set; }
        [DataMember]
        protected string unitType = "";
        /// <summary>
        /// Concrete subclasses overwrite this default in their constructors, and every range lookup
        /// below uses it.
        /// </summary>
        [DataMember]
        protected ModuleType moduleType = ModuleType.GX90XA_C1;
        /// <summary>
        /// Subclass constructors append to these lists, and the getters below hand out the lists
        /// themselves.
        /// </summary>
        [DataMember]
        protected List<IntervalType> intervals = new List<IntervalType>();
        [DataMember]
        protected List<InputType> inputTypes = new List<InputType>();
        [DataMember]
        protected List<OutputType> outputTypes = new List<OutputType>();
        [DataMember]
        protected List<GXChannel> inputChannels = new List<GXChannel> ();
        [DataMember]
        protected List<GXChannel> outputChannels = new List<GXChannel>();

        // 종류에 대한 판단은 GetType()을 사용할 수 있지만 이렇게 하는것이 통일성이 있기 때문에 아래와 같이 사용한다.
        public int InputChNum { get { return inputChannels.Count; } }
        public int OutputChNum { get { return outputChannels.Count; } }
        public ModuleType ModuleType { get { return moduleType; } }
        /// <summary>
        /// Both start as None; IsValid requires them to be equal and not None.
        /// </summary>
        public ModuleType InstalledModuleType { get; set; }
        public ModuleType RecognizedModuleType { get; set; }
        /// <summary>
        /// The dash-only string set in the constructor is the only Status value IsValid accepts.
        /// </summary>
        public string Status { get; set; }


        public GXModule(string unitType, int unitNo, int moduleNo, string serialNo, string versionNo)
        {
            this.unitType = unitType;
            UnitNo = unitNo;
            ModuleNo = moduleNo;
            SerialNo = serialNo;
            VersionNo = versionNo;
            InstalledModuleType = ModuleType.None;
            RecognizedModuleType = ModuleType.None;
            Status = "----------------";
            MonitorGroupNo = 1;
        }

        #region Virtual Functions
        /// <summary>
        /// Dispatches to the per-type virtual getter so a subclass can override a single type's
        /// ranges. Types without a case, such as Skip or Pulse, return an empty list.
        /// </summary>
        public virtual List<GXRangeInfo> GetInputRange(bool isCelsius, InputType inputType)
        {
            List<GXRangeInfo> rangeBoundsList = new List<GXRangeInfo>();
            switch (inputType)
            {
                case InputType.Volt: rangeBoundsList = GetVoltRanges(isCelsius); break;
                case InputType.GS: rangeBoundsList = GetGSRanges(isCelsius); break;
                case InputType.TC: rangeBoundsList = GetTCRanges(isCelsius); break;
                case InputType.RTD: rangeBoundsList = GetRTDRanges(isCelsius); break;
                case InputType.DI: rangeBoundsList = GetDIRanges(isCelsius); break;
                case InputType.Current: rangeBoundsList = GetCurrentRanges(isCelsius); break;
                case InputType.PulseInput: rangeBoundsList = GetPulseRanges(isCelsius); break;
                case InputType.OHM: rangeBoundsList = GetOHMRanges(isCelsius); break;
                default: rangeBoundsList = new List<GXRangeInfo>(); break;
            }
            return rangeBoundsList;
        }
        public virtual List<GXRangeInfo> GetVoltRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.Volt.ToString(), moduleType);
        }
        public virtual List<GXRangeInfo> GetGSRanges(bool isCelsius)
        {
            // The final entry of the helper's list is removed, so this depends on the helper's
            // ordering and on at least one entry being returned.
            List<GXRangeInfo> rangeBoundsList = GXRangeHelper.FindRangeInfo(isCelsius, InputType.GS.ToString(), moduleType);

            // GS의 유저가 쓸 수 없는 레인지를 제거한다.
            rangeBoundsList.RemoveAt(rangeBoundsList.Count - 1);

            return rangeBoundsList;
        }
        public virtual List<GXRangeInfo> GetTCRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.TC.ToString(), moduleType);
        }
        public virtual List<GXRangeInfo> GetRTDRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.RTD.ToString(), moduleType);
        }
        public virtual List<GXRangeInfo> GetDIRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.DI.ToString(), moduleType);
        }
        public virtual List<GXRangeInfo> GetCurrentRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.Current.ToString(), moduleType);
        }
        public virtual List<GXRangeInfo> GetPulseRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.PulseInput.ToString(), moduleType);
        }
        public virtual List<GXRangeInfo> GetOHMRanges(bool isCelsius)
        {
            return GXRangeHelper.FindRangeInfo(isCelsius, InputType.OHM.ToString(), moduleType);
        }
        #endregion
        #region Get
        /// <summary>
        /// An index outside the list returns null instead of throwing; the same holds for
        /// GetOutputChannel.
        /// </summary>
        public GXChannel GetInputChannel(int chIndex)
        {
            GXChannel gxChannel = null;
            if (chIndex >= 0 && chIndex < inputChannels.Count)
            {
                gxChannel = inputChannels[chIndex];
            }
            return gxChannel;
        }
        public GXChannel GetOutputChannel(int chIndex)
        {
            GXChannel gxChannel = null;
            if (chIndex >= 0 && chIndex < outputChannels.Count)
            {
                gxChannel = outputChannels[chIndex];
            }
            return gxChannel;
        }
        /// <summary>
        /// Searches inputs before outputs by ChInfo.no. Each loop condition stops at the first
        /// match, and null means no channel has that number.
        /// </summary>
        public GXChannel GetChannel(int chNo)
        {
            GXChannel gxChannel = null;

            for (int i = 0; gxChannel == null && i < inputChannels.Count; i++)
            {
                if (inputChannels[i].ChInfo.no == chNo)
                {
                    gxChannel = inputChannels[i];
                }
            }

            for (int i = 0; gxChannel == null && i < outputChannels.Count; i++)
            {
                if (outputChannels[i].ChInfo.no == chNo)
                {
                    gxChannel = outputChannels[i];
                }
            }
            return gxChannel;
        }
        /// <summary>
        /// These return the live lists, not copies, so a caller that modifies one changes the
        /// module's supported set.
        /// </summary>
        public List<IntervalType> GetIntervals()
        {
            return intervals;
        }
        public List<InputType> GetInputTypes()
        {
            return inputTypes;
        }
        public List<OutputType> GetOutputTypes()
        {
            return outputTypes;
        }
        #endregion

        /// <summary>
        /// Encodes the position in the number: unit 1, module 2, index 0 gives 1*1000 + 2*100 + 0 +
        /// 1 = 1201. chIndex must stay below 99 to keep that layout.
        /// </summary>
        public int MakeChannelNo(int chIndex)
        {
            return UnitNo * 1000 + ModuleNo * 100 + chIndex + 1;
        }

        public bool IsValid()
        {
            // Valid only when the installed and recognized types agree and are set, and Status
            // still holds the default dash string.
            return (InstalledModuleType == RecognizedModuleType) &&
                    InstalledModuleType != ModuleType.None &&
                    Status == "----------------";
        }

        /// <summary>
        /// Stops at the first channel whose Valid is set, checking inputs before outputs; a module
        /// with no channels returns false.
        /// </summary>
        public bool HasValidChannel()
        {
            bool hasValid = false;
            for(int n = 0; !hasValid && n < InputChNum ; n++)
            {
                hasValid = GetInputChannel(n).Valid;
            }

            for (int n = 0; !hasValid && n < OutputChNum; n++)
            {
                hasValid = GetOutputChannel(n).Valid;
            }

            return hasValid;
        }
        /// <summary>
        /// The serializer skips the constructor, so these values would otherwise be null or the
        /// enum's zero value. This restores the constructor's defaults, except that SerialNo and
        /// VersionNo become empty.
        /// </summary>
        [OnDeserializing]
        private void SetDeserializeDefault(StreamingContext sc)
        {
            SerialNo = "";
            VersionNo = "";
            InstalledModuleType = ModuleType.None;
            RecognizedModuleType = ModuleType.None;
            Status = "----------------";
        }

        /// <summary>
        /// The base returns an empty mode command; the AI and DI subclasses override it.
        /// </summary>
        public virtual string GetModuleMode(bool mathOption) { return ""; }
    }
}
