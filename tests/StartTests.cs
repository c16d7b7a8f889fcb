/*
 * Each test starts a new App on the shared phone fixture and drives it with text commands such as
 * "type", "tap", "back" and "tab". It then checks the type of the current screen and the rendered
 * text. The last test starts a second API server that serves an empty data file.
 */
using System.IO;
using Host;
using Xunit;

namespace Myapp.Tests
{
    /// <summary>
    /// Joining the "phone" collection gives these tests the single PhoneFixture instance, with its
    /// API server already started.
    /// </summary>
    [Collection("phone")]
    public class StartTests
    {
        readonly PhoneFixture phone;

        public StartTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void StartOpensThreeTabsAndKotaListsTheCities()
        {
            var screen = phone.Start();

            string page = screen.Show();

            Assert.IsType<ListGadget5>(screen.Current);
            Assert.Contains("=== Kota   [tabs: 1 Kota* | 2 Wisata | 3 Pencarian]", page);
            Assert.Contains("  1. Jakarta | DKI Jakarta", page);
            Assert.Contains("  4. Ambon | Maluku", page);
        }

        [Fact]
        public void KotaFilterNarrowsTheRowsAndPricenewChoosesTheNextPage()
        {
            var screen = phone.Start();

            // Typing a filter keeps only the matching rows and numbers them again from 1, so
            // Bandung becomes row 1 and Jakarta is gone.
            string filtered = screen.Do("type BAN");
            Assert.Contains("  1. Bandung | Jawa Barat", filtered);
            Assert.DoesNotContain("Jakarta", filtered);

            screen.Do("tap 1");
            Assert.IsType<ListStore>(screen.Current);
            Assert.Contains("Hotel Braga Heritage", screen.Show());
            // Going back and tapping the same row again must open the store list a second time.
            screen.Do("back");
            screen.Do("tap 1");
            Assert.IsType<ListStore>(screen.Current);

            screen.Do("back");
            // Typing an empty filter brings back the full list. Row 1 is then Jakarta, which opens
            // the area list instead of the store list, so the next page depends on which city is
            // tapped.
            screen.Do("type ");
            string areas = screen.Do("tap 1");
            Assert.IsType<ListGadget3>(screen.Current);
            Assert.Contains("  1. Jakarta Pusat", areas);
        }

        [Fact]
        public void WisataListsTheTouristSpots()
        {
            var screen = phone.Start();

            string page = screen.Do("tab 2");

            Assert.IsType<ListGadget6>(screen.Current);
            Assert.Contains("  1. Pantai Kuta | Bali", page);
            Assert.Contains("  3. Kawah Putih | Jawa Barat", page);
        }

        [Fact]
        public void AnEmptyCityAnswerRaisesDataKosong()
        {
            string empty = Path.Combine(phone.Folder, "empty.json");
            File.WriteAllText(empty, "{\"gadgets\": []}");
            var api = new ApiServer(empty);
            api.StartAsync().Wait();
            try
            {
                // Only the lines the phone logs while the app starts are collected, so the test
                // looks for the alert in them.
                var log = PhoneFixture.LogOf(() => phone.Start());

                Assert.Contains("! Data Kosong: Data tidak ditemukan silahkan mencoba yg lain [OK]", log);
            }
            finally
            {
                api.StopAsync().Wait();
                phone.Api.UseAsProxy();
            }
        }
    }
}
