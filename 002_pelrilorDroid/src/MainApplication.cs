/*
 * Acts as the process-wide Android application object. It tracks the current activity and whether
 * the app is in the foreground through lifecycle callbacks, sets up OneSignal push and Firebase
 * Analytics in OnCreate, and gives activities shared helpers through the application instance.
 * Navigation goes through OpenPage and OpenPageWithIndex, which map a page index from 0 to 5 to an
 * activity and record it in CurPageIndex. Push payloads reach the same path through OpenSpecifyVC,
 * either at once or later from mAdditionalData when mIsAppReady is false. Conditions, settings and
 * contacts are stored as JSON, and favorites and history as XML strings, all in one
 * SharedPreferences file, while network calls are wrappers that check connectivity and forward to
 * the ASRequestManager singleton.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using System.Json;
using Java.Util;
using Org.Json;
using System.Text;
using Firebase.Analytics;
using System.Security.Cryptography;
using System.IO;
using Android.Locations;
using Android.Gms.Maps.Model;
using System.Xml.Serialization;
using Newtonsoft.Json;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Content.PM;
using Android.Util;
using Android.Net;
using Android.Telephony;
using Com.OneSignal;
using Com.OneSignal.Abstractions;

namespace pelrilor.Droid
{
	/// <summary>
	/// The attribute makes Xamarin.Android declare this class as the app's Application in the
	/// generated manifest. So there is one instance per process, and its public fields act as state
	/// shared by every activity that reaches it.
	/// </summary>
	[Application]
	public class MainApplication : Application, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Index of the page last opened by OpenPageWithIndex, numbered as in OnMenuItemClick (0
		/// home, 2 news, 4 push list and so on). OpenPage compares against it to skip reopening the
		/// page already shown.
		/// </summary>
		public int CurPageIndex { get; set; }
		/// <summary>
		/// While false, HandleNotificationOpened stores the payload in mAdditionalData instead of
		/// navigating, and the parameterless OpenSpecifyVC replays it later.
		/// </summary>
		public bool mIsAppReady = false;
		public List<ASHb> mHouseDetailSimilarArray = new List<ASHb>();
		public List<ASNotification> mHouseDetailNotifyArray = new List<ASNotification>();
		/// <summary>
		/// Push payload waiting to be handled, or null when nothing is pending.
		/// HandleNotificationOpened sets it while the app is not ready, the favorite branch of
		/// OpenSpecifyVC sets it, and the parameterless OpenSpecifyVC clears it after use.
		/// </summary>
		public Dictionary<string, Object> mAdditionalData = null;
		/// <summary>
		/// Recomputed from the notification type just before OpenSpecifyVC runs. GoToPushNext is
		/// true for search or user_query_area, and GoToFavoriteNext below is true only for
		/// favorite.
		/// </summary>
		public bool GoToPushNext = false;
		public bool GoToFavoriteNext = false;
		public ASActivity mActivity = new ASActivity();
		public ASSettings mSettings = new ASSettings();
		/// <summary>
		/// Starts true. OnActivityResumed sets it again, and OnActivityStopped clears it only when
		/// the stopped activity is still the current one. HandleNotificationReceived drops every
		/// notification while it is false.
		/// </summary>
		private bool mIsAppForeground = true;
		private AlertDialog mProgressDialog = null;
		public bool mIsFirstLaunchHomePage = true;
		/// <summary>
		/// Object id carried by a user_query_area push. A search push resets it to empty, and it is
		/// set just before page 4 is opened.
		/// </summary>
		public string mHbObjectId = "";

		/// <summary>
		/// This is the JNI handle and ownership constructor that Xamarin.Android uses to create the
		/// managed peer of an Application subclass. Its only other work is to put CurPageIndex on
		/// the home page index.
		/// </summary>
		public MainApplication(IntPtr handle, JniHandleOwnership transer)
		  : base(handle, transer)
		{
			CurPageIndex = 0;
		}

		public override void OnCreate()
		{
			base.OnCreate();
			// Lifecycle callbacks are registered first so that CrossCurrentActivity is filled from
			// the first activity onward. The notification handlers depend on it once OneSignal
			// starts delivering.
			RegisterActivityLifecycleCallbacks(this);
			RegisterOneSignalPushNotification();
			InitGooleAnalyticsTracker();

			// Reads the player id stored by an earlier IdsAvailable callback. If none has been
			// saved, LoadOneSignalPlayerId returns the empty string and both subscription requests
			// below receive it.
			string playId = LoadOneSignalPlayerId();
			DoGetNotificationSubscribedRequest(playId);    //請求 OneSignal 訂閱狀況
			DoGetNotificationSubscribedRequestByNews(playId);  //請求 OneSignal 訂閱狀況_最新消息
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			// Every created, started and resumed activity is published to CrossCurrentActivity.
			// The notification handlers and OpenSpecifyVC use it as the context for dialogs and
			// navigation.
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityDestroyed(Activity activity)
		{
		}

		public void OnActivityPaused(Activity activity)
		{

		}

		public void OnActivityResumed(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
			mIsAppForeground = true;
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
		}

		public void OnActivityStarted(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityStopped(Activity activity)
		{
			// Example: when moving from activity A to B, B is started and resumed (becoming
			// current) before A stops, so A differs from the current one and the flag stays true.
			// When the app goes to the background, the current activity itself stops and the flag
			// becomes false.
			mIsAppForeground = activity != Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
		}

		public void ShowInfoAlert(Context context, string message)
		{
			ShowAlert(context, "訊息", message);
		}

		/// <summary>
		/// The context must be an Activity, because it is cast for RunOnUiThread and IsFinishing.
		/// Building the dialog on the UI thread lets background callbacks call this. The dialog is
		/// skipped when the activity is already finishing, and the empty confirm handler only
		/// dismisses it.
		/// </summary>
		public void ShowAlert(Context context, string title, string message)
		{
			((Activity)context).RunOnUiThread(() =>
			{
				//產生物件實體
				AlertDialog.Builder builder = new AlertDialog.Builder(context);
				AlertDialog alert = builder.Create();
				alert.SetTitle(title);
				alert.SetMessage(message);

				//產生一個Button物件
				alert.SetButton("確認", (sender, args) =>
				{

				});

				//呈現警告對話框訊息
				if (!((Activity)context).IsFinishing)
					alert.Show();
			});
		}

		/// <summary>
		/// Reports the choice to Firebase with the event name td_app_navbar_sidebar and the
		/// parameter menu set to the page label, then navigates. An index outside 0 to 5 reports
		/// nothing and opens no activity, but OpenPageWithIndex still records it in CurPageIndex.
		/// </summary>
		public void OnMenuItemClick(Activity context, int index)
		{
			string tag = "td_app_navbar_sidebar";
			string actionName = "menu";
			if (index == 0)
			{
				ReportGoogleAnalyticsEvent(tag, actionName, "首頁");
			}
			else if (index == 1)
			{
				ReportGoogleAnalyticsEvent(tag, actionName, "關鍵字搜尋");
			}
			else if (index == 2)
			{
				ReportGoogleAnalyticsEvent(tag, actionName, "最新訊息");
			}
			else if (index == 3)
			{
				ReportGoogleAnalyticsEvent(tag, actionName, "房貸試算");
			}
			else if (index == 4)
			{
				ReportGoogleAnalyticsEvent(tag, actionName, "智能推薦");
			}
			else if (index == 5)
			{
				ReportGoogleAnalyticsEvent(tag, actionName, "看屋小工具");
			}

			OpenPage(context, index);
		}

		/// <summary>
		/// Skips navigation when the requested page is already current, unless it comes from a
		/// push. Example: with CurPageIndex 2, a menu click on 2 returns at once, while an article
		/// push for page 2 still reopens it with its new extras.
		/// </summary>
		private void OpenPage(Activity context, int index, string arg = "", bool isPushNotification = false, string push_type = "")
		{
			if (index == CurPageIndex && isPushNotification == false)
				return;

			OpenPageWithIndex(context, index, arg, push_type, false);
		}

		/// <summary>
		/// Records the index first, then maps it to an activity and passes the prev_page and
		/// now_page extras. prev_page is the launcher screen constant only when isFromLauncher is
		/// true, and empty otherwise.
		/// </summary>
		public void OpenPageWithIndex(Activity context, int index, String arg = "", String push_type = "", bool isFromLauncher = false)
		{
			//記錄最新一次頁面
			CurPageIndex = index;

			string prevPageString = isFromLauncher ? Consts.kBdScreenLauncher : "";

			if (index == 0)
			{
				Intent intent = new Intent(context, typeof(ASHomeActivity));
				// ClearTask together with NewTask makes the new activity replace the whole
				// existing task, so each menu page opened this way is the only activity on the
				// back stack. The launcher path keeps the normal stack.
				if (isFromLauncher == false)
				{
					intent.AddFlags(ActivityFlags.ClearTask);    //清除已開啟的其他 Activity
					intent.AddFlags(ActivityFlags.NewTask);      //以新的 task 開啟
					intent.AddFlags(ActivityFlags.NoAnimation);  //不使用系統切換動畫
				}
				intent.PutExtra("prev_page", prevPageString);
				intent.PutExtra("now_page", Consts.kBdScreenHome);

				context.StartActivity(intent);
				context.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);   //設定頁面切換效果
			}
			else if (index == 1)
			{
				Intent intent = new Intent(context, typeof(ASKeyWordActivity));
				if (isFromLauncher == false)
				{
					intent.AddFlags(ActivityFlags.ClearTask);    //清除已開啟的其他 Activity
					intent.AddFlags(ActivityFlags.NewTask);      //以新的 task 開啟
					intent.AddFlags(ActivityFlags.NoAnimation);  //不使用系統切換動畫
				}
				intent.PutExtra("prev_page", prevPageString);
				intent.PutExtra("now_page", Consts.kBdScreenKeyword);

				context.StartActivity(intent);
				context.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
			}
			else if (index == 2)
			{
				Intent intent = new Intent(context, typeof(ASNewsListActivity));
				if (isFromLauncher == false)
				{
					intent.AddFlags(ActivityFlags.ClearTask);    //清除已開啟的其他 Activity
					intent.AddFlags(ActivityFlags.NewTask);      //以新的 task 開啟
					intent.AddFlags(ActivityFlags.NoAnimation);  //不使用系統切換動畫
				}
				intent.PutExtra("prev_page", prevPageString);
				intent.PutExtra("now_page", Consts.kBdScreenNewMessage);
				// arg and push_type are only forwarded to the news list page. For an activity
				// push, arg is the payload's activityid, and for an article push it is empty.
				intent.PutExtra("AutoPushUid", arg);
				intent.PutExtra("PushType", push_type);

				context.StartActivity(intent);
				context.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
			}
			else if (index == 3)
			{
				Intent intent = new Intent(context, typeof(ASLoansCalcActivity));
				if (isFromLauncher == false)
				{
					intent.AddFlags(ActivityFlags.ClearTask);    //清除已開啟的其他 Activity
					intent.AddFlags(ActivityFlags.NewTask);      //以新的 task 開啟
					intent.AddFlags(ActivityFlags.NoAnimation);  //不使用系統切換動畫
				}
				// Each page gets its own extras besides prev_page and now_page. The loan page is
				// told it came from the menu, the push page that it should not return to the
				// previous activity, and the tool page that it shows the menu.
				intent.PutExtra("isFromMenu", true);
				intent.PutExtra("prev_page", prevPageString);
				intent.PutExtra("now_page", Consts.kBdScreenLoan);

				context.StartActivity(intent);
				context.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
			}
			else if (index == 4)
			{
				Intent intent = new Intent(context, typeof(ASPushActivity));
				if (isFromLauncher == false)
				{
					intent.AddFlags(ActivityFlags.ClearTask);    //清除已開啟的其他 Activity
					intent.AddFlags(ActivityFlags.NewTask);      //以新的 task 開啟
					intent.AddFlags(ActivityFlags.NoAnimation);  //不使用系統切換動畫
				}
				intent.PutExtra("prev_page", prevPageString);
				intent.PutExtra("now_page", Consts.kBdScreenIntelligentPush);
				intent.PutExtra("isBackToPreActivity", false);

				context.StartActivity(intent);
				context.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
			}
			else if (index == 5)
			{
				Intent intent = new Intent(context, typeof(ASToolActivity));
				if (isFromLauncher == false)
				{
					intent.AddFlags(ActivityFlags.ClearTask);    //清除已開啟的其他 Activity
					intent.AddFlags(ActivityFlags.NewTask);      //以新的 task 開啟
					intent.AddFlags(ActivityFlags.NoAnimation);  //不使用系統切換動畫
				}
				intent.PutExtra("prev_page", prevPageString);
				intent.PutExtra("now_page", Consts.kBdScreenTool);
				intent.PutExtra("isShowMenu", true);

				context.StartActivity(intent);
				context.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
			}
		}

		//读取數據
		public ASCondition LoadCondition(string name, string type, bool isLivingArea = false)
		{
			// isLivingArea takes precedence over name. type only matters for the location and
			// region names, where sale or price picks the key. With no stored JSON, a fresh
			// ASCondition(name, type) is returned; otherwise the stored JSON is deserialized
			// unchanged.
			string key = "";
			if (isLivingArea == true)
				key = Consts.COND_FOR_LIVING_SALE;
			else if (name == Consts.COND_BY_LOCATION)
			{
				if (type == "sale")
					key = Consts.COND_FOR_LOCATION_SALE;
				if (type == "price")
					key = Consts.COND_FOR_LOCATION_PRICE;
			}
			else if (name == Consts.COND_BY_REGION)
			{
				if (type == "sale")
					key = Consts.COND_FOR_REGION_SALE;
				if (type == "price")
					key = Consts.COND_FOR_REGION_PRICE;
			}

			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string jsonstring = setting.GetString(key, null);
			if (jsonstring == null)
				return new ASCondition(name, type);
			ASCondition condition = JsonConvert.DeserializeObject<ASCondition>(jsonstring);
			return condition;
		}

		//保存數據
		public void SaveCondition(ASCondition condition, string key = "")
		{
			// Stores the condition as JSON under the given key with Apply, which writes to disk
			// asynchronously. Saving under one of the three sale keys also copies the condition
			// into the suggest slot, so LoadSuggestCondition returns the latest sale search.
			string jsonData = JsonConvert.SerializeObject(condition);

			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString(key, jsonData);
			editor.Apply();

			if (key == Consts.COND_FOR_LOCATION_SALE ||
			   key == Consts.COND_FOR_REGION_SALE ||
			   key == Consts.COND_FOR_LIVING_SALE)
			{
				SaveSuggestCondition(condition);
			}
		}

		public bool CheckSuggestConditionExist()
		{
			// Reports only whether the suggest entry exists, not whether its JSON can be
			// deserialized.
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string jsonstring = setting.GetString(Consts.COND_FOR_SUGGEST_OBJS, null);
			if (jsonstring == null)
			{
				return false;
			}
			return true;
		}

		public ASCondition LoadSuggestCondition()
		{
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string jsonstring = setting.GetString(Consts.COND_FOR_SUGGEST_OBJS, null);
			if (jsonstring == null)
			{
				return new ASCondition();
			}
			ASCondition condition = JsonConvert.DeserializeObject<ASCondition>(jsonstring);
			return condition;
		}

		public void SaveSuggestCondition(ASCondition condition)
		{
			string jsonData = JsonConvert.SerializeObject(condition);

			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString(Consts.COND_FOR_SUGGEST_OBJS, jsonData);
			editor.Apply();
		}

		public bool CheckSettingsConditionExist()
		{
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string jsonstring = setting.GetString(Consts.COND_FOR_SETTINGS, null);
			if (jsonstring == null)
			{
				return false;
			}
			return true;
		}

		public ASSettings LoadSettingsCondition()
		{
			// A missing entry yields a default ASSettings, which looks the same as saved defaults;
			// CheckSettingsConditionExist tells the two cases apart.
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string jsonstring = setting.GetString(Consts.COND_FOR_SETTINGS, null);
			if (jsonstring == null)
			{
				return new ASSettings();
			}
			ASSettings settings = JsonConvert.DeserializeObject<ASSettings>(jsonstring);
			return settings;
		}

		public void SaveSettingsCondition(ASSettings settings)
		{
			string jsonData = JsonConvert.SerializeObject(settings);

			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString(Consts.COND_FOR_SETTINGS, jsonData);
			editor.Apply();
		}

		public static List<ASHb> LoadFavorites(Context context)
		{
			// Favorites are one XML string under the key favorites, defaulting to an empty objects
			// element. ASRequestManager parses it into ASHb items.
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("favorites", "<objects></objects>");
			return ASRequestManager.Instance().ParseHouse(xmlstring);
		}

		public static void AddFavorite(Context context, ASHbHouse house)
		{
			// A null house or an empty uid is ignored. The id check prevents duplicates, and the
			// string is written back with Commit, synchronously, even when nothing was added.
			if (house == null)
				return;
			if (house.uid == "")
				return;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("favorites", "<objects></objects>");

			//add collect item
			if (ExistFavorite(xmlstring, house) == false)
			{
				xmlstring = ASRequestManager.Instance().AddToXmlString(xmlstring, house);
			}

			//save collect data to prefrences
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString("favorites", xmlstring).Commit();
		}

		public static void RemoveFavorite(Context context, ASHbHouse house)
		{
			if (house == null)
				return;
			if (house.uid == "")
				return;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("favorites", "<objects></objects>");

			//remove collect item
			if (ExistFavorite(xmlstring, house) == true)
			{
				xmlstring = ASRequestManager.Instance().RemoveFromXmlString(xmlstring, house);
			}

			//save collect data to prefrences
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString("favorites", xmlstring).Commit();
		}

		/// <summary>
		/// Removes each listed house in turn from the same string and commits once at the end.
		/// ExistFavorite skips null or empty-uid entries in the list.
		/// </summary>
		public static void RemoveFavorites(Context context, List<ASHbHouse> list)
		{
			if (list == null)
				return;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("favorites", "<objects></objects>");

			foreach (ASHbHouse house in list)
			{
				if (ExistFavorite(xmlstring, house) == true)
				{
					xmlstring = ASRequestManager.Instance().RemoveFromXmlString(xmlstring, house);
				}
			}

			//save collect data to prefrences
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString("favorites", xmlstring).Commit();
		}

		/// <summary>
		/// Membership is a substring test for the exact id element. Example: uid 12 builds the
		/// needle &lt;id&gt;12&lt;/id&gt;, which does not match &lt;id&gt;123&lt;/id&gt; because
		/// the closing tag is part of the needle.
		/// </summary>
		public static bool ExistFavorite(string xmlstring, ASHbHouse house)
		{
			if (house == null)
				return false;
			if (house.uid == "")
				return false;

			string needle = "<id>" + house.uid + "</id>";
			return xmlstring.Contains(needle);
		}

		/// <summary>
		/// With isUpdate true and the house present, ReplaceFromXmlString rewrites the stored entry
		/// with the given house's data and commits it. The returned value is the presence found
		/// before any rewrite.
		/// </summary>
		public static bool ExistFavorite(Context context, ASHbHouse house, bool isUpdate = false)
		{
			if (house == null)
				return false;
			if (house.uid == "")
				return false;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("favorites", "<objects></objects>");

			string needle = "<id>" + house.uid + "</id>";
			bool isContains = xmlstring.Contains(needle);
			if (isContains == true && isUpdate == true)
			{
				string xmlstring_new = ASRequestManager.Instance().ReplaceFromXmlString(xmlstring, house);
				ISharedPreferencesEditor editor = setting.Edit();
				editor.PutString("favorites", xmlstring_new).Commit();
			}

			return isContains;
		}

		public List<ASHb> LoadHistories(Context context)
		{
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("history", "<objects></objects>");
			return ASRequestManager.Instance().ParseHouse(xmlstring);
		}

		/// <summary>
		/// Any existing entry for the house is removed before it is added again, so the house is
		/// stored once and carries its latest data. CheckAndLimitFromXmlString then caps the list
		/// at 100 entries; which entries survive depends on that method and on AddToXmlString.
		/// </summary>
		public void AddHistory(Context context, ASHbHouse house)
		{
			if (house == null)
				return;
			if (house.uid == "")
				return;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("history", "<objects></objects>");

			//remove old history item
			if (ExistHistory(xmlstring, house) == true)
			{
				xmlstring = ASRequestManager.Instance().RemoveFromXmlString(xmlstring, house);
			}

			//add collect item
			xmlstring = ASRequestManager.Instance().AddToXmlString(xmlstring, house);

			//only save 100 historys
			xmlstring = ASRequestManager.Instance().CheckAndLimitFromXmlString(xmlstring, 100);

			//save collect data to prefrences
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString("history", xmlstring).Commit();
		}

		/// <summary>
		/// Same load, remove and commit sequence as RemoveFavorite, but on the history key.
		/// </summary>
		public static void RemoveHistory(Context context, ASHbHouse house)
		{
			if (house == null)
				return;
			if (house.uid == "")
				return;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("history", "<objects></objects>");

			//remove history item
			if (ExistHistory(xmlstring, house) == true)
			{
				xmlstring = ASRequestManager.Instance().RemoveFromXmlString(xmlstring, house);
			}

			//save collect data to prefrences
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString("history", xmlstring).Commit();
		}

		public static bool ExistHistory(string xmlstring, ASHbHouse house)
		{
			if (house == null)
				return false;
			if (house.uid == "")
				return false;

			string needle = "<id>" + house.uid + "</id>";
			return xmlstring.Contains(needle);
		}

		public static bool ExistHistory(Context context, ASHbHouse house)
		{
			if (house == null)
				return false;
			if (house.uid == "")
				return false;

			//load collect data from prefrences
			ISharedPreferences setting = context.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string xmlstring = setting.GetString("history", "<objects></objects>");

			return ExistHistory(xmlstring, house);
		}

		public List<ASContact> LoadContacts()
		{
			// Contacts are a JSON list under ContactJsonDataKey. With nothing stored, an empty
			// list is returned.
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			List<ASContact> list = new List<ASContact>();
			string jsonstring = setting.GetString(Consts.ContactJsonDataKey, null);
			if (jsonstring != null)
			{
				list = JsonConvert.DeserializeObject<List<ASContact>>(jsonstring);
			}
			return list;
		}

		public void AddContact(ASContact contact)
		{
			if (contact == null)
				return;
			// A contact is rejected only when name, phone and nickname are all empty strings.
			// Otherwise it is appended to the end of the stored list and committed synchronously.
			if (contact.name == "" && contact.phone == "" && contact.nickname == "")
				return;
			//load collect data from prefrences
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();

			string jsonstring = setting.GetString(Consts.ContactJsonDataKey, null);
			List<ASContact> list = new List<ASContact>();
			if (jsonstring != null)
			{
				list = JsonConvert.DeserializeObject<List<ASContact>>(jsonstring);
			}
			list.Add(contact);

			string jsondata = JsonConvert.SerializeObject(list);
			editor.PutString(Consts.ContactJsonDataKey, jsondata);
			editor.Commit();
		}

		/// <summary>
		/// The index is a position in the stored order. An index at or beyond Count removes
		/// nothing, but the list is still rewritten. When no list has ever been stored, nothing is
		/// written.
		/// </summary>
		public void RemoveContact(int index)
		{
			//load collect data from prefrences
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();

			string jsonstring = setting.GetString(Consts.ContactJsonDataKey, null);
			List<ASContact> list = new List<ASContact>();
			if (jsonstring != null)
			{
				list = JsonConvert.DeserializeObject<List<ASContact>>(jsonstring);
				if (list.Count > index)
					list.RemoveAt(index);

				string jsondata = JsonConvert.SerializeObject(list);
				editor.PutString(Consts.ContactJsonDataKey, jsondata);
				editor.Commit();
			}
		}

		public bool LoadIsUpdateVersionNoRemind()
		{
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			// Defaults to false when the flag has never been saved.
			bool isUpdateVersionNoRemind = setting.GetBoolean(Consts.K_IS_UPDATE_VERSION_NO_REMIND, false);
			return isUpdateVersionNoRemind;
		}

		public void SaveIsUpdateVersionNoRemind(bool isUpdateVersionNoRemind)
		{
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutBoolean(Consts.K_IS_UPDATE_VERSION_NO_REMIND, isUpdateVersionNoRemind);
			editor.Commit();
		}

		//OneSignal 推播註冊
		public void RegisterOneSignalPushNotification()
		{
			// With InFocusDisplaying set to None, OneSignal does not display notifications while
			// the app is in focus. HandleNotificationReceived shows its own dialog instead, and
			// HandleNotificationOpened handles taps.
			OneSignal.Current.StartInit(Consts.ONE_SIGNAL_APP_ID)
			.InFocusDisplaying(OSInFocusDisplayOption.None)
			.HandleNotificationReceived(HandleNotificationReceived)
			.HandleNotificationOpened(HandleNotificationOpened)
			.EndInit();

			// Call registerForPushNotifications() anytime to prompt for push notification permission.
			OneSignal.Current.RegisterForPushNotifications();

			// Get the current PlayerId and apnsToken.
			OneSignal.Current.IdsAvailable(async (playerID, pushToken) =>
			{
				// The player id is saved only when a push token is present. Until registration
				// produces a token, LoadOneSignalPlayerId keeps returning the empty string.
				if (pushToken != null)
				{
					Console.WriteLine("OneSignal IdsAvailable [{0}] : {1}", playerID, pushToken);

					SaveOneSignalPlayerId(playerID);

					//避免 OneSignal RegisterUser Timeout
					await System.Threading.Tasks.Task.Delay(5000);  //延遲 5 秒後再上傳 tags

					SetOneSignalTagsAsync();
				}
				else
					Console.WriteLine("OneSignal NOT IdsAvailable [{0}]", playerID);
			});
		}

		/// <summary>
		/// Tags the OneSignal player with os set to android. It runs from the IdsAvailable callback
		/// after the five-second delay.
		/// </summary>
		private void SetOneSignalTagsAsync()
		{
			Dictionary<string, string> defTags = new Dictionary<string, string>()
			{
			  {"os", "android"},
			};
			OneSignal.Current.SendTags(defTags);
		}

		private void SaveOneSignalPlayerId(string playerId)
		{
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			ISharedPreferencesEditor editor = setting.Edit();
			editor.PutString(Consts.ONE_SIGNAL_SAVED_KEY, playerId);
			editor.Apply();
		}

		/// <summary>
		/// Returns the empty string rather than null when no id has been saved.
		/// CheckIsGetSettingsRequest tests for that empty string.
		/// </summary>
		public string LoadOneSignalPlayerId()
		{
			ISharedPreferences setting = GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
			string playerid = setting.GetString(Consts.ONE_SIGNAL_SAVED_KEY, null);
			if (playerid == null)
				return "";
			return playerid;
		}

		/// <summary>
		/// Shows pushes that arrive while the app is in use as a dialog over the current activity.
		/// Payloads without additionalData are dropped. The types public and new_message get a
		/// close button only; any other type also gets a button that navigates. Exceptions are
		/// logged and swallowed.
		/// </summary>
		private void HandleNotificationReceived(OSNotification notification)
		{
			//app 沒有在 foreground 時，不處理收到的通知
			if (mIsAppForeground == false)
			{
				return;
			}

			try
			{
				var data = notification.payload.additionalData;
				if (data == null)
					return;

				var message = notification.payload.body;
				var title = notification.payload.title;
				var type = data.ContainsKey("type") ? data["type"].ToString() : "";

				// The context is the activity last published by the lifecycle callbacks.
				Activity context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
				if (type == "public" || type == "new_message")  //App 內部推播
				{
					context.RunOnUiThread(() =>
					{
						//產生物件實體
						AlertDialog.Builder builder = new AlertDialog.Builder(context);
						AlertDialog alert = builder.Create();
						alert.SetTitle(title);
						alert.SetMessage(message);

						//產生一個Button物件
						alert.SetButton("關閉", (sender, args) =>
						{

						});

						//呈現警告對話框訊息
						alert.Show();
					});
				}
				else
				{
					context.RunOnUiThread(() =>
					{
						AlertDialog.Builder builder = new AlertDialog.Builder(context);
						AlertDialog alert = builder.Create();
						alert.SetTitle(title);
						alert.SetMessage(message);

						alert.SetButton("關閉", (sender, args) =>
						{

						});
						alert.SetButton2("轉入畫面", (sender, args) =>
						{
							// The flags are set only when the user taps this button, just before
							// navigation. This is the same assignment HandleNotificationOpened
							// makes for a tapped notification.
							GoToPushNext = type == "search" || type == "user_query_area";
							GoToFavoriteNext = type == "favorite";

							OpenSpecifyVC(data);
						});

						alert.Show();
					});
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		private void HandleNotificationOpened(OSNotificationOpenedResult result)
		{
			///如果你的 payload 有設定類似 Click_Action 這類的動作
			///可以透過 result.notification.payload.additionalData 取得
			///在你的 App 內部可以透過自訂參數的方式做相對應的設定
			///以下為取得 additionalData 的方法

			try
			{
				var payload = result.notification.payload;
				var data = payload.additionalData;
				// A payload without additionalData leaves data null, so ContainsKey throws and
				// control goes to the catch block, with no navigation and no analytics event.
				var type = data.ContainsKey("type") ? data["type"].ToString() : "";

				GoToPushNext = type == "search" || type == "user_query_area";
				GoToFavoriteNext = type == "favorite";

				// Maps the type to its analytics label. An unknown type leaves action empty and no
				// event is sent. Otherwise the event td_app_push is sent with the parameter
				// open_notification set to the label.
				string action = "";
				if (type == "public")
					action = Consts.kGaEventLabelPublic;
				if (type == "article")
					action = Consts.kGaEventLabelArticle;
				if (type == "favorite")
					action = Consts.kGaEventLabelFavorite;
				if (type == "search")
					action = Consts.kGaEventLabelSearch;
				if (type == "user_query_area")
					action = Consts.kGaEventLabelUserQueryArea;
				if (type == "activity")
					action = Consts.kGaEventLabelActivity;
				if (type == "new_message")
					action = Consts.kGaEventLabelNewMessage;

				if (action != "")
				{
					string tag = "td_app_push";
					string actionName = "open_notification";
					ReportGoogleAnalyticsEvent(tag, actionName, action);
				}

				//mIsAppReady : true then open Page via additionalData
				//else save additionalData to mAdditionalData, will open Page in HomeActivity's onResume
				if (mIsAppReady)
				{
					OpenSpecifyVC(data);
					mAdditionalData = null;
				}
				else
				{
					mAdditionalData = data;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Replays the payload stored while the app was not ready, at most once. mAdditionalData is
		/// cleared after handling, so later calls do nothing until a new payload is stored.
		/// </summary>
		public void OpenSpecifyVC()
		{
			if (mAdditionalData != null)
			{
				OpenSpecifyVC(mAdditionalData);
				mAdditionalData = null;
			}
		}

		/// <summary>
		/// Routes a payload by its type. public and new_message open nothing, article and activity
		/// open the news page (2), favorite opens home (0), and search and user_query_area open
		/// page 4. Each call passes isPushNotification true so a current page is reopened. An
		/// unknown or missing type does nothing.
		/// </summary>
		public void OpenSpecifyVC(Dictionary<string, Object> additionalData)
		{
			Activity context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
			var type = additionalData.ContainsKey("type") ? additionalData["type"].ToString() : "";
			if (type == "public" || type == "new_message")
			{

			}
			else if (type == "article")
			{
				OpenPage(context, 2, "", true, type);
			}
			else if (type == "favorite")
			{
				// The favorite payload is kept in mAdditionalData while the home page is opened.
				mAdditionalData = additionalData;
				OpenPage(context, 0, "", true);
			}
			else if (type == "search")
			{
				mHbObjectId = "";
				OpenPage(context, 4, "", true);
			}
			else if (type == "user_query_area")
			{
				var objectId = additionalData.ContainsKey("objectId") ? additionalData["objectId"].ToString() : "";
				// A missing objectId becomes the empty string. The similar-house list is replaced
				// with a new empty list before page 4 opens.
				mHouseDetailSimilarArray = new List<ASHb>();
				mHbObjectId = objectId;
				OpenPage(context, 4, "", true);
			}
			else if (type == "activity")
			{
				var activityid = additionalData.ContainsKey("activityid") ? additionalData["activityid"].ToString() : "";
				CurPageIndex = -1;
				OpenPage(context, 2, activityid, true, type);
			}
		}

		//初始化 google 顯示統計工具
		public void InitGooleAnalyticsTracker()
		{
			try
			{
				// GetInstance is called only to create the analytics instance at startup. Failures
				// are logged and ignored.
				FirebaseAnalytics.GetInstance(this);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//顯示統計工具頁面
		public void ReportGoogleAnalyticsScreen(string screen_name, string screen_class)
		{
			try
			{
				// Logs a screen_view event carrying the screen_name and screen_class parameters.
				var bundle = new Android.OS.Bundle();
				bundle.PutString("screen_name", screen_name);
				bundle.PutString("screen_class", screen_class);

				FirebaseAnalytics analytics = FirebaseAnalytics.GetInstance(this);
				analytics.LogEvent("screen_view", bundle);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//記錄統計工具的行為
		public void ReportGoogleAnalyticsEvent(string event_name, string parameter_key, string parameter_value)
		{
			try
			{
				// Sends one event with a single string parameter. OnMenuItemClick and
				// HandleNotificationOpened pass their tag as the event name.
				var bundle = new Android.OS.Bundle();
				bundle.PutString(parameter_key, parameter_value);

				FirebaseAnalytics analytics = FirebaseAnalytics.GetInstance(this);
				analytics.LogEvent(event_name, bundle);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		public void ReportGoogleAnalyticsEventFromQuery(string event_name, Bundle parameters)
		{
			// Logs a bundle built by the caller. Unlike the other report methods it has no try
			// block, so exceptions reach the caller.
			FirebaseAnalytics analytics = FirebaseAnalytics.GetInstance(this);
			analytics.LogEvent(event_name, parameters);
		}

		//子公司大數據
		public void ReportBigData(BigData data)
		{
			// The payload is encrypted under a fresh IV, and that IV string is sent along with it,
			// since DecryptAES needs the same string to recover the text.
			string iv = NewAesIV();
			string urlSuffix = CreatePvdata(data, iv);
			ASRequestManager.Instance().ReportBigData(data, urlSuffix, iv);
		}

		// Each report is encrypted under an IV of its own, sent beside it: 16 random characters
		// whose UTF-8 bytes are the IV.
		private static string NewAesIV()
		{
			// Twelve random bytes encode to exactly 16 Base64 characters with no padding: 12 is a
			// multiple of 3, and 12 / 3 × 4 = 16. Base64 characters are ASCII, so the IV string is
			// 16 UTF-8 bytes, one AES block.
			byte[] bytes = new byte[12];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(bytes);
			return Convert.ToBase64String(bytes);
		}

		private string CreatePvdata(BigData data, string iv)
		{
			// Builds url, referrer, t and deviceid pairs joined with & and returns them encrypted.
			// Example: now_page home, an empty prev_page and no phone-state permission give
			// url=home&referrer=None&t=<seconds>&deviceid=unknown.
			string result = "";

			//URL
			if (data.now_page == null || "".Equals(data.now_page))
				data.now_page = "None";
			result += "url=" + data.now_page;

			//前一頁網址
			if (data.prev_page == null || "".Equals(data.prev_page))
				data.prev_page = "None";
			result += "&referrer=" + data.prev_page;

			//UTC time
			double unixTime = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
			int unixTimeStamp = Convert.ToInt32(unixTime);
			result += "&t=" + Convert.ToString(unixTimeStamp);

			//安卓 ID, 需先在 AndroidManifest.xml 加上 android.permission.READ_PHONE_STATE 權限， 並且安裝時，要申請通過 READ_PHONE_STATE 權限
			if (checkSelfPermission(Android.Manifest.Permission.ReadPhoneState) == true)
			{
				string androidId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
				result += "&deviceid=" + androidId;
			}
			else
				result += "&deviceid=unknown";

			return EncryptAES(result, iv);
		}

		/// <summary>
		/// The key and IV are the UTF-8 bytes of AES_KEY and iv, so their byte lengths must be valid
		/// AES sizes: 16, 24 or 32 bytes for the key and 16 for the IV. Padding is left at the
		/// default.
		/// </summary>
		private string EncryptAES(string source, string iv)
		{
			byte[] SrcData = Encoding.UTF8.GetBytes(source);

			RijndaelManaged RijndaelCipher = new RijndaelManaged();
			RijndaelCipher.Key = Encoding.UTF8.GetBytes(Consts.AES_KEY);
			RijndaelCipher.IV = Encoding.UTF8.GetBytes(iv);
			RijndaelCipher.Mode = CipherMode.CBC;

			ICryptoTransform Transform = RijndaelCipher.CreateEncryptor();

			// With the default PKCS7 padding, the plaintext grows to the next multiple of 16
			// bytes. Example: a 40-byte string becomes 48 bytes of ciphertext, which is 64 Base64
			// characters; a 48-byte string gets a whole extra block.
			string cipherText = Convert.ToBase64String(Transform.TransformFinalBlock(SrcData, 0, SrcData.Length));

			return cipherText;
		}

		//解密
		public static string DecryptAES(string source, string iv)
		{
			// Reverses EncryptAES. source must be Base64 text, or FormatException is thrown. iv
			// must be the string used for encryption, because in CBC mode a different IV decodes
			// the first 16 bytes wrongly.
			byte[] SrcData = System.Convert.FromBase64String(source);

			RijndaelManaged RijndaelCipher = new RijndaelManaged();
			RijndaelCipher.Key = Encoding.UTF8.GetBytes(Consts.AES_KEY);
			RijndaelCipher.IV = Encoding.UTF8.GetBytes(iv);
			RijndaelCipher.Mode = CipherMode.CBC;

			ICryptoTransform Transform = RijndaelCipher.CreateDecryptor();

			return Encoding.UTF8.GetString(Transform.TransformFinalBlock(SrcData, 0, SrcData.Length));
		}

		/// <summary>
		/// Uses ActiveNetworkInfo and returns true only when an active network is connected. Any
		/// exception is logged and gives false.
		/// </summary>
		public bool IsNetworkAvailable()
		{
			try
			{
				var cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
				NetworkInfo ni = cm.ActiveNetworkInfo;
				if (ni != null && ni.IsConnected == true)
					return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			return false;
		}

		/*========================
		 * HbHouse Request
		 *========================*/
		//取得豪宅建案資訊
		public void DoHbHouseRequest(bool isSingleRegionQuery = false, bool isGetDateGroup = false)
		{
			// Like the request wrappers below, this returns without sending anything when offline,
			// and logs exceptions instead of rethrowing them.
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoHbHouseRequest(-1, isSingleRegionQuery, isGetDateGroup);     //-1代表全部資料
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//販售中心地圖資訊
		public void DoGetHbStoreRequest(double latitude, double longitude, string activity_id = "")
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetHbStoreRequest(latitude, longitude, activity_id);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//求生活圈列表
		public void DoGetLivingAreaRequest(string county, string region)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetLivingAreaRequest(county, region);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//求縣市區域列表
		public void DoGetRegionsRequest(string county)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetRegionsRequest(county);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//期約參觀
		public void DoAppointmentRequest(string name, string sex, string phone, string deviceID, string uid)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoAppointmentRequest(name, sex, phone, deviceID, uid);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/*========================
		 * 歷史訊息 
		 *========================*/
		//歷史訊息 - 推播歷史
		public void DoMsgListRequest(string queryName, string deviceID)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoMsgListRequest(queryName, deviceID);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//歷史訊息 - 推播 Detail
		public void DoMsgDetailRequest(string queryName, string notifyID)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoMsgDetailRequest(queryName, notifyID);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//HouseDetail - 物件詳情
		public void DoGetHouseDetailRequest(string houseID)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetHouseDetailRequest(houseID);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//HouseDetail - VR連結
		public void DoGetVrLinkRequest(string houseId)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetVrLinkRequest(houseId);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//取得最新消息列表
		public void DoGetActivitiesRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetActivitiesRequest();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//取得设置清单 
		public void DoGetSettingsRequest(string playId, string ostype)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetSettingsRequest(playId, ostype, false, null);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// Queries settings only when a player id has been saved, passing along the settings stored
		/// locally.
		/// </summary>
		public void CheckIsGetSettingsRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				string playId = LoadOneSignalPlayerId();
				if (playId != "")
				{
					ASSettings settings = LoadSettingsCondition();
					ASRequestManager.Instance().CheckIsGetSettingsRequest(playId, "android", settings);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//寫入设置清单
		public void DoSetSettingsRequest(string playId, string ostype, ASSettings settings)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoSetSettingsRequest(playId, ostype, settings);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//寫入用戶縣市區域設定 (查詢條件)
		public void DoSetUserQueryRequest(string playId, string county, string region)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoSetUserQueryRequest(playId, "android", county, region);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//由於分區查詢
		public async void SetUserQueryFromLocation(LatLng latlng, bool send = true)
		{
			// Reverse-geocodes the point in Traditional Chinese, asking for one address. It writes
			// the AdminArea as county and the Locality as region into the shared ASRequestManager
			// condition, then uploads them when send is true. An empty result throws on index 0
			// and is only logged. Being async void, it cannot be awaited.
			try
			{
				//Only needtaiwan city and region
				var geocoder = new Geocoder(this, Locale.TraditionalChinese);
				var addressList = await geocoder.GetFromLocationAsync(latlng.Latitude, latlng.Longitude, 1);
				var county = addressList[0].AdminArea;
				var region = addressList[0].Locality;

				ASRequestManager.Instance().mCondition.county = county;
				ASRequestManager.Instance().mCondition.region = region;
				if (send == true)
				{
					string playId = LoadOneSignalPlayerId();
					DoSetUserQueryRequest(playId, county, region);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//取得推播通知-訂閱狀況
		public void DoGetNotificationSubscribedRequest(string playId)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetNotificationSubscribedRequest(playId, "android");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//取得推播通知-訂閱更新
		public void DoSetNotificationSubscribedRequest(string playId, bool search, bool suggest)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoSetNotificationSubscribedRequest(playId, "android", search, suggest);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//未讀消息清除-訂閱列表
		public void DoCleanSearchUnreadRequest()
		{
			// The unread-clearing methods differ only in the category sent: search, suggest,
			// article, activity, new_message or all. Each is tied to the saved player id, which is
			// empty if none has been saved.
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}

				string playId = LoadOneSignalPlayerId();
				ASRequestManager.Instance().DoCleanSubscribeUnreadRequest(playId, "android", "search");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//未讀消息清除-猜您列表
		public void DoCleanSuggestUnreadRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}

				string playId = LoadOneSignalPlayerId();
				ASRequestManager.Instance().DoCleanSubscribeUnreadRequest(playId, "android", "suggest");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// 此為最新消息tab的未讀消息
		/// </summary>
		//未讀消息清除-文章列表
		public void DoCleanArticleUnreadRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}

				string playId = LoadOneSignalPlayerId();
				ASRequestManager.Instance().DoCleanSubscribeUnreadRequest(playId, "android", "article");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// 此為「最新消息」tab-》「活動推播」的未讀消息
		/// </summary>
		//未讀消息清除-活動列表
		public void DoCleanActivityUnreadRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}

				string playId = LoadOneSignalPlayerId();
				ASRequestManager.Instance().DoCleanSubscribeUnreadRequest(playId, "android", "activity");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// 此為「最新消息」tab-》「簡訊推播」的未讀消息
		/// </summary>
		//未讀消息清除-簡訊列表
		public void DoCleanNewMessageUnreadRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}

				string playId = LoadOneSignalPlayerId();
				ASRequestManager.Instance().DoCleanSubscribeUnreadRequest(playId, "android", "new_message");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//未讀消息清除-全部
		public void DoCleanAllUnreadRequest()
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}

				string playId = LoadOneSignalPlayerId();
				ASRequestManager.Instance().DoCleanSubscribeUnreadRequest(playId, "android", "all");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// 取得「最新消息」tab的消息推播設定
		/// </summary>
		/// <param name="playId">Play identifier.</param>
		public void DoGetNotificationSubscribedRequestByNews(string playId)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoGetNotificationSubscribedRequestByNews(playId, "android");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// 寫入「最新消息」tab的推播消息設定
		/// </summary>
		/// <param name="playId">Play identifier.</param>
		public void DoSetNotificationSubscribedRequestByNews(string playId, bool article, bool activity, bool new_message)
		{
			try
			{
				if (IsNetworkAvailable() == false)
				{
					return;
				}
				ASRequestManager.Instance().DoSetNotificationSubscribedRequestByNews(playId, "android", article, activity, new_message);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		//獲取 GooglePlayStore 建案信箱版本
		public void DoGetHbVersionFromGooglePlayStore(string app_id)
		{
			// Unlike the other request wrappers this one has no try block, so exceptions from the
			// request manager reach the caller.
			if (IsNetworkAvailable() == false)
			{
				return;
			}
			ASRequestManager.Instance().DoGetHbVersionFromGooglePlayStore(app_id);
		}

		/// <summary>
		/// API 需要如下敏感性权限： ACCESS_COARSE_LOCATION 、 WRITE_EXTERNAL_STORAGE 、 GET_ACCOUNTS、 READ_PHONE_STATE
		/// 如果 Android 系统版本低于 API 23，在安装的时候已经自动授权，
		/// 如果Android 系统版本大于或等于API 23，除了在 AndroidManifest.xml 中静态注册，还需要在运行时动态申请，用户通过弹出的权限对话框确认是否授予该权限，否则无法使用相关功能。
		/// 在获取用户授权状态后，代码中想要判断API是否有权访问，需要检查授权状态，可以使用 AndroidX.Core.Content.ContextCompat 类的CheckSelfPermission方法来检查授权状态
		/// 要请求授权，可以使用AndroidX.Core.App.ActivityCompat.RequestPermissions
		/// 在第一次请求授权后，不再重复请求，因为如果用户拒绝，之后的请求会一直被拒绝
		/// </summary>
		private bool permission_requested = false;
		public bool checkSelfPermission(string permission)
		{
			// Build.VERSION.Sdk is parsed as an integer. Below 23 the permission was granted at
			// install, so true is returned without checking. From 23 on, ContextCompat reports the
			// runtime grant state.
			int sdk = int.Parse(Android.OS.Build.VERSION.Sdk);
			if (sdk < 23)
			{
				return true;
			}
			else
			{
				if (ContextCompat.CheckSelfPermission(this, permission) != Android.Content.PM.Permission.Granted)
				{
					return false;
				}
				return true;
			}
			// if return is false, should call requestPermissions()
		}

		//Google Maps API
		private static string[] permissions =
		{
		  Android.Manifest.Permission.AccessFineLocation,
		  Android.Manifest.Permission.AccessCoarseLocation,
		  Android.Manifest.Permission.WriteExternalStorage,
		  Android.Manifest.Permission.GetAccounts,
		  Android.Manifest.Permission.ReadPhoneState,
		};

		public bool checkSelfPermissions()
		{
			int sdk = int.Parse(Android.OS.Build.VERSION.Sdk);
			if (sdk < 23)
			{
				return true;
			}
			else
			{
				// True only when all five listed permissions are granted. The loop stops at the
				// first missing one, leaving isGrant false.
				bool isGrant = true;
				foreach (string permission in permissions)
				{
					isGrant = this.checkSelfPermission(permission);
					if (isGrant == false)
						break;
				}
				return isGrant;
			}
			// if return is false, should call requestPermissions()
		}

		/// <summary>
		/// Asks at most once per process, and only for the listed permissions not yet granted, with
		/// request code 1. The answer arrives in the activity's OnRequestPermissionsResult. Later
		/// calls return at once even if some permissions were denied.
		/// </summary>
		public void requestPermissions(Activity activity)
		{
			int sdk = int.Parse(Android.OS.Build.VERSION.Sdk);
			if (sdk < 23)
			{
				return;
			}

			// is permission_requested, should not call requestPermissions() again.
			if (permission_requested == true)
			{
				return;
			}

			permission_requested = true;

			List<string> requestPermission = new List<string>();
			foreach (string permission in permissions)
			{
				if (this.checkSelfPermission(permission) == false)
				{
					requestPermission.Add(permission);
				}
			}
			if (requestPermission.Count > 0)
				ActivityCompat.RequestPermissions(activity, requestPermission.ToArray(), 1);  // requestCode = 1
		}

		public string GetDeviceId()
		{
			string deviceId = "";
			//Android 8.0(Android O) 获取IMEI 和 SERIAL是未知
			// Without the phone-state permission the IMEI can't be read either: the Android ID is used.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.O || checkSelfPermission(Android.Manifest.Permission.ReadPhoneState) == false)
				deviceId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
			else
			{
				// Only reached below Android O with READ_PHONE_STATE granted, where
				// TelephonyManager.DeviceId returns the hardware identifier.
				TelephonyManager mTelephonyMgr = (TelephonyManager)GetSystemService(Android.Content.Context.TelephonyService);
				deviceId = mTelephonyMgr.DeviceId;
			}

			return deviceId;
		}
	}
}
