/*
 * A list row for one Room shows a thumbnail at the webview width and WebviewH3 height, the store
 * name in bold, and the custom2 text below it. All three are bound by property name. On iOS the
 * cell adds to its Height in steps picked from the lengths of the two texts, then adds the
 * thumbnail height.
 */
using Xamarin.Forms;

namespace Myapp
{
	public class RoomCell : ViewCell
	{
		public RoomCell ()
		{
            var storeLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                FontSize = Device.OnPlatform(App.FNano, App.FNano, App.FMicro),
                FontAttributes = FontAttributes.Bold
            };
            // Bindings use the names "store", "custom2" and "image" as strings, so they resolve
            // against whatever BindingContext is set, which is a Room in ListRoom.
            storeLabel.SetBinding(Label.TextProperty, "store");

            var rateLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                FontSize = Device.OnPlatform(App.FPico, App.FPico, App.FNano)
            };
            rateLabel.SetBinding(Label.TextProperty, "custom2");

            var thumb = new Mybigimage
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = App.WebviewW,
                HeightRequest = App.WebviewH3
            };
            thumb.SetBinding(Image.SourceProperty, "image");

            var detailLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Children = {
                    thumb,
                    storeLabel, 
                    rateLabel
                    },
            };

            this.View = detailLayout;

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (Device.OS == TargetPlatform.iOS)
            {
                try
                {
                    // Any failure is swallowed, such as a BindingContext that isn't a Room, or a
                    // null store or custom2. Only the increments added before the failure remain:
                    // a null custom2 keeps the store increment but skips the rest, thumbnail
                    // height included.
                    var myitem = (Room)BindingContext;

                    // Character counts are compared with thresholds scaled by PMulti. With PMulti
                    // at 1, a 50-character name passes 40 and adds 45. With PMulti at 2, the same
                    // name falls below the scaled 80 and adds 30 scaled to 60.
                    if (myitem.store.Length > PMultiChange(120))
                    {
                        this.Height = this.Height + PMultiChange(75);
                    }
                    else if (myitem.store.Length > PMultiChange(80))
                    {
                        this.Height = this.Height + PMultiChange(60);
                    }
                    else if (myitem.store.Length > PMultiChange(40))
                    {
                        this.Height = this.Height + PMultiChange(45);
                    }
                    else
                    {
                        this.Height = this.Height + PMultiChange(30);

                    }

                    // custom2 uses the same scheme with five bands: 100 characters at PMulti 1
                    // passes 80 but not 120 and adds 60.
                    if (myitem.custom2.Length > PMultiChange(160))
                    {
                        this.Height = this.Height + PMultiChange(100);
                    }
                    else if (myitem.custom2.Length > PMultiChange(120))
                    {
                        this.Height = this.Height + PMultiChange(80);
                    }
                    else if (myitem.custom2.Length > PMultiChange(80))
                    {
                        this.Height = this.Height + PMultiChange(60);
                    }
                    else if (myitem.custom2.Length > PMultiChange(40))
                    {
                        this.Height = this.Height + PMultiChange(40);
                    }
                    else
                    {
                        this.Height = this.Height + PMultiChange(20);

                    }
                    // The thumbnail height is added last, since the image sits above both labels
                    // in the row.
                    this.Height = this.Height + App.WebviewH3;
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Scales by App.PMulti and truncates, so 45 at 1.5 gives 67.
        /// </summary>
        int PMultiChange(int source)
        {
            return (int)(source * App.PMulti);
        }
    }
}
