/*
 * Builds a hotel search form: a bold label and an entry are added in code below the XAML content
 * of Layout1. The button wraps the entry text in a Store and pushes ListSearch bound to it.
 * Appearing sets ShowMe and reports the page name, and the ad counter advances on each
 * construction.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Myapp.Helpers;

namespace Myapp
{
    public partial class Mysearch : ContentPage
    {

        Label strLabel;
        Entry strEntry;

        public Mysearch()
        {
            InitializeComponent();


            Title = "Pencarian";
            Button2.BackgroundColor = Color.FromHex("FFA000");
            // Device.OnPlatform takes its values in iOS, Android and Windows Phone order, so micro
            // text is used on iOS and Android and small text on Windows Phone.
            Button2.Font = Device.OnPlatform<Font>(Font.SystemFontOfSize(App.FMicro, FontAttributes.Bold), Font.SystemFontOfSize(App.FMicro, FontAttributes.Bold), Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold));
            Button2.Clicked += Button2_Click;
            Button2.Text = "Cari Hotel";


            strLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                FontSize = Device.OnPlatform<int>(App.FMicro, App.FMicro, App.FSmall),
                FontAttributes = FontAttributes.Bold,
                Text = "Hotel:",
            };
            strEntry = new Entry { };

            Layout1.BackgroundColor = Color.FromHex("ECEFF1");
            // The label is added before the entry, so it appears first.
            Layout1.Children.Add(strLabel);
            Layout1.Children.Add(strEntry);


            if (Settings.BuyApp.Contains("Buy"))
            { }
            else {
                // Unless BuyApp contains "Buy", the ad shows at counter values 0, 8, 16 and so on.
                if (Settings.ShowAds % 8 == 0)
                {
                    DependencyService.Get<IMyadmobinter>().Show();
                }
                Settings.ShowAds++;
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Settings.ShowMe = true;
            GASConnect.Track_App_Page("hhotel.Mysearch");
        }

        protected override void OnDisappearing()
        {
            if (Settings.ShowMe)
            {
                DependencyService.Get<IMyadmobinter>().ShowMe();
            }
            base.OnDisappearing();
        }

        void Button2_Click(object sender, EventArgs e)
        {
            // Cleared so that pushing the results page does not trigger ShowMe in OnDisappearing.
            Settings.ShowMe = false;
            // The entry's current text, possibly empty or null, is passed to Store unchecked.
            Store search = new Store(strEntry.Text);
            var view = new ListSearch { BindingContext = search };
            Navigation.PushAsync(view);
        }
    }
}
