/*
 * Redirects Console output while a new LogService reports, then checks the captured text. A
 * reported message comes with a "Current url :" line naming the page. A reported exception comes
 * with its message and the name of the method that threw it, and has no URL line.
 */
using System;
using System.IO;
using Bellalix.Utils.Droid.LogServices;
using Xunit;

namespace SelvaVik.Tests.Droid
{
    /// <summary>
    /// Each test here replaces the process-wide Console.Out, so the collection keeps them from
    /// running in parallel.
    /// </summary>
    [Collection("Console")]
    public class LogServiceTests
    {
        [Fact]
        public void AReportedMessageIsWrittenWithThePageItCameFrom()
        {
            var output = Capture(log => log.Report("Channel not found", "channel/7"));

            Assert.Contains("Channel not found", output);
            Assert.Contains("Current url :channel/7", output);
        }

        [Fact]
        public void AReportedErrorIsWrittenWithWhereItHappened()
        {
            Exception error;
            // Throwing and catching the exception gives it a stack trace, which supplies the
            // method name asserted below.
            try
            {
                throw new InvalidOperationException("Player lost its stream");
            }
            catch (Exception ex)
            {
                error = ex;
            }

            var output = Capture(log => log.Report(error));

            Assert.Contains("Player lost its stream", output);
            Assert.Contains(nameof(AReportedErrorIsWrittenWithWhereItHappened), output);
            Assert.DoesNotContain("Current url", output);
        }

        private static string Capture(Action<LogService> report)
        {
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                report(new LogService());
            }
            finally
            {
                Console.SetOut(original);
            }
            return writer.ToString();
        }
    }
}
