/*
 * Shows images fetched by URL and caches the raw bytes as files in the app's personal folder, each
 * named after the last path segment of its URL. SetImage records the requested URL in mUrl, then
 * decodes the cached file if one exists. Otherwise it starts an asynchronous WebClient download
 * whose BaseAddress carries the URL to the completion handler. The handler writes the bytes to the
 * cache and displays them only while mUrl still equals that URL, so a view reused for another URL
 * keeps the newer image. Each decoded bitmap replaces the previous one held in mBitmap, which is
 * then recycled.
 */
using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Graphics;
using Android.Provider;
using Android.Net;
using Android.Text;
using Android.Util;
using Android.Views;


namespace pelrilor.Droid
{
    public class MyImageView : ImageView
    {
        /// <summary>
        /// When set, wider-than-tall images are stretched to fill the view, and all others are
        /// fitted with their aspect ratio kept.
        /// </summary>
        bool isAutoFitXy = false;
        String mUrl = "";
        Bitmap mBitmap;


        private class ImageDownloader : AsyncTask<string, string[], Bitmap>
        {
			MyImageView mImageView;
			String mUrlString = "";
			public ImageDownloader(MyImageView imageView,string urlstring)
			{
				this.mImageView = imageView;
				this.mUrlString = urlstring;
			}

            protected override void OnPreExecute()
            {
                mImageView.SetImageBitmap(null);
            }

            protected override Bitmap RunInBackground(params string[] @params)
            {

                Bitmap image = null;
                using (var webClient = new WebClient())
                {
                    var imageBytes = webClient.DownloadData(mUrlString);
                    if (imageBytes != null && imageBytes.Length != 0)
                    {
                        image = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);

                    }

                }
                return image;
            }

            protected override void OnPostExecute(Bitmap result)
            {

                if (mImageView.mUrl == mUrlString)
                {
                    mImageView.SetImageBitmap(result);

                    if (mImageView.isAutoFitXy)
                    {
                        if (result.Width > result.Height)
                        {
                            mImageView.SetScaleType(ScaleType.FitXy);
                        }
                        else {
                            mImageView.SetScaleType(ScaleType.FitCenter);
                        }
                    }
                    
                }
                    
            }
        }
       
        public MyImageView(Context context) :
                base(context)
        {
        }

        public MyImageView(Context context, IAttributeSet attrs) :
                base(context, attrs)
        {
        }

        public MyImageView(Context context, IAttributeSet attrs, int defStyle) :
                base(context, attrs, defStyle)
        {
        }

        void Initialize()
        {
          
        }
			
			
		public void SetImage(string urlstring)
		{
			mUrl = urlstring;

			String path = GetLocalImagePath(urlstring);
			if (System.IO.File.Exists(path))
			{	
                SetImageFromLocal(path);
			}
			else
			{
                DownloadImage(urlstring);
			}

		}

        /// <summary>
        /// The fit flag stays set for later SetImage calls on this view.
        /// </summary>
        public void SetImage(string urlstring,bool isAutoFitXy)
        {
            this.isAutoFitXy = isAutoFitXy;
            this.SetImage(urlstring);

        }
			
		private  void DownloadImage(string urlstring)
        {
            System.Uri url = new System.Uri(urlstring);
            var webClient = new WebClient();
            // BaseAddress is how the completion handler learns which URL this download was for.
            webClient.BaseAddress = urlstring;
            webClient.DownloadDataCompleted += OnDownloadDataCompleted;
            webClient.DownloadDataAsync(url);
        }

        void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            WebClient client = sender as WebClient;
            string baseAddress = client.BaseAddress;
            try
            {
                // e.Result throws if the download failed or was cancelled; the catch only logs it,
                // so nothing is written or shown.
                var imageBytes = e.Result;
                string path = GetLocalImagePath(baseAddress);
                System.IO.File.WriteAllBytes(path,imageBytes);
                if (mUrl == baseAddress)
                {
                    SetImageFromLocal(path);
                }
            }catch(System.Exception ex)
			{
				System.Console.WriteLine (ex);
			}
        }

		private void SetImageFromLocal(string path)
		{
            var options = new BitmapFactory.Options();
            // RGB_565 uses 2 bytes per pixel instead of 4 and has no alpha channel.
            options.InPreferredConfig = Bitmap.Config.Rgb565;

            Bitmap bitmap = BitmapFactory.DecodeFile(path,options);
            // A file that is no image is dropped from the cache, so the next load downloads it again.
            if (bitmap == null)
            {
                System.IO.File.Delete(path);
                return;
            }



			System.Console.WriteLine("SIZE = ({0}, {1})", bitmap.Width, bitmap.Height);


            this.SetImageBitmap(bitmap);
            this.SetBackgroundColor(Color.Transparent);
            if (isAutoFitXy)
            {
                if (bitmap.Width > bitmap.Height) { this.SetScaleType(ScaleType.FitXy); }
                else { this.SetScaleType(ScaleType.FitCenter); }

            }


            // The earlier bitmap is recycled only after the new one is on screen, so the view
            // never draws a recycled bitmap.
            if (mBitmap != null)
            {
                mBitmap.Recycle();
            }
            mBitmap = bitmap;

		}

        /// <summary>
        /// URLs that end in the same file name share one cache file; e.g. .../a/1.jpg and
        /// .../b/1.jpg both map to 1.jpg in the personal folder.
        /// </summary>
        private string GetLocalImagePath(string urlstring)
		{
			string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string name = System.IO.Path.GetFileName (urlstring);
			string path = System.IO.Path.Combine (dir, name);

			return path;
		}

    }

}
