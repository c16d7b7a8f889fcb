/*
 * An Image subclass that adds nothing to Image.
 */
using Xamarin.Forms;

namespace Myapp
{
        public class Mybigimage : Image
        {
                public Mybigimage()
                {
                }
        }
}
