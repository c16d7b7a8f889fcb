/*
 * Lists the stores found by a web-service search. When the binding context is set, the bound
 * Store's gadget text goes to storeq4.php, and the returned stores fill List1 as StoreCell rows
 * while Indi2 spins. Tapping a row pushes a DetailStore bound to that store. Unless the purchase
 * record contains "Buy", building the page may show an interstitial and bumps the persisted
 * ShowAds count. ShowMe is set on appearing and cleared before a push, and it decides whether
 * leaving calls the ad service's ShowMe.
 */
using Myapp.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Myapp
{
        /// <summary>
        /// Hotels whose name holds the text that Mysearch put in the bound Store's gadget.
        /// </summary>
        public partial class ListSearch : ContentPage
        {
                public ListSearch()
                {
                        InitializeComponent();
                        Title = "Hasil Pencarian";
                        List1.ItemTemplate = new DataTemplate(typeof(StoreCell));
                        List1.HasUnevenRows = true;
                        if (Device.OS == TargetPlatform.Android)
                        {
                                // Row height on Android is scaled by screen density, so 70 becomes
                                // 105 at PMulti 1.5.
                                List1.RowHeight = PMultiChange(70);
                        }
                        List1.ItemSelected += List1_ItemSelected;

                        if (Settings.BuyApp.Contains("Buy"))
                        {
                        }
                        else
                        {
                                // The test runs before the increment, so counts 0, 8, 16 and so on
                                // show the interstitial, and 1 to 7 do not.
                                if (Settings.ShowAds % 8 == 0)
                                {
                                        DependencyService.Get<IMyadmobinter>().Show();
                                }
                                Settings.ShowAds = Settings.ShowAds + 1;
                        }
                }

                protected override void OnBindingContextChanged()
                {
                        base.OnBindingContextChanged();
                        // BindingContext must be a non-null Store here, or the cast or the gadget
                        // read throws.
                        var search = (Store)BindingContext;
                        GetStore(search.gadget);
                }

                protected override void OnAppearing()
                {
                        base.OnAppearing();
                        Settings.ShowMe = true;
                }

                protected override void OnDisappearing()
                {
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
                        // Cleared so that leaving for the detail page does not call ShowMe;
                        // OnAppearing sets it again on return.
                        Settings.ShowMe = false;
                        var newPage = new DetailStore();
                        newPage.BindingContext = e.SelectedItem;
                        Navigation.PushAsync(newPage);
                        // Cleared so that the same row opens its page again after coming back.
                        List1.SelectedItem = null;
                }

                async void GetStore(string text)
                {
                        var Storeservice = new StoreWebservice();
                        Indi2.IsRunning = true;
                        Indi2.IsVisible = true;
                        Store[] all = await Storeservice.GetStoreJsonAsync("storeq4.php?search=" + text);

                        // The await may resume off the UI thread, so the list and indicator are
                        // updated on the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                                try
                                {
                                        List1.ItemsSource = all;

                                        // A null array makes Count() throw; the catch absorbs it,
                                        // so the indicator below still stops.
                                        if (all.Count() < 1)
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

                /// <summary>
                /// The product is truncated, so 70 at PMulti 1.33 gives 93.
                /// </summary>
                int PMultiChange(int source)
                {
                        return (int)(source * App.PMulti);
                }
        }
}
