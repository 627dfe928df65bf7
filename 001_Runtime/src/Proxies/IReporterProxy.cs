/*
 * Declares report-push operations keyed by a report event id: starting a push to a connection,
 * recording that a push was requested, and per-event timer handling.
 */
namespace TELTATRA.Dispatcher.Runtime.Proxies {
    using System;
    using TELTATRA.BusinessCore;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;

    public interface IReporterProxy {
        void PushReport(ConnectionInfo connectionInfo, Guid reportId, string reportEventId);

        void InformPushReportRequested(string reportEventId);

        void UpdateLead();

        void TimerElapsed(string reportEventId);

        void StopTimer(string reportEventId);
    }
}
