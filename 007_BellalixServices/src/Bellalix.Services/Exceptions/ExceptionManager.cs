/*
 * Extension method that sorts an exception into three outcomes by its type and the caller's
 * cancellation token. Any exception other than TaskCanceledException is reported through
 * ILogService. A TaskCanceledException whose token was not cancelled counts as a timeout and goes
 * to analytics with index -1. If the token was cancelled, the exception is only written to the
 * console.
 */
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.LogServices;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using XLabs.Ioc;

namespace Bellalix.Services.Exceptions
{
    public static class ExceptionManager
    {
        public static void Manage(this Exception e, CancellationToken cancellationToken, string url, string request)
        {
            // The comparison is on the exact type, so an OperationCanceledException that is not a
            // TaskCanceledException takes the report path.
            if (e.GetType() != typeof(TaskCanceledException))
            {
                Dictionary<string, string> map = new Dictionary<string, string>();
               
                map.Add("Operation", url);

                Resolver.Resolve<ILogService>().Report(e, url);

                return;
            }

            if (!cancellationToken.IsCancellationRequested)
            {
                var analytics = Resolver.Resolve<IAnalyticsManager>();
                analytics.LogTimestamp(url, request, -1, DateTime.Now);

                Resolver.Resolve<IConsoleWriter>().Write("Timeout: " + url);
                return;
            }

            Resolver.Resolve<IConsoleWriter>().Write("Task canceled: " + url);
        }
    }
}
