/*
 * Builds a runnable tactic for an id by checking two caches in order. A valid entry in the tactic
 * cache yields a TacticInstance, a valid entry in the basic-tactic cache yields a
 * BasicTacticInstance, and otherwise an error is logged and a TacticInstance for the default
 * tactic is returned. Any exception is logged and becomes a null result, which callers must check.
 */
using System;
using System.Threading;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.BasicTactic;
using TELTATRA.Dispatcher.Business.Tactic;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics
{
    internal static class TacticFactory
    {
        public static ITactic CreateTactic(Guid id, string strategyName, Barrier barrier, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition)
        {
            try
            {
                ITacticBusinessObject tactic = TacticCache.Singleton.GetItem(id);
                // TacticInstance is given only the id, not the cached object, while the basic
                // variant is given the cached object itself.
                if (tactic != null && tactic.IsValid)
                    return new TacticInstance(id, strategyName, barrier, addNotifiedConnection, synchronizer, notificationFilterCondition);

                IBasicTactic basicTactic = BasicTacticCache.Singleton.GetItem(id);
                if (basicTactic != null && basicTactic.IsValid)
                    return new BasicTacticInstance(basicTactic, strategyName, addNotifiedConnection, synchronizer, notificationFilterCondition);

                Logger.Log(LogType.ERROR, traceLoc: 0, message: "Unable to load specified tactic. Loading default tactic.");
                // The barrier is passed only to TacticInstance, because only that variant
                // registers its worker with it.
                return new TacticInstance(TacticView.DefaultTactic.Id, strategyName, barrier, addNotifiedConnection, synchronizer, notificationFilterCondition);
            }
            catch (Exception e)
            {
                Logger.LogException(e, traceLoc: 0);
                return null;
            }
        }
    }
}
