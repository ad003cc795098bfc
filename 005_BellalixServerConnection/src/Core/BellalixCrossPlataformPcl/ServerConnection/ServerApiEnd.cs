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
				return "https://channels-api.example/api/";
        }

        public static string Users()
        {
				return "https://users-api.example/";
        }
	}
}
