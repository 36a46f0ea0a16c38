/*
 * Shows a loan calculator as a list whose header holds two price texts and two chart views, with
 * the form rows supplied by ASLoansCalcAdapter. The calculate button hands the work to the
 * adapter. ResetChartView takes two prices and two end offsets, writes the prices with thousands
 * separators, and starts two self-reposting actions that raise each chart's offset in small steps
 * until it reaches its end. The chart views and the animation state are static, so they are shared
 * by every instance and point to the header built last.
 */
using System;

using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json.Linq;
using Android.Content;

namespace pelrilor.Droid
{
    public class ASLoansCalcFragment : Fragment
    {
        private ListView mListView;
        private ASLoansCalcAdapter mAdapter;

        /// <summary>
        /// Static so the static animation actions can reach them; getListHeaderView replaces them
        /// each time a header is inflated.
        /// </summary>
        private static LoansCalcChartView mChartViewInDate;
        private static LoansCalcChartView mChartViewOutDate;
        /// <summary>
        /// Percent labels drawn on the charts, computed once per ResetChartView call from the end
        /// offsets.
        /// </summary>
        private static string mPercentEndIn = "0%";
        private static string mPercentEndOut = "0%";
        private static float mOffsetEndIn = 0.0f;
        private static float mOffsetEndOut = 0.0f;
        /// <summary>
        /// Current animated offsets; each action draws at the current value, then adds 0.0005 and
        /// re-posts itself while the offset is below its end.
        /// </summary>
        private static float mOffsetIn = 0.0f;
        private static float mOffsetOut = 0.0f;
        private TextView mTextPriceInDate;
        private TextView mTextPriceOutDate;
        /// <summary>
        /// Replaced by the pixel size of the chart text dimension when the header is built.
        /// </summary>
        private static int mChartTextSize = 1;
        private string mPriceStr = "0";
        private bool isFromMenu;

        private static Handler mHandler = new Handler();
        private const long mDelayInMillis = 20;

        private static Action delayResetChartInView = () =>
        {
            try
            {
                mChartViewInDate.SetOffset(mOffsetIn, false, mPercentEndIn, mChartTextSize);

                // With an end of 0.35, about 700 steps of 0.0005 are drawn 20 ms apart, so the
                // fill takes roughly 14 seconds; an end of 0 or less draws once at 0 and stops.
                if (mOffsetIn < mOffsetEndIn)
                {
                    mOffsetIn += 0.0005f;
                    mHandler.PostDelayed(delayResetChartInView, mDelayInMillis);
                }
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        };

        private static Action delayResetChartOutView = () =>
        {
            try
            {
                // Same as the in-date chart, but passes true as the second argument and uses the
                // out-date state.
                mChartViewOutDate.SetOffset(mOffsetOut, true, mPercentEndOut, mChartTextSize);

                if (mOffsetOut < mOffsetEndOut)
                {
                    mOffsetOut += 0.0005f;
                    mHandler.PostDelayed(delayResetChartOutView, mDelayInMillis);
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        };

        public ASLoansCalcFragment()
        {
            isFromMenu = true;
        }

        /// <summary>
        /// The price string and flag are kept only to be passed to the adapter in OnCreateView.
        /// </summary>
        public ASLoansCalcFragment(string priceStr, bool isFromMenu)
        {
            this.mPriceStr = priceStr;
            this.isFromMenu = isFromMenu;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.atom_as_new_loans_calc, container, false);

            mListView = view.FindViewById<ListView>(Resource.Id.ListView);

            var header = getListHeaderView();

            mAdapter = new ASLoansCalcAdapter(this.Activity, this.mPriceStr, this.isFromMenu, this);

            mListView.AddHeaderView(header);
            mListView.Divider = null;
            mListView.DividerHeight = 0;

            mListView.Adapter = mAdapter;

            var buttonCalculate = view.FindViewById<Button>(Resource.Id.ButtonCalculate);
            buttonCalculate.Click += (object sender, EventArgs e) =>
            {
                mAdapter.CalculateLoans();
            };

            return view;
        }

        private View getListHeaderView()
        {
            // Set here because both static animation actions pass this size to their chart.
            mChartTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.atom_as_chart_text_size);

            var inflater = this.Activity.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            View header = inflater.Inflate(Resource.Layout.atom_as_new_loans_calc_header, null);

            header.SetBackgroundColor(Android.Graphics.Color.Rgb(247, 247, 247));

            mTextPriceInDate = header.FindViewById<TextView>(Resource.Id.calcPriceInDate);
            mTextPriceOutDate = header.FindViewById<TextView>(Resource.Id.calcPriceOutDate);
            mChartViewInDate = header.FindViewById<LoansCalcChartView>(Resource.Id.calcChartInDate);
            mChartViewOutDate = header.FindViewById<LoansCalcChartView>(Resource.Id.calcChartOutDate);

            return header;
        }

        public void ClearAction()
        {
            mAdapter.ClearData();
        }

        public void ResetChartView(int priceInDate, int priceOutDate, float offsetEndIn, float offsetEndOut)
        {
            try
            {
                mOffsetEndIn = offsetEndIn;
                mOffsetIn = 0.0f;

                mOffsetEndOut = offsetEndOut;
                mOffsetOut = 0.0f;

                // End offsets are fractions: 0.347 gives Math.Round(34.7) = 35, shown as "35%".
                mPercentEndIn = System.Convert.ToString(Java.Lang.Math.Round(mOffsetEndIn * 100)) + "%";
                mPercentEndOut = System.Convert.ToString(Java.Lang.Math.Round(mOffsetEndOut * 100)) + "%";

                mTextPriceInDate.Text = "NT$ " + convertToPriceString(priceInDate);
                mTextPriceOutDate.Text = "NT$ " + convertToPriceString(priceOutDate);

                // Both chains start 20 ms later on the static handler; a call while they run
                // resets both offsets to 0 and posts another chain for each chart.
                mHandler.PostDelayed(delayResetChartInView, mDelayInMillis);
                mHandler.PostDelayed(delayResetChartOutView, mDelayInMillis);
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        private string fillPriceStr(string priceStr)
        {
            string tmpStr = "";

            try
            {
                tmpStr = priceStr;

                int length = priceStr.Length;
                // Left-pads a digit group to three characters: "5" becomes "005", and strings of
                // three or more characters are returned unchanged.
                for (int i = length; i < 3; ++i)
                {
                    tmpStr = "0" + tmpStr;
                }
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e);
            }

            return tmpStr;
        }

        private string convertToPriceString(int price)
        {
            try
            {
                // Splits the number into three-digit groups from the right. For 1234567: 567, then
                // 1234 gives the group 234, then 1 is left and written unpadded, giving
                // "1,234,567"; 1005 gives "1,005". A price of 0 gives "000" because the lowest
                // group is always padded.
                var lower_difit = 1000;

                string priceStr = System.Convert.ToString(price % lower_difit);
                priceStr = fillPriceStr(priceStr);

                int round = price / lower_difit;

                while (round >= lower_difit)
                {
                   string rounStr = System.Convert.ToString(round % lower_difit);
                    rounStr = fillPriceStr(rounStr);

                    priceStr = rounStr + "," + priceStr;

                    round = round / lower_difit;
                }

                if (round > 0)
                {
                    priceStr = round.ToString() + "," + priceStr;
                }

                return priceStr;
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e);
                return "";
            }
        }
    }
}
