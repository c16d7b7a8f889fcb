/*
 * Holds the shapes for photo and place data, each a count plus a wrapper around an items array,
 * along with a list cell for store rows and a SQLite-backed table of Photo rows. PhotoCell binds
 * its labels by property name and, on Android only, sets its own height from the bound store text
 * length. PhotoTable gets its connection from a platform service when it is built, and runs every
 * query under one static lock shared by all instances, so calls from different threads run one at
 * a time.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using HtmlAgilityPack;
using SQLite;

namespace Myapp
{
	public class PhotoItems 
	{
		public PhotoItems ()
		{
		}
		public Photo[] items {
			get;
			set;
		}
	}
	/// <summary>
	/// The count property is stored as given and is not compared with the length of value.items.
	/// </summary>
	public class PhotoObject 
	{
		public PhotoObject ()
		{
		}
		public int count {
			get;
			set;
		}
		public PhotoItems value {
			get;
			set;
		}
	}
	/// <summary>
	/// The top grid puts store and custom3 side by side, and custom1 and custom2 stack beneath it,
	/// each label bound by name to the cell's binding context.
	/// </summary>
	public class PhotoCell : ViewCell {
		public PhotoCell() {
			var store = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.White,
				Font = Device.OnPlatform(
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold))
			};
			store.SetBinding(Label.TextProperty, "store");
			var custom3 = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.FromHex("FFA000"),
				Font = Device.OnPlatform(
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold))
			};
			custom3.SetBinding(Label.TextProperty, "custom3");
			var custom1 = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.FromHex("FF8F00"),
				Font = Device.OnPlatform(
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold))
			};
			custom1.SetBinding(Label.TextProperty, "custom1");
			var custom2 = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.FromHex("FF8F00"),
				Font = Device.OnPlatform(
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold))
			};
			custom2.SetBinding(Label.TextProperty, "custom2");
			var StackMainTop = new Grid {
				Padding = new Thickness(0, Device.OnPlatform<int>(5, 0, 5), 0, Device.OnPlatform<int>(0, 0, 5)),
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions = 
				{
					new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
			};
			StackMainTop.Children.Add (store, 0, 0);
			StackMainTop.Children.Add (custom3, 1, 0);
			StackLayout StackMainBot = new StackLayout {
				Padding = new Thickness(10, 0, 10, 0),
				Children = { StackMainTop, custom1, custom2 }
			};
			View = StackMainBot;
		}
		/// <summary>
		/// The binding context must be a Store with a non-null store string, because the cast and
		/// the Length call run without checks.
		/// </summary>
		protected override void OnBindingContextChanged(){
			base.OnBindingContextChanged();
			if (Device.OS == TargetPlatform.Android) {
				var item = (Store)BindingContext;
				// With PMulti at 1, a store length of 70 fails the first test (> 90) and passes
				// the second (> 60), which gives 80, and the final step makes it 110.
				if (item.store.Length > PMultiChange(90)) {
					Height = PMultiChange(100);
				} else if(item.store.Length > PMultiChange(60)) {
					Height = PMultiChange(80);
				} else if(item.store.Length > PMultiChange(30)) {
					Height = PMultiChange(60);
				} else {
					Height = PMultiChange(40);
				} 
				// The padding is added to every band, so the result ranges from 70 to 130 when
				// PMulti is 1.
				Height += PMultiChange(30);
			}
		}
		private int PMultiChange(int source) {
			// The cast truncates toward zero, so for example 90 × 1.5 gives 135 and 30 × 1.25
			// gives 37.
			return (int)(source * App.PMulti);
		}
	}
	public class PhotoTable 
	{
		SQLiteConnection database;
		/// <summary>
		/// Because the lock object is static, separate PhotoTable instances also wait on each
		/// other.
		/// </summary>
		static object locker = new object ();
		public PhotoTable ()
		{
			database = DependencyService.Get<ISQLite>().GetConnection();
		}

		public IEnumerable<Photo> GetItems()
		{
			lock (locker) {
				// ToList reads the rows while the lock is still held, instead of leaving a
				// deferred query to run after the lock is released.
				return (from i in database.Table<Photo>() select i).ToList();
			}
		}

		public IEnumerable<Photo> GetItemsAll()
		{
			lock (locker) {
				return database.Query<Photo> ("select * from photo order by pricenew");
			}
		}

		public IEnumerable<Photo> GetItemsAllLink(string parent)
		{
			lock (locker) {
				// The parent value is passed as a bound parameter rather than joined into the SQL
				// text.
				return database.Query<Photo> ("select * from photo where link=? order by store", parent);
			}
		}

		public List<Photo> GetItemsKeyon(int id)
		{
			lock (locker) {
				// Each of the thirteen left joins matches eanhotelid to the store's itemid, and
				// the results fill description, location and image1 to image11. Store rows with no
				// match keep null values in those columns.
				return database.Query<Photo> ("SELECT t1.itemid, t1.store, t1.image, t2.propertydescription as description, t3.PropertyLocationDescription as location, t4.AreaAttractions as image1, t5.PropertyDiningDescription as image2, t6.PolicyDescription as image3, t7.PropertyAmenitiesDescription as image4, t8.PropertyBusinessAmenitiesDescription as image5, t9.PropertyFeesDescription as image6, t10.PropertyMandatoryFeesDescription as image7, t11.PropertyRoomsDescription as image8, t12.RecreationDescription as image9, t13.SpaDescription as image10, t14.WhatToExpect as image11 FROM store t1 left join propertydescriptionlist t2 on t2.eanhotelid=t1.itemid left join propertylocationlist t3 on t3.eanhotelid=t1.itemid left join AreaAttractionsList t4 on t4.eanhotelid=t1.itemid left join DiningDescriptionLIst t5 on t5.eanhotelid=t1.itemid left join PolicyDescriptionList t6 on t6.eanhotelid=t1.itemid left join PropertyAmenitiesList t7 on t7.eanhotelid=t1.itemid left join PropertyBusinessAmenitiesList t8 on t8.eanhotelid=t1.itemid left join PropertyFeesList t9 on t9.eanhotelid=t1.itemid left join PropertyMandatoryFeesList t10 on t10.eanhotelid=t1.itemid left join PropertyRoomsList t11 on t11.eanhotelid=t1.itemid left join RecreationDescriptionList t12 on t12.eanhotelid=t1.itemid left join SpaDescriptionList t13 on t13.eanhotelid=t1.itemid left join WhatToExpectList t14 on t14.eanhotelid=t1.itemid where t1.itemid="+id);
			}
		}
	
		public Photo GetItem(int id)
		{
			lock (locker) {
				// Returns null when no row has this itemid.
				return database.Table<Photo>().FirstOrDefault(x => x.itemid == id);
			}
		}
	    public int GetCount(){
			lock (locker) {
				return database.ExecuteScalar<int> ("select count(1) from photo");
			}
		}
		public int GetMaxStamp(){
			lock (locker) {
				return database.ExecuteScalar<int> ("select max(stamp) from photo");
			}
		}
		public int SaveItem(Photo item)
		{
			lock (locker) {
				// Inserts the row, or replaces any row whose primary key matches.
				return database.InsertOrReplace (item);
			}
		}
		 
		public int DeleteItem(int id)
		{
			lock (locker) {
				// The id is used as the Photo primary key value.
				return database.Delete<Photo>(id);
			}
		}
	}
	public class PlaceItems 
	{
		public PlaceItems ()
		{
		}
		public Place[] items {
			get;
			set;
		}
	}
	public class PlaceObject 
	{
		public PlaceObject ()
		{
		}
		public int count {
			get;
			set;
		}
		public PlaceItems value {
			get;
			set;
		}
	}
}
