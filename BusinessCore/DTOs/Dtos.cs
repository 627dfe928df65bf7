/*
 * Data contracts for the stored and exchanged objects: each class is a set of DataMember
 * properties that DataContractSerializer writes under the shared DtoBase namespace, with the Id
 * taken from DtoBase. DtoBase.KnownTypes picks up every non-abstract subclass of DtoBase, so
 * DataStore's single list can hold all of them side by side. Links between objects are separate
 * items that pair two ids. LicenseDto does not derive from DtoBase, so it is not among the known
 * types and cannot be an item of a DataFile.
 */
using System;
using System.Runtime.Serialization;

namespace TELTATRA.BusinessCore.DTOs
{
    /// <summary>A label.</summary>
    [DataContract(Namespace = Namespace)]
    public class LabelDto : DtoBase
    {
        /// <summary>
        /// Colours are free text; nothing here checks their format, and a member missing from the
        /// file reads back as null.
        /// </summary>
        [DataMember] public string BackgroundColor { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string ForegroundColor { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>A role.</summary>
    [DataContract(Namespace = Namespace)]
    public class RoleDto : DtoBase
    {
        [DataMember] public string BackgroundColor { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string ForegroundColor { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>A schedule.</summary>
    [DataContract(Namespace = Namespace)]
    public class ScheduleDto : DtoBase
    {
        /// <summary>
        /// Appointments are written inside the schedule's own element rather than as separate
        /// data-file items; a null list is written as nil and read back as null.
        /// </summary>
        [DataMember] public System.Collections.Generic.List<AppointmentDto> AppointmentCollection { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>A notification policy (strategy) as the Dispatcher's service sends it.</summary>
    [DataContract(Namespace = Namespace)]
    public class StrategyDto : DtoBase
    {
        [DataMember] public string Description { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>An object that uses a connection or report.</summary>
    [DataContract(Namespace = Namespace)]
    public class UtilizerDto : DtoBase
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Type { get; set; }
    }

    /// <summary>A general report of the Reporting module.</summary>
    [DataContract(Namespace = Namespace)]
    public class GeneralReportDto : DtoBase
    {
        [DataMember] public string Description { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Nothing here keeps Number unique; DataStore finds items only by type and Id.
        /// </summary>
        [DataMember] public int Number { get; set; }
    }

    /// <summary>A Mobile gateway; its password is kept encrypted.</summary>
    [DataContract(Namespace = Namespace)]
    public class GatewayDto : DtoBase
    {
        [DataMember] public string Hostname { get; set; }
        [DataMember] public bool IsMobileHubEnable { get; set; }
        /// <summary>
        /// Any int is accepted; no port range is enforced here.
        /// </summary>
        [DataMember] public int MobileHubPort { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Username { get; set; }
    }
}

namespace TELTATRA.BusinessCore.DTOs
{
    /// <summary>A Mobile connection.</summary>
    [DataContract(Namespace = Namespace)]
    public class ConnectionDto : GeneralConnectionDto
    {
        /// <summary>
        /// A plain int; no enum bounds its values here.
        /// </summary>
        [DataMember] public int AckType { get; set; }
        [DataMember] public string AckOption { get; set; }
        [DataMember] public string AlarmSound { get; set; }
        [DataMember] public string ChatSound { get; set; }
        [DataMember] public string Description { get; set; }
        /// <summary>
        /// Not nullable: a connection saved without an expiration carries DateTime.MinValue, the
        /// default.
        /// </summary>
        [DataMember] public DateTime DoNotDisturbExpiration { get; set; }
        [DataMember] public string EmailAddress { get; set; }
        [DataMember] public bool IsEnable { get; set; }
        [DataMember] public bool IsNewlyAdded { get; set; }
        [DataMember] public string ReportSound { get; set; }
    }

    /// <summary>A connection's role.</summary>
    [DataContract(Namespace = Namespace)]
    public class ConnectionToRoleDto : DtoBase
    {
        /// <summary>
        /// DataStore.Save matches by type and this link's own Id, not by the pair, so saving the
        /// same connection and role under two Ids keeps two links.
        /// </summary>
        [DataMember] public Guid ConnectionId { get; set; }
        [DataMember] public Guid RoleId { get; set; }
    }

    /// <summary>A connection's label.</summary>
    [DataContract(Namespace = Namespace)]
    public class ConnectionToLabelDto : DtoBase
    {
        /// <summary>
        /// Same rule as the role link: two links for the same connection and label are both kept
        /// when their Ids differ.
        /// </summary>
        [DataMember] public Guid ConnectionId { get; set; }
        [DataMember] public Guid LabelId { get; set; }
    }
}

namespace TELTATRA.BusinessCore.DTOs
{
    /// <summary>A module's licence, as the licence service grants it.</summary>
    [DataContract(Namespace = DtoBase.Namespace)]
    public class LicenseDto
    {
        /// <summary>Feature values by "productCode/featureCode".</summary>
        [DataMember] public System.Collections.Generic.Dictionary<string, uint> FeatureMap { get; set; }
        /// <summary>GE, Galleto, Win911 or OEM.</summary>
        [DataMember] public string LicenseType { get; set; }
        /// <summary>
        /// LicenseBase.IsProductCodeLicensed tests membership in this list; a null list counts as
        /// not licensed.
        /// </summary>
        [DataMember] public System.Collections.Generic.List<uint> ProductCodes { get; set; }
        /// <summary>
        /// A member missing from the message is not set, so it keeps the enum's zero value, None.
        /// </summary>
        [DataMember] public Enumerations.ProductTierType ProductTier { get; set; }
    }
}
