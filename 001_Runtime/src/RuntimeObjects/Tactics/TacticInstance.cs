/*
 * Runs one tactic as a graph of blocks on a BackgroundWorker. Execution begins at the tactic's
 * "Start" block, and the port name each block returns picks the outgoing link to the next block. A
 * sub-tactic block pushes a nested tactic onto a stack, and the end of a nested tactic pops back
 * to its continuation block. Start, Stop and Restart serialize on _stateLock, while the worker
 * loop and the reset and cancel paths share _currentBlock and _tacticInfo under _currentBlockLock.
 * Each worker run adds one participant to the shared barrier and removes it on completion, and
 * TacticStopped fires after every completion so the owner can remove and dispose the instance.
 */
using System;
using System.ComponentModel;
using System.Threading;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using System.Linq;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics
{
    internal class TacticInstance : ITactic, IDisposable
    {
        #region Data

        /// <summary>
        /// Milliseconds that Stop and CancelWorker wait for the worker's completion signal by
        /// default.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 5000;

        /// <summary>
        /// Owned by the caller and shared across tactics. StartWorker adds one participant per run
        /// and the completion handler removes it, so a thread waiting on the barrier is held until
        /// runs finish.
        /// </summary>
        private Barrier _barrier;
        /// <summary>
        /// Handed to every executed block, and through it blocks report the connections they
        /// notified.
        /// </summary>
        private Action<ConnectionInfo> _addNotifiedConnection;
        private RenotificationSynchronizer _synchronizer;

        /// <summary>
        /// Serializes Start, Stop and Restart against each other.
        /// </summary>
        private object _stateLock;
        /// <summary>
        /// Guards _currentBlock and _tacticInfo. The worker holds it for its whole loop and gives
        /// it up only during the zero-timeout Monitor.Wait, so resets and cancels take effect
        /// between blocks.
        /// </summary>
        private object _currentBlockLock;

        private StrategyInfo _strategyInfo;

        private TacticInstanceInfo _tacticInfo;
        private TacticStack _tacticStack;
        private SynchronizedAlarmEvent _syncAlarmEvent;

        /// <summary>
        /// The next block the worker will execute; setting it to null ends the worker loop.
        /// </summary>
        private ITacticBlock _currentBlock;

        private BackgroundWorker _worker;
        /// <summary>
        /// Passed to RunWorkerAsync as the argument and echoed back as the result, so the
        /// completion handler can signal it while CancelWorker waits on it.
        /// </summary>
        private AutoResetEvent _workerAre;

        private IDispatcherLogger _dispatcherLogger;

        #endregion

        #region Properties

        public bool IsValid => _tacticStack.IsValid;

        public bool IsBusy
        {
            get
            {
                return _worker != null && _worker.IsBusy;
            }
        }

        /// <summary>
        /// The logger used for tactic events; a default logger is created on first use.
        /// </summary>
        public IDispatcherLogger DispatcherLogger
        {
            get { return _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger()); }
            set { _dispatcherLogger = value; }
        }

        /// <summary>
        /// This is the parameter that matched the system activator's logic of execution.
        /// </summary>
        public NotificationFilterCondition NotificationFilterCondition { get; }

        #endregion

        #region Events

        public event EventHandler<EventArgs> TacticStopped = (sender, args) => { };

        #endregion

        #region Constructors

        /// <summary>
        /// Every public construction goes through here, so the locks, stack and info objects exist
        /// before the constructor body uses them.
        /// </summary>
        private TacticInstance()
        {
            Initialize();
        }

        /// <summary>
        /// Reuses objects that already exist and only resets them, so it can be called again to
        /// clear state; the worker, its event and the barrier are not touched.
        /// </summary>
        public void Initialize()
        {
            if (_stateLock == null)
                _stateLock = new object();

            if (_currentBlockLock == null)
                _currentBlockLock = new object();

            if (_strategyInfo == null)
                _strategyInfo = new StrategyInfo();

            if (_tacticInfo == null)
                _tacticInfo = new TacticInstanceInfo();
            else
                _tacticInfo.Initialize();

            if (_tacticStack == null)
                _tacticStack = new TacticStack();
            else
                _tacticStack.Initialize();
        }

        /// <summary>
        /// The root tactic is pushed with a null continuation because there is no parent block to
        /// return to, and the tactic name is read only after the push.
        /// </summary>
        public TacticInstance(Guid tacticId, string strategyName, Barrier barrier, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition)
            : this()
        {
            _tacticStack.PushTactic(tacticId, null);
            _strategyInfo.StrategyName = strategyName;
            _strategyInfo.TacticName = _tacticStack.CurrentTactic.Name;
            NotificationFilterCondition = notificationFilterCondition;

            SetReferenceObjects(barrier, addNotifiedConnection, synchronizer);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// If a worker is already running, the start is logged as an error and ignored, and the
        /// running execution keeps its alarm event.
        /// </summary>
        public void Start(SynchronizedAlarmEvent eventData)
        {
            Logger.LogTrace();

            lock (_stateLock)
            {
                DispatcherLogger.LogTacticEvent(eventData.GetAlarmEventSnapshot().UniqueAlarmId, _strategyInfo.TacticName, DispatcherStringResources.Message_TacticStarting);
                if (IsBusy)
                {
                    DispatcherLogger.LogTacticEvent(eventData.GetAlarmEventSnapshot().UniqueAlarmId, _strategyInfo.TacticName, DispatcherStringResources.Error_TacticStartingBusy, LogType.ERROR);
                    return;
                }

                SetAlarmEvent(eventData);
                StartWorker();
            }
        }

        /// <summary>
        /// A timeout of 0, as the manager passes, makes CancelWorker stop waiting at once and
        /// detach a worker that has not yet finished.
        /// </summary>
        public void Stop(int timeout = DEFAULT_TIMEOUT)
        {
            Logger.LogTrace();

            lock (_stateLock)
            {
                DispatcherLogger.LogTacticEvent(_syncAlarmEvent?.GetAlarmEventSnapshot().UniqueAlarmId,  _strategyInfo.TacticName, DispatcherStringResources.Message_TacticStopping);
                CancelWorker(timeout);
            }
        }

        /// <summary>
        /// Unlike Start, a running worker is not replaced. The alarm event is swapped, and the
        /// stack and current block are reset, so the loop continues from the Start block at its
        /// next step. Only an idle instance gets a new worker.
        /// </summary>
        public void Restart(SynchronizedAlarmEvent eventData)
        {
            Logger.LogTrace();

            lock (_stateLock)
            {
                DispatcherLogger.LogTacticEvent(eventData.GetAlarmEventSnapshot().UniqueAlarmId, _strategyInfo.TacticName, DispatcherStringResources.Message_TacticRestarting);
                if (!IsValid)
                {
                    DispatcherLogger.LogTacticEvent(eventData.GetAlarmEventSnapshot().UniqueAlarmId, _strategyInfo.TacticName, DispatcherStringResources.Error_TacticRestartingInvalid, LogType.ERROR);
                    return;
                }

                SetAlarmEvent(eventData);
                ResetExecutionData();

                if (!IsBusy)
                    StartWorker();
            }
        }

        internal void SetReferenceObjects(Barrier barrier, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer)
        {
            _barrier = barrier;
            _addNotifiedConnection = addNotifiedConnection;
            _synchronizer = synchronizer;
        }

        private void OnTacticStopped()
        {
            TacticStopped(this, EventArgs.Empty);
        }

        /// <summary>
        /// Blocks until the worker yields _currentBlockLock. After the stack is collapsed,
        /// execution is set to resume at the Start block of the tactic that is then current, and
        /// the loop counters and wake event are cleared.
        /// </summary>
        private void ResetExecutionData()
        {
            Logger.LogTrace();

            lock (_currentBlockLock)
            {
                _tacticStack.Collapse();
                _currentBlock = GetStartBlock(_tacticStack.CurrentTactic);
                _strategyInfo.BlockIdentifier = string.Empty;

                _tacticInfo.Reset();
            }
        }

        private void SetAlarmEvent(SynchronizedAlarmEvent eventData)
        {
            Logger.LogTrace();

            // The stored event is replaced only when Equals reports a different one, but the start
            // time is reset on every call.
            if (_syncAlarmEvent == null || !_syncAlarmEvent.Equals(eventData))
                _syncAlarmEvent = eventData;

            _tacticInfo.TacticStartTime = DateTime.Now;
        }

        /// <summary>
        /// An invalid tactic gets no barrier participant and no worker.
        /// </summary>
        private void StartWorker()
        {
            Logger.LogTrace();

            if (!IsValid)
                return;

            _barrier.AddParticipant();

            // A new worker is created when the old one was dropped by a timed-out cancel or still
            // has a cancellation pending.
            if (_worker == null || _worker.CancellationPending)
                InitializeWorker();

            if (_workerAre == null)
                _workerAre = new AutoResetEvent(false);
            // Clears any stale signal so that a later wait in CancelWorker sees only this run's
            // completion.
            _workerAre.Reset();

            ResetExecutionData();

            // The event is passed as the argument so that WorkerDoWork can return it as the result
            // for the completion handler.
            if (_worker != null && !_worker.IsBusy)
                _worker.RunWorkerAsync(_workerAre);
        }

        /// <summary>
        /// Does nothing unless a worker is running.
        /// </summary>
        private void CancelWorker(int timeout = DEFAULT_TIMEOUT)
        {
            Logger.LogTrace();

            if (!IsValid || !IsBusy)
                return;

            // CancelAsync only raises CancellationPending, and setting ARE wakes a block that may
            // be waiting on the info object's event so the loop can reach its cancellation check.
            _worker.CancelAsync();
            _tacticInfo.ARE.Set();

            // Nulling the block ends the loop even if the worker misses the pending flag. The info
            // object is replaced rather than reset, so a block still holding the old one is not
            // affected.
            lock (_currentBlockLock)
            {
                _currentBlock = null;
                _tacticInfo = new TacticInstanceInfo();
            }

            // With a timeout of 0 this returns false unless the worker has already finished. The
            // unfinished worker is then unhooked and abandoned, and a fresh event is prepared for
            // the next start.
            bool isCancelled = _workerAre.WaitOne(timeout);
            if (!isCancelled)
            {
                _worker.DoWork -= WorkerDoWork;
                _worker = null;
                _workerAre = new AutoResetEvent(false);
            }
        }

        private void InitializeWorker()
        {
            _worker = new BackgroundWorker {WorkerReportsProgress = false, WorkerSupportsCancellation = true};
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _worker.DoWork += WorkerDoWork;
        }

        /// <summary>
        /// When the run was cancelled, e.Result cannot be read, so the instance's own event field
        /// is signalled instead of the returned argument.
        /// </summary>
        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Logger.LogTrace();

            try
            {
                ((e.Cancelled ? _workerAre : e.Result) as AutoResetEvent)?.Set();

                // The count is checked first because RemoveParticipant throws when no participants
                // remain.
                if (_barrier != null && _barrier.ParticipantCount > 0)
                    _barrier.RemoveParticipant();
            }
            catch (ObjectDisposedException)
            {
                // Note: if this fails the worker has been stopped.
            }
            catch (InvalidOperationException)
            {
                // Note: if this fails the worker has been stopped.
            }
            finally
            {
                // Runs even if signalling or removal fails, so the owner is always told that the
                // run ended.
                OnTacticStopped();
            }
        }

        /// <summary>
        /// Executes blocks until none remain or a cancel is seen. e.Cancel tells the completion
        /// handler which event source to use, and the finally block always returns the argument as
        /// the result.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            Logger.LogTrace();

            try
            {
                if (sender == null)
                    throw new ArgumentNullException(nameof(sender));

                BackgroundWorker worker = (BackgroundWorker) sender;

                lock (_currentBlockLock)
                {
                    while (_currentBlock != null)
                    {
                        // only cancel if _currentBlock is ready for execution
                        if (worker.CancellationPending)
                        {
                            break;
                        }

                        IBlockInstance blockInstance = BlockInstanceFactory.CreateBlockInstance(_currentBlock);
                        if (blockInstance != null)
                        {
                            NotificationEvent notifyEvent = new NotificationEvent(_syncAlarmEvent.GetAlarmEventSnapshot(), _strategyInfo);
                            // The returned port name selects the outgoing link used to find the
                            // next block.
                            string portName = blockInstance.Execute(notifyEvent, _tacticInfo, _addNotifiedConnection, _synchronizer, NotificationFilterCondition);
                            // The null-conditional handles a link whose target block is not found
                            // among the tactic's blocks.
                            ITacticBlock nextBlock = GetNextBlock(_tacticStack.CurrentTactic, _currentBlock.Id, _currentBlock.Category, portName)?.Block;

                            // if this is a tactic block with a valid subtactic selected
                            if (blockInstance is SubTacticBlockInstance sub)
                                _currentBlock = _tacticStack.PushTactic(sub.SubTacticId, nextBlock) 
                                    ? GetStartBlock(_tacticStack.CurrentTactic) 
                                    : nextBlock;
                            else
                                // if we are at the end of the tactic stack and there are no more nextblocks, then stop the tactic.
                                _currentBlock = nextBlock ?? _tacticStack.PopTactic();
                        }

                        // checking if there are any pending cancels on the tactic but not on the background worker
                        Monitor.Wait(_currentBlockLock, millisecondsTimeout: 0); // briefly releases the lock so that a pending cancellation can break the loop.
                    }

                    // back ground worker is cancellation pending or we have run out of blocks on the current tactic
                    e.Cancel = worker.CancellationPending;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, traceLoc: 0);
            }
            finally
            {
                // Returns the AutoResetEvent given to RunWorkerAsync so the completion handler can
                // signal it after a normal finish.
                e.Result = e.Argument;
                DispatcherLogger.LogTacticEvent(_syncAlarmEvent.GetAlarmEventSnapshot().UniqueAlarmId, _strategyInfo.TacticName, DispatcherStringResources.Message_TacticTerminated);
            }
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Cancels a busy worker and then releases the worker, its event and the execution info.
        /// </summary>
        public void Dispose()
        {
            Logger.LogTrace();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Logger.LogTrace();

            if (!disposing)
                return;

            // The null-conditional is needed because CancelWorker may already have set _worker to
            // null after a timed-out wait.
            if (_worker != null && _worker.IsBusy)
            {
                CancelWorker();
                _worker?.Dispose();
                _worker = null;
            }

            if (_workerAre != null)
            {
                _workerAre.Dispose();
                _workerAre = null;
            }

            if (_tacticInfo != null)
            {
                _tacticInfo.Dispose();
                _tacticInfo = null;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// First throws when the tactic has no block in the "Start" category.
        /// </summary>
        public ITacticBlock GetStartBlock(ITacticBusinessObject tacticBusinessObject)
        {
            return tacticBusinessObject.Blocks.First(o => o.BlockCategory == "Start").Block;
        }

        /// <summary>
        /// A link matches on source id, category and port name. With no matching link, an empty
        /// GeneralBlockEdit is returned instead of null, while a link whose target is missing
        /// yields null from FirstOrDefault.
        /// </summary>
        public IGeneralBlockEdit GetNextBlock(ITacticBusinessObject tacticBusinessObject, Guid fromBlockId, string fromBlockCategory, string fromPortName)
        {
            IBlockToBlockEdit link = tacticBusinessObject.Links.FirstOrDefault(o => o.FromId == fromBlockId && o.FromCategory == fromBlockCategory && o.FromPort == fromPortName);
            if(link == null)
                return new GeneralBlockEdit();

            return tacticBusinessObject.Blocks.FirstOrDefault(o => o.BlockCategory == link.ToCategory && o.BlockId == link.ToId);
        }

        #endregion
    }
}
