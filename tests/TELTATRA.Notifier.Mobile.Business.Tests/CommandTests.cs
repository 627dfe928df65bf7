/*
 * Tests that the Mobile commands reach the configuration and dispatcher services when those are
 * hosted, and that they report or fall back when none is. The first test stores a connection and a
 * notification block that refers to it. It hosts both services for the invitation and
 * utilized-connection calls, then runs the fetch-by-address command for every fetch type after the
 * hosts are closed. The second test hosts nothing. It expects the gateway test and the invitation
 * to return a not-running reason, and the utilized check to hand back every id it was given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.DTOs;
using AppServer = TELTATRA.Dispatcher.AppServer;
using StandIns = TELTATRA.Modules.StandIns;
using TELTATRA.Notifier.Mobile.Business.Commands;
using TELTATRA.Notifier.Mobile.Business.Enumerations;
using TELTATRA.Notifier.Mobile.Business.Resources;
using Xunit;

namespace TELTATRA.Notifier.Mobile.Business.Tests
{
    public class CommandTests
    {
        [Fact]
        public async Task InvitationFetchByAddressAndUtilizedConnectionsAnswerFromTheModules()
        {
            // Store gives the record a new Id and saves it to the shared data file; the GUID in
            // the address keeps it unique across runs.
            var connection = Services.Store(new ConnectionDto { Name = "Dave", EmailAddress = $"dave.{Guid.NewGuid():N}@example.com", Type = "Mobile" });
            // The block references only this connection's id, so the utilized check below should
            // return this id and not the fresh one.
            Services.Store(new NotificationBlockDto { ConnectionId = connection.Id, ConnectionType = "Mobile" });
            using (Services.Host<StandIns.MobileConfigurationService>())
            using (Services.Host<AppServer.DispatcherService>())
            {
                var invitation = await EmailInvitationCommand.ExecuteAsync(connection.EmailAddress);
                // The second id is brand new, so no stored record refers to it.
                var utilized = await UtilizedConnection.ExecuteAsync(new List<Guid> { connection.Id, Guid.NewGuid() });

                Assert.True(invitation.Result.Result);
                // The hosted service adds a text line to Records for each call it handles; the
                // resend line carries the address.
                Assert.Contains($"ResendInvitation {connection.EmailAddress}", StandIns.MobileConfigurationService.Records);
                Assert.Equal(new[] { connection.Id }, utilized.Result.UtilizedIds);
            }
            // The services are closed by now, so this loop also shows that fetching by address
            // works without them.
            foreach (ConnectionFetchType type in Enum.GetValues(typeof(ConnectionFetchType)))
            {
                var fetch = (await ConnectionFetchCommand.ExecuteAsync(connection.EmailAddress, type)).Result;
                // Each fetch type fills a different one of the three shapes, so the ?? chain takes
                // whichever one is set.
                Assert.Equal("Dave", fetch.LightConnection?.Name ?? fetch.Connection?.Name ?? fetch.ConnectionEdit?.Name);
            }
        }

        [Fact]
        public async Task WithTheModulesDownTheCommandsSaySoOrTakeEveryConnectionAsUsed()
        {
            var ids = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };

            // No service is hosted in this test.
            var test = await TestGatewayCommand.ExecuteAsync("ops@example.com", "s3cret", false, null, 0);
            var invitation = await EmailInvitationCommand.ExecuteAsync("ops@example.com");
            var utilized = await UtilizedConnection.ExecuteAsync(ids);

            // Succeeded stays true because the commands catch the outage; the Error texts are only
            // there to explain a failure.
            Assert.True(test.Succeeded && invitation.Succeeded, test.Error + invitation.Error);
            Assert.Equal((false, MobileStringResources.Error_NotifierRuntimeNotRunning), (test.Result.Result, test.Result.Reason));
            Assert.Equal((false, MobileStringResources.Error_NotifierRuntimeNotRunning), (invitation.Result.Result, invitation.Result.Reason));
            // With the dispatcher unreachable, every id given comes back, so no connection is
            // taken as unused.
            Assert.Equal(ids, utilized.Result.UtilizedIds);
        }
    }
}
