using TELTATRA.Dispatcher.Business.Interfaces;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    using System;

    using TELTATRA.BusinessCore.Helpers;
    using TELTATRA.BusinessCore.Interfaces;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

    /// <summary>
    /// Defines the abstract <see cref="BlockInstanceBase"/>.
    /// </summary>
    public abstract class BlockInstanceBase : IBlockInstance
    {
        private ILogger _logger;
        private IDispatcherLogger _dispatcherLogger;

        /// <summary>
        /// Gets or sets the block identifier.
        /// </summary>
        /// <value>The block identifier.</value>
        public abstract Guid BlockId { get; set; }

        /// <summary>
        /// Property for logging.
        /// </summary>
        /// <value>The logger.</value>
        public ILogger Logger
        {
            protected get
            {
                // A RuntimeLogger is created on first read unless one was injected. Only derived
                // blocks can read the logger.
                return _logger ?? (_logger = new RuntimeLogger());
            }

            set
            {
                _logger = value;
            }
        }

        /// <summary>
        /// The dispatcher logger
        /// </summary>
        /// <value>The dispatcher logger.</value>
        public IDispatcherLogger DispatcherLogger
        {
            get
            {
                // A DispatcherLogger is created on first use unless one was injected through the
                // setter.
                return _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger());
            }

            set
            {
                _dispatcherLogger = value;
            }
        }

        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <param name="tacticInfo">The tactic info.</param>
        /// <param name="addNotifiedConnection"></param>
        /// <returns></returns>
        public virtual string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition)
        {
            // Every block that keeps this overload calls Sync before running its own logic, so the
            // synchronizer must not be null.
            synchronizer.Sync();
            return this.Execute(eventData, tacticInfo);
        }

        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <param name="tacticInfo">The tactic info.</param>
        /// <returns></returns>
        protected virtual string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            // Reached only when a subclass overrides neither Execute overload.
            throw new System.NotImplementedException(Business.Resources.DispatcherStringResources.Error_NotImplementedInBlockInstanceBase);
        }
    }
}
