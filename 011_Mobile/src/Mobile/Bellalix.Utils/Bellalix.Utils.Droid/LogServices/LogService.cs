/*
 * Reports error messages and exceptions by printing them to the console and sending them as
 * HockeyApp events. Each report becomes an event named by the message. Its property dictionary
 * holds the message, any stack traces and the optional url, and it carries a fixed "time" metric
 * of 1.
 */
using System.Collections.Generic;
using Bellalix.Utils.LogServices;

namespace Bellalix.Utils.Droid.LogServices
{
	public class LogService : ILogService
	{
		public LogService()
        {
        }

		#region ILogService

		public void Report(string message, string url = "")
		{
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("MessageError", message);
            System.Console.WriteLine(message);

            if(!string.IsNullOrWhiteSpace(url)){
                dic.Add("url", url);
                System.Console.WriteLine(string.Format("Current url :{0}", url));
            }
            HockeyApp.MetricsManager.TrackEvent(message,
                                                  dic,
                                                     new Dictionary<string, double>
                                                                   { { "time", 1 } });
		}

		public void Report(System.Exception ex, string url = "")
		{
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Every report carries MessageError. The other keys are added only when their values
            // exist, so a missing stack trace or a blank url just leaves that key out.
            dic.Add("MessageError", ex.Message);
            System.Console.WriteLine(ex.Message);

            if(ex.InnerException != null && ex.InnerException.StackTrace != null){
                // Only the inner exception's stack trace is recorded under this key, not its
                // message.
                dic.Add("InnerException", ex.InnerException.StackTrace);
            }

            if (ex.StackTrace != null)
            {
                dic.Add("StackTrace", ex.StackTrace);
                System.Console.WriteLine(ex.StackTrace);
            }

            if(!string.IsNullOrWhiteSpace(url))
            {
                dic.Add("url", url);
                System.Console.WriteLine(string.Format("Current url :{0}", url));
            }
            HockeyApp.MetricsManager.TrackEvent(ex.Message,
                                                  dic,
                                                     new Dictionary<string, double>
                                                                   { { "time", 1 } });
		}

        public void Identify(string msg, IDictionary<string, string> table)
        {

        }

		#endregion
	}
}
