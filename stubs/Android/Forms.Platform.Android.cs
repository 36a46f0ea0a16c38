// Stand-in of the Android part of Xamarin.Forms (Xamarin.Forms.Platform.Android and
// Forms.Init), for running the app on Mono with the real Xamarin.Forms core.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		// Gives Xamarin.Forms the platform services it needs before pages are built.
		public static void Init(AContext activity, Android.OS.Bundle bundle)
		{
			if (IsInitialized)
				return;
			// The activity and bundle arguments are ignored; Xamarin.Forms on Android keeps the
			// activity as its context.
			Device.PlatformServices = new Platform.Android.PlatformServices();
			DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			IsInitialized = true;
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class CellRenderer : IRegisterable
	{
		public AView GetCell(Cell item, AView convertView, global::Android.Views.ViewGroup parent, AContext context)
		{
			return GetCellCore(item, convertView, parent, context);
		}

		protected virtual AView GetCellCore(Cell item, AView convertView, global::Android.Views.ViewGroup parent, AContext context)
		{
			// Here no native view is made, and ViewCellRenderer adds nothing, so a row built
			// through CellFactory is null.
			return null;
		}
	}

	public class ViewCellRenderer : CellRenderer
	{
	}

	// A ListView's row: the cell drawn by a new renderer of the one registered for its type.
	public static class CellFactory
	{
		public static AView GetCell(Cell item, AView convertView, global::Android.Views.ViewGroup parent, AContext context, View view)
		{
			return Registrar.Registered.GetHandlerForObject<CellRenderer>(item).GetCell(item, convertView, parent, context);
		}
	}

	class SystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources() => new ResourceDictionary();
	}

	// Main-thread work goes to the host's main looper.
	class PlatformServices : IPlatformServices
	{
		public bool IsInvokeRequired => Thread.CurrentThread != global::Android.OS.Looper.MainLooper.Thread;
		/// <summary>
		/// The answer is always Light, whatever the system theme.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;
		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => global::Android.OS.Looper.MainLooper.Post(action, 0);
		public Ticker CreateTicker() => new LooperTicker();
		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
		}

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
			case NamedSize.Micro: return 10;
			case NamedSize.Small: case NamedSize.Caption: return 12;
			case NamedSize.Medium: case NamedSize.Subtitle: case NamedSize.Body: return 16;
			case NamedSize.Large: case NamedSize.Title: return 22;
			default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;
		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await new HttpClient().GetAsync(uri, cancellationToken);
			return await response.Content.ReadAsStreamAsync();
		}

		/// <summary>
		/// This throws, while Xamarin.Forms on Android gives the app's isolated storage.
		/// </summary>
		public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

		/// <summary>
		/// Nothing is opened here; on Android the URI is passed to a view intent.
		/// </summary>
		public void OpenUriAction(Uri uri)
		{
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			global::Android.OS.Looper.MainLooper.Post(() =>
			{
				if (callback())
					StartTimer(interval, callback);
			}, (long)interval.TotalMilliseconds);
		}

		public void QuitApplication()
		{
		}

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

		class LooperTicker : Ticker
		{
			bool mEnabled;

			protected override void EnableTimer()
			{
				mEnabled = true;
				Tick();
			}

			protected override void DisableTimer() => mEnabled = false;

			void Tick()
			{
				global::Android.OS.Looper.MainLooper.Post(() =>
				{
					if (!mEnabled)
						return;
					SendSignals();
					Tick();
				}, 16);
			}
		}
	}
}
