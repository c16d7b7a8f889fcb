/*
 * Calls the web-service classes directly against the collection's API server and checks the items
 * parsed from each reply. It also checks that a reply they cannot read becomes an empty array.
 */
using System.Linq;
using Xunit;

namespace Myapp.Tests
{
    [Collection("phone")]
    public class WebserviceTests
    {
        /// <summary>
        /// The fixture is taken but not stored. Joining the collection is enough to have the server
        /// running.
        /// </summary>
        public WebserviceTests(PhoneFixture phone)
        {
        }

        [Fact]
        public void TheLibraryCallsReturnTheItemsOfTheReply()
        {
            var brands = new BrandWebservice().GetBrandJsonAsync("gadgetq1.php?desc=City").Result;
            var gadgets = new GadgetWebservice().GetGadgetJsonAsync("gadgetq2.php?link=1").Result;
            var stores = new PriceWebservice().GetStoreJsonAsync(2).Result;

            Assert.Equal(new[] { "Jakarta", "Bandung", "Yogyakarta", "Ambon" }, brands.Select(b => b.gadget));
            Assert.Equal(new[] { "Jakarta Pusat", "Jakarta Selatan" }, gadgets.Select(g => g.gadget));
            Assert.Equal(new[] { "Hotel Braga Heritage", "Hotel Asia Afrika" }, stores.Select(s => s.store));
            // Latitude is compared to six decimal places.
            Assert.Equal(-6.918, stores[0].latitude, 6);
        }

        [Fact]
        public void AReplyTheyCantReadGivesAnEmptyArray()
        {
            // Each service returns an empty array here, rather than throwing or returning null.
            Assert.Empty(new BrandWebservice().GetBrandJsonAsync("missing.php").Result);
            Assert.Empty(new GadgetWebservice().GetGadgetJsonAsync("missing.php").Result);
            Assert.Empty(new StoreWebservice().GetStoreJsonAsync("missing.php").Result);
            Assert.Empty(new RoomWebservice().GetRoomJsonAsync("missing.php").Result);
        }
    }
}
