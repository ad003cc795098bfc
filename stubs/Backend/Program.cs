// Stand-in for the backend's process: starts the in-memory server from a terminal and prints the codes it sends.
using System;
using System.IO;
using System.Threading;

namespace BackendStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = 5080;
            var catalogue = Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            var updateRequired = false;
            TimeSpan? tokenLifetime = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--catalogue")
                {
                    catalogue = args[++i];
                }
                else if (args[i] == "--update-required")
                {
                    updateRequired = true;
                }
                else if (args[i] == "--token-lifetime")
                {
                    tokenLifetime = TimeSpan.FromSeconds(int.Parse(args[++i]));
                }
            }
            var backend = Backend.Start(port, catalogue);
            backend.UpdateRequired = updateRequired;
            backend.TokenLifetime = tokenLifetime ?? backend.TokenLifetime;
            Console.WriteLine("Backend stand-in at " + backend.BaseUrl + " (users " + backend.BaseUrl + ", channels " + backend.BaseUrl + "api/, social " + backend.BaseUrl + "social/); Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
