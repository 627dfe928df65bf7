/*
 * Serves the Dispatcher's localized texts. Each static text property uses its own name as the key,
 * looks it up in one shared ResourceManager and returns the string for the culture held in
 * Culture. The ResourceManager is built on first use from the embedded resource base name and this
 * class's assembly, and every later lookup reuses it. Culture is a single static setting, so
 * changing it changes the texts every caller gets from then on. Nothing is cached here beyond what
 * ResourceManager keeps itself, so each property read does a fresh lookup.
 */
using System.Globalization;
using System.Resources;

namespace TELTATRA.Dispatcher.Business.Resources
{
    /// <summary>
    /// The texts of the Dispatcher runtime, from DispatcherStringResources.resx in the culture of <see cref="Culture"/>.
    /// </summary>
    public class DispatcherStringResources
    {
        /// <summary>
        /// Backing field for ResourceManager; it stays null until the first read of that property
        /// creates the manager.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The base name must equal the namespace-qualified name of the embedded resource in this
        /// assembly. If it does not, the first GetString call throws
        /// MissingManifestResourceException instead of returning a text. The ?? assignment creates
        /// the manager once and hands back the same instance on every later read.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("TELTATRA.Dispatcher.Business.Resources.DispatcherStringResources", typeof(DispatcherStringResources).Assembly));

        /// <summary>
        /// Passed to every GetString call. When it is null, ResourceManager uses the calling
        /// thread's CurrentUICulture. A culture without its own resources, or one lacking a key,
        /// falls back through its parent cultures to the neutral resources. Because it is static,
        /// one assignment affects every caller in the process.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each key comes from nameof, so the key is exactly the property name. If a property is
        /// renamed without renaming the resource entry, GetString returns null for it rather than
        /// throwing. Such a null passes straight to the caller.
        /// </summary>
        public static string BasicTacticInstance_Log_CalloutEntry => ResourceManager.GetString(nameof(BasicTacticInstance_Log_CalloutEntry), Culture);

        /// <summary>
        /// Like every property below, this getter repeats the lookup on each read. A text read
        /// before Culture changes keeps the old language, while later reads use the new one.
        /// </summary>
        public static string BasicTacticInstance_Log_CalloutEntry_DelayAfterEnd => ResourceManager.GetString(nameof(BasicTacticInstance_Log_CalloutEntry_DelayAfterEnd), Culture);

        public static string BasicTacticInstance_Log_DelayBetween => ResourceManager.GetString(nameof(BasicTacticInstance_Log_DelayBetween), Culture);

        public static string BasicTacticInstance_Log_DelayBetween_End => ResourceManager.GetString(nameof(BasicTacticInstance_Log_DelayBetween_End), Culture);

        public static string BasicTacticInstance_Log_InitialDelay => ResourceManager.GetString(nameof(BasicTacticInstance_Log_InitialDelay), Culture);

        public static string BasicTacticInstance_Log_InitialDelay_End => ResourceManager.GetString(nameof(BasicTacticInstance_Log_InitialDelay_End), Culture);

        /// <summary>
        /// Error_ texts are returned exactly as stored in the resource entry. Nothing here formats
        /// or checks them, so any placeholders an entry holds are left for the caller to fill with
        /// matching arguments.
        /// </summary>
        public static string Error_AckBlockAckingDisabledInStandby => ResourceManager.GetString(nameof(Error_AckBlockAckingDisabledInStandby), Culture);

        public static string Error_AckRequestNotAllowedInStandby => ResourceManager.GetString(nameof(Error_AckRequestNotAllowedInStandby), Culture);

        public static string Error_AckRequestReceivedInStandby => ResourceManager.GetString(nameof(Error_AckRequestReceivedInStandby), Culture);

        public static string Error_CannotCompareActionToNonAction => ResourceManager.GetString(nameof(Error_CannotCompareActionToNonAction), Culture);

        public static string Error_LabelInvalidForDecisionBlock => ResourceManager.GetString(nameof(Error_LabelInvalidForDecisionBlock), Culture);

        public static string Error_LocalEventDataCopy => ResourceManager.GetString(nameof(Error_LocalEventDataCopy), Culture);

        public static string Error_NotImplementedInBlockInstanceBase => ResourceManager.GetString(nameof(Error_NotImplementedInBlockInstanceBase), Culture);

        public static string Error_NotifierReportedNotificationFailure => ResourceManager.GetString(nameof(Error_NotifierReportedNotificationFailure), Culture);

        /// <summary>
        /// The key keeps the lower-case "Dayof" and "Monthor" of the property name. ResourceManager
        /// matches keys case-sensitively by default, so the resource entry must be spelled the same
        /// way or the lookup yields null.
        /// </summary>
        public static string Error_OnlySupportsDayofMonthorDayOrdinal => ResourceManager.GetString(nameof(Error_OnlySupportsDayofMonthorDayOrdinal), Culture);

