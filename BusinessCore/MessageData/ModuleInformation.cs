using System.Runtime.Serialization;
using TELTATRA.BusinessCore.Enumerations;

namespace TELTATRA.BusinessCore.MessageData
{
    /// <summary>
    /// Names a module: its system, its type (the name of its endpoints; empty for every module), its peer group and friendly name.
    /// </summary>
    public class ModuleInformation
    {
        public ModuleInformation(string system, string moduleType = "", string peerGroup = "", string friendlyName = "")
        {
            System = system;
            ModuleType = moduleType ?? string.Empty;
            PeerGroup = peerGroup;
            FriendlyName = friendlyName;
        }

        public string System { get; }

        public string ModuleType { get; }

        public string PeerGroup { get; }

        public string FriendlyName { get; }

        public ModuleGroupType ModuleGroupType { get; set; }
    }

    /// <summary>
    /// A module's answer to GetModuleInfo.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class ModuleInfo
    {
        public ModuleInfo(string moduleType, string peerGroup, string system)
        {
            ModuleType = moduleType;
            PeerGroup = peerGroup;
            System = system;
        }

        [DataMember]
        public string ModuleType { get; set; }

        [DataMember]
        public string PeerGroup { get; set; }

        [DataMember]
        public string System { get; set; }
    }
}
