/*
 * Keeps one shared cancellation source for running queries. CancelQueries cancels the current
 * source, logs through the resolved IConsoleWriter, and replaces it with a new source whose token
 * is published in CancellationToken.
 */
using System.Threading;
using XLabs.Ioc;
using XLabs.Platform.Services;

namespace Bellalix.Utils.Tools
{
    public static class  TokenForQueriesChecker
    {

        static CancellationTokenSource token;
        /// <summary>
        /// Before the first CancelQueries call this is default(CancellationToken), which can never
        /// be cancelled. Each call replaces it, so a copy taken earlier keeps the old, now
        /// cancelled, token.
        /// </summary>
        public static CancellationToken CancellationToken;

        public static void CancelQueries(){

            // On the first call there is no source yet, so nothing is cancelled or logged.
            if (token!=null){
                token.Cancel();
                Resolver.Resolve<IConsoleWriter>().Write("Token canceled");
            }
            token = new CancellationTokenSource();
            CancellationToken = token.Token;
        }
    }
}
