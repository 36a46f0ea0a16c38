/*
 * Runs a bubble-level screen in which the accelerometer moves a ball image over a background.
 * OnResume registers for accelerometer updates and OnPause unregisters. Each reading is smoothed
 * and mapped to a pixel offset from a centered origin that initViews computes once. The toolbar
 * back button and the Back key both close the screen with a slide-down exit.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Animation;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Console = System.Console;

namespace pelrilor.Droid
{
    [Activity(Label = "ASLevelerActivity", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ASLevelerActivity : AppCompatActivity, ISensorEventListener
    {
        private static readonly object mSyncLock = new object();
        private const int AccelerometerFrequency = 10;
        /// <summary>
        /// Weight given to each new reading during smoothing. At 0.5, the new reading and the
        /// previous smoothed value count equally.
        /// </summary>
        private const float FilteringFactor = .5f;
        private ImageView mLevelerBgView;
        private ImageView mLevelerBallView;

        /// <summary>
        /// Smoothed accelerometer values for each axis, carried over from one reading to the next.
        /// </summary>
        private double mAcceX;
        private double mAcceY;
        private double mAcceZ;
        /// <summary>
        /// The ball's position in pixels when the device lies flat.
        /// </summary>
        private float mOriginX;
        private float mOriginY;

        private SensorManager mSensorManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_leveler);
            InitNavigationBarItems();
            initViews();

            BigData mBigData = new BigData(Consts.kBdLogType_PageView, "");
            mBigData.prev_page = Intent.GetStringExtra("prev_page");
            mBigData.now_page = Intent.GetStringExtra("now_page");
            ((MainApplication)Application).ReportBigData(mBigData);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            mSensorManager.RegisterListener(this, mSensorManager.GetDefaultSensor(SensorType.Accelerometer),
                SensorDelay.Ui);
        }

        protected override void OnPause()
        {
            base.OnPause();
            mSensorManager.UnregisterListener(this);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                Finish();
                OverridePendingTransition(Resource.Animation.activity_still, Resource.Animation.translate_down);
                return false;
            }

            return base.OnKeyDown(keyCode, e);
        }

        private void InitNavigationBarItems()
        {
            View navbar = FindViewById(Resource.Id.top_navbar);
            navbar.Visibility = ViewStates.Visible;

            TextView title = (TextView)FindViewById(Resource.Id.toolbar_title);
            title.Text = "水平儀";

            ImageButton backButton = FindViewById<ImageButton>(Resource.Id.toolbar_back);
            backButton.Click += OnClickListener;

            Button editButton = FindViewById<Button>(Resource.Id.toolbar_edit);
            editButton.Visibility = ViewStates.Gone;
        }

        private void initViews()
        {
            // "sensor" is the system service name for the SensorManager. initViews must run before
            // OnResume registers with it.
            mSensorManager = (SensorManager)GetSystemService("sensor");
            mLevelerBgView = FindViewById<ImageView>(Resource.Id.leveler_bg);
            mLevelerBallView = FindViewById<ImageView>(Resource.Id.leveler_ball);

            Android.Util.DisplayMetrics dm = Resources.DisplayMetrics;
            int width = dm.WidthPixels;
            int height = dm.HeightPixels;
            float density = Resources.DisplayMetrics.Density;
            // The origin is half the screen minus 14 dp across and 52 dp down. For example, a
            // width of 1080 px at density 3 gives 540 − 42 = 498 px. Width and height are halved
            // by integer division first.
            mOriginX = width / 2 - (7 + 7) * density;
            mOriginY = height / 2 - (26 + 26) * density;
        }

        private void OnClickListener(object sender, EventArgs e)
        {
            try
            {
                View v = sender as View;
                int id = v.Id;
                switch (id)
                {
                    case Resource.Id.toolbar_back:
                        Finish();
                        OverridePendingTransition(Resource.Animation.activity_still, Resource.Animation.translate_down);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Accuracy changes are ignored.
        /// </summary>
        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        public void OnSensorChanged(SensorEvent e)
        {
            try
            {
                if (e.Sensor.Type != SensorType.Accelerometer)
                {
                    return;
                }

                lock (mSyncLock)
                {
                    // Low-pass filter: starting from 0, two readings of 2 move the value to 1 and
                    // then to 1.5, approaching 2.
                    mAcceX = e.Values[0] * FilteringFactor + (mAcceX * (1.0f - FilteringFactor));
                    mAcceY = e.Values[1] * FilteringFactor + (mAcceY * (1.0f - FilteringFactor));
                    mAcceZ = e.Values[2] * FilteringFactor + (mAcceZ * (1.0f - FilteringFactor));

                    float density = Resources.DisplayMetrics.Density;
                    // X tilt moves the ball right, and Y tilt moves it up because Y is negated. At
                    // density 2, a smoothed value of 1.5 shifts the ball 1.5 × 120 / 2 = 90 px.
                    float posX = mOriginX + (float)(mAcceX * 120.0 / density);
                    float posY = mOriginY + (float)(mAcceY * -120.0 / density);

                    mLevelerBallView.SetX(posX);
                    mLevelerBallView.SetY(posY);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
