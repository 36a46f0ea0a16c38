/*
 * Routes each app launch: on the first launch it clears the stored "intro" flag and opens the
 * teaching screens, otherwise it asks the application to open the page at CurPageIndex, falling
 * back to index 0 when that is negative. It then finishes, and with NoHistory set it is not kept
 * on the back stack.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace pelrilor.Droid
{
    [Activity(Label = "@string/app_name", MainLauncher = true, Icon = "@drawable/icon", NoHistory = true, Exported = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ASSplashActivity : Activity
	{
		static readonly string TAG = "X:" + typeof (ASSplashActivity).Name;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);	

			try {
				ISharedPreferences shared = this.GetSharedPreferences(Consts.K_SHARED_PREFERENCES, 0);
				bool isFirstOpenApp = shared.GetBoolean("intro", true);
				if (isFirstOpenApp) {
					shared.Edit().PutBoolean("intro", false).Apply();
					Intent intent = new Intent(Android.App.Application.Context, typeof(ASTeachActivity));
     				this.StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.toptobottom02, Resource.Animation.toptobottom01);
				} else {
					int index = ((MainApplication)this.Application).CurPageIndex;
					bool isNewLoad = true;
					if (index < 0) {
						index = 0;
					}
					((MainApplication)this.Application).OpenPageWithIndex(this, index, "", "", isNewLoad);
				}
				Finish ();
			} catch (Exception ex) {
				System.Console.WriteLine (ex);
			}
		}
	}
}
