/*
 * Declares a single method returning the current time, so callers can substitute its source.
 */
namespace TELTATRA.Dispatcher.Runtime.Helpers {

    using System;
    using TELTATRA.BusinessCore;
    using TELTATRA.Dispatcher.Business.Interfaces;
    using TELTATRA.Dispatcher.Log;

    public interface ICurrentTimeProvider {
        DateTime GetCurrentTime();
    }
}
