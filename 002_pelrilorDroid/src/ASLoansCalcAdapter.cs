/*
 * Backs a four-row list of editable loan inputs: term and grace period in years, loan amount in
 * units of ten thousand, and annual rate in percent. It also computes the payment figures from
 * those inputs. Each row copies its field's text into one of four string fields through a
 * TextChanged handler kept on the row's ViewHolder. CalculateLoans parses those strings and works
 * out the interest-only monthly payment for the grace period and the level monthly payment after
 * it. It then passes both, with two ratios, to the owning fragment's ResetChartView. ClearData
 * empties every input, rebinds the rows and recalculates.
 */
using System;

using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Text;
using Java.Lang;

using pelrilor;

namespace pelrilor.Droid
{
	public class ASLoansCalcAdapter : BaseAdapter
	{
		private LayoutInflater mInflater;

		/// <summary>
		/// The inputs are kept as raw text, so an empty field stays empty; they are parsed only in
		/// CalculateLoans.
		/// </summary>
		private string mTotalYears = "";
		private string mGrace = "";
		private string mLoans = "";
		private string mInterestRate = "";
		private double mPrice;

		private bool isFromMenu;

		private ASLoansCalcFragment mLoansCalcFragment;

		public ASLoansCalcAdapter (Context context, string priceStr, bool isFromMenu, ASLoansCalcFragment loansCalcFragment)
		{
			mInflater = LayoutInflater.From(context);

			this.isFromMenu = isFromMenu;

			// From the menu or with no price, or one that is no number (e.g. "面議"), all fields
			// start empty; otherwise they are prefilled from the listing price.
			if ( this.isFromMenu || ! double.TryParse ( priceStr, out mPrice ) ) {
				mPrice = 0;
			}
			else {
				//---
				mTotalYears = "20";
				mGrace = "2";

				// The loan defaults to 70% of the price in the same unit; for example, a price of
				// "1000" gives "700".
				mLoans = (mPrice * 0.7).ToString();
				mInterestRate = "2.5";
			}

			mLoansCalcFragment = loansCalcFragment;

			//---
			CalculateLoans ();
		}

		public override int Count
		{
			get { 
				// The row count is fixed at four, matching the positions 0 to 3 handled in
				// GetView.
				return 4; 
			}
		}

		/// <summary>
		/// Rows carry no item objects; GetView reads the four string fields directly.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			return 0;
		}

		public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
		{
			ViewHolder holder = null;

			if (convertView == null)
			{
				holder = new ViewHolder ();

				convertView = mInflater.Inflate(Resource.Layout.item_loans_calc_list, null);
				// The holder is stored on the view so that a recycled convertView reuses its
				// looked-up children.
				convertView.Tag = holder;

				holder.textViewTitle = (TextView) convertView.FindViewById(Resource.Id.textview_title);
				holder.textViewUnit = (TextView) convertView.FindViewById(Resource.Id.textview_unit);
				holder.editTextValue = (EditText) convertView.FindViewById(Resource.Id.edittext_value);
				holder.layoutLine = (LinearLayout) convertView.FindViewById (Resource.Id.layout_line);
			}
			else
			{
				holder = convertView.Tag as ViewHolder;
			}
				
			//---
			holder.layoutLine.Visibility = ViewStates.Visible;
			// The handler of the row's last bind is removed before the text is set, and this bind's
			// added after it, so a recycled view writes only into the field of the row it shows.
			holder.editTextValue.TextChanged -= holder.textChanged;

			if ( position == 0 ) {
				holder.textViewTitle.Text = "貸款年限";
				holder.textViewUnit.Text = "年";
				holder.editTextValue.Text = mTotalYears;
				// The delegate captures this holder and copies the field's whole text on every
				// change.
				holder.textChanged = delegate {
					mTotalYears = holder.editTextValue.Text;
				};
			}
			else if ( position == 1 ) {
				holder.textViewTitle.Text = "寬限期";
				holder.textViewUnit.Text = "年";
				holder.editTextValue.Text = mGrace;
				holder.textChanged = delegate {
					mGrace = holder.editTextValue.Text;
				};
			}
			else if ( position == 2 ) {
				holder.textViewTitle.Text = "貸款金額";
				holder.textViewUnit.Text = "萬元";
				holder.editTextValue.Text = mLoans;
				holder.textChanged = delegate {
					mLoans = holder.editTextValue.Text;
				};
			}
			else if ( position == 3 ) {
				holder.textViewTitle.Text = "貸款利率";
				holder.textViewUnit.Text = "%";
				holder.editTextValue.Text = mInterestRate;
				holder.textChanged = delegate {
					mInterestRate = holder.editTextValue.Text;
				};

				// Only the last row hides its divider; the reset to Visible at the top of each
				// bind keeps a recycled view from carrying this over.
				holder.layoutLine.Visibility = ViewStates.Gone;
			}
			holder.editTextValue.TextChanged += holder.textChanged;

			return convertView;
		}

