/*
 * Draws a vertical bar gauge. A grey rounded rectangle is inset 25 pixels on each side and is
 * filled from the bottom by a red or lime rectangle. The fill's height is the fraction mOffset of
 * the inner area, and a text label sits above the fill's top. SetOffset stores the fraction,
 * colour, label and text size, then invalidates the view so OnDraw repaints with them.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace pelrilor.Droid
{
	public class LoansCalcChartView : View
	{
		private float mOffset;
		private bool isRed;
		/// <summary>
		/// The text size stays at 1 until SetOffset supplies a real size.
		/// </summary>
		private int mTextSize = 1;
		private string mPercent = "0%";

		public LoansCalcChartView(Context context) : base(context)
		{
			Initialize();
		}

		public LoansCalcChartView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public LoansCalcChartView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			//--- confirm new image view region
			float roundSizeX = 3;

			float offsetX = 25;
			float offsetY = 25;

			float lNewSizeX = this.Width - offsetX * 2;
			float lNewSizeY = this.Height - offsetY * 2;

			// The blank space sits above the fill; for example, a height of 250 gives an inner
			// height of 200, and an offset of 0.75 leaves 50 blank.
			float lBlankY = lNewSizeY * ( 1 - mOffset );

			//--- 
			Paint lPaint = new Paint ();
			lPaint.Color = Color.Rgb (196, 196, 196);
			lPaint.AntiAlias = true;

			RectF lchartView = new RectF ( offsetX, offsetY, offsetX + lNewSizeX, offsetY + lNewSizeY );
			canvas.DrawRoundRect ( lchartView, roundSizeX, roundSizeX, lPaint );

			//---
			if ( isRed ) {
				lPaint.Color = Color.Red;
			}
			else {
				lPaint.Color = Color.Lime;
			}

			lchartView = new RectF ( offsetX, offsetY + lBlankY, offsetX + lNewSizeX, offsetY + lNewSizeY );
			canvas.DrawRoundRect ( lchartView, roundSizeX, roundSizeX, lPaint );

			//---
			lPaint.TextSize = mTextSize;
			// The label is drawn 30 pixels left of centre and 30 pixels above the top of the fill.
			canvas.DrawText ( mPercent, this.Width / 2 - 30, offsetY + lBlankY - 30, lPaint );
		}

		//--------------------------------------------------
		// SetOffset
		//--------------------------------------------------
		public void SetOffset (float offset, bool isRed, string percent, int textSize) {

			this.isRed = isRed;

			mOffset = offset;

			// Only negative values are clamped; a value above 1 is kept as given.
			if ( mOffset < 0 ) {
				mOffset = 0.0f;
			}

			mPercent = percent;
			mTextSize = textSize;

			Invalidate ();
		}
	}
}
