// Stand-in of the Android host's Android.OS namespace (Bundle, Handler, Looper, Build), for
// running the app on Mono.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		public void Put(string key, object value) => mValues[key] = value;

		public T Get<T>(string key, T defaultValue)
		{
			return mValues.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		}

		public void PutString(string key, string value) => Put(key, value);
		public string GetString(string key) => Get<string>(key, null);
	}

	// The main thread's queue: Handler and RunOnUiThread post here and the host pumps it.
	public class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();

		readonly List<KeyValuePair<DateTime, Action>> mQueue = new List<KeyValuePair<DateTime, Action>>();

		public Thread Thread { get; set; } = Thread.CurrentThread;

		// Makes the calling thread the main thread; awaits begun on it resume on this queue.
		public void Attach()
		{
			Thread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
		}

		public void Clear()
		{
			lock (mQueue)
				mQueue.Clear();
		}

		public void Post(Action action, long delayMillis)
		{
			lock (mQueue)
				mQueue.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(delayMillis), action));
		}

		// Runs every action that is due; returns how many ran.
		public int Pump()
		{
			int count = 0;
			while (true)
			{
				Action next = null;
				lock (mQueue)
				{
					int i = mQueue.FindIndex(p => p.Key <= DateTime.UtcNow);
					if (i < 0)
						return count;
					next = mQueue[i].Value;
					mQueue.RemoveAt(i);
				}
				next();
				count++;
			}
		}
	}

	class LooperContext : SynchronizationContext
	{
		readonly Looper mLooper;

		public LooperContext(Looper looper)
		{
			mLooper = looper;
		}

		public override void Post(SendOrPostCallback d, object state) => mLooper.Post(() => d(state), 0);
		public override SynchronizationContext CreateCopy() => this;
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper mLooper;

		public Handler() : this(Looper.MainLooper)
		{
		}

		public Handler(Looper looper)
		{
			mLooper = looper;
		}

		public bool Post(Action action)
		{
			mLooper.Post(action, 0);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			mLooper.Post(action, delayMillis);
			return true;
		}
	}

	// RunInBackground runs on a worker thread, OnPostExecute back on the main looper.
	public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
	{
		protected virtual void OnPreExecute() { }
		protected abstract TResult RunInBackground(params TParams[] @params);
		protected virtual void OnPostExecute(TResult result) { }

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			OnPreExecute();
			System.Threading.Tasks.Task.Run(() =>
			{
				var result = RunInBackground(@params);
				Looper.MainLooper.Post(() => OnPostExecute(result), 0);
			});
			return this;
		}
	}

	public enum BuildVersionCodes { O = 26 }

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt = BuildVersionCodes.O;
			public static string Sdk = "26";
		}
	}
}
