using System;
using System.Linq;
using Android.App;
using AndroidHost;
using pelrilor.Droid;
using Xunit;

namespace pelrilor.Tests
{
	/// <summary>Tests of the app in the stand-in host share its one activity stack: they run alone.</summary>
	[CollectionDefinition("host", DisableParallelization = true)]
	public class HostCollection
	{
	}

	/// <summary>
	/// Drives the app in the stand-in host through the host launcher's commands; a crash of the app
	/// or a command the screen does not allow fails the test.
	/// </summary>
	static class HostDriver
	{
		public static MainApplication MainApp => (MainApplication)Host.App;

		/// <summary>Class names of the back stack, bottom first.</summary>
		public static string Stack => string.Join(" > ", ActivityStack.Activities.Select(a => a.GetType().Name));

		/// <summary>A new process with no stored data (and no server state for it): the launcher or the named activity.</summary>
		public static string Start(string activity = null)
		{
			lock (Listing.Server.Users)
				Listing.Server.Users.Clear();
			lock (Listing.Server)
				Listing.Server.UserQueryAreas.Clear();
			return Check(Host.Boot(activity));
		}

		/// <summary>A first start walked through the tutorial to the home page.</summary>
		public static string Home()
		{
			Start();
			Run("pick viewpager 3");
			return Run("tap imgbtnNext");
		}

		public static string Run(string command) => Check(Host.Run(command));

		/// <summary>Calls the app on its main thread, then waits as a command does.</summary>
		public static string Do(Action action) => Check(Host.Do(action));

		/// <summary>Pumps the main looper until done() holds (an answer of the server has been shown).</summary>
		public static void Until(Func<bool> done) => Assert.True(Host.Until(done), "timed out");

		public static T View<T>(string id) where T : Android.Views.View => Host.Find<T>(id);

		static string Check(string screen)
		{
			if (screen.StartsWith("?") || Host.Errors.Count > 0)
				throw new Xunit.Sdk.XunitException(screen + string.Join("\n", Host.Errors));
			return screen;
		}
	}
}
