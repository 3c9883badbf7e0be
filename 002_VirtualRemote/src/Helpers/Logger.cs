/*
 * Reports a caught exception to App Center Crashes as a handled error, without rethrowing it.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace VirtualRemote.Helpers
{
    static class Logger
    {
        public static void LogException(Exception exc)
        {
			Crashes.TrackError(exc);
        }
    }
}