		//--------------------------------------------------
		// ViewHolder
		//--------------------------------------------------
		public class ViewHolder : Java.Lang.Object
		{
			public TextView textViewTitle;
			public TextView textViewUnit;

			public EditText editTextValue;
			/// <summary>
			/// The delegate is kept here so the next bind can remove exactly the handler it added.
			/// </summary>
			public EventHandler<TextChangedEventArgs> textChanged;

			public LinearLayout layoutLine;
		}

		//--------------------------------------------------
		// ClearData
		//--------------------------------------------------
		public void ClearData () {
			mTotalYears = "";
			mGrace = "";
			mLoans = "";
			mInterestRate = "";
			// NotifyDataSetInvalidated makes the rows rebind and show the emptied strings.
			mPrice = 0;

			//---
			NotifyDataSetInvalidated ();

			//---
			CalculateLoans ();
		}

		//--------------------------------------------------
		// CalculateLoans
		//--------------------------------------------------
		public void CalculateLoans () {

			// 貸款
			// A value that is empty or no number (e.g. ".") counts as 0.
			float lLoanVal = 0;
			// The amount is entered in ten-thousands, so "700" becomes 7,000,000.
			if ( float.TryParse ( mLoans, out lLoanVal ) ) {
				lLoanVal = lLoanVal * 10000;
			}

			// 寬限期
			int lGraceByMonth = 0;
			double lGrace;
			if ( double.TryParse ( mGrace, out lGrace ) ) {
				// Years may have a fraction: 1.5 years are 18 months.
				lGraceByMonth = System.Convert.ToInt32 ( lGrace * 12 );
			}

			// 年限
			int lYearByMonth = 0;
			double lYears;
			if ( double.TryParse ( mTotalYears, out lYears ) ) {
				// The grace months come off the term; for example, 20 years with a 2-year grace
				// period leaves 240 − 24 = 216 repayment months.
				lYearByMonth = System.Convert.ToInt32 ( lYears * 12 ) - lGraceByMonth;
			}

			// 利率
			double lRateVal = 0;
			float lRate;
			if ( float.TryParse ( mInterestRate, out lRate ) ) {
				// The annual percent becomes a monthly fraction; for example, 2.5 gives 0.025 / 12
				// ≈ 0.0020833.
				lRateVal = lRate / 100.0 / 12.0;
			}

			//---
			double lPrincpiteVal = 1 + lRateVal;
			double lPowerVal = System.Math.Pow ( lPrincpiteVal, lYearByMonth );
			// This is the level-payment factor r(1+r)^n / ((1+r)^n − 1). A rate of 0 makes it NaN,
			// and zero months make it infinite.
			double lPaymentFactorVal = ( lPowerVal * lRateVal ) / ( lPowerVal - 1 );

			// 寬限期本息
			int lInterestVal = System.Convert.ToInt32 ( lLoanVal * lRateVal );

			// 本利和
			int lInterestAndPricipiteVal = 0;
			try {
				// For example, 7,000,000 over 216 months at 2.5% gives roughly 40,300 per month. A
				// NaN or infinite factor makes Convert.ToInt32 throw, and the catch leaves 0.
				lInterestAndPricipiteVal = System.Convert.ToInt32( lLoanVal * lPaymentFactorVal );
			}
			catch ( System.Exception e ) {
				e.ToString ();
			}

			// 自備款比率
			float lPerExtraMoney = 0;
			// The ratio is the monthly payment per unit of loan, for example 40,277 / 7,000,000 ≈
			// 0.00575. It stays 0 whenever there is a grace period.
			if ( ! mLoans.Equals ("") && lGraceByMonth == 0 ) {
				lPerExtraMoney = lInterestAndPricipiteVal / lLoanVal;
			}

			// 自備款比率 (含寬限期)
			float lPerExtraMoneyGracePeriod = 0;
			if ( ! mLoans.Equals ("") ) {
				// This adds the grace-period interest to the payment, for example (14,583 +
				// 40,277) / 7,000,000 ≈ 0.0078.
				lPerExtraMoneyGracePeriod = ( lInterestVal + lInterestAndPricipiteVal ) / lLoanVal;
			}

			mLoansCalcFragment.ResetChartView ( lInterestVal, lInterestAndPricipiteVal, lPerExtraMoney, lPerExtraMoneyGracePeriod );
		}
	}
}
