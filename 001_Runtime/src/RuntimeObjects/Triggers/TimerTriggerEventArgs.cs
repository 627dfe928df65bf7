/*
 * Event data carrying the runtime Action of the timer trigger that fired.
 */
using System;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Triggers
{
	internal class TimerTriggerEventArgs : EventArgs
	{
		public Action TriggerAction { get; private set; }

		public TimerTriggerEventArgs(Runtime.RuntimeObjects.Action triggerAction)
		{
			TriggerAction = triggerAction;
		}
	}
}
