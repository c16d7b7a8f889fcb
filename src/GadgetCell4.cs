/*
 * Renders a row with a single bold label bound to the gadget text, and on iOS raises the row
 * height in bands set by that text's length, with every number scaled by App.PMulti.
 */
using Xamarin.Forms;

using Plugin.Settings;

namespace Myapp
{
	public class GadgetCell4 : ViewCell
	{
		public GadgetCell4 ()
		{
			// Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
			// only Windows Phone gets App.FSmall.
			var gadgetLabel = new Label{ VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment= TextAlignment.Start, TextColor = Color.Black, FontSize = (Device.OnPlatform(App.FMicro,App.FMicro,App.FSmall)),  FontAttributes = FontAttributes.Bold};
			gadgetLabel.SetBinding (Label.TextProperty, "gadget");

			var layout = new StackLayout {Padding = new Thickness (5), Children = {gadgetLabel}};

			this.View = layout;

		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			if (Device.OS == TargetPlatform.iOS) {

				try{

					var item = (Gadget)this.BindingContext;

					// Short texts, including an empty string, fall through to the last branch.
					// With App.PMulti at 1, a 30-character text adds 30.
					if (item.gadget.Length > PMultiChange(120)) {
						this.Height = this.Height + PMultiChange(75);
					} else if (item.gadget.Length > PMultiChange(80)) {
						this.Height = this.Height + PMultiChange(60);

					} else if (item.gadget.Length > PMultiChange(40)) {	
						this.Height = this.Height + PMultiChange(45);
					} else {
						this.Height = this.Height + PMultiChange(30);
					}

				}catch{}
			}
		}

		int PMultiChange(int source){
			return (int)(source * App.PMulti);
		}
	}
}
