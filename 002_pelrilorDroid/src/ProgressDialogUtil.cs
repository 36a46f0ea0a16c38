using Android.App;
using Android.Content;

namespace pelrilor.Droid
{
    /// <summary>
    /// One "loading" dialog for the whole app: a request shows it, its reply dismisses it.
    /// </summary>
    public static class ProgressDialogUtil
    {
        private static AlertDialog mDialog;

        public static void ShowProgressDialog(Context context, string message)
        {
            Dismiss();
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            mDialog = builder.Create();
            mDialog.SetMessage(message);
            mDialog.Show();
        }

        public static void Dismiss()
        {
            if (mDialog != null)
            {
                mDialog.Dismiss();
                mDialog = null;
            }
        }
    }
}
