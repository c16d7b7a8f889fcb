/*
 * Shows a searchable list of gadgets loaded from GadgetWebservice with the "City" query, each row
 * drawn by GadgetCell5. The constructor wires the handlers, advances the ad counter and starts the
 * load, which later fills both the gadgets cache and the list on the main thread. Typing filters
 * that cache locally. ShowMe is set on appearing and cleared on row selection, and it decides
 * whether leaving the page calls ShowMe on the ad service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Myapp.Helpers;

namespace Myapp
{
    public partial class ListGadget5 : ContentPage
    {
        /// <summary>
        /// Holds the last load's full result, which search filters from; it stays null until
        /// GetGadget's main-thread callback runs.
        /// </summary>
        IEnumerable<Gadget> gadgets;

        public ListGadget5()
        {
            InitializeComponent();

            Title = "Kota";

            var cell = new DataTemplate(typeof(GadgetCell5));

            List1.ItemTemplate = cell;
            List1.HasUnevenRows = true;
            // Only Android gets a fixed row height, scaled by PMultiChange; other platforms keep
            // uneven row sizing.
            if (Device.OS == TargetPlatform.Android)
            {
                List1.RowHeight = PMultiChange(40);
            }

            List1.ItemSelected += List1_ItemSelected;
            Search1.SearchButtonPressed += Search1_SearchButtonPressed;
            Search1.TextChanged += Search1_TextChanged;

            if (Settings.BuyApp.Contains("Buy"))
            { }
            else {
                // Without "Buy" in BuyApp, Show runs when the shared counter is a multiple of 8
                // (0, 8, 16…), and the counter advances on each construction, so one page opening
                // in eight shows it.
                if (Settings.ShowAds % 8 == 0)
                {
                    DependencyService.Get<IMyadmobinter>().Show();
                }
                Settings.ShowAds++;
            }

            // Fire-and-forget: the constructor returns before the data arrives, and gadgets stays
            // null until the load finishes.
            GetGadget();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Settings.ShowMe = true;

        }

        protected override void OnDisappearing()
        {
            // The flag is still true only when the page leaves without a row selection, such as
            // going back.
            if (Settings.ShowMe)
            {
                DependencyService.Get<IMyadmobinter>().ShowMe();
            }
            base.OnDisappearing();
        }

        void List1_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this again, with no item.
            if (e.SelectedItem == null)
                return;
            Settings.ShowMe = false;
            Gadget gadget = (Gadget)e.SelectedItem;
            // A positive pricenew opens ListGadget3, while zero or a negative value opens
            // ListStore; both pages are bound to the chosen gadget.
            if (gadget.pricenew > 0)
            {
                var view = new ListGadget3 { BindingContext = gadget };
                Navigation.PushAsync(view);
            }
            else
            {
                var view = new ListStore { BindingContext = gadget };
                Navigation.PushAsync(view);
            }
            // Cleared so that the same row opens its page again after coming back.
            List1.SelectedItem = null;
        }

        void Search1_SearchButtonPressed(object sender, EventArgs e)
        {

        }

        void Search1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on the gadget name. The catch absorbs the null
                // gadgets before loading completes and null names or text, so in those cases the
                // list is left unchanged.
                List1.ItemsSource = gadgets.Where(t => (t.gadget.ToLower()).Contains(Search1.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
            }
        }

        async void GetGadget()
        {
            var service = new GadgetWebservice();

            Indi2.IsRunning = true;
            Indi2.IsVisible = true;

            var result = await service.GetGadgetJsonAsync("gadgetq1.php?desc=City");



            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    gadgets = result;
                    List1.ItemsSource = gadgets;

                    // An empty result shows an alert. The indicator is turned off after the try,
                    // whether or not this block throws.
                    if (result.Count() < 1)
                    {
                        DisplayAlert("Data Kosong", "Data tidak ditemukan silahkan mencoba yg lain", "OK");
                    }
                }
                catch (Exception e)
                {
                }
                Indi2.IsRunning = false;
                Indi2.IsVisible = false;
            });
        }


        /// <summary>
        /// Scales by App.PMulti and truncates, so 40 with a PMulti of 1.33 gives 53.2, which
        /// becomes 53.
        /// </summary>
        private int PMultiChange(int source)
        {
            return (int)(source * App.PMulti);
        }
    }
}
