// The host launcher's start: mono AndroidHost.exe [--activity Name] [--port N]. Starts the
// replacement listing server, points the app at it, boots the app and reads commands from stdin.
// Screens go to stdout; the app's own console output (its log) goes to stderr.
using System;
using System.Text;
using pelrilor;

namespace AndroidHost
{
	public static class Program
	{
		static void Main(string[] args)
		{
			int port = 0;
			string activity = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--activity") activity = args[i + 1];
			}
			Console.OutputEncoding = Console.InputEncoding = new UTF8Encoding(false);
			var screen = Console.Out;
			Console.SetOut(Console.Error);
			screen.WriteLine("listing server: http://127.0.0.1:" + StartServer(port).Port);
			screen.Write(Host.Boot(activity));
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				screen.Write(Host.Run(line));
		}

		/// <summary>
		/// Starts the replacement listing server and points the app at it: the Consts addresses
		/// directly, the addresses written into the code through the proxy setting.
		/// </summary>
		public static ListingServer.Server StartServer(int port)
		{
			var server = ListingServer.Server.Start(port);
			string url = "http://127.0.0.1:" + server.Port;
			Consts.HOST_01 = url;
			Consts.BASE_URL_STRING = url + "/app/api/";
			Consts.BASE_URL_STRING_2 = url + "/media/";
			Consts.WEB_URL_HOUSE_LIST = url + "/buyHouse/app.aspx";
			Environment.SetEnvironmentVariable("http_proxy", url);
			Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
			return server;
		}
	}
}
