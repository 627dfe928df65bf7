namespace TELTATRA.BusinessCore.Enumerations
{
    /// <summary>
    /// The kinds of modules of a TELTATRA system.
    /// </summary>
    public enum ModuleGroupType
    {
        Router,
        Dispatcher,
        Source,
        Notifier,
        Reporting,
        Mobile
    }

    /// <summary>
    /// The product tier a licence grants.
    /// </summary>
    public enum ProductTierType
    {
        None,
        Standard,
        Professional,
        Enterprise
    }
}
