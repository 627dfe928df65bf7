// Stand-in for an alarm subscriber (stubs/Modules): subscribes to the Dispatcher's AlarmBroadcaster and prints each callback.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Runtime.Broadcasting;
using TELTATRA.Dispatcher.Runtime.Services;

namespace TELTATRA.Modules.StandIns
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class AlarmSubscriber : IAlarmSubscriberCallback
    {
        private const string Name = "StandInSubscriber";
        private static IAlarmBroadcaster _broadcaster;

        /// <summary>
        /// The callbacks received, in order, as printed.
        /// </summary>
        public static ConcurrentQueue<string> Received { get; } = new ConcurrentQueue<string>();

        public static void AddCommands()
        {
            Program.Command("subscribe", "subscribe [policyId ...] [mute]: subscribes to the broadcasts of those policies (all, Guid.Empty, when none)", args =>
                Program.Print("Subscriber", "subscribe", Subscribe(args.Where(a => Guid.TryParse(a, out _)).Select(Guid.Parse), args.Contains("mute", StringComparer.OrdinalIgnoreCase))));
            Program.Command("watch", "watch <alarm> [<alarm> ...]: subscribes to the updates of those alarms of the source stand-in", args =>
                Program.Print("Subscriber", "watch", SubscribeForAlarms(args.Select(SourceRuntime.IdOf))));
            Program.Command("alive", "alive: asks whether the subscription is alive", args => Console.WriteLine($"[Subscriber] alive: {Broadcaster.IsSubscriptionAlive(Name)}"));
            Program.Command("testconnection", "testconnection: asks the broadcaster to call back", args => Program.Print("Subscriber", "test connection", Broadcaster.TestConnection()));
            Program.Command("unsubscribe", "unsubscribe: ends the subscription", args => Unsubscribe());
        }

        /// <summary>
        /// The broadcaster of the subscription, connected if it is not.
        /// </summary>
        public static IAlarmBroadcaster Broadcaster
        {
            get
            {
                if (_broadcaster == null || ((ICommunicationObject)_broadcaster).State != CommunicationState.Opened)
                    _broadcaster = new DuplexChannelFactory<IAlarmBroadcaster>(new InstanceContext(new AlarmSubscriber()), "AlarmBroadcaster").CreateChannel();
                return _broadcaster;
            }
        }

        /// <summary>
        /// Subscribes to the broadcasts of <paramref name="policies"/> (all, Guid.Empty, when none).
        /// </summary>
        public static GenericResult Subscribe(IEnumerable<Guid> policies, bool mute) =>
            Broadcaster.Subscribe(Name, policies.DefaultIfEmpty(Guid.Empty).ToList(), mute);

        /// <summary>
        /// Subscribes to the updates of the alarms <paramref name="alarms"/>.
        /// </summary>
        public static GenericResult SubscribeForAlarms(IEnumerable<UniqueAlarmId> alarms)
        {
            var result = Broadcaster.SubscribeForAlarmUpdate(Name, false);
            foreach (var alarm in alarms)
                result.Succeeded &= Broadcaster.AddSubscriptionForAlarmId(Name, alarm);
            return result;
        }

        public static void Unsubscribe()
        {
            try
            {
                Broadcaster.Unsubscribe(Name);
                Console.WriteLine("[Subscriber] unsubscribed");
            }
            finally
            {
                ((ICommunicationObject)_broadcaster).Abort();
                _broadcaster = null;
            }
        }

        private static Task Print(string text)
        {
            Received.Enqueue(text);
            Console.WriteLine("[Subscriber] " + text);
            return Task.CompletedTask;
        }

        private static string Describe(Broadcast broadcast) =>
            $"{broadcast.AlarmEvent?.Alarm?.Name} {broadcast.AlarmEvent?.UniqueAlarmId?.AlarmLifetimeId} (policy {broadcast.StrategyId})";

        public Task ProcessNotification(Broadcast broadcast) => Print("ProcessNotification " + Describe(broadcast));

        public Task ExpireNotification(UniqueAlarmId alarmId) => Print("ExpireNotification " + alarmId);

        public Task InvalidateNotification(UniqueAlarmId alarmId) => Print("InvalidateNotification " + alarmId);

        public Task InvalidateAll() => Print("InvalidateAll");

        public Task InvalidateSource(string name) => Print("InvalidateSource " + name);

        public Task NotifyStandbyMode(bool isInStandby, List<Broadcast> broadcasts) =>
            Print($"NotifyStandbyMode {(isInStandby ? "standby" : "active")} with {broadcasts?.Count ?? 0} alarms");

        #region ICommunicationObject (the callback contract derives from it; the broadcaster only reads State on its own channel)

        /// <summary>
        /// State stays Opened here, and Open, Close and Abort do nothing, unlike a WCF
        /// communication object, whose State moves through Opening, Opened, Closing, Closed or
        /// Faulted as those calls run and raises the matching events.
        /// </summary>
        public CommunicationState State => CommunicationState.Opened;
        public event EventHandler Closed { add { } remove { } }
        public event EventHandler Closing { add { } remove { } }
        public event EventHandler Faulted { add { } remove { } }
        public event EventHandler Opened { add { } remove { } }
        public event EventHandler Opening { add { } remove { } }
        public void Abort() { }
        public IAsyncResult BeginClose(AsyncCallback callback, object state) => throw new NotSupportedException();
        public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
        public IAsyncResult BeginOpen(AsyncCallback callback, object state) => throw new NotSupportedException();
        public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
        public void Close() { }
        public void Close(TimeSpan timeout) { }
        public void EndClose(IAsyncResult result) { }
        public void EndOpen(IAsyncResult result) { }
        public void Open() { }
        public void Open(TimeSpan timeout) { }

        #endregion
    }
}
