using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace pelrilor.Tests
{
	/// <summary>
	/// Starts the replacement listing server once, as the host's start command does.
	/// </summary>
	static class Listing
	{
		static ListingServer.Server server;

		public static ListingServer.Server Server
		{
			get {
				if (server == null) {
					// The server, the app's requests and the waiting tests share one pool.
					System.Threading.ThreadPool.SetMinThreads(32, 32);
					server = AndroidHost.Program.StartServer(0);
				}
				return server;
			}
		}

		/// <summary>Runs request and gives the payload of the first message sent under that name.</summary>
		public static T Wait<T>(string message, Action request)
		{
			_ = Server;
			var done = new TaskCompletionSource<T>();
			var subscriber = new object();
			MessagingCenter.Subscribe<ASRequestManager, T>(subscriber, message, (s, a) => done.TrySetResult(a));
			try {
				request();
				if (!done.Task.Wait(15000))
					throw new TimeoutException(message + " was not sent");
				return done.Task.Result;
			} finally {
				MessagingCenter.Unsubscribe<ASRequestManager, T>(subscriber, message);
			}
		}

		/// <summary>The same for a message without payload: true when it was sent.</summary>
		public static bool Wait(string message, Action request, int timeout = 15000)
		{
			_ = Server;
			var done = new TaskCompletionSource<bool>();
			var subscriber = new object();
			MessagingCenter.Subscribe<ASRequestManager>(subscriber, message, s => done.TrySetResult(true));
			try {
				request();
				return done.Task.Wait(timeout);
			} finally {
				MessagingCenter.Unsubscribe<ASRequestManager>(subscriber, message);
			}
		}
	}
}
