/*
 * Holds the records the app displays, and Brand, Gadget, Room and Photo carry sqlite-net
 * auto-increment keys, while Store and Place have none. Raw fields hold Unix-second stamps, prices
 * and numbered text slots. Read-only properties build display strings from these fields each time
 * they are read. Each class that has timestamps converts them through its own
 * UnixTimeStampToDateTime, which returns local time, and formats them with
 * Myconstants.ciIndonesia. Prices are multiplied by Myconstants.dollar and truncated before
 * currency formatting, and every Store constructor also writes to the shared Myconstants.nfi.
 */
using System;
using SQLite;
namespace Myapp
{
    public class Brand
    {
        public Brand() { }
        /// <summary>
        /// AutoIncrement lets sqlite-net assign itemid when a row is inserted, so a new Brand keeps
        /// 0 until then.
        /// </summary>
        [PrimaryKey, AutoIncrement]
		public int itemid { get; set; }
		public string brand { get; set; }
		public string gadget { get; set; }
		public string store { get; set; }
		public string image { get; set; }
		public string description { get; set; }
		public string link { get; set; }
		public string image1 { get; set; }
		public string image2 { get; set; }
		public string image3 { get; set; }
		public string image4 { get; set; }
		public string image5 { get; set; }
		public int stamp { get; set; }
		public int total { get; set; }
		public string custom1 {
			get { 
				// Null parts join as empty strings, so brand "X" with a null image1 yields "X - ".
				try { return brand + " - " + image1; }
				catch (Exception) { return String.Empty; }
			}
		}
        public string custom2
        {
            get
            {
                // Builds the label from image2, image3 and image1 in that order, not by slot
                // number.
                try { return "Ujian: " + image2 + " - Soal: " + image3 + " - Waktu: " + image1 + " menit"; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom3
        {
            get
            {
                try { return "Ujian: " + image2 + " - Soal: " + image3 + " - Waktu: " + image1 + " menit"; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom4
        {
            get
            {
                try { return image2 + " - " + image3; }
                catch (Exception) { return String.Empty; }
            }
        }
        /// <summary>
        /// stampx uses the "f" pattern, a full date with short time. A stamp of 0 is shown as the
        /// epoch converted to local time.
        /// </summary>
        public string substampx { get { try { return "Updated: " + stampx; } catch (Exception) { return String.Empty; } } }
		public string stampx { get { return String.Format(Myconstants.ciIndonesia, "{0:f}", UnixTimeStampToDateTime(stamp)); } }
		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
			// Unix timestamp is seconds past epoch
			System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			// AddSeconds works in UTC before ToLocalTime shifts the result. For example, 86400
			// becomes 2 Jan 1970 00:00 UTC, which is then moved by the device's zone offset.
			dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
			return dtDateTime;
		}
    }
    public class Gadget
	{
		public Gadget() { }
		/// <summary>
		/// Assigns only brand and gadget, and itemid stays 0 until insert.
		/// </summary>
		public Gadget(string Brand, string Gadget) { brand = Brand; gadget = Gadget; }
		[PrimaryKey, AutoIncrement]
		public int itemid { get; set; }
		public string brand { get; set; }
		public string gadget { get; set; }
		public string image { get; set; }
		public string description { get; set; }
		public string link { get; set; }
		public string location { get; set; }
		public int pricenew { get; set; }
		public string image1 { get; set; }
		public string image2 { get; set; }
		public string image3 { get; set; }
        public string image4 { get; set; }
        public string image5 { get; set; }
        public int stamp { get; set; }
		public string custom1
		{
			get
			{
                // Reads image2 for the first value and image1 for the second, the same slots
                // Brand's custom2 uses for those parts.
                try { return "Soal: " + image2 + " - Waktu: " + image1 + " menit"; }
				catch (Exception) { return String.Empty; }
			}
		}
        public string substampx { get { try { return "Updated: " + stampx; } catch (Exception) { return String.Empty; } } }
		public string stampx { get { return String.Format(Myconstants.ciIndonesia, "{0:f}", UnixTimeStampToDateTime(stamp)); } }
		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
			// Unix timestamp is seconds past epoch
			System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
			return dtDateTime;
		}
	}
	public class Store
	{
		/// <summary>
		/// Each Store constructor clears CurrencySymbol on the static Myconstants.nfi. Creating any
		/// Store therefore changes that object for every other reader.
		/// </summary>
		public Store() { Myconstants.nfi.CurrencySymbol = string.Empty; }
		public Store(string strg) { Myconstants.nfi.CurrencySymbol = string.Empty; gadget = strg; }
		/// <summary>
		/// Sets only the integer range fields, which are separate from the float prices.
		/// </summary>
		public Store(int pmin, int pmax) { Myconstants.nfi.CurrencySymbol = string.Empty; pricemin = pmin; pricemax = pmax; }
		public int itemid { get; set; }
		public string brand { get; set; }
		public string gadget { get; set; }
		public string store { get; set; }
		public string image { get; set; }
		public string description { get; set; }
		public string location { get; set; }
		public string link { get; set; }
		public float pricenew { get; set; }
		public float priceold { get; set; }
		public float pricemarket { get; set; }
		public int pricemin { get; set; }
		public int pricemax { get; set; }
		public string image1 { get; set; }
		public string image2 { get; set; }
		public string image3 { get; set; }
		public string image4 { get; set; }
		public string image5 { get; set; }
        public string image6 { get; set; }
        public string image7 { get; set; }
        public string image8 { get; set; }
        public string image9 { get; set; }
        public string image10 { get; set; }
        public string image11 { get; set; }
        public int stamp { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string custom1
        {
            get
            {
                // custom1 and custom4 both show pricenewrp, and custom2 and custom5 show
                // priceoldrp. They differ only in label.
                try { return "High: " + pricenewrp; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom2
        {
            get
            {
                try { return "Low: " + priceoldrp; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom3
        {
            get
            {
                // Concatenating a float uses the thread's current culture, not ciIndonesia, before
                // the "*" is appended.
                try { return pricemarket + "*"; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom4
        {
            get
            {
                try { return "High Rate: " + pricenewrp; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom5
        {
            get
            {
                try { return "Low Rate: " + priceoldrp; }
                catch (Exception) { return String.Empty; }
            }
        }
        public string custom6
        {
            get
            {
                try
                {
                    // Newlines are replaced before cutting so the preview stays on one line.
                    // Math.Min keeps Substring in range: 40 characters are returned whole, and 300
                    // are cut to 130. A null description throws, and the catch returns an empty
                    // string.
                    string text = description.Replace("\n", " ");
                    return text.Substring(0, Math.Min(130, text.Length));
                }
                catch (Exception) { return String.Empty; }
            }
        }
        /// <summary>
        /// The product is cast to Int32, which truncates toward zero, so 2.9 becomes 2 before the
        /// "C" format applies the provider's currency pattern.
        /// </summary>
        public string pricenewrp { get { return String.Format(Myconstants.ciIndonesia, "{0:C}", (Int32)(pricenew * Myconstants.dollar)); } }
		public string priceoldrp { get { return String.Format(Myconstants.ciIndonesia, "{0:C}", (Int32)(priceold * Myconstants.dollar)); } }
        /// <summary>
        /// The "g" pattern gives a short date with short time, shown after the store name.
        /// </summary>
        public string stampplay { get { return store + ", " + String.Format(Myconstants.ciIndonesia, "{0:g}", UnixTimeStampToDateTime(stamp)); } }
        public string stampy
		{
			get
			{
				// Kept as the result when no bound below matches.
				string dif = "1 tahun yg lalu";
				// last is the current UTC time in whole seconds since the epoch, and uptime is the
				// stamp's age in seconds.
				int last = (Int32)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds, uptime = last-stamp;
				// Each branch divides by its unit with integer division. For example, 5000 fails
				// the 3600 test, passes the 86400 test and gives 5000/3600 = 1 hour. A value of
				// 700000 lands in the week branch as 700000/604800 = 1. A stamp at or after now
				// gives "not yet".
				if(uptime <= 0) dif = "not yet";
				else
				if(uptime <= 60) dif = uptime + " detik yg lalu";
				else
				if(uptime <= 3600) dif = uptime/60 + " menit yg lalu";
				else
				if(uptime <= 86400) dif = uptime/3600 + " jam yg lalu";
				else
				if(uptime <= 604800) dif = uptime/86400 + " hari yg lalu"; //24h*3600s
				else
				if(uptime <= 2592000) dif = uptime/604800 + " minggu yg lalu"; //7d*24h*3600s
				else
				if(uptime <= 31104000) dif = uptime/2592000 + " bulan yg lalu"; //30d*24h*3600s
				return dif;
			}
		}
		public string stampx
		{
			get
			{
				// Unlike Brand and Gadget, a zero or negative stamp yields an empty string instead
				// of an epoch date.
				if(stamp > 0)
					return String.Format(Myconstants.ciIndonesia, "{0:f}", UnixTimeStampToDateTime(stamp));
				return String.Empty;
			}
		}
		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// Unix timestamp is seconds past epoch
			System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
			return dtDateTime;
		}
    }
	/// <summary>
	/// A hotel room, from the web service or the offline room table.
	/// </summary>
	public class Room
	{
		public Room() { }
		[PrimaryKey, AutoIncrement]
		public int itemid { get; set; }
		public string store { get; set; }
		public string image { get; set; }
		public string description { get; set; }
		public string link { get; set; }
		public float pricenew { get; set; }
		public int stamp { get; set; }
		public string custom2
		{
			get
			{
				// Uses the same multiply, truncate and currency format as Store.pricenewrp, done
				// inline.
				try { return "Rate: " + String.Format(Myconstants.ciIndonesia, "{0:C}", (Int32)(pricenew * Myconstants.dollar)); }
				catch (Exception) { return String.Empty; }
			}
		}
	}
	/// <summary>
	/// A room photo, from the web service or the offline photo table; GetItemsKeyon also fills
	/// description, location and image1 to image11 with a hotel's texts.
	/// </summary>
	public class Photo
	{
		public Photo() { }
		[PrimaryKey, AutoIncrement]
		public int itemid { get; set; }
		public string store { get; set; }
		public string image { get; set; }
		public string description { get; set; }
		public string location { get; set; }
		public string link { get; set; }
		public float pricenew { get; set; }
		public string image1 { get; set; }
		public string image2 { get; set; }
		public string image3 { get; set; }
		public string image4 { get; set; }
		public string image5 { get; set; }
		public string image6 { get; set; }
		public string image7 { get; set; }
		public string image8 { get; set; }
		public string image9 { get; set; }
		public string image10 { get; set; }
		public string image11 { get; set; }
		public int stamp { get; set; }
	}
	/// <summary>
	/// A tourist place near a hotel, pinned on its map.
	/// </summary>
	public class Place
	{
		/// <summary>
		/// Has no key attribute and holds only a name and coordinates.
		/// </summary>
		public Place() { }
		public string store { get; set; }
		public double latitude { get; set; }
		public double longitude { get; set; }
	}
}
