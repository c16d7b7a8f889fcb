/*
 * Renders one Store as a list row, with a grid holding store and custom3 side by side and then
 * custom2 and custom1 stacked below. On iOS, each time the row is bound, its height is increased
 * in steps that depend on the length of the store text, scaled by App.PMulti.
 */
using Xamarin.Forms;

namespace Myapp
{
	public class StoreCell : ViewCell
	{
		public StoreCell ()
		{
			Label mLabel1 = new Label {
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.Black,
				FontSize = Device.OnPlatform(App.FNano, App.FNano, App.FMicro),
				FontAttributes = FontAttributes.Bold
			};
			// Each binding names a Store member as a string path, so a renamed member leaves its
			// label empty instead of failing to compile.
			mLabel1.SetBinding(Label.TextProperty, "store");

			Label mLabel2 = new Label {
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.Black,
				FontSize = Device.OnPlatform(App.FNano, App.FNano, App.FMicro),
				FontAttributes = FontAttributes.Bold
			};
			mLabel2.SetBinding(Label.TextProperty, "custom3");

			Label sLabel1 = new Label {
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.FromHex ("FFA726"),
				FontSize = Device.OnPlatform(App.FPico, App.FPico, App.FNano),
				FontAttributes = FontAttributes.Bold
			};
			sLabel1.SetBinding(Label.TextProperty, "custom1");

			Label sLabel2 = new Label {
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.FromHex ("66BB6A"),
				FontSize = Device.OnPlatform(App.FPico, App.FPico, App.FNano),
				FontAttributes = FontAttributes.Bold
			};
			sLabel2.SetBinding(Label.TextProperty, "custom2");

			// There is a single star row, and the 8:1 column split gives the store name eight
			// ninths of the width and custom3 the remaining ninth.
			var mylayout = new Grid {
				Padding = new Thickness (0, Device.OnPlatform (5, 0, 5), 0, Device.OnPlatform (0, 0, 5)),
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				RowDefinitions = {
					new RowDefinition { Height = new GridLength (1, GridUnitType.Star) }
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength (8, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }

				}
			};

			mylayout.Children.Add (mLabel1, 0, 0);
			mylayout.Children.Add (mLabel2, 1, 0);

			StackLayout stackLayout;
			stackLayout = new StackLayout { Padding = new Thickness (10, 0, 10, 5) };

			stackLayout.Children.Add(mylayout);
			// Below the grid, custom2 is stacked before custom1.
			stackLayout.Children.Add(sLabel2);
			stackLayout.Children.Add(sLabel1);

			View = stackLayout;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (Device.OS == TargetPlatform.iOS) {
				// Any exception in this block, such as a non-Store context or a null store, is
				// caught, and the height stays as adjusted so far.
				try {
					var item = (Store)BindingContext;
					if (item.store.Length > PMultiChange(120)) {
						this.Height = this.Height + PMultiChange(75);
					} else if (item.store.Length > PMultiChange(80)) {
						this.Height = this.Height + PMultiChange(60);
					} else if (item.store.Length > PMultiChange(40)) {
						this.Height = this.Height + PMultiChange(45);
					} else {
						this.Height = this.Height + PMultiChange(30);
					}
					// Every iOS row gets these 30 scaled units on top of its tier.
					this.Height = this.Height + PMultiChange(30);
				} catch {
				}
			}
		}

		private int PMultiChange(int source)
		{
			// This uses the same scaling as DetailStore, multiplying by App.PMulti and truncating,
			// so a PMulti below 1 shrinks every threshold and increment.
			return (int)(source * App.PMulti);
		}
	}
}
