/*
 * Lists gadgets loaded with the "Shadow" query, each row drawn by GadgetCell6, with a search bar
 * that filters them locally. The constructor sets up the list and handlers, advances the ad
 * counter and starts a load whose result becomes both the cache and the items source. ShowMe is
 * set when the page appears and cleared when a row is picked, so only other exits call ShowMe on
 * the ad service.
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
    public partial class ListGadget6 : ContentPage
    {
        /// <summary>
        /// Stays null until the load's callback runs, so a search typed before then changes
        /// nothing.
        /// </summary>
        IEnumerable<Gadget> gadgets;

        public ListGadget6()
        {
            InitializeComponent();

            Title = "Wisata";

            var cell = new DataTemplate(typeof(GadgetCell6));

            List1.ItemTemplate = cell;
            List1.HasUnevenRows = true;
            // Android rows use a fixed height of 40 scaled by App.PMulti; elsewhere rows size
            // unevenly.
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
                // When BuyApp lacks "Buy", every eighth construction shows the ad, at counter
                // values 0, 8, 16 and so on.
                if (Settings.ShowAds % 8 == 0)
                {
                    DependencyService.Get<IMyadmobinter>().Show();
                }
                Settings.ShowAds++;
            }


            GetGadget();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Settings.ShowMe = true;
        }

        protected override void OnDisappearing()
        {
            // Selection clears this flag before pushing ListStore, so navigating forward skips the
            // call.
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
            // Every row opens ListStore, whatever the gadget's price.
            var view = new ListStore { BindingContext = e.SelectedItem };
            Navigation.PushAsync(view);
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
                // Filters the cached list without a refetch. Exceptions, such as gadgets still null
                // before loading finishes, are swallowed and leave the list unchanged.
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

            var result = await service.GetGadgetJsonAsync("gadgetq1.php?desc=Shadow");



            // Binding and indicator updates happen on the main thread. The cached gadgets are also
            // what later filtering works from.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    gadgets = result;
                    List1.ItemsSource = gadgets;

                    // Count() on a null result would throw into the catch, which skips the alert,
                    // but the indicator is still hidden below.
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
        /// Truncates the scaled value, so 40 × 1.5 gives 60 and 40 × 1.33 gives 53.
        /// </summary>
        private int PMultiChange(int source)
        {
            return (int)(source * App.PMulti);
        }
    }
}
