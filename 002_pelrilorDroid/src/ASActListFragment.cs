/*
 * Shows the event list. On resume it subscribes to the event-list reply, asks the application for
 * the events and clears their unread count; the reply then fills both mList and the rows. A tap,
 * or a pushed id that matches an event, hands the event to ShowActivity, which stores it on the
 * application and shows it in an alert. The pushed id is used at most once.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace pelrilor.Droid
{
    /// <summary>
    /// The activity (event) list; a row shows the event. The activity named by the push that
    /// opened the page is shown as soon as the list arrives.
    /// </summary>
    public class ASActListFragment : Fragment
    {
        private ListView mListView;
        private List<ASActivity> mList = new List<ASActivity>();
        /// <summary>
        /// Id of the event named by the push; "" means none. It is emptied after the first list
        /// arrives, so later refreshes do not show that event again.
        /// </summary>
        private string mAutoPushUid;

        public ASActListFragment(string autoPushUid)
        {
            mAutoPushUid = autoPushUid ?? "";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_as_act_list, container, false);
            mListView = view.FindViewById<ListView>(Resource.Id.act_list);
            // e.Position indexes mList, which the reply replaces together with the adapter, so
            // rows and events stay aligned; before the first reply there are no rows to tap.
            mListView.ItemClick += (sender, e) => ShowActivity(mList[e.Position]);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed before the request below so the reply is not missed. OnStop unsubscribes,
            // so a reply that arrives after the page stops updates nothing.
            Xamarin.Forms.MessagingCenter.Subscribe<ASRequestManager, List<ASActivity>>(this, Consts.N_GET_ACTIVIES_OK, (sender, list) =>
            {
                mList = list;
                string[] rows = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    rows[i] = list[i].date + "  " + list[i].name;
                }
                mListView.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, rows);

                // activityId may still carry the quotes of its JSON string.
                ASActivity pushed = list.Find(item => mAutoPushUid != "" && item.activityId.Trim('"') == mAutoPushUid);
                mAutoPushUid = "";
                if (pushed != null)
                {
                    ShowActivity(pushed);
                }
            });

            MainApplication app = (MainApplication)Activity.Application;
            app.DoGetActivitiesRequest();
            app.DoCleanActivityUnreadRequest();
        }

        public override void OnStop()
        {
            base.OnStop();
            Xamarin.Forms.MessagingCenter.Unsubscribe<ASRequestManager, List<ASActivity>>(this, Consts.N_GET_ACTIVIES_OK);
        }

        private void ShowActivity(ASActivity activity)
        {
            MainApplication app = (MainApplication)Activity.Application;
            app.mActivity = activity;
            app.ShowAlert(Activity, activity.name, activity.date + " " + activity.time + "\n" + activity.address + "\n\n" + activity.introduction);
        }
    }
}
