/*
 * Walks the app's pages through the Screen driver of the shared phone fixture. Commands such as
 * tap, press, type, tab, back and slide act on the current page and return its rendering as text.
 * The tests match that text against rows ("  N. text"), pins, buttons ("[N] label") and page
 * headings. Pages can also be pushed directly on the main thread with a chosen BindingContext.
 * Alerts show in the captured log as "! title: message [button]".
 */
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Host;
using Myapp.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Myapp.Tests
{
    [Collection("phone")]
    public class PageTests
    {
        readonly PhoneFixture phone;

        public PageTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Kota, Jakarta, Jakarta Pusat, Hotel Monas Indah.
        /// </summary>
        Screen OpenHotel()
        {
            var screen = phone.Start();
            screen.Do("tap 1");
            screen.Do("tap 1");
            screen.Do("tap 1");
            return screen;
        }

        /// <summary>
        /// The number that the screen gives the row or pin labelled text.
        /// </summary>
        static string Number(string page, string text)
        {
            // Multiline lets ^ match at every line start; the pattern takes two spaces, an
            // optional "pin ", the number, "." or ":" and the escaped text. With no match
            // Groups[1].Value is empty, which callers test against "". Example: "  pin 3: Hotel
            // Sabang Inn" gives "3".
            return Regex.Match(page, @"^  (?:pin )?(\d+)[.:] " + Regex.Escape(text), RegexOptions.Multiline).Groups[1].Value;
        }

        /// <summary>
        /// Opens a page of type on the current tab, as a caller holding context does.
        /// </summary>
        static Page Push(Screen screen, System.Type type, object context)
        {
            // Pages are created and pushed on the main thread. The context is set before the push
            // so the page has it when it appears, and the type needs a public parameterless
            // constructor for Activator.CreateInstance.
            return Phone.Main.Invoke(() =>
            {
                var page = (Page)System.Activator.CreateInstance(type);
                page.BindingContext = context;
                screen.Current.Navigation.PushAsync(page);
                return page;
            });
        }

        [Fact]
        public void AreasListTheChildrenFilterAndOpenADeeperAreaOrTheHotels()
        {
            var screen = phone.Start();
            screen.Do("tap 1");

            // Lower-case "selatan" still matches "Jakarta Selatan", so the filter ignores case.
            string filtered = screen.Do("type selatan");
            Assert.Contains("  1. Jakarta Selatan", filtered);
            Assert.DoesNotContain("Pusat", filtered);

            string deeper = screen.Do("tap 1");
            Assert.IsType<ListGadget3>(screen.Current);
            Assert.Contains("  1. Kebayoran Baru", deeper);
            Assert.Contains("  2. Senayan", deeper);

            // Senayan, the second child, opens the hotel list of that area.
            screen.Do("tap 2");
            Assert.IsType<ListStore>(screen.Current);
            Assert.Contains("Hotel Senayan Permai", screen.Show());
        }

        [Theory]
        [InlineData(typeof(ListGadget2))]
        [InlineData(typeof(ListGadget4))]
        public void ListGadget2And4ListTheAreasOfTheirGadget(System.Type type)
        {
            var screen = phone.Start();

            // A Gadget with itemid 1 named Jakarta is the parent whose areas the page is expected
            // to list.
            Push(screen, type, new Gadget("", "Jakarta") { itemid = 1 });
            string areas = screen.Show();
            Assert.Contains("  2. Jakarta Selatan", areas);

            screen.Do("tap 1");
            Assert.IsType<ListStore>(screen.Current);
            // Going back and tapping again checks that the row still opens a hotel list on a
            // second visit.
            screen.Do("back");
            screen.Do("tap 1");
            Assert.IsType<ListStore>(screen.Current);
        }

        [Theory]
        [InlineData(typeof(ListGadget2))]
        [InlineData(typeof(ListGadget3))]
        public void AnAreaListThatCannotReachTheServerSaysDataKosong(System.Type type)
        {
            var screen = phone.Start();
            // Sends the app's HTTP requests to a port with no listener, so every request fails.
            // The finally block restores the fixture's API as the proxy for later tests.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + PhoneFixture.FreePort());
            try
            {
                Page page = null;
                var log = PhoneFixture.LogOf(() => page = Push(screen, type, new Gadget("", "Jakarta") { itemid = 1 }));

                // The failed load must raise the Data Kosong alert and stop the Indi2 activity
                // indicator.
                Assert.Contains("! Data Kosong: Data tidak ditemukan silahkan mencoba yg lain [OK]", log);
                Assert.False(Phone.Main.Invoke(() => page.FindByName<ActivityIndicator>("Indi2").IsRunning));
            }
            finally
            {
                phone.Api.UseAsProxy();
            }
        }

        [Fact]
        public void HotelsOfAnAreaFilterByNameAndOpenTheHotelPage()
        {
            var screen = phone.Start();
            screen.Do("tap 1");
            screen.Do("tap 1");

            string filtered = screen.Do("type thamrin");
            // Hotel rows read name, stars, then low and high rate in rupiah; the lower-case query
            // still matches.
            Assert.Contains("  1. Hotel Thamrin Raya | 120* | Low: Rp1.200.000,00 | High: Rp1.650.000,00", filtered);
            Assert.DoesNotContain("Monas", filtered);

            string hotel = screen.Do("tap 1");
            Assert.IsType<DetailStore>(screen.Current);
            Assert.Contains("Hotel Thamrin Raya", hotel);
        }

        [Fact]
        public void AnAreaWithoutHotelsRaisesDataKosong()
        {
            var screen = phone.Start();

            // Area 4 has no hotels: the hotel list still opens, and then raises the alert.
            var log = PhoneFixture.LogOf(() => screen.Do("tap 4"));

            Assert.IsType<ListStore>(screen.Current);
            Assert.Contains("! Data Kosong: Data tidak ditemukan silahkan mencoba yg lain [OK]", log);
        }

        [Fact]
        public void HotelPageShowsTheHotelAndItsButtonsOpenThePagesTheyName()
        {
            var screen = OpenHotel();

            string page = screen.Show();
            // Low Rate 900.000 and High Rate 1.275.000 fit the rate of 15,000 to the dollar, with
            // priceold 60 and pricenew 85.
            Assert.Contains("Hotel Monas Indah\n95*\nJl. Medan Merdeka, Jakarta Pusat\nHotel bintang empat di dekat Monumen Nasional.\nLow Rate: Rp900.000,00\nHigh Rate: Rp1.275.000,00", page);
            foreach (var button in new[] { "Info Tambahan", "Info Kamar", "Foto Kamar", "Wisata Terdekat", "Hotel Terdekat" })
            {
                // Buttons render as "[N] label"; \d takes one digit, which is enough for these
                // five buttons.
                string number = Regex.Match(page, @"\[(\d)\] " + button).Groups[1].Value;
                // Each press opens a page whose heading starts with the button's label; back
                // returns to the hotel for the next button.
                Assert.StartsWith("=== " + button + " ", screen.Do("press " + number));
                screen.Do("back");
            }
        }

        [Fact]
        public void InfoShowsTheHotelsTextsAsHtml()
        {
            var screen = OpenHotel();

            string info = screen.Do("press 1");

            // The hotel texts are joined without separators into one web text.
            Assert.Contains("web: Hotel bintang empat di dekat Monumen Nasional.Sekitar hotel: tempat wisata dan pusat belanja terdekat.Kebijakan: check-in 14:00, check-out 12:00.", info);
            Assert.Contains("image: http://img.example/hotel/101.jpg", info);
        }

        [Fact]
        public void RoomsListTheHotelsRoomsAndARowOpensTheRoom()
        {
            var screen = OpenHotel();

            string rooms = screen.Do("press 2");
            Assert.Contains("  2. Executive Suite | Rate: Rp2.250.000,00 | image http://img.example/room/1002.jpg", rooms);

            string room = screen.Do("tap 2");
            Assert.IsType<DetailRoom>(screen.Current);
            Assert.Contains("Executive Suite\nweb: Suite 60 m2 dengan ruang tamu.\nimage: http://img.example/room/1002.jpg", room);
        }

        [Fact]
        public void PhotosBuildTwoColumnTilesAndATileOpensThePhoto()
        {
            var screen = OpenHotel();

            string photos = screen.Do("press 3");
            // Photos show as numbered tiles. Three photos fill two rows of two columns, the third
            // starting the second row in column 0.
            Assert.Contains("  tile 3: Restoran | image http://img.example/photo/2003.jpg", photos);
            var grid = Phone.Main.Invoke(() => screen.Current.FindByName<PhotoGrid>("grdView"));
            Assert.Equal(2, grid.RowDefinitions.Count);
            Assert.Equal(new[] { 0, 1, 0 }, Phone.Main.Invoke(() => grid.Children.Select(Grid.GetColumn).ToArray()));
            // Binding the same hotel again must still give three tiles, so rebinding replaces the
            // tiles instead of adding to them.
            Phone.Main.Invoke(() => screen.Current.BindingContext = new Store { itemid = 101, store = "Hotel Monas Indah" });
            Assert.Equal(3, Regex.Matches(screen.Show(), "  tile ").Count);

            string photo = screen.Do("tap 2");
            Assert.IsType<DetailPhoto>(screen.Current);
            Assert.Contains("Kolam Renang\nimage: http://img.example/photo/2002.jpg", photo);
        }

        /// <summary>
        /// Runs the app as on a phone set to Indonesian, whose numbers have a decimal comma.
        /// </summary>
        static void InIndonesian(System.Action action)
        {
            // Sets the culture for threads of the process that have not set their own; null later
            // puts the system culture back.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("id-ID");
            try
            {
                action();
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void NearbyPlacesPinTheHotelAndTheNearestPlacesOfEachQuarterAndTheSliderZooms()
        {
            InIndonesian(() =>
            {
                var screen = OpenHotel();

                string map = screen.Do("press 4");
                // The expected coordinates keep a decimal point under id-ID. The span matches
                // MapSpan.FromCenterAndRadius with a one-mile radius: 2 × 1609.344 / 6371000
                // radians is 0.0289 degrees of latitude. Dividing by cos 6.178° (about 0.9942)
                // gives 0.0291 of longitude.
                Assert.Contains("map: centre -6.1780, 106.8250, span 0.0289 x 0.0291 degrees\n  pin 1: Hotel Monas Indah (-6.1780, 106.8250)", map);
                foreach (var place in new[] { "Monumen Nasional", "Museum Nasional", "Gedung Sate", "Bundaran HI" })
                    Assert.NotEqual("", Number(map, place));

                // Moving the slider to 16 narrows the span around the same centre.
                string zoomed = screen.Do("slide 16");
                Assert.Contains("map: centre -6.1780, 106.8250, span 0.0055 x 0.0055 degrees", zoomed);
            });
        }

        [Theory]
        [InlineData(typeof(DetailPlace))]
        [InlineData(typeof(DetailMap))]
        public void TheSliderLeavesAMapWithoutARegionAlone(System.Type type)
        {
            var screen = phone.Start();
            // Item 999 is expected to get no region, so VisibleRegion stays null and the slider
            // only records its value.
            Push(screen, type, new Store { itemid = 999 });
            screen.Show();

            string page = screen.Do("slide 16");

            Assert.Contains("map: no region yet", page);
            Assert.Contains("slider: 16", page);
        }

        [Fact]
        public void NearbyHotelsPinTheOthersAndAPinOpensThatHotel()
        {
            InIndonesian(() =>
            {
                var screen = OpenHotel();

                string map = screen.Do("press 5");
                Assert.Contains("  pin 1: Hotel Monas Indah (-6.1780, 106.8250)", map);
                // Number gives Sabang Inn's pin number as shown on screen; tapping that number
                // opens its hotel page.
                string sabang = Number(map, "Hotel Sabang Inn");
                Assert.NotEqual("", Number(map, "Hotel Thamrin Raya"));

                string hotel = screen.Do("tap " + sabang);
                Assert.IsType<DetailStore>(screen.Current);
                Assert.Contains("Hotel Sabang Inn\n45*", hotel);
            });
        }

        [Fact]
        public void SearchReportsThePageAndListsTheMatchingHotels()
        {
            var screen = phone.Start();

            var log = PhoneFixture.LogOf(() => screen.Do("tab 3"));
            // Opening the search tab logs a page view under the name hhotel.Mysearch.
            Assert.Contains("[analytics] page hhotel.Mysearch", log);

            // The upper-case query still finds "Hotel Legian Sunset".
            screen.Do("type LEGIAN");
            string found = screen.Do("press 1");
            Assert.IsType<ListSearch>(screen.Current);
            Assert.Contains("  1. Hotel Legian Sunset | 100*", found);

            string hotel = screen.Do("tap 1");
            Assert.IsType<DetailStore>(screen.Current);
            Assert.Contains("Hotel Legian Sunset", hotel);
        }

        [Theory]
        [InlineData("zzz")]
        [InlineData(null)]
        public void SearchWithoutAMatchOrTextRaisesDataKosong(string text)
        {
            var screen = phone.Start();
            screen.Do("tab 3");
            // With null nothing is typed, so the search runs with an empty box.
            if (text != null)
                screen.Do("type " + text);

            var log = PhoneFixture.LogOf(() => screen.Do("press 1"));

            Assert.Contains("! Data Kosong: Data tidak ditemukan silahkan mencoba yg lain [OK]", log);
        }
    }
}
