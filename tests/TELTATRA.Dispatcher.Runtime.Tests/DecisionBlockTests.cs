/*
 * Turns each decision block DTO into its Edit type, runs it as a block instance on a hand-built
 * alarm event, and compares the port name that Execute returns. Cases supplies pairs of rows for
 * each block type, one expected to give True and one to give False. This makes each condition's
 * boundary visible: severity 501 against 500 with a threshold of 500, and six against four minutes
 * with a five-minute timespan. The alarm's state, severity, labels and active time are set from
 * the row, and every other input to Execute is left empty or new.
 */
using System;
using System.Collections.Generic;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// The port each decision block takes for the alarm's state, labels, severity, schedule and times.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class DecisionBlockTests
    {
        /// <summary>
        /// Each block type appears twice, once for each port. The severity rows show that the
        /// threshold is exceeded only when the severity is strictly greater than it, and the
        /// timespan rows show that five minutes elapsed since ActiveTime is compared against six
        /// and four.
        /// </summary>
        public static IEnumerable<object[]> Cases()
        {
            // block, alarm state (active acked), severity, labelled, minutes since the alarm became active, expected port
            yield return new object[] { new AckDecisionBlockDto(), "acked", 0, false, 0, "True" };
            yield return new object[] { new AckDecisionBlockDto(), "unacked", 0, false, 0, "False" };
            yield return new object[] { new ActiveDecisionBlockDto(), "active", 0, false, 0, "True" };
            yield return new object[] { new ActiveDecisionBlockDto(), "inactive", 0, false, 0, "False" };
            yield return new object[] { new LabelDecisionBlockDto { LabelId = TestData.Label }, "active", 0, true, 0, "True" };
            yield return new object[] { new LabelDecisionBlockDto { LabelId = TestData.Label }, "active", 0, false, 0, "False" };
            yield return new object[] { new SeverityDecisionBlockDto { Threshold = 500 }, "active", 501, false, 0, "True" };
            yield return new object[] { new SeverityDecisionBlockDto { Threshold = 500 }, "active", 500, false, 0, "False" };
            yield return new object[] { new ScheduleDecisionBlockDto { ScheduleId = Win911Defaults.ScheduleAlways }, "active", 0, false, 0, "True" };
            yield return new object[] { new ScheduleDecisionBlockDto { ScheduleId = TestData.Never }, "active", 0, false, 0, "False" };
            yield return new object[] { new TimespanDecisionBlockDto { Origin = "EventActiveTime", ElapsedTime = TimeSpan.FromMinutes(5) }, "active", 0, false, 6, "True" };
            yield return new object[] { new TimespanDecisionBlockDto { Origin = "EventActiveTime", ElapsedTime = TimeSpan.FromMinutes(5) }, "active", 0, false, 4, "False" };
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void DecisionTakesThePortItsConditionGives(DecisionBlockDto dto, string state, int severity, bool labelled, int minutesActive, string port)
        {
            // The ports are named after the expected outcomes, so the string that Execute returns
            // can be compared directly with the case's port.
            dto.TrueOutPort = "True";
            dto.FalseOutPort = "False";
            // Finds the Edit type by name in the namespace and assembly of AckDecisionBlockEdit.
            // For example, SeverityDecisionBlockDto maps to SeverityDecisionBlockEdit. A DTO
            // without a matching Edit type gives a null type to Convert.
            var block = (ITacticBlock)DtoMapper.Convert(dto, typeof(AckDecisionBlockEdit).Assembly.GetType(typeof(AckDecisionBlockEdit).Namespace + "." + dto.GetType().Name.Replace("Dto", "Edit"))).Result;
            var alarm = new AlarmEvent
            {
                UniqueAlarmId = new UniqueAlarmId { AlarmLifetimeId = Guid.NewGuid().ToString() },
                State = new AlarmState { IsActive = state == "active" || state == "acked" || state == "unacked", IsAcked = state == "acked" },
                Condition = new ConditionInfo { Severity = severity },
                Changes = new AlarmChanges(),
                ActiveTime = DateTime.Now.AddMinutes(-minutesActive),
                Labels = labelled ? new List<LabelInfo> { new LabelInfo { Id = TestData.Label } } : new List<LabelInfo>()
            };

            // The block instance's Execute returns the name of the out port to follow next.
            var next = BlockInstanceFactory.CreateBlockInstance(block).Execute(new NotificationEvent(alarm, new StrategyInfo { BlockIdentifier = "" }),
                new TacticInstanceInfo(), c => { }, new RenotificationSynchronizer(), new NotificationFilterCondition());

            Assert.Equal(port, next);
        }
    }
}
