// Stand-in for the app's backend host: one in-memory server on 127.0.0.1 that answers the users API (oauth/*,
// api/account/*), the channels API (api/*), the social networks (social/*), RSS feeds (rss/*) and media.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class Backend
    {
        private readonly List<(string Verb, Regex Path, Func<Req, object> Handler, bool Anonymous)> routes = new List<(string, Regex, Func<Req, object>, bool)>();
        private readonly List<string> output = new List<string>();
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private WebApplication app;

        public Uri BaseUrl { get; private set; }

        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>The service asks every app for an update: token refreshes are answered 426 Upgrade Required.</summary>
        public bool UpdateRequired { get; set; }

        public IReadOnlyList<string> Output
        {
            get
            {
                lock (output)
                {
                    return output.ToList();
                }
            }
        }

        public static Backend Start(int port, string cataloguePath)
        {
            var backend = new Backend();
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, NoConsoleLifetime>();
            backend.app = builder.Build();
            backend.app.Urls.Add("http://127.0.0.1:" + port);
            backend.MapAccounts();
            backend.MapChannels();
            backend.MapSocial();
            backend.app.Run(backend.Handle);
            backend.app.StartAsync().GetAwaiter().GetResult();
            backend.BaseUrl = new Uri(backend.app.Urls.First().TrimEnd('/') + "/");
            backend.Load(File.ReadAllText(cataloguePath).Replace("{base}", backend.BaseUrl.ToString()));
            return backend;
        }

        public void Stop()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>The last code or link printed for an e-mail address or a phone number.</summary>
        public string CodeFor(string emailOrPhone)
        {
            lock (output)
            {
                return codes.TryGetValue(emailOrPhone, out var code) ? code : null;
            }
        }

        private void Print(string kind, string to, string code)
        {
            var line = kind + " " + to + ": " + code;
            lock (output)
            {
                output.Add(line);
                codes[to] = code;
            }
            Console.WriteLine(line);
        }

        private void Map(string verb, string pattern, Func<Req, object> handler, bool anonymous = false)
        {
            routes.Add((verb, new Regex("^" + pattern + "$", RegexOptions.IgnoreCase), handler, anonymous));
        }

        private async Task Handle(HttpContext context)
        {
            var req = new Req { Http = context.Request, Path = context.Request.Path.Value.Trim('/') };
            var route = routes.FirstOrDefault(r => r.Verb == req.Http.Method && r.Path.IsMatch(req.Path));
            if (route.Handler == null)
            {
                await Write(context, new Reply { Status = 404, Text = "{\"Error\":{\"IsValid\":false,\"ErrorMessage\":\"NotFound\"},\"Data\":null}" });
                return;
            }
            req.Match = route.Path.Match(req.Path);
            await ReadBody(req);
            object result;
            lock (this)
            {
                req.User = UserOfToken(req);
                result = req.User == null && !route.Anonymous ? new Reply { Status = 401, Text = "{\"Message\":\"Authorization has been denied for this request.\"}" } : route.Handler(req);
            }
            await Write(context, result as Reply ?? new Reply { Text = JsonConvert.SerializeObject(result) });
        }

        private static async Task ReadBody(Req req)
        {
            var type = req.Http.ContentType ?? string.Empty;
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                var boundary = Microsoft.Net.Http.Headers.MediaTypeHeaderValue.Parse(type).Boundary.ToString().Trim('"');
                var reader = new MultipartReader(boundary, req.Http.Body);
                MultipartSection section;
                while ((section = await reader.ReadNextSectionAsync()) != null)
                {
                    var bytes = new MemoryStream();
                    await section.Body.CopyToAsync(bytes);
                    req.Parts.Add((section.ContentDisposition ?? string.Empty, bytes.ToArray()));
                }
                return;
            }
            var text = await new StreamReader(req.Http.Body).ReadToEndAsync();
            if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                req.Body = new JObject(QueryHelpers.ParseQuery(text).Select(p => new JProperty(p.Key, p.Value.ToString())));
            }
            else if (!string.IsNullOrWhiteSpace(text))
            {
                try
                {
                    req.Body = JToken.Parse(text);
                }
                catch (JsonException)
                {
                    req.Body = new JValue(text);
                }
            }
        }

        private static async Task Write(HttpContext context, Reply reply)
        {
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            var bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Text ?? string.Empty);
            await context.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }

        private static JObject Ok(object data)
        {
            return new JObject { ["Error"] = new JObject { ["IsValid"] = true, ["ErrorMessage"] = null }, ["Data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data) };
        }

        private static JObject Fail(string message, object data = null)
        {
            var result = Ok(data);
            result["Error"] = new JObject { ["IsValid"] = false, ["ErrorMessage"] = message };
            return result;
        }

        public class Req
        {
            public HttpRequest Http;
            public string Path;
            public Match Match;
            public JToken Body;
            public User User;
            public List<(string Disposition, byte[] Data)> Parts = new List<(string, byte[])>();

            public string Arg(int group)
            {
                return Match.Groups[group].Value;
            }

            /// <summary>A value from the query, else from the body, by case-insensitive name.</summary>
            public string Q(string name)
            {
                var value = Http.Query[name].FirstOrDefault();
                return value ?? (Body as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase)?.ToString();
            }

            public int Int(string name, int otherwise)
            {
                return int.TryParse(Q(name), out var value) ? value : otherwise;
            }

            public string Header(string name)
            {
                return Http.Headers[name].FirstOrDefault();
            }
        }

        /// <summary>Leaves Ctrl+C and SIGTERM to the process that hosts the server (a terminal or a test run).</summary>
        private class NoConsoleLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(System.Threading.CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }

            public Task StopAsync(System.Threading.CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }
        }

        public class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public string Text;
            public byte[] Bytes;
        }
    }
}
