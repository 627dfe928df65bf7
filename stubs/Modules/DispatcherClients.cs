// Stand-in for the Dispatcher's other callers (stubs/Modules): a user's client (acknowledge, shelve), the redundancy manager
// (standby/active), the configuration UI (DispatcherConfiguration) and the router (RefreshServiceCache).
using System;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Runtime;

namespace TELTATRA.Modules.StandIns
{
    public static class DispatcherClients
    {
        public static void AddCommands()
        {
            Program.Command("ack", "ack <name> [comment]: a user asks the Dispatcher (AlarmAction) to acknowledge the alarm", args =>
            {
                var request = new AckRequestData { AlarmId = SourceRuntime.IdOf(args[0]), Actor = "operator", Comment = string.Join(" ", args.Skip(1)) };
                Program.Call<IAlarmAction>("AlarmAction", action => Program.Print("User", "ack", action.RequestAck(request).Result));
            });
            Program.Command("shelve", "shelve [un] [group]: asks the Dispatcher (AlarmAction) to shelve, unshelve, shelve a group or unshelve a group", args =>
                Program.Call<IAlarmAction>("AlarmAction", action =>
                {
                    bool un = args.Contains("un"), group = args.Contains("group");
                    var result = group
                        ? (un ? action.UnshelveGroup(new ShelveGroupRequestData()) : action.ShelveGroup(new ShelveGroupRequestData()))
                        : (un ? action.Unshelve(new ShelveRequestData()) : action.Shelve(new ShelveRequestData()));
                    Program.Print("User", $"{(un ? "unshelve" : "shelve")}{(group ? " group" : "")}", result.Result);
                }));
            Program.Command("standby", "standby: switches the Dispatcher to standby (StandbyActivate.SetStandby)", args =>
                Program.Call<IStandbyActivate>("StandbyActivate", standby => standby.SetStandby()));
            Program.Command("active", "active [reset]: switches the Dispatcher to active (StandbyActivate.SetActive)", args =>
                Program.Call<IStandbyActivate>("StandbyActivate", standby => standby.SetActive(args.Contains("reset", StringComparer.OrdinalIgnoreCase))));
            Program.Command("isactive", "isactive: asks the Dispatcher whether it is active, and its module information", args =>
                Program.Call<IStandbyActivate>("StandbyActivate", standby =>
                {
                    var info = standby.GetModuleInfo();
                    Console.WriteLine($"[Standby] {info?.ModuleType} active: {standby.IsActive()}");
                }));
            Program.Command("config", "config <operation> <id> [connectionType]: tells the Dispatcher (DispatcherConfiguration) of a change, e.g. config TacticAddedOrUpdated <id>", args =>
                Program.Call<IDispatcherConfiguration>("DispatcherConfiguration", configuration =>
                {
                    var operation = typeof(IDispatcherConfiguration).GetMethods().First(m => m.Name.Equals(args[0], StringComparison.OrdinalIgnoreCase));
                    var values = operation.GetParameters().Select((p, i) => p.ParameterType == typeof(Guid) ? (object)Guid.Parse(args[i + 1]) : args.ElementAtOrDefault(i + 1)).ToArray();
                    (operation.Invoke(configuration, values) as Task)?.Wait();
                    Console.WriteLine($"[Configuration] {operation.Name} {string.Join(" ", values)} told");
                }));
            Program.Command("refresh", "refresh: asks the Dispatcher (RuntimeInfo) to refresh its service endpoint cache", args =>
                Program.Call<IRuntimeInfo>("RuntimeInfo", info => info.RefreshServiceCache().Wait()));
        }
    }
}
