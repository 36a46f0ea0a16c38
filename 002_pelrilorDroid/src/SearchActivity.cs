/*
 * Collects a set of search criteria from a grid of spinners and three toggle images, then passes
 * them to a search call and opens Home. OnCreate finds every view, attaches one ItemSelected
 * handler per spinner and fills each spinner from a string-array resource. Each handler copies the
 * chosen item's text into one string field. The district spinner is different: its handler and its
 * list arrive only after a county pick, through spinner_ItemSelected and selectarea. A submit tap
 * reads every field as it stands at that moment, calls GetRegionManager2.clearlist and then
 * GetByLoaction, and starts Home.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Runtime;

namespace pelrilor.Droid
{
    [Activity(Label = "Tasky", Icon = "@drawable/icon", Theme = "@style/Theme.DesignDemo")]
    public class SearchActivity : AppCompatActivity
    {
        /// <summary>
        /// spinner2 is a field, unlike the other spinners, because spinner_ItemSelected and
        /// selectarea reach it later to attach its handler and swap its list.
        /// </summary>
        Spinner spinner2;
        /// <summary>
        /// Selection flags for img1, img2 and img3. They start false and are flipped by each tap on
        /// the matching image.
        /// </summary>
        bool img1ck, img2ck, img3ck;
        Button submit;
        LoactionData loactiondata;
        /// <summary>
        /// The search fields, each written only by its own spinner handler. They start empty, so a
        /// criterion whose spinner has not reported a selection reaches GetByLoaction as an empty
        /// string.
        /// </summary>
        string county = "", city = "", total_price1 = "", total_price2 = "", ping1 = "", ping2 = "", use = "", types = "", room1 = "", room2 = "", roomage1 = "", roomage2 = "";
        List<LoactionData> loactiondatalist = new List<LoactionData>();


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // base.OnCreate runs first because the activity must finish its own setup before a
            // layout can be set or views looked up.
            base.OnCreate(savedInstanceState);

            // Inflates the layout by its numeric resource id, and every FindViewById below
            // searches this layout. If an id is not in it, FindViewById returns null and the first
            // handler attach on that view throws a NullReferenceException.
            SetContentView(2131493106);

            // spinner1 picks the county. Its pick is the only thing that decides which list
            // spinner2 shows.
            var spinner1 = FindViewById<Spinner>(2131297038);
            spinner2 = FindViewById<Spinner>(2131297042);

            // Spinners 3 to 9 stay local variables. After wiring, their handlers reach them only
            // through the sender argument.
            var spinner3 = FindViewById<Spinner>(2131297043);
            var spinner4 = FindViewById<Spinner>(2131297044);
            var spinner5 = FindViewById<Spinner>(2131297045);
            var spinner6 = FindViewById<Spinner>(2131297046);
            var spinner7 = FindViewById<Spinner>(2131297047);
            var spinner8 = FindViewById<Spinner>(2131297048);
            var spinner9 = FindViewById<Spinner>(2131297049);

            var spinner10 = FindViewById<Spinner>(2131297039);
            var spinner11 = FindViewById<Spinner>(2131297040);
            var spinner12 = FindViewById<Spinner>(2131297041);

            // The three images have no fields of their own. Each tap handler captures its image
            // through the closure.
            var img1 = FindViewById<ImageView>(2131296628);
            var img2 = FindViewById<ImageView>(2131296629);
            var img3 = FindViewById<ImageView>(2131296630);
            
            submit = FindViewById<Button>(2131297070);
            // Runs on each tap with whatever the fields hold at that moment. Nothing here checks
            // that a criterion was chosen, or that the two picks of a pair relate in any way.
            submit.Click += delegate
            {
                // These lines only write to the console and have no effect on the search.
                Console.WriteLine("縣市區域:" + county + "," + city);
                Console.WriteLine("總價：" + total_price1 + "," + total_price2);
                Console.WriteLine("坪數:" + ping1 + "," + ping2);
                Console.WriteLine("類別:" + use);
                Console.WriteLine("型式:" + types);
                Console.WriteLine("格局:" + room1 + "," + room2);
                Console.WriteLine("屋齡:" + roomage1 + "," + roomage2);

                // Both calls are static on GetRegionManager2, and clearlist runs before the search
                // on every tap.
                GetRegionManager2.clearlist();
                // The argument order differs from the field declaration order: after types come
                // roomage1 and roomage2, then room1 and room2. Any change to GetByLoaction's
                // parameters must keep this call in step.
                GetRegionManager2.GetByLoaction(county,city,total_price1,total_price2,ping1,ping2,use,types,roomage1,roomage2,room1,room2);
                // Home starts on top of this activity. Finish is not called, so this activity and
                // its fields stay as they are.
                Intent nextPage = new Intent(this, typeof(Home));
                // The extra is stored as an int, not a string, so a reader has to use the int
                // getter with the key "Position".
                nextPage.PutExtra("Position",1);
                StartActivity(nextPage);
            };

            // Each tap flips img1ck and sets the background to match: true gives black, false
            // gives white. Starting from false, the first tap turns it black and the second turns
            // it white again.
            img1.Click += delegate
            {
                if(img1ck)
                {
                    img1ck = false;
                    img1.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                }
                else
                {
                    img1ck = true;
                    img1.SetBackgroundColor(Color.ParseColor("#000000"));
                }
            };

            // Same toggle as img1, using img2ck and img2's own background.
            img2.Click += delegate
            {
                if (img2ck)
                {
                    img2ck = false;
                    img2.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                }
                else
                {
                    img2ck = true;
                    img2.SetBackgroundColor(Color.ParseColor("#000000"));
                }
            };

            // Same toggle for img3. The three flags are independent, so any combination of the
            // images can be on.
            img3.Click += delegate
            {
                if (img3ck)
                {
                    img3ck = false;
                    img3.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                }
                else
                {
                    img3ck = true;
                    img3.SetBackgroundColor(Color.ParseColor("#000000"));
                }
            };

           
            // The handler is attached before the adapter is set, so the selection the spinner
            // reports for its new list reaches spinner_ItemSelected.
            spinner1.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);

            // This array supplies the county names. Each name has to match a case in selectarea
            // exactly, or picking it leaves spinner2 unchanged.
            var adapter = ArrayAdapter.CreateFromResource(
                    this, 2130903043, Android.Resource.Layout.SimpleSpinnerItem);

            // SimpleSpinnerItem draws the closed spinner and SimpleSpinnerDropDownItem draws each
            // row of the open list. Every spinner in this activity uses the same pair.
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner1.Adapter = adapter;



            // Spinners 3 to 9 and 10 to 12 each feed one search field through a matching
            // handler. Their numbering does not follow the field order. For example, spinner10
            // sets room2, and spinner11 and spinner12 set the building-age bounds.
            spinner3.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected3);

            // spinner3 and spinner4 fill total_price1 and total_price2, each from its own array.
            var adapter3 = ArrayAdapter.CreateFromResource(
                    this, 2130903067, Android.Resource.Layout.SimpleSpinnerItem);

            adapter3.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner3.Adapter = adapter3;

           

            spinner4.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected4);

            var adapter4 = ArrayAdapter.CreateFromResource(
                    this, 2130903068, Android.Resource.Layout.SimpleSpinnerItem);

            adapter4.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner4.Adapter = adapter4;



            // spinner5 and spinner6 fill ping1 and ping2 in the same way.
            spinner5.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected5);

            var adapter5 = ArrayAdapter.CreateFromResource(
                    this, 2130903055, Android.Resource.Layout.SimpleSpinnerItem);

            adapter5.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner5.Adapter = adapter5;



            spinner6.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected6);

            var adapter6 = ArrayAdapter.CreateFromResource(
                    this, 2130903056, Android.Resource.Layout.SimpleSpinnerItem);

            adapter6.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner6.Adapter = adapter6;



            // spinner7 fills use and spinner8 fills types. Each of these is a single value, not a
            // pair.
            spinner7.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected7);

            var adapter7 = ArrayAdapter.CreateFromResource(
                    this, 2130903070, Android.Resource.Layout.SimpleSpinnerItem);

            adapter7.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner7.Adapter = adapter7;



            spinner8.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected8);

            var adapter8 = ArrayAdapter.CreateFromResource(
                    this, 2130903069, Android.Resource.Layout.SimpleSpinnerItem);

            adapter8.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner8.Adapter = adapter8;



            spinner9.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected9);

            var adapter9 = ArrayAdapter.CreateFromResource(
                    this, 2130903058, Android.Resource.Layout.SimpleSpinnerItem);

            adapter9.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner9.Adapter = adapter9;



            // Each adapter is built once here. Replacing one later would change the list shown,
            // but the field would keep its last text until the spinner reports a new pick.
            spinner10.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected10);

            var adapter10 = ArrayAdapter.CreateFromResource(
                    this, 2130903059, Android.Resource.Layout.SimpleSpinnerItem);

            adapter10.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner10.Adapter = adapter10;



            spinner11.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected11);

            var adapter11 = ArrayAdapter.CreateFromResource(
                    this, 2130903060, Android.Resource.Layout.SimpleSpinnerItem);

            adapter11.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner11.Adapter = adapter11;



            spinner12.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected12);

            var adapter12 = ArrayAdapter.CreateFromResource(
                    this, 2130903061, Android.Resource.Layout.SimpleSpinnerItem);

            adapter12.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner12.Adapter = adapter12;

        }

        /// <summary>
        /// Stores the county, wires spinner2 and swaps spinner2's list through selectarea. city is
        /// not cleared here, so county and city can name different counties until spinner2 reports
        /// a pick from the new list.
        /// </summary>
        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            // With no format arguments, string.Format returns the item text unchanged as long as
            // it has no braces. A { or } in an item would make it throw a FormatException. The
            // same holds in every handler below.
            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());
            
            county = toast;

            // Removed before it is added, so however many county picks there are, a district pick
            // runs spinner_ItemSelected2 once.
            spinner2.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected2);
            spinner2.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected2);
            // selectarea runs after the handler is attached, so the selection spinner2 reports for
            // its new list goes to spinner_ItemSelected2.
            selectarea(toast);
        }

        /// <summary>
        /// The handler for spinner2. Only spinner_ItemSelected attaches it, so city stays empty
        /// until a county has been picked and spinner2 has reported a district.
        /// </summary>
        void spinner_ItemSelected2(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            city = toast;
        }


        /// <summary>
        /// Each remaining handler follows one pattern: the sender's item at e.Position becomes the
        /// text of exactly one field, overwriting any earlier pick.
        /// </summary>
        void spinner_ItemSelected3(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());
            total_price1 = toast;
        }

        /// <summary>
        /// Sets the second price field. It is written independently of total_price1, so the two can
        /// be picked in any order.
        /// </summary>
        void spinner_ItemSelected4(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());
            total_price2 = toast;
        }


        /// <summary>
        /// The text is stored as it is, not parsed to a number, so the exact array entry reaches
        /// GetByLoaction.
        /// </summary>
        void spinner_ItemSelected5(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());
            ping1 = toast;
        }

        /// <summary>
        /// Sets the second size field and, like ping1, keeps the raw item text.
        /// </summary>
        void spinner_ItemSelected6(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());
            ping2 = toast;
       
        }

        /// <summary>
        /// A single-choice criterion. A later pick replaces the earlier one rather than adding to
        /// it.
        /// </summary>
        void spinner_ItemSelected7(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            use = toast;
        }

        /// <summary>
        /// Also single-choice; it is logged after use and passed right after it.
        /// </summary>
        void spinner_ItemSelected8(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            types = toast;

        }

        /// <summary>
        /// Sets the first of the two room fields, which are passed after the building-age pair in
        /// the submit call.
        /// </summary>
        void spinner_ItemSelected9(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            room1 = toast;
        }

        /// <summary>
        /// Its array differs from spinner9's, so the two room picks can offer different entries.
        /// </summary>
        void spinner_ItemSelected10(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            room2 = toast;
        }

        /// <summary>
        /// Passed to GetByLoaction before room1 and room2, even though it is declared after them.
        /// </summary>
        void spinner_ItemSelected11(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            roomage1 = toast;
        }

        /// <summary>
        /// The last handler. Like every other one, it writes its field only when its own spinner
        /// reports a selection.
        /// </summary>
        void spinner_ItemSelected12(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            string toast = string.Format(spinner.GetItemAtPosition(e.Position).ToString());

            roomage2 = toast;
        }


        /// <summary>
        /// Maps a county name to its district array and puts that list on spinner2. Matching uses
        /// exact string equality over 22 names. Any other text matches no case, so spinner2 keeps
        /// its current list and city is left alone. For example, picking 台中市 loads resource
        /// 2130903062 into spinner2.
        /// </summary>
        void selectarea(string toast)
        {
            switch (toast)
            {
                // Each case builds a new adapter from its own array with the same two layouts used
                // in OnCreate.
                case "台北市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                           this, 2130903064, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        // The new adapter replaces the previous district list. The spinner then
                        // starts at the first entry of the new list.
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "基隆市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903048, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "連江縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903050, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "新北市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903053, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "宜蘭縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903071, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                // 新竹市 and 新竹縣 differ by one character but are separate keys with separate arrays.
                // Each needs its own case.
                case "新竹市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903044, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "新竹縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903045, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                   
                        break;
                    }

                // Cases are matched by name, so their order in the switch does not matter. A new
                // county needs only a new case with its own array.
                case "桃園市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903066, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "苗栗縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903051, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                       
                        break;
                    }

                case "台中市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903062, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "彰化縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903040, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "南投縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903052, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                // 嘉義市 and 嘉義縣 are another city and county pair that must be matched separately.
                case "嘉義市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903041, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                      
                        break;
                    }

                case "嘉義縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903042, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                     
                        break;
                    }

                case "雲林縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903072, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "台南市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903063, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                       
                        break;
                    }

                // The adapter is a local variable in each case block. Only spinner2 keeps a
                // reference to it after the method returns.
                case "高雄市":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903047, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                case "澎湖縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                       this, 2130903054, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                       
                        break;
                    }

                case "金門縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903049, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                       
                        break;
                    }

                case "屏東縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903057, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                      
                        break;
                    }

                case "台東縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903065, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                        break;
                    }

                // This is the last case. There is no default branch, so a name not listed here
                // leaves the switch with no effect on spinner2.
                case "花蓮縣":
                    {
                        var adapter = ArrayAdapter.CreateFromResource(
                        this, 2130903046, Android.Resource.Layout.SimpleSpinnerItem);

                        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spinner2.Adapter = adapter;
                       
                        break;
                    }
            }
        }
    }
}
