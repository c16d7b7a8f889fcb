/*
 * Shows one place on a map, with pins for nearby places around it. When a Store arrives as the
 * binding context, GetStore fetches the full record by itemid, and DisplayItem centres the map on
 * it with a one-mile radius and pins it. DisplayItem then starts four nearby-place queries through
 * GetPlace, and DisplayOther turns each result into pins. The shared loading counter keeps the
 * activity indicator running until it drops back to zero. A slider rescales the map span, and the
 * constructor and the disappearing hook make the ad calls through the dependency service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Myapp
{
    public partial class DetailPlace : ContentPage
    {
        Label storeLabel;
        int wItem;
        int hItem;
        int orderMode;
        int totalMode;

        Store myItem;
        Store parentItem;
        bool isSound;
        bool isText;
        bool isPlay;
        bool isDraw;
        bool isArti;
        // Requests still loading; the indicator stops when the last one ends.
        int loading;

        List<Store> myStore;
        List<Place> myPlace;

        string mTitle;
        string mButton;
        string mBookmark;

        Map storeMap;
        Slider storeSlider;

        IEnumerable<Store> stores;
        IEnumerable<Place> places;

        public DetailPlace()
        {
            InitializeComponent();
            // Toolbar
            Title = "Wisata Terdekat";
            storeLabel = new Label
            {
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
                TextColor = Color.White,
                Font = Device.OnPlatform(Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold), Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold), Font.SystemFontOfSize(App.FMedium, FontAttributes.Bold)),
                Text = string.Empty,
            };
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // only Android gets zero vertical padding.
            Layout1.Padding = new Thickness(5, Device.OnPlatform(5, 0, 5), 5, Device.OnPlatform(5, 0, 5));
            Layout1.Children.Add(storeLabel);
            storeMap = new Map
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                IsShowingUser = true,
            };
            Layout1.Children.Add(storeMap);
            // The slider covers zoom levels 12 to 16 and starts at 14.
            storeSlider = new Slider(12, 16, 14);
            storeSlider.ValueChanged += (sender, e) => {
                double zoomLevel = e.NewValue;
                // Each zoom step halves the span in degrees: at zoom 14 the span is 360 / 16384,
                // about 0.022 degrees, and at zoom 12 it is about 0.088 degrees.
                double latlongdegrees = 360 / (Math.Pow(2, zoomLevel));
                // Keeps the current centre and changes only the span, so zooming does not move
                // away from what the user panned to. A map with no region yet has no centre to keep.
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

            if (Helpers.Settings.BuyApp.Contains("Buy"))
            {
            }
            else 
            {
                // The interstitial shows only when the counter is a multiple of eight before it is
                // incremented. For example, it shows at counts 8 and 16 and not at 9 through 15.
                if (Helpers.Settings.ShowAds % 8 == 0)
                    DependencyService.Get<IMyadmobinter>().Show();
                Helpers.Settings.ShowAds = Helpers.Settings.ShowAds + 1;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast requires the binding context to be a Store, and any other type throws
            // InvalidCastException here.
            parentItem = (Store)BindingContext;
            wItem = App.WebviewW;
            hItem = App.WebviewH;
            // Each change of binding context starts a new fetch and adds more pins to the same
            // map.
            GetStore();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Setting this on every appearing re-arms the ShowMe call after another page has
            // cleared the flag during navigation.
            Helpers.Settings.ShowMe = true;
        }

        protected override void OnDisappearing()
        {
            // ShowMe is set true on every appearing, and nothing on this page clears it, so leaving
            // it always makes this call.
            if (Helpers.Settings.ShowMe)
                DependencyService.Get<IMyadmobinter>().ShowMe();
            base.OnDisappearing();
        }

        void ReadItem()
        {
            // If Find found no match, myItem is null and DisplayItem throws. GetStore's catch then
            // swallows the exception, so the label and map stay unchanged.
            DisplayItem(myItem);
            isDraw = false;
        }

        void DisplayItem(Store item)
        {
            storeLabel.Text = item.store;
            var area = new Position(item.latitude, item.longitude);
            // The map is centred on the place with a one-mile radius. The slider later replaces
            // this span with one derived from its zoom level.
            storeMap.MoveToRegion(MapSpan.FromCenterAndRadius(area, Distance.FromMiles(1)));
            var pin = new Pin
            {
                Type = PinType.Place,
                Position = area,
                Label = item.store
            };
            storeMap.Pins.Add(pin);
            // There are four independent queries. Their pins are added in whatever order the
            // responses arrive. The coordinates keep a decimal point whatever the phone's language.
            GetPlace("placeq1.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
            GetPlace("placeq2.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
            GetPlace("placeq3.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
            GetPlace("placeq4.php", item.latitude.ToString(CultureInfo.InvariantCulture), item.longitude.ToString(CultureInfo.InvariantCulture));
        }

        void DisplayImage(string imageuri)
        {
        }

        void DisplayOther(List<Place> list)
        {
            // Pins are never de-duplicated, so a place returned by two of the four queries is
            // pinned twice.
            foreach (Place item in list)
            {
                var area = new Position(item.latitude, item.longitude);
                var pin = new Pin
                {
                    Type = PinType.Place,
                    Position = area,
                    Label = item.store
                };
                storeMap.Pins.Add(pin);
            }
        }

        async void GetStore()
        {
            var storeWebservice = new StoreWebservice();
            // The counter is raised before the await so the indicator starts at once and cannot be
            // hidden while this request is pending.
            loading++;
            Indi2.IsRunning = true;
            Indi2.IsVisible = true;
            var result = await storeWebservice.GetStoreJsonAsync("storeq3.php?keyon=" + parentItem.itemid);
            // The callback is marshalled to the main thread because it changes the page, the map
            // and the indicator.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    stores = result;
                    myStore = stores.ToList();
                    // Find returns the first store whose itemid matches the parent's, or null if
                    // none matches.
                    myItem = myStore.Find(x => x.itemid == parentItem.itemid);
                    ReadItem();
                }
                catch (Exception)
                { 
                }
                // This is outside the try, so the last request to end hides the indicator even when
                // loading fails.
                if (--loading == 0)
                {
                    Indi2.IsRunning = false;
                    Indi2.IsVisible = false;
                }
            });
        }

        async void GetPlace(string url, string lati, string longi)
        {
            var placeWebservice = new PlaceWebservice();
            loading++;
            Indi2.IsRunning = true;
            Indi2.IsVisible = true;
            // Every query endpoint receives limit=5 and the same invariant-culture coordinates
            // built in DisplayItem.
            var result = await placeWebservice.GetPlaceJsonAsync(url + "?limit=5&lati=" + lati + "&longi=" + longi);
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    places = result;
                    // A null result makes ToList throw, and the catch swallows it. No pins are
                    // added, but the counter below is still decremented.
                    DisplayOther(places.ToList());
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

		// Persen -> Ukuran Real
		int PMultiChange(int source)
		{
			// The cast truncates toward zero. For example, a source of 50 with PMulti at 1.5 gives
			// 75, and with PMulti at 1.33 gives 66.
			return (int)(source * App.PMulti);
		}
    }
}
