using System.Globalization;

namespace Myapp
{
	public static class Myconstants
	{
		public static CultureInfo ciIndonesia = new CultureInfo("id-ID");
		/// <summary>
		/// A writable copy of the Indonesian number format.
		/// </summary>
		public static NumberFormatInfo nfi = (NumberFormatInfo)ciIndonesia.NumberFormat.Clone();
		/// <summary>
		/// Rupiah to one dollar.
		/// </summary>
		public static int dollar = 15000;
	}
}
