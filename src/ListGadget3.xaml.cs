/*
 * Lists the gadgets fetched for the bound Gadget's itemid and narrows them as the search text
 * changes. Selecting a row with a positive pricenew opens another ListGadget3 for that row. Any
 * other row opens a ListStore. Pages therefore nest until a row without a positive price is
 * chosen. The ShowAds counter and ShowMe flag work the same way as on the store map page.
 */
namespace Myapp
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Xamarin.Forms;
	using Myapp.Helpers;

	public partial class ListGadget3 : ContentPage
	{
		/// <summary>
		/// Keeps the full response so each search filters the whole list, not the previous result.
		/// </summary>
		IEnumerable<Gadget> gadgets;

        public ListGadget3()
        {
            InitializeComponent();
            Title = "Area/Kota";
            var dataTemplate = new DataTemplate(typeof(GadgetCell3));
            List1.ItemTemplate = dataTemplate;
            List1.HasUnevenRows = true;

            if (Device.OS == TargetPlatform.Android)
            {
                // Only on Android, where the row height is 40 scaled by PMulti, e.g. 60 at a
                // PMulti of 1.5.
                List1.RowHeight = PMultiChange(40);
            }

            List1.ItemSelected += List1_ItemSelected;
            Search1.SearchButtonPressed += Search1_SearchButtonPressed;
            Search1.TextChanged += Search1_TextChanged;

            if (Myapp.Helpers.Settings.BuyApp.Contains("Buy"))
            { }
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
            GetGadget();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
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

        void List1_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this again, with no item.
            if (e.SelectedItem == null)
                return;
            // Cleared before navigating so that OnDisappearing does not call ShowMe when leaving
            // for a child page.
            Myapp.Helpers.Settings.ShowMe = false;
            Gadget gadget = (Gadget)e.SelectedItem;
            if (gadget.pricenew > 0)
            {
                var itemPage = new ListGadget3()
                {
                    BindingContext = gadget
                };
                // Not awaited, so the selection below is cleared while the push is still running.
                Navigation.PushAsync(itemPage);
            }
            else
            {
                var Page = new ListStore()
                {
                    BindingContext = gadget
                };
                Navigation.PushAsync(Page);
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
                // The match ignores case. If gadgets or the search text is null, the exception is
                // swallowed and the current list stays.
                List1.ItemsSource = gadgets.Where(t => t.gadget.ToLower().Contains(Search1.Text.ToLower())).ToList();
            }
            catch (Exception)
            {
            }
        }

        async void GetGadget()
        {
            var service = new GadgetWebservice();

            // The binding context must be a Gadget; its itemid picks the list to fetch.
            var gadget = (Gadget)BindingContext;

            // With only one request, no counter is needed and the indicator is hidden directly
            // when it ends.
            Indi2.IsRunning = true;
            Indi2.IsVisible = true;
            var result = await service.GetGadgetJsonAsync("gadgetq2.php?link=" + gadget.itemid);

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    gadgets = result;

                    List1.ItemsSource = gadgets;
                    // An empty response leaves an empty list and shows an alert; Count walks the
                    // result once more.
                    if (result.Count() < 1) {
                        DisplayAlert("Data Kosong", "Data tidak ditemukan silahkan mencoba yg lain", "OK");
                    }
                }
                catch (Exception)
                {
                }

                // Outside the try, so the indicator stops even when the response could not be
                // used.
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
