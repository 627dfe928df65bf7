using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Csla;
using Csla.Core;

using TELTATRA.BusinessCore.BusinessObjects;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Notifier.Mobile.Business.DispatcherService;

namespace TELTATRA.Notifier.Mobile.Business.Commands
{
    /// <summary>
    ///     Command to retrieve all the connection that are used in active or workflow flow
    /// </summary>
    [Serializable]
    public class UtilizedConnection : Win911CommandAsync<UtilizedConnection>
    {
        /// <summary>
        ///     Backing field for out <see cref="ConnectionIds" /> property.
        /// </summary>
        public static readonly PropertyInfo<MobileList<Guid>> ConnectionIdsProperty =
            RegisterProperty<MobileList<Guid>>(c => c.ConnectionIds);

        /// <summary>
        ///     Backing field for out <see cref="UtilizedIds" /> property.
        /// </summary>
        public static readonly PropertyInfo<MobileList<Guid>> UtilizedIdsProperty =
            RegisterProperty<MobileList<Guid>>(c => c.UtilizedIds);

        /// <summary>
        ///     List of connection ids
        /// </summary>
        public MobileList<Guid> ConnectionIds
        {
            get => ReadProperty(ConnectionIdsProperty);
            private set => LoadProperty(ConnectionIdsProperty, value);
        }

        /// <summary>
        ///     List of connection ids that are being utilized
        /// </summary>
        public MobileList<Guid> UtilizedIds
        {
            get => ReadProperty(UtilizedIdsProperty);
            private set => LoadProperty(UtilizedIdsProperty, value);
        }

        /// <summary>
        ///     Executes the asynchronous.
        /// </summary>
        /// <param name="connectionIds">The connection ids.</param>
        /// <returns>A <see cref="GenericResult" /> with the result of this operation</returns>
        public static async Task<GenericResult<UtilizedConnection>> ExecuteAsync(List<Guid> connectionIds)
        {
            return await ExecuteAsync(
                command =>
                {
                    command.ConnectionIds = new MobileList<Guid>(connectionIds);
                });
        }

        /// <summary>
        ///     Performs the Command's Execute operation
        /// </summary>
        protected override async Task PerformExecuteAsync()
        {
            // Asks the dispatcher which of ConnectionIds have utilizers. ValidResult is null when
            // the call does not produce a valid result, and that null is kept so the else branch
            // can handle it.
            var utilizedConnectionIds = (await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                service => service.HasUtilizersAsync(
                    ConnectionIds.ToArray(),
                    ModuleInfo.ModuleType),
                new ModuleInformation(ModuleInfo.System))).ValidResult?.ToList();

            // A fresh list is built only when an answer arrived; otherwise the else branch below
            // applies.
            if (utilizedConnectionIds != null)
            {
                UtilizedIds = new MobileList<Guid>();

                // A reply holding exactly one Guid.Empty means "none utilized", so UtilizedIds
                // ends up empty rather than holding an empty id.
                if (utilizedConnectionIds.Count == 1 && utilizedConnectionIds.First() == Guid.Empty)
                {
                    utilizedConnectionIds.Clear();
                }

                foreach (var utilizedId in utilizedConnectionIds)
                {
                    UtilizedIds.Add(utilizedId);
                }
            }
            else
            {
                // Without an answer, every requested id is treated as utilized. This is the
                // cautious default, and UtilizedIds then shares the same list instance as
                // ConnectionIds.
                UtilizedIds = ConnectionIds;
            }
        }
    }
}
