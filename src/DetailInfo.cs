using Myapp.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Myapp
{
        public class DetailInfo : ContentPage
        {
                Label storeLabel;
                int wItem;
                int hItem;
                int orderMode;
                int totalMode;
                Store myItem,parentItem;
                Mywebview storeView, descView;
                bool isSound, isText, isPlay, isDraw, isArti;
                HtmlView storeHtml, descHtml;
                List<Store> myStore;
                string mTitle, mButton, mBookmark;
                Slider storeSlider;
                IEnumerable<Store> stores;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private Mybigimage storeImage;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private ActivityIndicator Indi2;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private StackLayout Layout1;
                public DetailInfo()
                {
                        InitializeComponent();
                        Title = "Info Tambahan";
                        
                        storeLabel = new Label()
                        {
                                YAlign = TextAlignment.Center,
                                XAlign = TextAlignment.Start,
                                TextColor = Color.White,
                                Font = Device.OnPlatform(Xamarin.Forms.Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold),
                                                                                 Xamarin.Forms.Font.SystemFontOfSize(App.FSmall, FontAttributes.Bold),
                                                                                 Xamarin.Forms.Font.SystemFontOfSize(App.FMedium, FontAttributes.Bold)),
                                Text = String.Empty,
                        };
                        Layout1.Padding = new Thickness(5, Device.OnPlatform(5, 0, 5), 5, Device.OnPlatform(5, 0, 5)); 

                        Layout1.Children.Add(storeLabel);

                      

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
                        else {

                                descView = new Mywebview
                                {
                                        WidthRequest = App.WebviewW,
                                        HeightRequest = App.WebviewH1,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.FillAndExpand
                                };

                                Layout1.Children.Add(descView);

                        }

                        totalMode = 5;
                        orderMode = 1;
                        isSound = false;
                        isText = false;
                        isArti = false;
                        isPlay = false;
                        isDraw = true;


                        if (Settings.BuyApp.Contains("Buy"))
                        {

                        }
                        else
                        {



                                if ((int)(Settings.ShowAds % 8) == 0)
                                {

                                        var myfuncinter = DependencyService.Get<IMyadmobinter>();

                                        myfuncinter.Show();



                                }

                                Settings.ShowAds = Settings.ShowAds + 1;
                        }

                }
                protected override void OnBindingContextChanged()
                {
                        base.OnBindingContextChanged();
                        parentItem = (Store)(BindingContext);
                        wItem = App.WebviewW;
                        hItem = App.WebviewH;

                        GetStore();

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

                void ReadItem()
                {

                        DisplayItem(myItem);
                        isDraw = false;
                }

                void DisplayItem(Store item)
                {
                        storeLabel.Text = item.store;

                        string detil = @item.description + item.image7 + "<p>" +item.image9 +"</p>"+ item.image10 + "<p>" + item.image1 + "</p>"+item.image3;

                        try
                        {
                                string formattedHtmlstring = "<html><body><font color='white' style='font-size:" + Device.OnPlatform(App.FMicro, App.FNano, App.FMicro) + "px'>" + detil + "</font></body></html>";

                                if (Device.OS == TargetPlatform.WinPhone)
                                {
                                        descHtml.Content = formattedHtmlstring;

                                }
                                else
                                {
                                        descView.Source = new HtmlWebViewSource
                                        {
                                                Html = formattedHtmlstring
                                        };
                                }




                        }
                        catch (Exception)
                        {
                        }

                        DisplayImage(item.image);

                }

                void DisplayImage(string imageuri)
                {
                        storeImage.WidthRequest = wItem;
                        storeImage.HeightRequest = hItem;
                        storeImage.Source = imageuri;

                }



                async void GetStore()
                {
                        var Storeservice = new StoreWebservice();
                        Indi2.IsRunning = true;
                        Indi2.IsVisible = true;
                        Store[] all = await Storeservice.GetStoreJsonAsync("storeq2.php?keyon=" + parentItem.itemid);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                                try
                                {
                                        stores = all;

                                        myStore = stores.ToList();

                                        myItem = myStore.Find(x => x.itemid == parentItem.itemid);

                                        ReadItem();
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


















                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private void InitializeComponent()
                {
                        Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DetailInfo));
                        storeImage = this.FindByName<Mybigimage>("storeImage");
                        Indi2 = this.FindByName<ActivityIndicator>("Indi2");
                        Layout1 = this.FindByName<StackLayout>("Layout1");
                }
        }

}
