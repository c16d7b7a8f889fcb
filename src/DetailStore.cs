/*
 * Shows one Store item on a page. The constructor builds six labels into two layouts declared in
 * XAML and wires five buttons. It also counts page constructions for an interstitial ad.
 * OnBindingContextChanged captures the item and the image size, and OnAppearing then copies the
 * item into the labels and the image. Each button clears Settings.ShowMe and pushes another page
 * bound to the same item. OnDisappearing therefore calls the ad's ShowMe only when the page is
 * left some other way.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Myapp
{
	public partial class DetailStore : ContentPage
	{
		/// <summary>
		/// DisplayItem fills each of these labels from one Store member every time the page
		/// appears.
		/// </summary>
		Label storeLabel;
		Label pricenewLabel;
		Label priceoldLabel;
		Label descLabel;
		Label image4Label;
		Label pricemarketLabel;
		/// <summary>
		/// These hold the requested image size, copied from App.WebviewW and App.WebviewH at
		/// binding time and applied in DisplayImage.
		/// </summary>
		int wItem;
		int hItem;
		/// <summary>
		/// These are set in the constructor; ReadItem changes only isDraw, to false after each
		/// display.
		/// </summary>
		int orderMode;
		int totalMode;
		Gadget parentItem;
		/// <summary>
		/// This is the Store shown here, and it is handed unchanged to every page the buttons open.
		/// </summary>
		Store myItem;
		bool isSound;
		bool isText;
		bool isPlay;
		bool isDraw;
		bool isArti;
		string mTitle;
		string mButton;
		string mBookmark;

		public DetailStore ()
		{
			InitializeComponent ();

			Title = "Informasi";

			// Device.OnPlatform takes its values in iOS, Android, Windows Phone order, so the
			// third entry uses a different App size constant than the first two.
			storeLabel = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.White,
				Font = Device.OnPlatform (
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold)
				),
				Text = string.Empty
			};
			pricemarketLabel = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.FromHex ("FFA726"),
				Font = Device.OnPlatform (
					Font.SystemFontOfSize (App.FLarge, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FLarge, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FSuper, FontAttributes.Bold)
				),
				Text = string.Empty
			};
			image4Label = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.White,
				Font = Device.OnPlatform (
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold)
				),
				Text = string.Empty
			};
			descLabel = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.White,
				Font = Device.OnPlatform (
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold)
				),
				Text = string.Empty
			};
			pricenewLabel = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.FromHex ("FFA726"),
				Font = Device.OnPlatform (
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold)
				),
				Text = string.Empty
			};
			priceoldLabel = new Label {
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.FromHex ("66BB6A"),
				Font = Device.OnPlatform (
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FNano, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMicro, FontAttributes.Bold)
				),
				Text = string.Empty
			};

			// The vertical padding is 5 on iOS and Windows Phone and 0 on Android.
			Layout1.Padding = new Thickness (5, Device.OnPlatform (5, 0, 5), 5, Device.OnPlatform (5, 0, 5));
			Layout1.Children.Add(storeLabel);
			Layout1.Children.Add(pricemarketLabel);
			// With All flags the bounds are proportional, so position (0,0) pins this block to the
			// top-left while AutoSize lets its size follow its two labels.
			AbsoluteLayout.SetLayoutFlags (Layout1, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds (Layout1, new Rectangle (0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			Layout4.Padding = new Thickness (5, Device.OnPlatform (5, 0, 5), 5, Device.OnPlatform (5, 0, 5));
			Layout4.Children.Add(image4Label);
			Layout4.Children.Add(descLabel);
			Layout4.Children.Add(priceoldLabel);
			Layout4.Children.Add(pricenewLabel);
			AbsoluteLayout.SetLayoutFlags (Layout4, AbsoluteLayoutFlags.All);
			// Position (0,1) pins this block of four labels to the bottom-left corner.
			AbsoluteLayout.SetLayoutBounds (Layout4, new Rectangle (0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			Button1.Font = Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold);
			Button2.Font = Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold);
			Button3.Font = Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold);
			Button4.Font = Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold);
			Button5.Font = Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold);

			Button1.Clicked += Button1_Click;
			Button2.Clicked += Button2_Click;
			Button3.Clicked += Button3_Click;
			Button4.Clicked += Button4_Click;
			Button5.Clicked += Button5_Click;

			totalMode = 5;
			orderMode = 1;
			isSound = false;
			isText = false;
			isArti = false;
			isPlay = false;
			isDraw = true;
			// When BuyApp contains "Buy" the counter is left alone and no ad is shown.
			if (Myapp.Helpers.Settings.BuyApp.Contains ("Buy")) {
			} else {
				// The check runs before the increment, so counter values 0, 8, 16 and so on each
				// trigger the interstitial, which is one construction in eight.
				if (Myapp.Helpers.Settings.ShowAds % 8 == 0) {
					DependencyService.Get<IMyadmobinter> ().Show ();
				}
				Myapp.Helpers.Settings.ShowAds = Myapp.Helpers.Settings.ShowAds + 1;
			}
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			// The cast throws if the context is not a Store. The item must be set before the page
			// appears, because ReadItem dereferences it.
			myItem = (Store)BindingContext;
			wItem = App.WebviewW;
			hItem = App.WebviewH;
		}

		protected override void OnAppearing ()
		{      
			base.OnAppearing ();
			// ShowMe stays true unless a button handler clears it, and it is reset here when the
			// user returns from a child page.
			Myapp.Helpers.Settings.ShowMe = true;
			ReadItem ();
		}

		protected override void OnDisappearing ()
		{
			// The button handlers set the flag false before pushing, so this call runs only when
			// the page is left by another route.
			if (Myapp.Helpers.Settings.ShowMe == true) {
				DependencyService.Get<IMyadmobinter> ().ShowMe ();
			}
			base.OnDisappearing ();
		}

		void Button1_Click (object sender, EventArgs e)
		{
			// Clearing the flag before the push stops OnDisappearing from showing the ad. The
			// other four handlers repeat this, each opening a different page type.
			Myapp.Helpers.Settings.ShowMe = false;
			var newPage = new DetailInfo ();
			newPage.BindingContext = myItem;
			Navigation.PushAsync (newPage);
		}

		void Button2_Click (object sender, EventArgs e)
		{
			Myapp.Helpers.Settings.ShowMe = false;
			var newPage = new ListRoom ();
			newPage.BindingContext = myItem;
			Navigation.PushAsync (newPage);
		}

		void Button3_Click (object sender, EventArgs e)
		{
			Myapp.Helpers.Settings.ShowMe = false;
			var newPage = new DetailPlace ();
			newPage.BindingContext = myItem;
			Navigation.PushAsync (newPage);
		}

		void Button4_Click (object sender, EventArgs e)
		{
			Myapp.Helpers.Settings.ShowMe = false;
			var newPage = new ListPhoto ();
			newPage.BindingContext = myItem;
			Navigation.PushAsync (newPage);
		}

		void Button5_Click (object sender, EventArgs e)
		{
			Myapp.Helpers.Settings.ShowMe = false;
			var newPage = new DetailMap ();
			newPage.BindingContext = myItem;
			Navigation.PushAsync (newPage);
		}

		private void ReadItem ()
		{
			// This runs on every appearance, so returning from a child page redraws all labels and
			// the image from myItem.
			DisplayItem (myItem);
			isDraw = false;
		}

		private void DisplayItem (Store item)
		{
			storeLabel.Text = item.store;
			pricemarketLabel.Text = item.custom3;
			image4Label.Text = item.image4;
			descLabel.Text = item.description;
			pricenewLabel.Text = item.custom4;
			priceoldLabel.Text = item.custom5;
			DisplayImage (item.image);
		}

		private void DisplayImage (string imageuri)
		{
			// The string is converted implicitly to an ImageSource, and the view is sized from the
			// values captured at binding.
			storeImage.WidthRequest = wItem;
			storeImage.HeightRequest = hItem;
			storeImage.Source = imageuri;
		}

		private int PMultiChange (int source)
		{
			// This multiplies by App.PMulti and truncates toward zero; with PMulti 1.5, 75 becomes
			// 112.
			return (int)(source * App.PMulti);
		}
	}
}
