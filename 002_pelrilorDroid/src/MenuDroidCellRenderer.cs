using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;
using Android.Views;

[assembly: ExportRenderer(typeof(pelrilor.MenuCell), typeof(pelrilor.Droid.MenuDroidCellRenderer))]
namespace pelrilor.Droid
{
    public class MenuDroidCellRenderer : ViewCellRenderer
    {
        MenuDroidCell mCell;
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            MenuCell cell = (MenuCell)item;
            System.Console.WriteLine("\t\t" + cell.Category);
            mCell = convertView as MenuDroidCell;
            if (mCell == null)
            {
                mCell = new MenuDroidCell(context, cell);
            }
            else
            {
                // A recycled view still carries the handler on the cell it showed before.
                // Detaching it stops old cells from pushing updates into this view, when this
                // renderer handed it out; the handlers of other renderers check the view below.
                mCell.mCell.PropertyChanged -= OnMenuCellPropertyChanged;
            }
            cell.PropertyChanged += OnMenuCellPropertyChanged;
            mCell.UpdateCell(cell);
            return mCell;
        }

        private void OnMenuCellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MenuCell viewModel = (MenuCell)sender;
            // mCell is the view this renderer handed out last: once it shows another cell, a
            // change of the cell it showed before is not written into it.
            if (mCell.mCell != viewModel)
            {
                return;
            }

            if (e.PropertyName == MenuCell.CategoryProperty.PropertyName)
            {
                mCell.mCategoryTextView.Text = viewModel.Category;
            }
            else if (e.PropertyName == MenuCell.ImageFileSourceProperty.PropertyName)
            {
                mCell.SetImage(viewModel.ImageFileSource);
            }
        }
    }
}
