/*
 * Guards one AlarmEvent behind a reader-writer lock. Readers get a cloned snapshot under a read
 * lock, while Update replaces the stored event with a clone under the write lock, but only when
 * the incoming data is newer or its state differs.
 */
using System;
using System.Threading;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects
{
	public class SynchronizedAlarmEvent : IDisposable
	{
		#region Properties
		private AlarmEvent _alarmEvent;

		private ReaderWriterLockSlim _rwlock;

		private SynchronizedAlarmEvent()
		{
			Initialize();
		}

		public SynchronizedAlarmEvent(AlarmEvent eventData): this()
		{
			_alarmEvent = eventData;
		}

		#endregion Properties

		public AlarmEvent GetAlarmEventSnapshot()
		{
			_rwlock.EnterReadLock();

			try
			{
				return _alarmEvent.Clone() as AlarmEvent;
			}
			finally
			{
				_rwlock.ExitReadLock();
			}
		}

		///<summary>Returns true when the incoming eventData is more recent and conditions have changed</summary>
		public bool Update(AlarmEvent eventData)
		{
			Logger.LogTrace(0);

			_rwlock.EnterWriteLock();

			try
			{
				var hasStateChanged = !this._alarmEvent.State.Equals(eventData.State);

				// The update is rejected only when the incoming event time and last state change
				// time are both no later than the stored ones and the state is equal. A differing
				// state is accepted even if its timestamps are older.
				if (eventData.Vtq.EventTime <= this._alarmEvent.Vtq.EventTime && eventData.Changes.LastStateChangeTime <= this._alarmEvent.Changes.LastStateChangeTime && !hasStateChanged)
				{
					Logger.Log(LogType.Debug, 0, $"New event is older and will not be updated." + Environment.NewLine +
						$"EventTime: [{eventData.Vtq.EventTime.Ticks} <= {this._alarmEvent.Vtq.EventTime.Ticks}]{Environment.NewLine}" +
						$"EventTime: [{eventData.Changes.LastStateChangeTime} <= {this._alarmEvent.Changes.LastStateChangeTime}]");

					return false;
				}

				this._alarmEvent = eventData.Clone() as AlarmEvent;

				// Returns true when the state changed or the incoming event flags a condition
				// change. A newer event with the same state and no condition flag is stored but
				// returns false.
				return this._alarmEvent != null && (hasStateChanged || eventData.Changes.ChangeCondition);
			}
			finally
			{
				_rwlock.ExitWriteLock();
			}
		}

		#region IDisposable Support
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing) return;

			if (this._rwlock != null)
			{
				this._rwlock.Dispose();
				this._rwlock = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable Support

		public void Initialize()
		{
			if (this._rwlock == null)
				this._rwlock = new ReaderWriterLockSlim();
		}
	}
}
