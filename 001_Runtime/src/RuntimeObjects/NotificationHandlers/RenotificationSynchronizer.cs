#region Imports

using System.Threading;

#endregion

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers
{
    public class RenotificationSynchronizer
    {
        object _lock = new object();
        object _cv = new object();
        object _cv2 = new object();

        int _pauseCount = 0;
        int _totalWorkers = 0;
        int _waitingWorkers = 0;

        //Because this object is instantiated at the app server the constructor is
        //not called. So the next appserver can't init the object.
        public RenotificationSynchronizer()
        {
            Initialize();
        }

        public void Initialize()
        {
            if (null == _lock) _lock = new object();
            if (null == _cv) _cv = new object();
            if (null == _cv2) _cv2 = new object();
        }


        public void Pause()
        {
            lock (_lock)
            {
                _pauseCount++;
                while (_waitingWorkers < _totalWorkers)
                {
                    lock (_cv2)
                    {
                        Monitor.Exit(_lock);
                        Monitor.Wait(_cv2, 60000);
                    }
                    Monitor.Enter(_lock);
                }
            }
        }

        public void Unpause()
        {
            lock (_lock)
            {
                _pauseCount--;
                lock (_cv)
                {
                    Monitor.PulseAll(_cv);
                }
            }
        }

        public void Sync()
        {
            lock (_lock)
            {
                _waitingWorkers++;
                lock (_cv2)
                {
                    Monitor.PulseAll(_cv2);
                }

                while (IsPaused)
                {
                    lock (_cv)
                    {
                        Monitor.Exit(_lock);
                        Monitor.Wait(_cv, 60000);
                    }
                    Monitor.Enter(_lock);
                }

                _waitingWorkers--;
            }
        }

        public void AddWorker()
        {
            lock (_lock)
            {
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
