using System;
using System.Threading;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Enumerations;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Triggers
{
	/// <summary>
	/// Raises TimerTriggered once after SubCondition for ElapsedTime, or every SubCondition for
	/// Recurrence. Any other condition marks the trigger complete without starting a timer.
	/// </summary>
	internal class TimerTrigger : TriggerBase, IDisposable
	{
		private Timer _timer;

		public event EventHandler<TimerTriggerEventArgs> TimerTriggered;


		/// <summary>
		/// Triggered by a Timer tick
		/// </summary>
		private void TimerTick(object state)
		{
			// reverify we haven't completed.
			if (Policy == null || IsComplete)
				return;

			// The event is raised before Stop, so a one-shot trigger still delivers its single
			// event.
			OnTimerTriggered();

			// if we're set to a one-time, just go ahead and set ourselves to being complete after the first run.
			if (Policy.Condition == Business.Enumerations.StrategyPolicyCondition.ElapsedTime)
				this.Stop();
		}

		private void OnTimerTriggered()
		{
			TimerTriggered?.Invoke(this, new TimerTriggerEventArgs(TriggerAction));
		}

		public TimerTrigger(Business.NotificationPolicy.IStrategyPolicy policy) : base(policy)
		{
			Initialize();
		}

		public void Initialize()
		{
			if (this.Policy != null)
				InitializeTimer();
		}

		private void InitializeTimer()
		{
			if (!IsComplete)
			{
				switch (Policy.Condition)
				{
					case StrategyPolicyCondition.ElapsedTime:	// single-time trigger after the subcondition timespan has elapsed
					case StrategyPolicyCondition.Recurrence: // recurring timer based on subcondition timespan
						// A period of -1 ms disables repeats, so ElapsedTime fires once.
						// Recurrence uses SubCondition as both due time and period: 5 minutes
						// fires at 5, 10, 15 minutes and so on.
						_timer = new Timer(TimerTick, null, Policy.SubCondition, (Policy.Condition == Business.Enumerations.StrategyPolicyCondition.ElapsedTime) ? TimeSpan.FromMilliseconds(-1) : Policy.SubCondition);
						break;
					default:
						Logger.LogException(new NotSupportedException(string.Format(Business.Resources.DispatcherStringResources.Error_StrategyPolicyConditionNotSupportedByTimerTrigger, Policy.Condition)));
						// there's no need to continue down this path anymore. Rather than fail (which might be upsetting), just stop.
						this.IsComplete = true;
						break;
				}
			}
			else
			{
				if (this.Policy == null)
				{
					Logger.LogException(new Exception("TimerTrigger Policy is Null! Cannot Initialize Timer."));
				}

				// ok, if we're here, we should verify our timer is not live, and if we get invalid info, then shut it down.
				// this verification is to prevent any of the logic triggering timer events if the calling process fails.
				this.Stop();
			}
		}

		public bool IsComplete { get; set; }

		public void Stop()
		{
			// IsComplete is set before the timer is released, so any tick that starts after this
			// point returns without raising the event.
			this.IsComplete = true;

			if (_timer == null)
				return;

			_timer.Dispose();
			_timer = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose only releases the timer; unlike Stop, it leaves IsComplete unchanged.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing) return;

			if (_timer == null)
				return;

			_timer.Dispose();
			_timer = null;
		}
	}
}
