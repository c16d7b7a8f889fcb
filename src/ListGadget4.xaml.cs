/*
 * Fetches the gadget list for the Gadget set as BindingContext and shows it through GadgetCell4
 * rows. The list can be narrowed by typing in the search bar, and a tapped row opens its next
 * page. The stored gadgets field ties the fetch to the filter. The shared ShowMe setting decides
 * whether leaving the page triggers an ad.
 */
using System;
using Myapp.Helpers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Myapp
{
	public partial class ListGadget4 : ContentPage
	{
		IEnumerable<Gadget> gadgets;

		public ListGadget4 ()
		{
			InitializeComponent ();
			this.Title = "Kota";

			DataTemplate cellTemplate = new DataTemplate (typeof(GadgetCell4));
			List1.ItemTemplate = cellTemplate;

			List1.HasUnevenRows = true;

			if (Device.OS == TargetPlatform.Android) { 
				// A fixed scaled height applies on Android only. On iOS each GadgetCell4 adjusts
				// its own height.
				List1.RowHeight = PMultiChange(40);
			}


			List1.ItemSelected += List1_ItemSelected;

			Search1.SearchButtonPressed += Search1_SearchButtonPressed;
			Search1.TextChanged += Search1_TextChanged;

			if (Helpers.Settings.BuyApp.Contains ("Buy")) {
			} else {
				// Skipped when the purchase setting contains Buy. Otherwise every eighth count,
				// starting at 0, shows an ad before the counter advances.
				if ( Helpers.Settings.ShowAds % 8 == 0)
				{
					DependencyService.Get<IMyadmobinter>().Show();
				}
				Helpers.Settings.ShowAds += 1;
			}

		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			// Assigning the Gadget from the previous page is what triggers the request.
			GetGadget ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			Helpers.Settings.ShowMe = true;
		}

		protected override void OnDisappearing ()
		{
			// A row tap sets ShowMe to false, so the ad appears only when the page is left by
			// another route.
			if (Helpers.Settings.ShowMe == true) {
				DependencyService.Get<IMyadmobinter> ().ShowMe ();
			}
			base.OnDisappearing ();
		}

		void List1_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises this again, with no item.
			if (e.SelectedItem == null)
				return;
			Helpers.Settings.ShowMe = false;
			var Gadgetitem = (Gadget)e.SelectedItem;
			// A positive pricenew leads to ListGadget3, while zero or less leads to ListStore. The
			// tapped item goes along as the new page's BindingContext.
			if (Gadgetitem.pricenew > 0) {
				
				ListGadget3 List = new ListGadget3 ();
				List.BindingContext = Gadgetitem;
				Navigation.PushAsync (List);
			}
			else
			{
				ListStore List = new ListStore ();
				List.BindingContext = Gadgetitem;
				Navigation.PushAsync (List);
			}
			// Cleared so that the same row opens its page again after coming back.
			List1.SelectedItem = null;
		}

		void Search1_SearchButtonPressed (object sender, EventArgs e)
		{
		}

		void Search1_TextChanged (object sender, TextChangedEventArgs e)
		{

			try{
				// Case-insensitive substring match; before the fetch completes gadgets is null and
				// the exception is swallowed.
				this.List1.ItemsSource = gadgets.Where(t => t.gadget.ToLower().Contains(Search1.Text.ToLower())).ToList();

			} catch (Exception ex) {
			}
		}

		async void GetGadget (){

			GadgetWebservice service = new GadgetWebservice ();
			Gadget GadgetItem = (Gadget)this.BindingContext;
			Indi2.IsRunning = true;
			Indi2.IsVisible = true ;

			// The item's itemid is appended to the query; the indicator stays visible until the
			// main-thread block below ends.
			var result = await service.GetGadgetJsonAsync ("gadgetq2.php?link=" + GadgetItem.itemid);


			Device.BeginInvokeOnMainThread (() => {


				try{
					// An empty result still replaces the list and then triggers the alert. A null
					// one throws at Count and is swallowed.
					gadgets = result;
					List1.ItemsSource = gadgets;

					if (result.Count() < 1){

						DisplayAlert("Data Kosong", "Data tidak ditemukan silahkan mencoba yg lain", "OK");
					}
				}catch(Exception ex){}

				Indi2.IsRunning = false;
				Indi2.IsVisible = false; });

		}

		int PMultiChange(int source){
			return (int)(source * App.PMulti);
		}
	}
}
