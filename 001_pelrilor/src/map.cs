/*
 * Finds property listings near a coordinate, shows them as map pins or list rows, and provides the
 * app's menu-driven navigation shell. Worker posts an XML query as form field param1, waits for
 * the reply, and pins each returned object whose name it has not pinned before. Its name cache
 * lives across calls and is trimmed after each query. Its map property must be set before DoWork
 * is called. MainPageCS pairs a MasterPageCS menu with a detail page, and MainViewXaml sends the
 * same query to fill a list of VeggieViewModel rows.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Xml.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Cryptography;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using pelrilor.Controls;



namespace pelrilor
{
	/// <summary>
	/// Keeps state between queries: the shared HttpClient and the name cache, so pins from earlier
	/// queries are not added again.
	/// </summary>
	public class Worker
	{
		HttpClient client = new HttpClient ();

		/// <summary>
		/// Names already pinned, in insertion order. Index 0 is the oldest, which is what trimList
		/// removes first.
		/// </summary>
		List<string> list=new List<string>();
		public CustomMap map { get; set; }
		private bool isselect;	//做記
		private double oldLatitude;
		private double oldLongitude;
		private int selcetcount;

		public void DoWork (double lat,double lng)
		{
			getmapob (lat,lng);
		}
			
		/// <summary>
		/// Latitude and longitude are formatted with the invariant culture, so 25.03 is sent as
		/// "25.03" even on a device whose locale uses a decimal comma. The reply is then parsed,
		/// and only names that addString reports as new become pins.
		/// </summary>
		public void getmapob(double lat,double lng){
			string xml="<query tag=\"23434567\">"+
				"<name>GetObjectsByLoaction</name>"+
				"<conditions>"+
				"<condition name=\"latitude\">"+lat.ToString(CultureInfo.InvariantCulture)+"</condition>"+
				"<condition name=\"longitude\">"+lng.ToString(CultureInfo.InvariantCulture)+"</condition>"+
				"<condition name=\"distance\">500</condition>"+
				"<condition name=\"transactionType\">sale</condition>"+
				"<condition name=\"priceStart\">0</condition>"+
				"<condition name=\"priceEnd\">不拘</condition>"+
				"</conditions>"+
				"</query>";
			var pairs = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("param1", xml)
			};
			var content = new FormUrlEncodedContent (pairs);
			// Both .Result calls block the caller until the whole response body has been read. An
			// error from the request is raised here, before any pin is added.
			string result=client.PostAsync ("http://api.listings.example", content).Result.Content.ReadAsStringAsync ().Result;
				// If the root has no objects element, the loop runs zero times, but the map is
				// still recentered and the cache trimmed below.
				foreach (XElement node in XDocument.Parse(result).Root.Elements("objects").Elements("object"))
				{
					var title=node.Element("name").Value;
					var longitude=node.Element("longitude").Value;
					var latitude=node.Element("latitude").Value;
					// addString records the name before the coordinates are parsed. If a
					// coordinate fails to parse, the exception leaves the method, and that name is
					// still counted as seen on later calls.
					if(!addString(title))
					{
						double clong = Convert.ToDouble (longitude, CultureInfo.InvariantCulture);
						double clat = Convert.ToDouble (latitude, CultureInfo.InvariantCulture);
						// Position takes latitude first, then longitude, which is the reverse of
						// the order the values are read above.
						var position=new Position (clat,clong);

						// Only the inner Pin reaches the map. The CustomPin wrapper with its Id
						// and Url is not stored anywhere after this loop iteration.
						CustomPin pin =  new CustomPin
						{
						Pin= new Pin
						{
						Type = PinType.Place,
						Position = position,
						Label = title,
						Address = title
						},
						Id = "sale",
						Url = "https://developer.xamarin.com/guides/xamarin-forms/application-fundamentals/custom-renderer/map/customized-pin/"
						};	
						map.Pins.Add(pin.Pin);
					}
				}


			isselect = false;
			// Centers on the queried point, not on the returned pins, with a 0.3 km radius.
			map.MoveToRegion( MapSpan.FromCenterAndRadius(
				new Position (lat, lng), Distance.FromKilometers (0.3)));
			// Trimming runs after the loop, so the cache can exceed 150 entries while a query is
			// being processed.
			trimList ();
		}

		/// <summary>
		/// Cuts the name cache back to the newest 150 entries once it is larger. For example, 160 names means
		/// 10 removals; names are unique, so each Remove drops exactly one. A removed name is
		/// treated as new on a later query.
		/// </summary>
		private void trimList()
		{
			if (list.Count > 150) {				
				int i = list.Count-150;
				for (int j = 0; j < i; j++) {
					string removestr = list [0];
					list.Remove (removestr);
				}
			}
		}
			

		/// <summary>
		/// Scans the cache in order. Example: with ["A"], addString("B") appends B and returns
		/// false; addString("A") leaves the list unchanged and returns true.
		/// </summary>
		public bool addString(string s)
		{
			 bool isflag=false;
			for (int i = 0; i < list.Count; i++) {
				if (list [i].Equals (s)) {
					isflag = true;
					break;
				}
			}
			if (!isflag) {
				list.Add (s);
				return false;
			} else {
				return true;
			}

		}

	

}





	public class CustomPin
	{
		public Pin Pin { get; set; }
		public string Id { get; set; }
		public string Url { get; set; }
		public ASHbGroup Group{ set; get;}
	}



	/// <summary>
	/// Starts with the menu as Master and a MapPage for the given coordinates as Detail, wrapped in
	/// a navigation bar with white text.
	/// </summary>
	public class MainPageCS : MasterDetailPage
	{
		MasterPageCS masterPage;
		HttpClient client;
		public MainPageCS (double lat,double lng)
		{
			client = new HttpClient ();
			masterPage = new MasterPageCS ();
			Master = masterPage;
			Detail = new NavigationPage(new MapPage(lat,lng))  {
				BarTextColor=Color.White
			};
			
			masterPage.ListView.ItemSelected += OnItemSelected;
		}

		/// <summary>
		/// Each selection builds a fresh page from TargetType through its parameterless
		/// constructor, so state from a page shown earlier is not kept.
		/// </summary>
		void OnItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as MasterPageItem;
			if (item != null) {
				Detail = new NavigationPage((Page)Activator.CreateInstance (item.TargetType)) {
					BarBackgroundColor=Color.FromRgb(117,183,36),
					BarTextColor=Color.White
				};
				// Clearing the selection lets the same row be chosen again. It also raises
				// ItemSelected with a null item, which the null check above ignores.
				masterPage.ListView.SelectedItem = null;
				// Hides the menu so the new detail page is visible.
				IsPresented = false;
			}
		}
	}

	public class MasterPageCS : ContentPage
	{
		ListView listView;

		public ListView ListView { get { return listView; } }

		public MasterPageCS ()
		{
			// Eight entries. The first opens MapPage and the other seven open TestPageCS. The
			// template binds only Category and ImageFileSource, so Title and IconSource are not
			// shown by the cell.
			var masterPageItems = new List<MasterPageItem> ();
			masterPageItems.Add (new MasterPageItem {
				Category = "艾佳特搜",
				ImageFileSource="button01_off.png",
				Title = "艾佳特搜",
				IconSource = "todo.png",
				TargetType = typeof(MapPage)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "特價專區",
				ImageFileSource="button02_off.png",
				Title = "特價專區",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "我的最愛",
				ImageFileSource="button03_off.png",
				Title = "我的最愛",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "即時訊息",
				ImageFileSource="button04_off.png",
				Title = "即時訊息",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "看屋小工具",
				ImageFileSource="button05_off.png",
				Title = "看屋小工具",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "成交行情",
				ImageFileSource="button06_off.png",
				Title = "成交行情",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "新售物件推播",
				ImageFileSource="button07_off.png",
				Title = "新售物件推播",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});
			masterPageItems.Add (new MasterPageItem {	
				Category = "房貸試算",
				ImageFileSource="button08_off.png",
				Title = "房貸試算",
				IconSource = "todo.png",
				TargetType = typeof(TestPageCS)
			});


			listView = new ListView
				{
					ItemsSource = masterPageItems,

					ItemTemplate = new DataTemplate(() =>
						{
							var category = new MenuCell();

							category.SetValue (TextCell.TextColorProperty, Color.White);

							category.SetBinding(MenuCell.CategoryProperty, "Category");
							category.SetBinding(MenuCell.ImageFileSourceProperty, "ImageFileSource");

							return category;
						}),
					VerticalOptions = LayoutOptions.FillAndExpand,
					SeparatorVisibility = SeparatorVisibility.None,
					BackgroundColor = Color.FromHex ("#1e1e1e"),
				};

			Title = "Menu";
			Icon = "hamburger.png";
			// Top padding equals App.statusbar_height, so the menu starts below the status bar.
			Padding =new Thickness(0,App.statusbar_height,0,0);
			BackgroundColor = Color.FromHex ("#1e1e1e");
			Content = new StackLayout
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					Children = { listView }
				        
				};

		}


	}


	/// <summary>
	/// Shows only a centered label. Seven of the eight menu entries open this page.
	/// </summary>
	public class TestPageCS: ContentPage {
		public TestPageCS(){
			Title = "test page";
			Content = new StackLayout { 
				Children = {

					new Label { Text = "Hello ContentPage",HorizontalOptions=LayoutOptions.Center, VerticalOptions=LayoutOptions.CenterAndExpand }
				}
			};
		}
	}

	public class MasterPageItem
	{
		public string Title { get; set; }
		public string IconSource { get; set; }
		public Type TargetType { get; set; }
		public string Category{get;set;}
		public string ImageFileSource{ get;set;}
	}
	/// <summary>
	/// Category and ImageFileSource are bindable properties defaulting to "", so the menu
	/// template's bindings can set them from each MasterPageItem.
	/// </summary>
	public class MenuCell : ViewCell
	{

		/// <summary>
		/// The generic Create overload takes the property name from the lambda, so renaming
		/// Category also renames the bindable property.
		/// </summary>
		public static readonly BindableProperty CategoryProperty = BindableProperty.Create<MenuCell, string>(p => p.Category, "");

		public string Category
		{
			get { return (string)GetValue(CategoryProperty); }
			set { SetValue(CategoryProperty, value); }
		}
		public static readonly BindableProperty ImageFileSourceProperty = BindableProperty.Create<MenuCell, string>(p => p.ImageFileSource, ""); 

		public string ImageFileSource
		{
			get { return (string)GetValue(ImageFileSourceProperty); }
			set { SetValue(ImageFileSourceProperty, value); }
		}

	}

	public partial class MainViewXaml: ContentPage
	{
		HttpClient client = new HttpClient();
		public ObservableCollection<VeggieViewModel> veggies { get; set; }
		/// <summary>
		/// Sends the same query as Worker.getmapob and blocks in the constructor, so the page
		/// cannot be shown until the reply has arrived and been parsed.
		/// </summary>
		public MainViewXaml(double lat,double lng)
		{
			InitializeComponent();


			veggies = new ObservableCollection<VeggieViewModel>();

			var pairs = new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("param1", "<query tag=\"23434567\"><name>GetObjectsByLoaction</name>"+
						"<conditions><condition name=\"latitude\">"+lat.ToString(CultureInfo.InvariantCulture)+"</condition>"+
						"<condition name=\"longitude\">"+lng.ToString(CultureInfo.InvariantCulture)+"</condition>"+
						"<condition name=\"distance\">500</condition>" +
						"<condition name=\"transactionType\">sale</condition>"+
						"<condition name=\"priceStart\">0</condition>"+
						"<condition name=\"priceEnd\">不拘</condition>"+
						"</conditions></query>"),
				};
			var content = new FormUrlEncodedContent (pairs);
			HttpResponseMessage response = client.PostAsync("http://api.listings.example", content).Result;

			string document = response.Content.ReadAsStringAsync ().Result;

			// Every object must contain all eight child elements. Element returns null for a
			// missing one, and reading .Value on it throws, which stops construction.
			foreach (XElement node in XDocument.Parse(document).Root.Elements("objects").Elements("object"))
			{
				var title=node.Element("name").Value;
				var totalPrice=node.Element("totalPrice").Value;
				var floorSpace=node.Element("floorSpace").Value;
				var layout=node.Element("layout").Value;
				var address=node.Element("address").Value;
				var longitude=node.Element("longitude").Value;
				var latitude=node.Element("latitude").Value;
				var ThumbnailUrl=node.Element("thumbnail").Value;

				// A floorSpace of "30坪" is shown as "建坪30坪", and the layout gets a leading "|".
				veggies.Add(new VeggieViewModel() {
					Name=title,
					TotalPrice=totalPrice,
					FloorSpace="建坪"+floorSpace.Replace("坪","")+"坪",
					Layout="|"+layout,
					Address=address,
					Image=ThumbnailUrl});
			}

			// The source is assigned after the loop, so the list is bound once to the complete
			// collection.
			lstView.ItemsSource = veggies;



		}
	}

	/// <summary>
	/// One list row per returned object. The values are kept as received except FloorSpace and
	/// Layout, which are formatted for display.
	/// </summary>
	public class VeggieViewModel
	{
		public string Name {set;get;}
		public string TotalPrice {get;set;}
		public string FloorSpace {get;set;}
		public string Layout {get;set;}
		public string Address {get;set;}
		public string Image { get; set; }
	}
}
