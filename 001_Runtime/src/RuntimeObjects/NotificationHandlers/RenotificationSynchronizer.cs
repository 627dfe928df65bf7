/*
 * Holds a group of registered worker threads at a common point while a pause is in effect. Workers
 * register with AddWorker and call Sync wherever they may be held. A pausing thread calls Pause,
 * which raises the pause count and waits until the number of workers inside Sync reaches the
 * registered total. Unpause lowers the count and wakes the waiting workers, which leave Sync once
 * no pause remains. Pauses nest through the counter, so each Pause needs a matching Unpause.
 */
#region Imports

using System.Threading;

#endregion

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers
{
    public class RenotificationSynchronizer
    {
        object _lock = new object();
        object _unpaused = new object();
        object _workerWaiting = new object();

        int _pauseCount = 0;
        int _totalWorkers = 0;
        int _waitingWorkers = 0;

        //Because this object is instantiated at the app server the constructor is
        //not called. So the next appserver can't init the object.
        public RenotificationSynchronizer()
        {
            Initialize();
        }

        /// <summary>
        /// Only replaces lock objects that are null, so repeated calls keep the existing objects.
        /// </summary>
        public void Initialize()
        {
            if (null == _lock) _lock = new object();
            if (null == _unpaused) _unpaused = new object();
            if (null == _workerWaiting) _workerWaiting = new object();
        }


        public void Pause()
        {
            lock (_lock)
            {
                _pauseCount++;
                // _workerWaiting is taken before _lock is released, so a worker entering Sync
                // cannot pulse before Pause is waiting; each wake, or a 60000 ms timeout, rechecks
                // the count.
                while (_waitingWorkers < _totalWorkers)
                {
                    lock (_workerWaiting)
                    {
                        Monitor.Exit(_lock);
                        Monitor.Wait(_workerWaiting, 60000);
                    }
                    Monitor.Enter(_lock);
                }
            }
        }

        public void Unpause()
        {
            lock (_lock)
            {
                // Waking all waiters lets each worker recheck IsPaused; with nested pauses the
                // workers stay held until the count reaches zero.
                _pauseCount--;
                lock (_unpaused)
                {
                    Monitor.PulseAll(_unpaused);
                }
            }
        }

        public void Sync()
        {
            lock (_lock)
            {
                // The worker is counted before the pulse so that the woken Pause sees the new
                // total.
                _waitingWorkers++;
                lock (_workerWaiting)
                {
                    Monitor.PulseAll(_workerWaiting);
                }

                while (IsPaused)
                {
                    lock (_unpaused)
                    {
                        Monitor.Exit(_lock);
                        // Releases _lock while waiting so that Unpause can acquire it; a timeout
                        // only leads to a recheck of IsPaused.
                        Monitor.Wait(_unpaused, 60000);
                    }
                    Monitor.Enter(_lock);
                }

                // Leaving Sync lowers the count, so a later Pause waits for this worker to arrive
                // again.
                _waitingWorkers--;
            }
        }

        public void AddWorker()
        {
            lock (_lock)
            {
                // Pause waits until the number of workers inside Sync reaches this total, so
                // workers should register before a pause and remove themselves when they stop.
                _totalWorkers++;
            }
        }

        public void RemoveWorker()
        {
            lock (_lock)
            {
                _totalWorkers--;
            }
        }

        bool IsPaused
        {
            get { return _pauseCount > 0; }
        }
    }
}
