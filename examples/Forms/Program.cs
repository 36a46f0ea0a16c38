// Example: the host's part for the Xamarin.Forms program: Forms.Init, new App(lat, lng), print the
// menu rows as their renderer draws them and the page shown, pick a row, print again. MapPage's pins
// come from the replacement server.
using System;
using System.Linq;
using pelrilor;
using pelrilor.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;

static class Program
{
	static void Main()
	{
		var server = ListingServer.Server.Start(0);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		// Forms.Init registers the renderers of the loaded assemblies: load the app's first, as on a device.
		_ = typeof(MenuDroidCellRenderer).Assembly;
		var activity = new Android.App.Activity();
		Forms.Init(activity, null);
		var page = (MainPageCS)new App(24.1625, 120.6410).MainPage;
		var menu = ((MasterPageCS)page.Master).ListView;
		Console.WriteLine("Menu \"" + page.Master.Title + "\", rows drawn by the cells' renderer:");
		foreach (Cell cell in menu.TemplatedItems)
		{
			var row = (MenuDroidCell)CellFactory.GetCell(cell, null, null, activity, menu);
			int image = ((Android.Widget.ImageView)row.GetChildAt(0)).ImageResource;
			Console.WriteLine("  row: " + row.mCategoryTextView.Text + "  @drawable/" + typeof(Resource.Drawable).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == image)?.Name);
		}
		Print(page);
		foreach (int row in new[] { 1, 0 })
		{
			Console.WriteLine("\n> open the menu, pick row " + row);
			page.IsPresented = true;
			menu.SelectedItem = menu.ItemsSource.Cast<object>().ElementAt(row);
			Print(page);
		}
		Console.WriteLine("\nMainViewXaml at the same point (not reached from the menu), its rows:");
		foreach (ViewCell row in ((ListView)new MainViewXaml(24.1625, 120.6410).Content).TemplatedItems)
			Console.WriteLine("  " + string.Join(" ", ((StackLayout)row.View).Children.Cast<Label>().Select(l => l.Text)));
	}

	static void Print(MainPageCS page)
	{
		var detail = ((NavigationPage)page.Detail).CurrentPage;
		Console.WriteLine("Page: " + detail.GetType().Name + " \"" + detail.Title + "\", menu shown: " + page.IsPresented);
		if (((ContentPage)detail).Content is Map map)
		{
			Console.WriteLine("  map centre " + map.VisibleRegion.Center.Latitude + "," + map.VisibleRegion.Center.Longitude + " radius " + map.VisibleRegion.Radius.Kilometers + " km");
			foreach (var pin in map.Pins)
				Console.WriteLine("  pin " + pin.Label + " at " + pin.Position.Latitude + "," + pin.Position.Longitude);
		}
		else
			foreach (var label in ((StackLayout)((ContentPage)detail).Content).Children.OfType<Label>())
				Console.WriteLine("  label \"" + label.Text + "\"");
	}
}
