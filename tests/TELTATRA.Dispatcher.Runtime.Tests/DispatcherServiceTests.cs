/*
 * Stores DTOs through RuntimeFixture and then calls the Dispatcher service from the client side:
 * LabelView fetches a label, and UtilizedConnection reports which of the given connection ids are
 * used. A connection counts as used only when a tactic element of the same connection type refers
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.Dispatcher.Business.Label;
using TELTATRA.Notifier.Mobile.Business.Commands;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    [Collection(RuntimeCollection.Name)]
    public class DispatcherServiceTests
    {
        [Fact]
        public async Task LabelViewIsFetchedFromTheDispatcherService()
        {
            // Store returns the saved label, whose Id is then used to fetch it back.
            var label = RuntimeFixture.Store(new LabelDto { Name = "Boilers", Description = "Boiler house", BackgroundColor = "#FF0000FF" });

            var fetched = await LabelView.FetchAsync(label.Id);

            Assert.True(fetched.Succeeded, fetched.Error);
            Assert.Equal("Boilers", fetched.Result.Name);
            Assert.Equal("#FF0000FF", fetched.Result.BackgroundColor);
        }

        [Fact]
        public async Task UtilizedConnectionsAreThoseThatTacticsOfTheirTypeUse()
        {
            // One id is used by a notification block, one by a callout entry, one by nothing, and
            // one only by an Email block, while the query is about Mobile connections.
            Guid byBlock = Guid.NewGuid(), byCallout = Guid.NewGuid(), unused = Guid.NewGuid(), otherType = Guid.NewGuid();
            RuntimeFixture.Store(new NotificationBlockDto { ConnectionId = byBlock, ConnectionType = "Mobile" });
            RuntimeFixture.Store(new NotificationBlockDto { ConnectionId = otherType, ConnectionType = "Email" });
            RuntimeFixture.Store(new BasicTacticDto
            {
                Name = "Callout",
                CalloutEntryCollection = new List<CalloutEntryDto> { new CalloutEntryDto { ConnectionId = byCallout, ConnectionType = "Mobile" } }
            });

            var result = await UtilizedConnection.ExecuteAsync(new List<Guid> { byBlock, byCallout, unused, otherType });

            Assert.True(result.Succeeded, result.Error);
            // The expected ids keep the order they had in the query list. The unused id and the id
            // used only by an Email block are left out.
            Assert.Equal(new[] { byBlock, byCallout }, result.Result.UtilizedIds);
        }
    }
}
