// The example of the Mobile library (002_Mobile): its jobs 1-6, called as the Mobile module and its configuration UI call them,
// against the running Dispatcher and the stand-in modules of stubs/Modules. It prints each job's result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Dispatcher.Business.Label;
using TELTATRA.Dispatcher.Business.Role;
using TELTATRA.Dispatcher.Business.Schedule;
using TELTATRA.Notifier.Mobile.Business.AssociationObjects;
using TELTATRA.Notifier.Mobile.Business.Commands;
using TELTATRA.Notifier.Mobile.Business.Connection;
using TELTATRA.Notifier.Mobile.Business.Enumerations;
using TELTATRA.Notifier.Mobile.Business.Gateway;
using TELTATRA.Notifier.Mobile.Business.GeneralReport;
using TELTATRA.Notifier.Mobile.Business.Role;

namespace TELTATRA.Notifier.Mobile.Example
{
    /// <summary>
    /// The jobs run in a fixed order over shared data. Job 2 tests the username that job 1 saved.
    /// The commands of job 4 run before the deletion that closes job 3, so they can still find the
    /// connection by its e-mail address and id.
    /// </summary>
    internal static class Program
    {
        // Objects of the Dispatcher's shipped data file (001_Runtime/Dispatcher.xml), and the example's own gateway.
        private static readonly Guid GatewayId = new Guid("b0000000-0000-0000-0000-000000000001");
        private static readonly Guid Alice = new Guid("70000000-0000-0000-0000-000000000001");
        private static readonly Guid Operators = new Guid("90000000-0000-0000-0000-000000000001");
        private static readonly Guid Boilers = new Guid("80000000-0000-0000-0000-000000000001");
        private static readonly Guid DayShift = new Guid("50000000-0000-0000-0000-000000000002");
        /// <summary>
        /// Used only in job 4, as the second id given to UtilizedConnection next to the connection
        /// created in job 3.
        /// </summary>
        private static readonly Guid BobMobile = new Guid("60000000-0000-0000-0000-000000000004");
        private static readonly Guid ShiftReport = new Guid("a0000000-0000-0000-0000-000000000001");

        /// <summary>
        /// Main blocks on the async run with GetAwaiter().GetResult(), so an exception from any job
        /// ends the program with its own type instead of wrapped in an AggregateException.
        /// </summary>
        private static void Main() => RunAsync().GetAwaiter().GetResult();

