/*
 * Pairs a strategy id with an alarm event as a data contract, so both members serialize together
 * as one message.
 */
using System;
using System.Runtime.Serialization;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.Broadcasting
{
    [DataContract]
    public class Broadcast
    {
        [DataMember]
        public Guid StrategyId { get; set; }

        [DataMember]
        public AlarmEvent AlarmEvent { get; set; }
    }
}
