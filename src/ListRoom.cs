/*
 * Two pages show what belongs to one Store: ListRoom lists its rooms and ListPhoto its photos.
 * Setting the BindingContext to a Store reads the store's itemid and starts a web request for the
 * matching rooms or photos. The results are handed to List1 or grdView on the main thread while
 * the Indi2 indicator spins. OnAppearing then shows the store name, and on ListRoom also its
 * image, so the Store must be bound before the page appears. Both pages share the settings ShowAds
 * counter and ShowMe flag, which decide when IMyadmobinter is called.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using Xamarin.Forms.Maps;
using Myapp;

namespace Myapp
{
    public partial class ListRoom : ContentPage
    {
        Label storeLabel, descLabel, locationLabel;
        Label image1Label, image2Label, image3Label, image4Label, image5Label, image6Label;
        Label image7Label, image8Label, image9Label, image10Label, image11Label;
        int totalItem, orderItem, wItem, hItem, tCount, orderMode, totalMode;
        Store myItem, parentItem;
        Mywebview storeView, descView;
        bool isSound, isText, isPlay, isDraw, isArti;
        HtmlView storeHtml, descHtml;
        List<Store> myStore;
        string mTitle, mButton, mBookmark;
        IEnumerable<Room> rooms;

        public ListRoom()
        {
            InitializeComponent();

            Title = "Info Kamar";

            // Rows are built from RoomCell. With uneven rows allowed, RowHeight is set only on
            // Android, scaled by the pixel multiplier: 70 becomes 105 with PMulti at 1.5.
            var dataTemplate = new DataTemplate(typeof(RoomCell));
            List1.ItemTemplate = dataTemplate;
            List1.HasUnevenRows = true;
            if (Device.OS == TargetPlatform.Android)
            {
                List1.RowHeight = PMultiChange(70);
            }
            List1.ItemSelected += List1_ItemSelected;

            // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so only
            // Windows Phone gets the medium bold font here.
            storeLabel = new Label
            {
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
                TextColor = Color.White,
                Font = Device.OnPlatform (
                    Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold),
                    Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold),
                    Font.SystemFontOfSize(App.FMedium, FontAttributes.Bold)),
                Text = string.Empty
            };
            // Vertical padding is 5 on iOS and Windows Phone and 0 on Android.
            Layout1.Padding = new Thickness(5, Device.OnPlatform(5, 0, 5), 5, Device.OnPlatform(5, 0, 5));
            Layout1.Children.Add(storeLabel);
            totalMode = 5;
            orderMode = 1;
            isSound = false;
            isText = false;
            isArti = false;
            isPlay = false;
            isDraw = true;

            // Unless BuyApp contains "Buy", an ad is shown whenever the ShowAds counter is a
            // multiple of 8 before it is bumped, for example at 0, 8 and 16. Both pages share this
            // counter, so constructing either page advances it.
            if (Myapp.Helpers.Settings.BuyApp.Contains("Buy"))
            {
            }
            else
            {
                if (Myapp.Helpers.Settings.ShowAds % 8 == 0)
                {
                    DependencyService.Get<IMyadmobinter>().Show();
                }
                Myapp.Helpers.Settings.ShowAds++;
            }

        }

        protected override void OnBindingContextChanged()
        {
            // The BindingContext must be a Store, or the cast throws; a null context fails when
            // itemid is read. Each change of context starts a new fetch.
            base.OnBindingContextChanged();
            // Read Item
            myItem = (Store) BindingContext;
            // The webview size is kept in wItem and hItem for DisplayImage to use later.
            wItem = App.WebviewW;
            hItem = App.WebviewH;
            GetRoom(myItem.itemid.ToString());
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // ShowMe is set on each appearance, so leaving the page calls ShowMe unless
            // List1_ItemSelected has cleared the flag before pushing DetailRoom.
            Myapp.Helpers.Settings.ShowMe = true;
            ReadItem();
        }

        protected override void OnDisappearing()
        {

            // Only a page exit not caused by opening a room, such as going back, reaches ShowMe
            // here.
            if (Myapp.Helpers.Settings.ShowMe)
            {
                DependencyService.Get<IMyadmobinter>().ShowMe();
            }

            base.OnDisappearing();
        }

        /// <summary>
        /// ShowMe is cleared before the push so that OnDisappearing skips it. Any exception from
        /// opening the room is swallowed. The selection is cleared after the push, so
        /// the same room opens again after coming back; that raises this again, with no item.
        /// </summary>
        async void List1_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            try
            {
                Myapp.Helpers.Settings.ShowMe = false;
                await Navigation.PushAsync(new DetailRoom() { BindingContext = e.SelectedItem });
                List1.SelectedItem = null;
            }
            catch
            {
            }
        }

        void ReadItem()
        {
            // myItem comes from OnBindingContextChanged; if the page appears before a Store is
            // bound, DisplayItem throws on the null item.
            DisplayItem(myItem);
            isDraw = false;

        }
        void DisplayItem (Store item) 
		{
            storeLabel.Text = item.store;
            DisplayImage(item.image);
		}

        void DisplayImage(string imageuri)
        {
            // storeImage is sized to the captured webview dimensions. The string Source converts
            // implicitly into an ImageSource: a URI source for absolute URIs and a file source
            // otherwise.
            storeImage.WidthRequest = wItem;
            storeImage.HeightRequest = hItem;
            storeImage.Source = imageuri;
        }

        async void GetRoom(string link)
        {
            var client = new RoomWebservice();
            // The indicator is switched on before the request and off in the main-thread callback,
            // after the list is filled or the alert is raised.
            Indi2.IsRunning = true;
            Indi2.IsVisible = true;

             // The path is relative to the web service and carries the store's itemid as the link
             // parameter, so itemid 12 gives "roomq1.php?link=12".
             var result = await client.GetRoomJsonAsync("roomq1.php?link=" + link);
            // UI updates are posted to the main thread. A null result sets an empty ItemsSource
            // and then throws in Count(); the catch swallows it, so no alert appears, but the
            // indicator is still hidden.
            Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {

                        rooms = result;
                        List1.ItemsSource = rooms;


                        if (result.Count() < 1)
                        {
                            // The alert is not awaited, so the indicator is hidden while the alert
                            // is still on screen.
                            DisplayAlert("Data Kosong", "Data tidak ditemukan silahkan mencoba yg lain", "OK");

                        }
                    }
                    catch (Exception)
                    {
                    }
                    Indi2.IsRunning = false;
                    Indi2.IsVisible = false;
                });


        }

        /// <summary>
        /// Scales a size by App.PMulti and truncates toward zero: 70 × 1.5 gives 105, and 15 × 1.5
        /// = 22.5 gives 22.
        /// </summary>
        int PMultiChange(int source)
        {
            return (int)(source * App.PMulti);
        }

    }

    public partial class ListPhoto : ContentPage
    {
        Label storeLabel, descLabel, locationLabel;
        Label image1Label, image2Label, image3Label, image4Label, image5Label, image6Label;
        Label image7Label, image8Label, image9Label, image10Label, image11Label;

        int totalItem, orderItem, wItem, hItem, tCount, orderMode, totalMode;
        Store myItem, parentItem;
        Mywebview storeView, descView;
        bool isSound, isText, isPlay, isDraw, isArti;
        HtmlView storeHtml, descHtml;
        List<Store> myStore;
        string mTitle, mButton, mBookmark;
        IEnumerable<Photo> photos;

        public ListPhoto()
        {
            InitializeComponent();

            Title = "Foto Kamar";

            storeLabel = new Label
            {
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
                TextColor = Color.White,
                Font = Device.OnPlatform (
                    Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold),
                    Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold),
                    Font.SystemFontOfSize(App.FMedium, FontAttributes.Bold)),
                Text = string.Empty
            };
            Layout1.Padding = new Thickness(5, Device.OnPlatform(5, 0, 5), 5, Device.OnPlatform(5, 0, 5));
            Layout1.Children.Add(storeLabel);
            totalMode = 5;
            orderMode = 1;
            isSound = false;
            isText = false;
            isArti = false;
            isPlay = false;
            isDraw = true;


            // This is the same every-eighth ad check as in ListRoom, on the same shared counter.
            if (Myapp.Helpers.Settings.BuyApp.Contains("Buy"))
            {
            }
            else
            {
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
            // Read Item
            myItem = (Store)BindingContext;
            wItem = App.WebviewW;
            hItem = App.WebviewH;
            // The photo fetch follows the same pattern as GetRoom, keyed by the store's itemid.
            GetPhoto(myItem.itemid.ToString());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Myapp.Helpers.Settings.ShowMe = true;
            ReadItem();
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
            DisplayItem(myItem);
            isDraw = false;

        }
        /// <summary>
        /// ListPhoto shows only the store name here; no image is set.
        /// </summary>
        void DisplayItem(Store item)
        {
            storeLabel.Text = item.store;
        }

        void DisplayImage(string imageuri)
        {
        }

        async void GetPhoto(string link)
        {
            var client = new PhotoWebservice();
            Indi2.IsRunning = true;
            Indi2.IsVisible = true;

            var result = await client.GetPhotoJsonAsync("photoq1.php?link=" + link);
            Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {

                        photos = result;
                        // grdView lays out one tile per photo from the fetched list.
                        grdView.BuildTiles(photos);


                        if (result.Count() < 1)
                        {
                            DisplayAlert("Data Kosong", "Data tidak ditemukan silahkan mencoba yg lain", "OK");

                        }
                    }
                    catch (Exception)
                    {
                    }
                    Indi2.IsRunning = false;
                    Indi2.IsVisible = false;
                });


        }

        int PMultiChange(int source)
        {
            return (int)(source * App.PMulti);
        }
    }
}
