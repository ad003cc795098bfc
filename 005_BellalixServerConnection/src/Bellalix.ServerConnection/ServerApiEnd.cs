/*
 * Resolves the base URLs for the channel, user and social services: a set environment variable
 * overrides each built-in default. Also holds static environment flags.
 */
namespace Bellalix.ServerConnection
{
    public static class ServerApiEnd
    {
		public static bool Release { internal get; set; }
		public static bool Join { get; set; }
		public static bool XOX { internal get; set; }
		public static bool SelvaVik { get; set; }
		public static bool Mivalor { internal get; set; }
		public static bool IsTestDevelopment {get; set; }
		public static string[] UserDevelopment = new string[]{"dev.one@mail.example", "dev.two@mail.example"};

        public static string Channels()
        {
				// Channels and Users read the same variable and differ only in the appended path.
				return FromEnvironment("SELVAVIK_SERVER_URL", "api/") ?? "https://channels-api.example/api/";
        }

        public static string Users()
        {
				return FromEnvironment("SELVAVIK_SERVER_URL", string.Empty) ?? "https://users-api.example/";
        }

        public static string Social(string network, string writtenUrl)
        {
            return FromEnvironment("SELVAVIK_SOCIAL_URL", network + "/") ?? writtenUrl;
        }

        /// <summary>
        /// Returns null when the variable is unset or blank, which selects the caller's fallback.
        /// Trailing slashes are trimmed so a single slash joins them, e.g. "base//" with "api/"
        /// gives "base/api/".
        /// </summary>
        private static string FromEnvironment(string variable, string path)
        {
            var url = System.Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrWhiteSpace(url) ? null : url.TrimEnd('/') + "/" + path;
        }
	}
}