        private static async Task RunAsync()
        {
            // 1. Gateway: fetched (created when new), checked, saved, renamed; read back through its view.
            var gateway = (await GatewayEdit.FetchAsync(GatewayId)).Result;
            // SetProperty checks only the rules of the property it changed, so all rules are
            // checked here before the broken rules of the fetched gateway are printed.
            gateway.CheckAllRules();
            Console.WriteLine($"1. Gateway {(gateway.IsNew ? "created" : "fetched")}; broken rules: {Broken(gateway.BrokenRulesCollection)}");
            gateway.Name = "Plant A";
            gateway.Username = "ops@example.com";
            gateway.Password = "s3cret";
            // The result of SaveAsync is assigned back to the variable. A new gateway is inserted
            // here and then marked old, so the save after the rename goes through
            // DataPortal_Update rather than a second insert.
            gateway = await gateway.SaveAsync();
            gateway.Name = "Plant A North";
            gateway = await gateway.SaveAsync();
            // The gateway is read again through its view, so the printed name and username come
            // from the stored state after both saves.
            var gatewayView = (await GatewayView.FetchAsync(GatewayId)).Result;
            // The whole data file is searched for the literal password text; any match anywhere in
            // the file makes the line print "plain".
            var stored = File.ReadAllText(DataStore.Singleton.FilePath);
            Console.WriteLine($"   saved '{gatewayView.Name}' ({gatewayView.Username}); password '{gatewayView.Password}' in memory, " +
                              $"{(stored.Contains("s3cret") ? "plain" : "encrypted")} in the data file; gateways: {Names((await GatewayViewCollection.FetchAllAsync()).Result.Select(g => g.Name))}");

            // 2. Test gateway credentials with the Mobile module.
            foreach (var password in new[] { "s3cret", "wrong" })
            {
                // This runs once with the saved password and once with a wrong one, so both
                // outcomes appear. Result.Result holds whether the credentials were accepted, and
                // Reason holds the message.
                var test = await TestGatewayCommand.ExecuteAsync(gateway.Username, password, false, null, 0);
                Console.WriteLine($"2. Test gateway with password '{password}': {(test.Result.Result ? "accepted" : "refused")}: {test.Result.Reason}");
            }

            // 3. Connection: created with its defaults, its role and label, saved (the Dispatcher and the Mobile module are told), fetched.
            var connection = (await ConnectionEdit.FetchAsync(Guid.NewGuid())).Result;
            // Printed before any property is set, so the line shows the defaults of a connection
            // fetched under an unknown id.
            Console.WriteLine($"3. Connection created: enabled {connection.IsEnable}, newly added {connection.IsNewlyAdded}, ack {connection.AckType}, " +
                              $"schedule {connection.Schedule}, sounds {connection.AlarmSound}/{connection.ChatSound}/{connection.ReportSound}");
            connection.Name = "Carol mobile";
            connection.EmailAddress = "carol@example.com";
            connection.ContactId = Alice;
            connection.Schedule = DayShift;
            connection.Acknowledgeable = true;
            connection.RoleAssociations.Add(new ConnectionToRoleEdit { ConnectionId = connection.Id, RoleId = Operators });
            connection.LabelAssociations.Add(new ConnectionToLabelEdit { ConnectionId = connection.Id, LabelId = Boilers });
            // The returned object is not kept. The next line fetches by id, so the printed name,
            // roles and labels come from the stored connection.
            await connection.SaveAsync();
            connection = (await ConnectionEdit.FetchAsync(connection.Id)).Result;
            Console.WriteLine($"   saved and fetched '{connection.Name}' {connection.EmailAddress}: ack {connection.AckType}, roles {Names((await RoleViewCollection.SearchAsync(connection.Roles)).Result.Select(r => r.Name))}, " +
                              $"labels {Names((await LabelViewCollection.SearchAsync(connection.Labels)).Result.Select(l => l.Name))}");
            // This second connection is never saved. After it takes the same e-mail address, only
            // its broken rules are printed.
            var twin = (await ConnectionEdit.FetchAsync(Guid.NewGuid())).Result;
            twin.EmailAddress = connection.EmailAddress;
            Console.WriteLine($"   a second connection with {twin.EmailAddress}: {Broken(twin.BrokenRulesCollection)}");
            // The criterion matches on the e-mail property; the literal must equal the address set
            // on the connection above, or the light view finds nothing.
            var light = (await LightConnectionView.FetchAsync(new SearchCriteria<LightConnectionView>(new SearchCriterion(LightConnectionView.EmailAddressProperty, "carol@example.com")))).Result;
            Console.WriteLine($"   views: {Names((await ConnectionViewCollection.FetchAllAsync()).Result.Select(c => c.Name))}; light view '{light.Name}'; " +
                              $"Alice's: {Names((await ConnectionEditCollection.SearchAsync(Alice)).Result.Select(c => c.Name))}");

            // 4. Commands: invitation, fetch by e-mail address of each kind, the connections that tactics use.
            var invitation = await EmailInvitationCommand.ExecuteAsync(connection.EmailAddress);
            Console.WriteLine($"4. Invitation to {connection.EmailAddress}: {(invitation.Result.Result ? "sent" : "not sent: " + invitation.Result.Reason)}");
            // One fetch is made for each value of ConnectionFetchType. The ?? chain prints the
            // name from the first of the three result properties that is not null, and prints an
            // empty name when all three are null.
            foreach (ConnectionFetchType type in Enum.GetValues(typeof(ConnectionFetchType)))
            {
                var fetch = (await ConnectionFetchCommand.ExecuteAsync(connection.EmailAddress, type)).Result;
                Console.WriteLine($"   fetch {type}: '{fetch.LightConnection?.Name ?? fetch.Connection?.Name ?? fetch.ConnectionEdit?.Name}'");
            }
            // Of the two ids passed in, only those the command returns in UtilizedIds are printed;
            // an empty list prints nothing after the colon.
            var utilized = await UtilizedConnection.ExecuteAsync(new List<Guid> { connection.Id, BobMobile });
            Console.WriteLine($"   used by tactics, of {connection.Id} and {BobMobile}: {string.Join(", ", utilized.Result.UtilizedIds)}");

            // 3. (end) The connection deleted.
            connection.Delete();
            await connection.SaveAsync();
            Console.WriteLine($"3. Connection deleted (after the commands of 4); views: {Names((await ConnectionViewCollection.FetchAllAsync()).Result.Select(c => c.Name))}");

            // 5. Labels, roles and schedules from the Dispatcher: by id, by ids, all and by page.
            Console.WriteLine($"5. Label {(await LabelView.FetchAsync(Boilers)).Result.Name}; labels {Names((await LabelViewCollection.FetchAllAsync()).Result.Select(l => l.Name))}, " +
                              $"page 2 of 1: {Names((await LabelViewCollection.FetchAsync(new PagedCriteria(2, 1))).Result.Select(l => l.Name))}");
            Console.WriteLine($"   Role {(await RoleView.FetchAsync(Operators)).Result.Name}; roles {Names((await RoleViewCollection.FetchAllAsync()).Result.Select(r => r.Name))}, " +
                              $"page 2 of 1: {Names((await RoleViewCollection.FetchAsync(new PagedCriteria(2, 1))).Result.Select(r => r.Name))}");
            Console.WriteLine($"   Schedule {(await ScheduleView.FetchAsync(DayShift)).Result.Name}; schedules {Names((await ScheduleViewCollection.FetchAllAsync()).Result.Select(s => s.Name))}, " +
                              $"by ids: {Names((await ScheduleViewCollection.SearchAsync(new[] { DayShift })).Result.Select(s => s.Name))}, " +
                              $"page 2 of 1: {Names((await ScheduleViewCollection.FetchAsync(new PagedCriteria(2, 1))).Result.Select(s => s.Name))}");

            // 6. General reports from the Reporting module.
            var report = (await GeneralReportView.FetchAsync(ShiftReport)).Result;
            Console.WriteLine($"6. Report {report.Number} {report.Name}: {report.Description}; reports {Names((await GeneralReportViewCollection.FetchAllAsync()).Result.Select(r => r.Name))}, " +
                              $"by ids: {Names((await GeneralReportViewCollection.SearchAsync(new[] { ShiftReport })).Result.Select(r => r.Name))}, " +
                              $"page 2 of 1: {Names((await GeneralReportViewCollection.FetchAsync(new PagedCriteria(2, 1))).Result.Select(r => r.Name))}");

            // The library tells the Mobile module and the Dispatcher in the background: let those calls end.
            await Task.Delay(1000);
        }

        /// <summary>
        /// The names are wrapped in brackets and separated by commas; an empty sequence prints
        /// "[]".
        /// </summary>
        private static string Names(IEnumerable<string> names) => "[" + string.Join(", ", names) + "]";

        /// <summary>
        /// Each rule is printed through its ToString and separated by spaces; "none" appears when
        /// the collection is empty.
        /// </summary>
        private static string Broken(IEnumerable<object> rules) => rules.Any() ? string.Join(" ", rules) : "none";
    }
}
