using Xamarin.Forms;

namespace Myapp
{
	public class App : Application
	{
		// Font sizes, smallest to largest.
		public static int FPico = 10;
		public static int FNano = 12;
		public static int FMicro = 14;
		public static int FSmall = 16;
		public static int FMedium = 18;
		public static int FLarge = 22;
		public static int FSuper = 28;
		/// <summary>
		/// Screen density: layout sizes are multiplied by it.
		/// </summary>
		public static double PMulti = 1;
		// Image and web view sizes: full and half width, then heights.
		public static int WebviewW = 360;
		public static int WebviewW1 = 180;
		public static int WebviewH = 240;
		public static int WebviewH1 = 300;
		public static int WebviewH3 = 120;

		public App()
		{
			var tabs = new TabbedPage();
			tabs.Children.Add(new NavigationPage(new ListGadget5()) { Title = "Kota" });
			tabs.Children.Add(new NavigationPage(new ListGadget6()) { Title = "Wisata" });
			tabs.Children.Add(new NavigationPage(new Mysearch()) { Title = "Pencarian" });
			MainPage = tabs;
		}
	}
}
