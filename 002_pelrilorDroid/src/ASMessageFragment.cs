/*
 * Runs the message list. On resume it subscribes to the list and detail replies, asks for this
 * device's messages and clears the article and new-message unread counts. The list reply replaces
 * mList and the rows together. A tap either requests the full message, whose reply is shown in an
 * alert, or opens the listing detail with the listing messages stored on the application for
 * stepping through. OnStop unsubscribes both replies.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
    /// <summary>
    /// The message list of this device. A message about a listing opens the listing; any other
    /// message is fetched and shown in full.
    /// </summary>
    public class ASMessageFragment : Fragment
    {
        // Query names of the message list and detail queries.
        private const string QUERY_LIST = "GetNotifyObjects";
        private const string QUERY_DETAIL = "GetNotifyObjectDetail";

        private ListView mListView;
        private List<ASNotification> mList = new List<ASNotification>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_as_message, container, false);
            mListView = view.FindViewById<ListView>(Resource.Id.message_list);
            mListView.ItemClick += OnItemClick;
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed before the requests below so their replies are handled; replies count
            // only between resume and stop.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASNotification>>(this, Consts.N_GET_NOTIFY_OBJECT, (sender, list) =>
            {
                mList = list;
                string[] rows = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    rows[i] = list[i].date + "  " + list[i].title;
                }
                mListView.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, rows);
            });
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, ASNotification>(this, Consts.N_GET_NOTIFY_DETAIL, (sender, notify) =>
            {
                ((MainApplication)Activity.Application).ShowAlert(Activity, notify.title, notify.content);
            });

            MainApplication app = (MainApplication)Activity.Application;
            app.DoMsgListRequest(QUERY_LIST, app.GetDeviceId());
            app.DoCleanArticleUnreadRequest();
            app.DoCleanNewMessageUnreadRequest();
        }

        public override void OnStop()
        {
            base.OnStop();
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASNotification>>(this, Consts.N_GET_NOTIFY_OBJECT);
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, ASNotification>(this, Consts.N_GET_NOTIFY_DETAIL);
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ASNotification notify = mList[e.Position];
            MainApplication app = (MainApplication)Activity.Application;
            // An empty objectID marks a message with no listing. Its full text comes back through
            // the N_GET_NOTIFY_DETAIL subscription and is shown as an alert.
            if (notify.objectID == "")
            {
                app.DoMsgDetailRequest(QUERY_DETAIL, notify.notifyID);
                return;
            }

            // The detail screen steps through the listings of these messages ("next" button).
            List<ASNotification> houses = mList.FindAll(item => item.objectID != "");
            app.mHouseDetailNotifyArray = houses;
            Intent intent = new Intent(Activity, typeof(ASHouseDetailActivity));
            intent.PutExtra("HouseID", notify.objectID);
            intent.PutExtra("isFromMessage", true);
            // The index counts only listing messages. For example, with messages A (listing), B
            // (none) and C (listing), tapping C gives houses [A, C] and CurrentIndex 1, though
            // e.Position is 2.
            intent.PutExtra("CurrentIndex", houses.IndexOf(notify));
            // prev_page is read from the hosting activity's intent, because a fragment has no
            // intent of its own.
            intent.PutExtra("prev_page", Activity.Intent.GetStringExtra("now_page"));
            intent.PutExtra("now_page", Consts.kBdScreenHouseDetail);
            StartActivity(intent);
        }
    }
}
