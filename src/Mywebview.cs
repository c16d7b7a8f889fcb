/*
 * Declares a WebView subclass with nothing of its own, and an HtmlView whose Content string is
 * backed by a bindable property so it can be data-bound.
 */
using Xamarin.Forms;

namespace Myapp
{
        public class Mywebview : WebView
        {
                public Mywebview()
                {
                }
        }
    public class HtmlView : View
    {
        // Data binding support
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create<HtmlView, object>(
                p => p.Content, null, BindingMode.OneWay);

        // CLR accessor for easier coding
        public string Content
        {
            // The property is typed object, so a non-string value would fail this cast.
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }
}
