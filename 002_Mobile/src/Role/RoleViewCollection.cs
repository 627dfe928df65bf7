/*
 * Loads a read-only list of role views from the dispatcher service. It offers three fetch
 * overloads: all roles, roles for a set of ids, or one page of roles. Each overload calls the
 * preferred service endpoint through the invoker. If the call fails or returns null, it logs an
 * error and returns without loading anything. Otherwise it casts each returned item to object and
 * passes the array to LoadFromDTOs. A search by criteria is not supported and throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business.DispatcherService;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.Discovery;
using Csla;
using TELTATRA.BusinessCore.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Role
{
    [Serializable]
    public class RoleViewCollection : Win911ReadOnlyListBase<RoleViewCollection, TELTATRA.Dispatcher.Business.Role.RoleView>
    {
        #region Data Access

        protected override async Task PerformFetch()
        {
            var fetchResult =
                await
                TELTATRA.BusinessCore.Discovery.Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                    client => client.FetchAllRolesAsync(),
                    new ModuleInformation(ModuleInfo.System)
                );

            // A failed call and a null result are handled the same way: an error is logged and the
            // method returns normally, so the caller sees no exception and no items are loaded.
            if (!fetchResult.Succeeded || fetchResult.Result == null)
            {
                Logger.Log(LogType.Error, 0, "Unable to fetch all roles");
                return;
            }

            await LoadFromDTOs(
                (from o in fetchResult.Result
                select (object)o).ToArray()
            );
        }

        /// <summary>
        /// The ids are copied into an array for the service call. An empty sequence is passed
        /// through as an empty array.
        /// </summary>
        protected override async Task PerformFetch(IEnumerable<Guid> ids)
        {
            var fetchResult =
                await
                TELTATRA.BusinessCore.Discovery.Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                    client => client.FetchRolesAsync(ids.ToArray()),
                    new ModuleInformation(ModuleInfo.System)
                );

            if (!fetchResult.Succeeded || fetchResult.Result == null)
            {
                Logger.Log(LogType.Error, 0, "Unable to fetch role");
                return;
            }

            await LoadFromDTOs(
                (from o in fetchResult.Result
                select (object)o).ToArray()
            );
        }

        /// <summary>
        /// Page and PageSize are passed to the service exactly as given, with no range check here.
        /// </summary>
        protected override async Task PerformFetch(PagedCriteria criteria)
        {
            var fetchResult =
                await
                TELTATRA.BusinessCore.Discovery.Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                    client => client.FetchRolesPageAsync(criteria.Page, criteria.PageSize),
                    new ModuleInformation(ModuleInfo.System)
                );

            if (!fetchResult.Succeeded || fetchResult.Result == null)
            {
                Logger.Log(LogType.Error, 0, "Unable to fetch role");
                return;
            }

            await LoadFromDTOs(
                (from o in fetchResult.Result
                select (object)o).ToArray()
            );
        }

        /// <summary>
        /// This overload has no service call behind it and always throws NotSupportedException,
        /// whatever criteria it receives.
        /// </summary>
        protected override Task PerformFetch(SearchCriteria<TELTATRA.Dispatcher.Business.Role.RoleView> criteria)
        {
            throw new NotSupportedException(StringResources.Error_MethodNotSupportedForRemoteObjects);
        }
        #endregion
    }
}
