// Stand-in of the OneSignal push SDK (Com.OneSignal): no push service exists here.
// It keeps what the app registers so a host can deliver a notification later, and gives the
// device its player id and push token once registered.
using System;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
	public class OneSignal
	{
		public static OneSignal Current { get; } = new OneSignal();

		public OSInFocusDisplayOption InFocusDisplayType;
		public Action<OSNotification> NotificationReceived;
		public Action<OSNotificationOpenedResult> NotificationOpened;
		public Action<string, string> IdsAvailableCallback;
		public Dictionary<string, string> Tags = new Dictionary<string, string>();
		// The ids the push service gives this device, made once for the process.
		public readonly string PlayerId = Guid.NewGuid().ToString(), PushToken = Guid.NewGuid().ToString("N");
		bool mRegistered;

		public Builder StartInit(string appId)
		{
			return new Builder(this);
		}

		// Permission to show notifications is always given here.
		public void RegisterForPushNotifications()
		{
		}

		public void IdsAvailable(Action<string, string> callback)
		{
			IdsAvailableCallback = callback;
			// The device is registered at EndInit; from then on the SDK hands the ids over once.
			if (mRegistered)
				callback(PlayerId, PushToken);
		}

		public void SendTags(Dictionary<string, string> tags)
		{
			foreach (var tag in tags)
				Tags[tag.Key] = tag.Value;
		}

		public class Builder
		{
			OneSignal mOwner;

			public Builder(OneSignal owner)
			{
				mOwner = owner;
			}

			public Builder InFocusDisplaying(OSInFocusDisplayOption option)
			{
				mOwner.InFocusDisplayType = option;
				return this;
			}

			public Builder HandleNotificationReceived(Action<OSNotification> handler)
			{
				mOwner.NotificationReceived = handler;
				return this;
			}

			public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
			{
				mOwner.NotificationOpened = handler;
				return this;
			}

			public void EndInit()
			{
				mOwner.mRegistered = true;
			}
		}
	}
}

namespace Com.OneSignal.Abstractions
{
	public enum OSInFocusDisplayOption { None }

	public class OSNotificationPayload
	{
		public string title;
		public string body;
		public Dictionary<string, object> additionalData;
	}

	public class OSNotification
	{
		public OSNotificationPayload payload = new OSNotificationPayload();
	}

	public class OSNotificationOpenedResult
	{
		public OSNotification notification = new OSNotification();
	}
}
