/*
 * Exercises the Xamarin.Forms part of the app against the listing server: App's menu and page
 * switching, the Worker that pins listings on a map, the XAML list page, and the Android renderer
 * of the menu rows. It also covers a Windows Forms note dialog. The static constructor touches
 * Listing.Server and runs Forms.Init once with a plain Activity, before any page is built. Each
 * test builds its own pages from the same search point.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using pelrilor.Controls;
using pelrilor.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace pelrilor.Tests
{
	/// <summary>The Xamarin.Forms program (App, menu, map, list, menu row renderer) and the note dialog.</summary>
	public class FormsTests
	{
		const double Lat = 24.1625, Lng = 120.6410;
		static readonly Android.App.Activity Context = new Android.App.Activity();

		static FormsTests()
		{
			_ = Listing.Server;
			// Forms.Init registers the renderers of the loaded assemblies: load the app's first, as on a device.
			_ = typeof(MenuDroidCellRenderer).Assembly;
			Forms.Init(Context, null);
		}

		[Fact]
		public void MenuRowsOpenTheirPageAndCloseTheMenu()
		{
			var page = (MainPageCS)new App(Lat, Lng).MainPage;
			Assert.IsType<MapPage>(((NavigationPage)page.Detail).CurrentPage);
			var menu = ((MasterPageCS)page.Master).ListView;
			var cells = menu.TemplatedItems.Cast<MenuCell>().ToList();
			Assert.Equal("艾佳特搜,特價專區,我的最愛,即時訊息,看屋小工具,成交行情,新售物件推播,房貸試算", string.Join(",", cells.Select(c => c.Category)));
			// The icon names run button01_off.png to button08_off.png, matching the eight rows in
			// order.
			Assert.Equal(Enumerable.Range(1, 8).Select(n => "button0" + n + "_off.png"), cells.Select(c => c.ImageFileSource));

			// Row 1 and then row 0 are selected. Each selection swaps the detail page, closes the
			// menu and clears the selection.
			foreach (var row in new[] { Tuple.Create(1, typeof(TestPageCS)), Tuple.Create(0, typeof(MapPage)) }) {
				page.IsPresented = true;
				menu.SelectedItem = cells[row.Item1].BindingContext;
				Assert.IsType(row.Item2, ((NavigationPage)page.Detail).CurrentPage);
				Assert.False(page.IsPresented);
				Assert.Null(menu.SelectedItem);
			}
		}

		[Fact]
		public void WorkerPinsTheListingsAroundAPointOncePerName()
		{
			var worker = new Worker { map = new CustomMap() };
			worker.DoWork(Lat, Lng);
			worker.DoWork(Lat, Lng);
			Assert.Equal(new[] { "七期景觀三房車位 24.163,120.642", "市政北二路豪邸四房 24.162,120.64" },
				worker.map.Pins.Select(p => p.Label + " " + p.Position.Latitude + "," + p.Position.Longitude));
			Assert.Equal(Lat, worker.map.VisibleRegion.Center.Latitude);
			Assert.Equal(Lng, worker.map.VisibleRegion.Center.Longitude);
			// The map is moved to the search point with a 0.3 km radius, so VisibleRegion.Radius
			// holds 300 meters.
			Assert.Equal(0.3, worker.map.VisibleRegion.Radius.Kilometers);

			// A device whose culture writes "24,163" still reads the coordinates as the XML writes them.
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			var other = new Worker { map = new CustomMap() };
			try {
				// In de-DE the decimal separator is a comma; equal positions below show the
				// coordinates are parsed independently of culture.
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				other.DoWork(Lat, Lng);
			} finally {
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
			Assert.Equal(worker.map.Pins.Select(p => p.Position), other.map.Pins.Select(p => p.Position));
		}

		[Fact]
		public void WorkerCacheKeepsTheNewest150Names()
		{
			var worker = new Worker { map = new CustomMap() };
			worker.DoWork(Lat, Lng);
			for (int n = 0; n < 150; n++)
				Assert.False(worker.addString("n" + n));
			worker.DoWork(Lat, Lng);
			// At this call the two listing names are still held among the 152, so nothing new is
			// pinned.
			Assert.Equal(2, worker.map.Pins.Count);
			// The two listing names were the oldest: trimmed, so they are pinned again.
			worker.DoWork(Lat, Lng);
			Assert.Equal(4, worker.map.Pins.Count);
			// The second cut (152 names back to 150) dropped n0 and n1, the oldest then, so n2 and
			// n149 remain.
			Assert.True(worker.addString("n2"));
			Assert.True(worker.addString("n149"));
			Assert.False(worker.addString("n1"));
		}

		[Fact]
		public void MainViewXamlListsTheNearbySaleListings()
		{
			var page = new MainViewXaml(Lat, Lng);
			Assert.Equal(new[] { "七期景觀三房車位 1280萬元 建坪35.2坪 |3房2廳2衛 台中市西屯區台灣大道三段301號", "市政北二路豪邸四房 2350萬元 建坪52.8坪 |4房2廳3衛 台中市西屯區市政北二路168號" },
				((ListView)page.Content).TemplatedItems.Select(row => string.Join(" ", ((StackLayout)((ViewCell)row).View).Children.Cast<Label>().Select(l => l.Text))));
		}

		[Fact]
		public void MainViewXamlThrowsOnAReplyMissingAnElement()
		{
			var data = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));
			// The reply is served without its first layout element.
			data.Descendants("layout").First().Remove();
			string path = Path.GetTempFileName();
			data.Save(path);
			// Port 0 is passed and the port actually used is read back from server.Port.
			var server = ListingServer.Server.Start(0, path);
			// Each new HttpClient reads http_proxy: this page's goes to the second server.
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
			try {
				Assert.Throws<NullReferenceException>(() => new MainViewXaml(Lat, Lng));
			} finally {
				// The old proxy value is put back even when the assertion fails, so later
				// HttpClients reach the shared server again.
				Environment.SetEnvironmentVariable("http_proxy", proxy);
				server.Stop();
				File.Delete(path);
			}
		}

		[Fact]
		public void MenuDroidCellRendererDrawsTheMenuRowsAndFollowsTheirChanges()
		{
			var menu = ((MasterPageCS)((MainPageCS)new App(Lat, Lng).MainPage).Master).ListView;
			var cells = menu.TemplatedItems.Cast<MenuCell>().ToList();
			// With no recycled view, GetCell builds a new MenuDroidCell for each of the eight
			// cells.
			var rows = cells.Select(c => Assert.IsType<MenuDroidCell>(CellFactory.GetCell(c, null, null, Context, menu))).ToList();
			var image = (Android.Widget.ImageView)rows[0].GetChildAt(0);
			Assert.Equal(cells.Select(c => c.Category), rows.Select(r => r.mCategoryTextView.Text));
			Assert.Equal(Resource.Drawable.button01_off, image.ImageResource);

			cells[0].Category = "房貸";
			cells[0].ImageFileSource = "no_image.png";
			// Row 7 keeps its own text, so a change to cell 0 reaches only the row drawn for it.
			Assert.Equal("房貸 房貸試算", rows[0].mCategoryTextView.Text + " " + rows[7].mCategoryTextView.Text);
			Assert.Equal(Resource.Drawable.no_image, image.ImageResource);

			// A row recycled for another cell follows that cell only.
			CellFactory.GetCell(cells[5], rows[0], null, Context, menu);
			cells[0].Category = "首頁";
			Assert.Equal(cells[5].Category, rows[0].mCategoryTextView.Text);
		}

		[Fact]
		public void NoteFormShowsItsNoteAndOkClosesIt()
		{
			var form = new HB.NoteForm();
			form.Show();
			Assert.StartsWith("HB is a house-hunting tool", form.Controls.Find("Label2", false).Single().Text);
			form.Controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick();
			// Clicking OK closes the form, which also disposes it.
			Assert.True(form.IsDisposed);
		}
	}
}
