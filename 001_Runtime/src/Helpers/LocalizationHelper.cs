/*
 * Maps strategy policy actions to their display text, read from the dispatcher string resources.
 */
using System.Collections.Generic;
using System.Resources;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Enumerations;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    /// <summary>
    /// FriendlyDic is filled once when the class is initialised and covers seven actions. Notify
    /// reads the NotifyPrevious resource, and Ack uses FriendlyName_Ack. Reading an action that is
    /// missing from it through the indexer throws KeyNotFoundException.
    /// </summary>
    public static class LocalizationHelper
    {
        //NOTE: this variable must be global and not local to the method.
        public static Dictionary<StrategyPolicyAction, string> FriendlyDic = new Dictionary<StrategyPolicyAction, string>
        {
            {StrategyPolicyAction.Notify, DispatcherStringResources.FriendlyName_StrategyPolicyAction_NotifyPrevious},
            {StrategyPolicyAction.StopTactic, DispatcherStringResources.FriendlyName_StrategyPolicyAction_StopTactic},
            {StrategyPolicyAction.StopAllTactics, DispatcherStringResources.FriendlyName_StrategyPolicyAction_StopAllTactics},
            {StrategyPolicyAction.StartTactic, DispatcherStringResources.FriendlyName_StrategyPolicyAction_StartTactic},
            {StrategyPolicyAction.RestartTactic, DispatcherStringResources.FriendlyName_StrategyPolicyAction_RestartTactic},
            {StrategyPolicyAction.StopStrategy, DispatcherStringResources.FriendlyName_StrategyPolicyAction_StopStrategy},
            {StrategyPolicyAction.Ack, DispatcherStringResources.FriendlyName_Ack}
        };
    }
}