        public static string Error_ProblemWithRoleOnNotifyAll => ResourceManager.GetString(nameof(Error_ProblemWithRoleOnNotifyAll), Culture);

        public static string Error_ScheduleMonthlyRecurrenceTypeNotSupported => ResourceManager.GetString(nameof(Error_ScheduleMonthlyRecurrenceTypeNotSupported), Culture);

        public static string Error_ScheduleRecurrenceFrequencyNotSupported => ResourceManager.GetString(nameof(Error_ScheduleRecurrenceFrequencyNotSupported), Culture);

        public static string Error_StrategyOrDefaultCouldNotBeLoaded => ResourceManager.GetString(nameof(Error_StrategyOrDefaultCouldNotBeLoaded), Culture);

        public static string Error_StrategyPolicyConditionNotSupportedByStateTrigger => ResourceManager.GetString(nameof(Error_StrategyPolicyConditionNotSupportedByStateTrigger), Culture);

        public static string Error_StrategyPolicyConditionNotSupportedByTimerTrigger => ResourceManager.GetString(nameof(Error_StrategyPolicyConditionNotSupportedByTimerTrigger), Culture);

        public static string Error_TacticBlockNull => ResourceManager.GetString(nameof(Error_TacticBlockNull), Culture);

        public static string Error_TacticOrDefaultCouldNotBeLoaded => ResourceManager.GetString(nameof(Error_TacticOrDefaultCouldNotBeLoaded), Culture);

        public static string Error_TacticRestartingInvalid => ResourceManager.GetString(nameof(Error_TacticRestartingInvalid), Culture);

        public static string Error_TacticStartingBusy => ResourceManager.GetString(nameof(Error_TacticStartingBusy), Culture);

        public static string Error_UnableToNotify => ResourceManager.GetString(nameof(Error_UnableToNotify), Culture);

        public static string Error_UnableToReachSourceForAck => ResourceManager.GetString(nameof(Error_UnableToReachSourceForAck), Culture);

        public static string Exception_UnknownBlockCategory => ResourceManager.GetString(nameof(Exception_UnknownBlockCategory), Culture);

        /// <summary>
        /// FriendlyName_ texts get no default value in this class. A missing entry gives null, and
        /// callers that concatenate or format the result must allow for that.
        /// </summary>
        public static string FriendlyName_Ack => ResourceManager.GetString(nameof(FriendlyName_Ack), Culture);

        public static string FriendlyName_ReNotify => ResourceManager.GetString(nameof(FriendlyName_ReNotify), Culture);

        public static string FriendlyName_StrategyPolicyAction_NotifyPrevious => ResourceManager.GetString(nameof(FriendlyName_StrategyPolicyAction_NotifyPrevious), Culture);

        public static string FriendlyName_StrategyPolicyAction_RestartTactic => ResourceManager.GetString(nameof(FriendlyName_StrategyPolicyAction_RestartTactic), Culture);

        public static string FriendlyName_StrategyPolicyAction_StartTactic => ResourceManager.GetString(nameof(FriendlyName_StrategyPolicyAction_StartTactic), Culture);

        public static string FriendlyName_StrategyPolicyAction_StopAllTactics => ResourceManager.GetString(nameof(FriendlyName_StrategyPolicyAction_StopAllTactics), Culture);

        public static string FriendlyName_StrategyPolicyAction_StopStrategy => ResourceManager.GetString(nameof(FriendlyName_StrategyPolicyAction_StopStrategy), Culture);

        public static string FriendlyName_StrategyPolicyAction_StopTactic => ResourceManager.GetString(nameof(FriendlyName_StrategyPolicyAction_StopTactic), Culture);

        /// <summary>
        /// The lower-case "value" is part of the key that nameof produces, so the resource entry
        /// must use that exact casing.
        /// </summary>
        public static string FriendlyName_value => ResourceManager.GetString(nameof(FriendlyName_value), Culture);

        public static string Label_ChangeAck => ResourceManager.GetString(nameof(Label_ChangeAck), Culture);

        public static string Label_ChangeActive => ResourceManager.GetString(nameof(Label_ChangeActive), Culture);

        public static string Label_ChangeCondition => ResourceManager.GetString(nameof(Label_ChangeCondition), Culture);

        public static string Label_ChangeSuppression => ResourceManager.GetString(nameof(Label_ChangeSuppression), Culture);

        public static string Label_NotifyAll => ResourceManager.GetString(nameof(Label_NotifyAll), Culture);

        public static string Label_Win911Dispatcher => ResourceManager.GetString(nameof(Label_Win911Dispatcher), Culture);

