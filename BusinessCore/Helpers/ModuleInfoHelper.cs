using System;
using System.Configuration;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// The names that place a module in its system.
    /// </summary>
    public static class ModuleInfoHelper
    {
        /// <summary>
        /// The logical system: the appSetting <c>System</c>, else the machine name.
        /// </summary>
        public static string GetLogicalSystemName() => ConfigurationManager.AppSettings["System"] ?? Environment.MachineName;

        /// <summary>
        /// The peer group of a module type: the appSetting <c>PeerGroup</c>, else the module type.
        /// </summary>
        public static string GetPeerGroupName(string moduleType) => ConfigurationManager.AppSettings["PeerGroup"] ?? moduleType;
    }

    /// <summary>
    /// Ids of the objects every system has.
    /// </summary>
    public static class Win911Defaults
    {
        /// <summary>
        /// The schedule that is always on duty.
        /// </summary>
        public static Guid ScheduleAlways { get; } = new Guid("00000000-0000-0000-0001-000000000001");

        /// <summary>
        /// The notification policy that notifies all contacts; it serves alarms whose policy is unknown.
        /// </summary>
        public static Guid NotificationPolicyNotifyAllContacts { get; } = new Guid("00000000-0000-0000-0002-000000000001");
    }

    // The `using static TELTATRA.BusinessCore.Helpers.Security;` of 002's files needs this type; none of its members is called there.
    public static class Security
    {
    }
}
