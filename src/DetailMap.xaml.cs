/*
 * Shows one store on a map along with the stores near it. Setting the binding context fetches the
 * store by its itemid. The map is then centered on that store with a pin, and four requests for
 * nearby stores start, each adding its pins when it answers. A shared counter keeps the activity
 * indicator running until every request has ended. Tapping any pin pushes a DetailStore page for
 * that store.
 */
namespace Myapp
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Collections.Generic;
	using Xamarin.Forms;
	using Xamarin.Forms.Maps;
	using Myapp.Helpers;

	public partial class DetailMap : ContentPage
	{
		Label storeLabel;       
		int wItem, hItem;
		int orderMode, totalMode;
		private Store myItem;
		private Store parentItem;
		private bool isSound;
		private bool isText;
		private bool isPlay;
		private bool isDraw;
		private bool isArti;
		// Requests still loading; the indicator stops when the last one ends.
		int loading;
		List<Store> myStore;
		string mTitle, mButton, mBookmark;
		Map storeMap;
		Slider storeSlider;
		IEnumerable<Store> stores;

		public DetailMap()
		{
            InitializeComponent();
            Title = "Hotel Terdekat";
            storeLabel = new Label
            {
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
                TextColor = Color.White,
                Font = Device.OnPlatform(
                    Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold), 
                    Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold), 
                    Font.SystemFontOfSize(App.FMedium, FontAttributes.Bold)), 
                Text = string.Empty
            };
            Layout1.Padding = new Thickness(5, (Device.OnPlatform(5, 0, 5)), 5, (Device.OnPlatform(5, 0, 5)));
            Layout1.Children.Add(storeLabel);

            storeMap = new Map
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                IsShowingUser = true
            };
            Layout1.Children.Add(storeMap);
            // The slider runs from 12 to 16 and starts at 14; the value is used as a zoom level,
            // not a distance.
            storeSlider = new Slider(12, 16, 14);
            storeSlider.ValueChanged += (sender, e) =>
            {
                var zoomLevel = e.NewValue;
                // The span halves with each step up: zoom 14 gives 360/16384, about 0.022 degrees,
                // and zoom 12 gives 360/4096, about 0.088.
                var latlongdegrees = 360 / (Math.Pow(2, zoomLevel));
                // Keeps the current center, so the slider changes only the zoom. A map with no
                // region yet has no center to keep.
                if (storeMap.VisibleRegion != null)
                    storeMap.MoveToRegion(new MapSpan(storeMap.VisibleRegion.Center, latlongdegrees, latlongdegrees));
            };
            Layout1.Children.Add(storeSlider);

            totalMode = 5;
            orderMode = 1;
			isSound = false;
			isText = false;
			isArti = false;
            isPlay = false;
            isDraw = true;
            
            if (Myapp.Helpers.Settings.BuyApp.Contains("Buy"))
            { }
            else
            {
                // ShowAds is shared with other pages, so Show runs when the counter is 0, 8, 16
                // and so on across page constructions, and only when BuyApp lacks "Buy".
                if (Myapp.Helpers.Settings.ShowAds % 8 == 0)
                {
                    DependencyService.Get<IMyadmobinter>().Show();
                }
                Myapp.Helpers.Settings.ShowAds++;
            }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The binding context must be a Store, since the cast throws for any other type.
			parentItem = (Store) BindingContext;

			wItem = App.WebviewW;
			hItem = App.WebviewH;

			GetStore();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set on each appearance so that OnDisappearing calls ShowMe unless other code clears
            // the flag first.
            Myapp.Helpers.Settings.ShowMe = true;
        }

        protected override void OnDisappearing()
        {
            if (Myapp.Helpers.Settings.ShowMe)
            {
                DependencyService.Get<IMyadmobinter>().ShowMe();
            }
            base.OnDisappearing();
        }

        void ReadItem()
		{
			// myItem is null when no returned store matched, and then DisplayItem throws;
			// GetStore's catch absorbs it, so isDraw stays true and no nearby requests start.
			DisplayItem(myItem);
			isDraw = false;
		}

		void DisplayItem(Store item)
		{
			storeLabel.Text = item.store;
			var position = new Position(item.latitude, item.longitude);
			// Starts at a one-mile radius around the store; later slider moves keep this center.
			storeMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(1)));
			var pin = new Pin
			{
				Type = PinType.Place,
				Position = position,
				Label = item.store
			};
			// The handler captures item, so this pin always opens the store shown here.
			pin.Clicked += async (sender, args) => {
				var itemPage = new DetailStore()
				{
					BindingContext = item
				};
				await Navigation.PushAsync(itemPage);
			};
			storeMap.Pins.Add(pin);

			// Four independent requests run, each asking for up to 5 stores near this point, so up
			// to 20 extra pins can appear. Their order of arrival is not fixed. The coordinates keep
			// a decimal point whatever the phone's language.
			GetOther("storeq11.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
			GetOther("storeq12.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
			GetOther("storeq13.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
			GetOther("storeq14.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
		}

		void DisplayImage(string imageuri)
		{
		}

		void DisplayOther(List<Store> list)
		{
			
			// Each pass has its own other variable, so each pin's handler opens its own store.
			foreach(Store other in list)
			{
				var position = new Position(other.latitude, other.longitude);
				var pin = new Pin
				{
					Type = PinType.Place,
					Position = position,
					Label = other.store
				};
				pin.Clicked += async (sender, args) => {
					var itemPage = new DetailStore()
					{
						BindingContext = other
					};
					await Navigation.PushAsync(itemPage);
				};
				storeMap.Pins.Add(pin);
			}
		}

		async void GetStore()
		{
			var service = new StoreWebservice();

			// Counted before the await so the indicator belongs to this request while it runs.
			loading++;
			Indi2.IsRunning = true;
			Indi2.IsVisible = true;
			var result = await service.GetStoreJsonAsync("storeq3.php?keyon=" + parentItem.itemid);

			Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					stores = result;
					myStore = stores.ToList();
					// Picks the store whose itemid equals the bound one, even if the response
					// holds several.
					myItem = myStore.Find(x => x.itemid == parentItem.itemid);
					ReadItem();
				}
				catch (Exception)
				{
				}
				// Runs after the try, so a failed response still lowers the count. ReadItem has
				// already started four GetOther calls, which raises the count from 1 to 5, so this
				// step leaves it at 4 and the indicator stays on.
				if (--loading == 0)
				{
					Indi2.IsRunning = false;
					Indi2.IsVisible = false;
				}
			});
		}

		async void GetOther(string url, string lati, string longi)
		{
			var service = new StoreWebservice();

			// All requests share one indicator, and the last to finish hides it.
			loading++;
			Indi2.IsRunning = true;
			Indi2.IsVisible = true;
			// Builds a relative query such as url?limit=5&lati=…&longi=…, with the coordinates
			// already formatted by the caller.
			var result = await service.GetStoreJsonAsync(url + "?limit=5&lati=" + lati + "&longi=" + longi);

			Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					// Each response overwrites stores, so it holds only the most recent batch.
					stores = result;
					DisplayOther(stores.ToList());
				}
				catch (Exception)
				{
				}
				if (--loading == 0)
				{
					Indi2.IsRunning = false;
					Indi2.IsVisible = false;
				}
			});
		}

		/// <summary>
		/// Scales a size by App.PMulti and truncates: 40 with a PMulti of 1.5 gives 60.
		/// </summary>
		int PMultiChange(int source)
		{
			return (int)(source * App.PMulti);
		}
	}
}
