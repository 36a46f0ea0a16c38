using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace pelrilor.Droid
{
    /// <summary>
    /// Native row for a Xamarin.Forms MenuCell: its image and its Category text.
    /// </summary>
    public class MenuDroidCell : LinearLayout
    {
        public MenuCell mCell;
        public TextView mCategoryTextView;
        private ImageView mImageView;

        public MenuDroidCell(Context context, MenuCell cell) : base(context)
        {
            mImageView = new ImageView(context);
            mCategoryTextView = new TextView(context);
            mCategoryTextView.SetTextColor(Color.White);
            AddView(mImageView);
            AddView(mCategoryTextView);
            UpdateCell(cell);
        }

        public void UpdateCell(MenuCell cell)
        {
            mCell = cell;
            mCategoryTextView.Text = cell.Category;
            SetImage(cell.ImageFileSource);
        }

        // The file name ("button01_off.png") names a drawable of the app; none found leaves it blank.
        public void SetImage(string fileName)
        {
            var field = typeof(Resource.Drawable).GetField(System.IO.Path.GetFileNameWithoutExtension(fileName ?? ""));
            if (field != null)
                mImageView.SetImageResource((int)field.GetValue(null));
            else
                mImageView.SetImageBitmap(null);
        }
    }
}
