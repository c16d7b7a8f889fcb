/*
 * Displays one Photo. The constructor builds a bold white caption label and counts page openings
 * for the IMyadmobinter Show call. OnBindingContextChanged captures the bound item and the image
 * size. Each OnAppearing copies the item's store text and image into the page.
 */
using Myapp.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Myapp
{
	public partial class DetailPhoto : ContentPage
	{
		Label storeLabel;
		int wItem, hItem;
		int orderMode, totalMode;
		Photo myItem, parentItem;
		Mywebview storeView, descView;
		bool isSound, isText, isPlay, isDraw, isArti;
		HtmlView storeHtml, descHtml;
		List<Photo> myPhoto;
		string mTitle;
		string mButton;
		string mBookmark;
		Slider storeSlider;
		IEnumerable<Photo> photos;

		public DetailPhoto()
		{
			InitializeComponent ();
			this.Title = "Detail Foto";
			// Device.OnPlatform takes values in iOS, Android, WinPhone order, so iOS and Android
			// get FSmall and WinPhone gets FMedium.
			storeLabel = new Label
			{
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.Start,
				TextColor = Color.White,
				Font = Device.OnPlatform<Font>(
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FSmall, FontAttributes.Bold),
					Font.SystemFontOfSize (App.FMedium, FontAttributes.Bold)),
				Text = string.Empty
			};
			// Top and bottom padding are 0 on Android and 5 elsewhere.
			Layout1.Padding = new Thickness (5, Device.OnPlatform (5, 0, 5), 5, Device.OnPlatform (5, 0, 5));
			Layout1.Children.Add (storeLabel);

			//Action
			totalMode=5;
			orderMode=1;
			isSound = false;
			isText=false;
			isArti=false;
			isPlay=false;
			isDraw=true;
			if (Settings.BuyApp.Contains("Buy"))
			{
			}
			else
			{
					// ShowAds is tested before it is incremented, so a counter starting at 0 calls
					// Show on openings 1, 9, 17 and so on.
					if ((Settings.ShowAds % 8) == 0)
					{
						DependencyService.Get<IMyadmobinter>().Show();
					}
				Settings.ShowAds++;
			}
		}
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The cast throws if the context is not a Photo; a null context makes DisplayItem fail
			// on item.store when the page appears.
			parentItem = (Photo)BindingContext;
			wItem =  App.WebviewW;
			hItem =  App.WebviewH;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();
			// OnDisappearing reads this flag to decide whether to call ShowMe.
			Settings.ShowMe = true;
			ReadItem();
		}
		protected override void OnDisappearing()
		{
			if (Settings.ShowMe)
			{
				DependencyService.Get<IMyadmobinter>().ShowMe();
			}
			base.OnDisappearing();
		}
		private void ReadItem()
		{
			DisplayItem(parentItem);
			isDraw = false;
		}

		private void DisplayItem(Photo item)
		{
			storeLabel.Text = item.store;
			DisplayImage(item.image);
		}
		private void DisplayImage(string imageuri)
		{
			storeImage.WidthRequest = wItem;
			storeImage.HeightRequest = hItem;
			storeImage.Source = imageuri;
		}
		private int PMultiChange(int source)
		{
			return (int)(source * App.PMulti);
		}
	}
}
