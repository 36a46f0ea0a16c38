/*
 * Supplies a custom info window for map markers. The marker title is parsed as an index into the
 * host's group list, and a fixed layout is inflated as the whole window. GetInfoContents returns
 * null because GetInfoWindow already provides the complete window.
 */
namespace pelrilor.Droid
{
	using System;
	using System.Collections.Generic;

	using Android.Gms.Maps;
	using Android.Gms.Maps.Model;
	using Android.App;
	using Android.Content;
	using Android.Locations;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;

	#region MapInfoWindowAdapter
	public class ASMapInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
	{
		Activity mContext;

		public ASMapInfoWindowAdapter (Activity context)
			: base()
		{
			mContext 	= context;
		}

		public View GetInfoWindow (Marker marker)
		{
			int index					= Convert.ToInt32 (marker.Title);
			List<ASHbGroup> groups		= (mContext as ASMapActivity).GetGroups ();
			ASHbGroup group				= groups[index];

			LayoutInflater inflater 	= mContext.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
			var customView 				= inflater.Inflate (Resource.Layout.layout_map_info_window, null);
			return customView;
		}

		public View GetInfoContents (Marker marker)
		{
			return null;
		}
	}
	#endregion

}
