/*
 * Displays one Room as a caption, an HTML description and an image. The description control
 * depends on the platform: an HtmlView on WinPhone and a Mywebview elsewhere. DisplayItem repeats
 * the same OS check, so it writes only to the control the constructor created. Ad counting,
 * binding and the ShowMe call on leaving follow the same steps as the photo detail page.
 */
using Myapp.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Myapp
{
	public partial class DetailRoom : ContentPage
	{
		Label storeLabel;
		int wItem, hItem;
		int orderMode, totalMode;
		Room myItem, parentItem;
		Mywebview storeView, descView;
		bool isSound, isText, isPlay, isDraw, isArti;
		HtmlView storeHtml, descHtml;
		List<Room> myRoom;
		string mTitle;
		string mButton;
		string mBookmark;
		Slider storeSlider;
		IEnumerable<Room> rooms;

		public DetailRoom()
		{
			InitializeComponent ();
			this.Title = "Detail Kamar";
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
			// Top and bottom padding are 0 on Android and 5 on iOS and WinPhone.
			Layout1.Padding = new Thickness (5, Device.OnPlatform (5, 0, 5), 5, Device.OnPlatform (5, 0, 5));
			Layout1.Children.Add (storeLabel);
			// Only one of descHtml and descView is created, and the other stays null. Later code
			// must branch on the same platform check.
			if (Device.OS == TargetPlatform.WinPhone)
			{
				descHtml = new HtmlView
				{
					BackgroundColor = Color.Transparent,
					WidthRequest = App.WebviewW,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				Layout1.Children.Add(descHtml);
			}
			else
			{
				// The web view needs an explicit height from App.WebviewH1, separate from the
				// image height.
				descView = new Mywebview
				{
					WidthRequest = App.WebviewW,
					HeightRequest = App.WebviewH1,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				Layout1.Children.Add(descView);
			}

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
					// The counter is checked before the increment, so Show runs when ShowAds is 0,
					// 8, 16, and so on.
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
			// wItem and hItem are fixed here, so the image uses the App sizes as they were at
			// binding time.
			parentItem = (Room)BindingContext;
			wItem =  App.WebviewW;
			hItem =  App.WebviewH;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();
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

		private void DisplayItem(Room item)
		{
			storeLabel.Text = item.store;
			// Any exception while building or assigning the HTML is discarded, so DisplayImage
			// still runs.
			try
			{
				// The font size is FMicro on iOS and WinPhone and FNano on Android. For example,
				// an FMicro of 12 yields style='font-size:12px'.
				string htmlSource = "<html><body><font color='white' style='font-size:" + Device.OnPlatform<int> (App.FMicro, App.FNano, App.FMicro) + "px'>" + item.description + "</font></body></html>" ;
				
				if (Device.OS == TargetPlatform.WinPhone)
				{
					descHtml.Content = htmlSource;
				}
				else
				{
					descView.Source = new HtmlWebViewSource {
						Html = htmlSource
					};
				}
			}
			catch (Exception) {
			}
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
