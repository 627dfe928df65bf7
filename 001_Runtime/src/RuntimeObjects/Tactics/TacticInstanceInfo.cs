/*
 * Holds per-run execution state handed to every block: an auto-reset event that the tactic sets on
 * cancel to wake a waiting block, loop counters keyed by Guid, and the run's start time.
 * Initialize reuses existing objects, resetting the event and clearing the counters, so Reset
 * returns the object to a fresh state without reallocating it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics
{
    public class TacticInstanceInfo : IDisposable
    {
        #region Events

        private AutoResetEvent _are;
        public AutoResetEvent ARE => _are;

        private Dictionary<Guid, int> _loopCounters = new Dictionary<Guid, int>();
        /// <summary>
        /// Guards every read and write of _loopCounters, so blocks can count from other threads.
        /// </summary>
        private object _counterLock;

        #endregion Events

        #region Properties

        public DateTime TacticStartTime { get; set; }

        #endregion

        #region Constructors

        public TacticInstanceInfo()
        {
            Initialize();
        }

        public void Initialize()
        {
            if (_are == null)
                _are = new AutoResetEvent(false);
            else
                _are.Reset();

            if (_loopCounters == null)
                _loopCounters = new Dictionary<Guid, int>();
            else
                _loopCounters.Clear();

            if (_counterLock == null)
                _counterLock = new object();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The first increment for an id stores 1, and each later one adds 1.
        /// </summary>
        public void IncrementLoopCount(Guid id)
        {
            lock (_counterLock)
            {
                if (!_loopCounters.ContainsKey(id))
                    _loopCounters.Add(id, 1);
                else
                    _loopCounters[id] += 1;
            }
        }

        /// <summary>
        /// An id that was never incremented, or was reset, reads as 0.
        /// </summary>
        public int GetLoopCount(Guid id)
        {
            lock (_counterLock)
                return _loopCounters.ContainsKey(id) ? _loopCounters[id] : 0;
        }

        public void ResetCounter(Guid id)
        {
            lock (_counterLock)
                _loopCounters.Remove(id);
        }

        public void Reset()
        {
            Initialize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the event is released, and ARE returns null afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_are != null)
            {
                _are.Dispose();
                _are = null;
            }
        }

        #endregion
    }
}
