/*
 * Shows the gadget name in bold black above the location in a smaller blue label. On iOS it adds
 * row height for each text in turn, using length bands scaled by App.PMulti. A failed cast or a
 * null text ends the adjustment silently.
 */
using Xamarin.Forms;
using Plugin.Settings;

namespace Myapp
{
	public class GadgetCell6 : ViewCell
	{
		public GadgetCell6 ()
		{
			var gadgetLabel = new Xamarin.Forms.Label{ VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment= TextAlignment.Start, TextColor = Color.Black, FontSize = (Device.OnPlatform(App.FMicro,App.FMicro,App.FSmall)),  FontAttributes = FontAttributes.Bold};
			gadgetLabel.SetBinding (Label.TextProperty, "gadget");

			var locationLabel = new Xamarin.Forms.Label{ VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment= TextAlignment.Start, TextColor = Color.FromHex("42A5F5"), FontSize = (Device.OnPlatform(App.FPico,App.FPico,App.FNano)),  FontAttributes = FontAttributes.Bold};
			locationLabel.SetBinding (Label.TextProperty, "location");

			var layout = new StackLayout {Padding = new Thickness (5), Children = {gadgetLabel,locationLabel}};

			this.View = layout;

		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			if (Device.OS == TargetPlatform.iOS) {

				try{

					var item = (Gadget)this.BindingContext;


					// Height is read and increased rather than set, so both steps below build on
					// the same running value.
					if (item.gadget.Length > PMultiChange(120)) {
						this.Height = this.Height + PMultiChange(75);
					} else if (item.gadget.Length > PMultiChange(80)) {
						this.Height = this.Height + PMultiChange(60);

					} else if (item.gadget.Length > PMultiChange(40)) {	
						this.Height = this.Height + PMultiChange(45);
					} else {
						this.Height = this.Height + PMultiChange(30);
					}


					// Location bands are 45, 90 and 135 characters. With App.PMulti at 1, a
					// 20-character location adds the base 15.
					if (item.location.Length > PMultiChange(135)) {
						this.Height = this.Height + PMultiChange(60);
					} else if (item.location.Length > PMultiChange(90)) {	
						this.Height = this.Height + PMultiChange(45);
					} else if (item.location.Length > PMultiChange(45)) {	
						this.Height = this.Height + PMultiChange(30);
					} else {
						this.Height = this.Height + PMultiChange(15);
					}
				}catch{}
			}
		}



		/// <summary>
		/// Converts a design-size number to the device scale by multiplying by App.PMulti and
		/// truncating to int.
		/// </summary>
		int PMultiChange(int source){
			return (int)(source * App.PMulti);
		}
	}
}