        /// <summary>
        /// Several Message_ keys share a pattern, ending in BlockIdentifier or NextPortInfo with
        /// one key per block kind. Each is a separate resource entry, so a new text needs both an
        /// entry in the resource file and a matching property here.
        /// </summary>
        public static string Message_AckBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_AckBlockBlockIdentifier), Culture);

        public static string Message_AckBlockSuccess => ResourceManager.GetString(nameof(Message_AckBlockSuccess), Culture);

        public static string Message_AckDecisionBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_AckDecisionBlockBlockIdentifier), Culture);

        public static string Message_ActiveDecisionBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_ActiveDecisionBlockBlockIdentifier), Culture);

        public static string Message_BasicTactic_NotOnSchedule => ResourceManager.GetString(nameof(Message_BasicTactic_NotOnSchedule), Culture);

        public static string Message_CouldNotLoadAnyConnections => ResourceManager.GetString(nameof(Message_CouldNotLoadAnyConnections), Culture);

        public static string Message_DecisionBlockNextPortInfo => ResourceManager.GetString(nameof(Message_DecisionBlockNextPortInfo), Culture);

        public static string Message_DefaultTactic => ResourceManager.GetString(nameof(Message_DefaultTactic), Culture);

        public static string Message_DelayBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_DelayBlockBlockIdentifier), Culture);

        public static string Message_DelayBlockDelaying => ResourceManager.GetString(nameof(Message_DelayBlockDelaying), Culture);

        public static string Message_DelayBlockDone => ResourceManager.GetString(nameof(Message_DelayBlockDone), Culture);

        public static string Message_Dispatching => ResourceManager.GetString(nameof(Message_Dispatching), Culture);

        public static string Message_EndBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_EndBlockBlockIdentifier), Culture);

        public static string Message_EventLogConnectionDisplay => ResourceManager.GetString(nameof(Message_EventLogConnectionDisplay), Culture);

        public static string Message_InitialEventTerminal => ResourceManager.GetString(nameof(Message_InitialEventTerminal), Culture);

        public static string Message_InvalidatedAlarm => ResourceManager.GetString(nameof(Message_InvalidatedAlarm), Culture);

        public static string Message_InvalidatedAllSourceEvents => ResourceManager.GetString(nameof(Message_InvalidatedAllSourceEvents), Culture);

        public static string Message_LabelDecisionBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_LabelDecisionBlockBlockIdentifier), Culture);

        public static string Message_LabelDecisionBlockNextPortInfo => ResourceManager.GetString(nameof(Message_LabelDecisionBlockNextPortInfo), Culture);

        public static string Message_LoopBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_LoopBlockBlockIdentifier), Culture);

        public static string Message_LoopBlockUsingPort => ResourceManager.GetString(nameof(Message_LoopBlockUsingPort), Culture);

        public static string Message_NotificationBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_NotificationBlockBlockIdentifier), Culture);

        public static string Message_NotificationDispatched => ResourceManager.GetString(nameof(Message_NotificationDispatched), Culture);

        public static string Message_NotificationFailed => ResourceManager.GetString(nameof(Message_NotificationFailed), Culture);

        public static string Message_NotificationStandby => ResourceManager.GetString(nameof(Message_NotificationStandby), Culture);

        public static string Message_NotificationSuccess => ResourceManager.GetString(nameof(Message_NotificationSuccess), Culture);

        public static string Message_NotifyAllBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_NotifyAllBlockBlockIdentifier), Culture);

        public static string Message_NotifyAllBlockDone => ResourceManager.GetString(nameof(Message_NotifyAllBlockDone), Culture);

        public static string Message_NotifyAllBlockTotal => ResourceManager.GetString(nameof(Message_NotifyAllBlockTotal), Culture);

        public static string Message_ScheduleDecisionBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_ScheduleDecisionBlockBlockIdentifier), Culture);

        public static string Message_ScheduleDecisionBlockInfo => ResourceManager.GetString(nameof(Message_ScheduleDecisionBlockInfo), Culture);

        public static string Message_SchedulePreventsNotificationBlockNotify => ResourceManager.GetString(nameof(Message_SchedulePreventsNotificationBlockNotify), Culture);

        public static string Message_SchedulePreventsNotifyAllBlockNotify => ResourceManager.GetString(nameof(Message_SchedulePreventsNotifyAllBlockNotify), Culture);

        public static string Message_SchedulePreventsReportAllBlockNotify => ResourceManager.GetString(nameof(Message_SchedulePreventsReportAllBlockNotify), Culture);

        public static string Message_SchedulePreventsReportBlockNotify => ResourceManager.GetString(nameof(Message_SchedulePreventsReportBlockNotify), Culture);

        public static string Message_SeverityDecisionBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_SeverityDecisionBlockBlockIdentifier), Culture);

        public static string Message_SeverityDecisionBlockNextPortInfo => ResourceManager.GetString(nameof(Message_SeverityDecisionBlockNextPortInfo), Culture);

        /// <summary>
        /// Standby texts are looked up like all the others. No state about standby or active mode
        /// is kept or checked in this class.
        /// </summary>
        public static string Message_StandbyActiveTransition => ResourceManager.GetString(nameof(Message_StandbyActiveTransition), Culture);

        public static string Message_StandbyPreventsNotificationBlockNotify => ResourceManager.GetString(nameof(Message_StandbyPreventsNotificationBlockNotify), Culture);

        public static string Message_StandbyPreventsReportAllBlockNotify => ResourceManager.GetString(nameof(Message_StandbyPreventsReportAllBlockNotify), Culture);

        public static string Message_StandbyPreventsReportBlockNotify => ResourceManager.GetString(nameof(Message_StandbyPreventsReportBlockNotify), Culture);

        public static string Message_StartBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_StartBlockBlockIdentifier), Culture);

        public static string Message_SubTacticBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_SubTacticBlockBlockIdentifier), Culture);

        public static string Message_TacticRestarting => ResourceManager.GetString(nameof(Message_TacticRestarting), Culture);

        public static string Message_TacticStarting => ResourceManager.GetString(nameof(Message_TacticStarting), Culture);

        public static string Message_TacticStopping => ResourceManager.GetString(nameof(Message_TacticStopping), Culture);

        public static string Message_TacticTerminated => ResourceManager.GetString(nameof(Message_TacticTerminated), Culture);

        public static string Message_TimespanDecisionBlockBlockIdentifier => ResourceManager.GetString(nameof(Message_TimespanDecisionBlockBlockIdentifier), Culture);

        public static string Message_TimespanDecisionBlockNextPortInfo => ResourceManager.GetString(nameof(Message_TimespanDecisionBlockNextPortInfo), Culture);

        public static string Message_UnableToAckViaAckBlock => ResourceManager.GetString(nameof(Message_UnableToAckViaAckBlock), Culture);

        public static string Message_ViaSource => ResourceManager.GetString(nameof(Message_ViaSource), Culture);

        public static string ModuleInfo_ModuleFriendlyName => ResourceManager.GetString(nameof(ModuleInfo_ModuleFriendlyName), Culture);

        public static string Notification_DispatcherShutdown => ResourceManager.GetString(nameof(Notification_DispatcherShutdown), Culture);

        /// <summary>
        /// The PolicyCondition_ texts are looked up one by one. Any mapping from a condition value
        /// to one of these properties is not made in this class.
        /// </summary>
        public static string PolicyCondition_Acked => ResourceManager.GetString(nameof(PolicyCondition_Acked), Culture);

        public static string PolicyCondition_Active => ResourceManager.GetString(nameof(PolicyCondition_Active), Culture);

        public static string PolicyCondition_AnyStateChange => ResourceManager.GetString(nameof(PolicyCondition_AnyStateChange), Culture);

        public static string PolicyCondition_ConditionChanged => ResourceManager.GetString(nameof(PolicyCondition_ConditionChanged), Culture);

        public static string PolicyCondition_ElapsedTime => ResourceManager.GetString(nameof(PolicyCondition_ElapsedTime), Culture);

        public static string PolicyCondition_Inactive => ResourceManager.GetString(nameof(PolicyCondition_Inactive), Culture);

        public static string PolicyCondition_New => ResourceManager.GetString(nameof(PolicyCondition_New), Culture);

        public static string PolicyCondition_QualityChanged => ResourceManager.GetString(nameof(PolicyCondition_QualityChanged), Culture);

        public static string PolicyCondition_Recurrence => ResourceManager.GetString(nameof(PolicyCondition_Recurrence), Culture);

        public static string PolicyCondition_Suppressed => ResourceManager.GetString(nameof(PolicyCondition_Suppressed), Culture);

        public static string PolicyCondition_Terminal => ResourceManager.GetString(nameof(PolicyCondition_Terminal), Culture);

        public static string PolicyCondition_UnAcknowledge => ResourceManager.GetString(nameof(PolicyCondition_UnAcknowledge), Culture);

        /// <summary>
        /// The property name, and so the key, is spelled "UnSupppressed" with three p's. The
        /// resource entry must carry that same spelling or this lookup yields null.
        /// </summary>
        public static string PolicyCondition_UnSupppressed => ResourceManager.GetString(nameof(PolicyCondition_UnSupppressed), Culture);

        public static string PolicyCondition_Unspecified => ResourceManager.GetString(nameof(PolicyCondition_Unspecified), Culture);

        /// <summary>
        /// Read through GetString like every other entry, so the value is whatever the resource
        /// entry holds for the culture, not a character fixed in code.
        /// </summary>
        public static string WhiteCharacter_Space => ResourceManager.GetString(nameof(WhiteCharacter_Space), Culture);
    }
}
