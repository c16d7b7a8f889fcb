using Myapp.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Myapp
{
        public class ListStore : ContentPage
        {
                IEnumerable<Store> stores;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private ActivityIndicator Indi2;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private SearchBar Search1;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private ListView List1;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private AbsoluteLayout stackLoading;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private ActivityIndicator Indi1;
                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private Label labelLoading;
                public ListStore()
                {

                        InitializeComponent();
                        Title = "Hotel";
                        var cellTemplate = new DataTemplate(typeof(StoreCell));
                        List1.ItemTemplate = cellTemplate;
                        List1.HasUnevenRows = true; 
                        if (Device.OS == TargetPlatform.Android)
                        {
                                List1.RowHeight = PMultiChange(70);
                        }
                        List1.ItemSelected += List1_ItemSelected;
                        Search1.SearchButtonPressed += Search1_SearchButtonPressed;
                        Search1.TextChanged += Search1_TextChanged;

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
                        var gadget = (Gadget)BindingContext;
                        GetStore(gadget.itemid.ToString());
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
                        Settings.ShowMe = false;
                        var newPage = new DetailStore();
                        newPage.BindingContext = e.SelectedItem;
                        Navigation.PushAsync(newPage);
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

                                List1.ItemsSource = stores.Where(t => t.store.ToLower().Contains((Search1.Text).ToLower())).ToList();
                        }
                        catch (Exception)
                        {
                        }
                }

                async void GetStore(string link)
                {
                        var Storeservice = new StoreWebservice();
                        Indi2.IsRunning = true;
                        Indi2.IsVisible = true;
                        Store[] all = await Storeservice.GetStoreJsonAsync("storeq1.php?link=" + link);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                                try
                                {
                                        stores = all;
                                        List1.ItemsSource = stores;

                                        if (all.Count()<1)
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

                int PMultiChange(int source)
                {
                        return (int)(source * App.PMulti);
                }

                [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
                private void InitializeComponent()
                {
                        Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ListStore));
                        Indi2 = this.FindByName<ActivityIndicator>("Indi2");
                        Search1 = this.FindByName<SearchBar>("Search1");
                        List1 = this.FindByName<ListView>("List1");
                        stackLoading = this.FindByName<AbsoluteLayout>("stackLoading");
                        Indi1 = this.FindByName<ActivityIndicator>("Indi1");
                        labelLoading = this.FindByName<Label>("labelLoading");
                }
        }

}
