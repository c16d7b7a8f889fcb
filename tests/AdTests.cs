/*
 * Checks the app's ad rules on the shared phone fixture. Each test drives the app with Screen
 * commands and reads the log lines that PhoneFixture.LogOf captures while an action runs.
 * Settings.ShowAds acts as a page counter that the tests seed and read back, and Settings.BuyApp
 * set to "Buy" turns ads off; because settings are stored, a test that changes BuyApp puts it back
 * for the rest of the "phone" collection.
 */
using System.Linq;
using Host;
using Myapp.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Myapp.Tests
{
    [Collection("phone")]
    public class AdTests
    {
        readonly PhoneFixture phone;

        public AdTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void EveryEighthPageOpenedShowsTheInterstitial()
        {
            // Read together, the two halves expect an ad when a page opens at a count of 8 or 16
            // and none at 15. Start is expected to move the counter from 8 to 11.
            Settings.ShowAds = 8;
            var start = PhoneFixture.LogOf(() => phone.Start());
            Assert.Equal(1, start.Count(l => l == "[ad] interstitial"));
            Assert.Equal(11, Settings.ShowAds);

            Settings.ShowAds = 15;
            // Wraps the app that Start has already brought up instead of starting it again, so
            // only the two taps below act between the seeded 15 and the checks.
            var screen = new Screen(Application.Current);
            Assert.DoesNotContain("[ad] interstitial", PhoneFixture.LogOf(() => screen.Do("tap 1")));
            Assert.Contains("[ad] interstitial", PhoneFixture.LogOf(() => screen.Do("tap 1")));
        }

        [Fact]
        public void LeavingAPageOtherThanForwardCallsShowMe()
        {
            var screen = phone.Start();

            // Opening deeper pages logs no ShowMe. Going back, and then switching tab, are each
            // expected to log exactly one.
            Assert.DoesNotContain("[ad] ShowMe", PhoneFixture.LogOf(() => screen.Do("tap 1")));
            Assert.DoesNotContain("[ad] ShowMe", PhoneFixture.LogOf(() => screen.Do("tap 1")));
            Assert.Equal(new[] { "[ad] ShowMe" }, PhoneFixture.LogOf(() => screen.Do("back")));
            Assert.Equal(new[] { "[ad] ShowMe" }, PhoneFixture.LogOf(() => screen.Do("tab 2")));
        }

        [Fact]
        public void ABoughtAppSkipsTheInterstitialAndTheCount()
        {
            // The finally block resets this to empty, because the stored value would otherwise
            // switch ads off for every later test in the collection.
            Settings.BuyApp = "Buy";
            try
            {
                Settings.ShowAds = 16;
                var screen = phone.Start();
                var log = PhoneFixture.LogOf(() => screen.Do("tap 1"));

                Assert.DoesNotContain("[ad] interstitial", log);
                // The counter stays at the seeded 16, so a bought app does not count pages either.
                Assert.Equal(16, Settings.ShowAds);
            }
            finally
            {
                Settings.BuyApp = string.Empty;
            }
        }

        [Fact]
        public void FilteringAListNotYetLoadedLeavesItToTheLoad()
        {
            var screen = phone.Start();

            // The page is built, its search text set and the page pushed on the main thread, so
            // the filter is in place before the page's list has loaded.
            Phone.Main.Invoke(() =>
            {
                var page = new ListGadget5();
                page.FindByName<SearchBar>("Search1").Text = "ban";
                screen.Current.Navigation.PushAsync(page);
            });

            string page = screen.Show();
            // Neither expected row contains "ban", so the text entered before the load is not
            // applied to the loaded list.
            Assert.Contains("  1. Jakarta | DKI Jakarta", page);
            Assert.Contains("  4. Ambon | Maluku", page);
        }
    }
}
