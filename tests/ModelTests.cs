/*
 * Tests the display texts that the Store, Brand and Gadget models derive from their raw fields:
 * rupiah prices, star counts, elapsed-time phrases, dates and trimmed descriptions. Each test
 * builds models with object initializers and compares the computed properties with literal
 * Indonesian-formatted strings. The time test pins the process time zone so that the clock texts
 * are fixed.
 */
using System;
using Myapp;
using Xunit;

namespace Myapp.Tests
{
    public class ModelTests
    {
        [Fact]
        public void StoreRatesAreRupiahAtTheDollarRate()
        {
            // The expected texts fit 15,000 rupiah to the dollar. 1.5 × 15000 = 22,500 for
            // pricenew and 2 × 15000 = 30,000 for priceold, written with a dot for thousands and a
            // comma before the decimals.
            var store = new Store { pricenew = 1.5f, priceold = 2f, pricemarket = 95 };

            // pricenew feeds the High texts and priceold the Low ones.
            Assert.Equal("High Rate: Rp22.500,00", store.custom4);
            Assert.Equal("Low Rate: Rp30.000,00", store.custom5);
            Assert.Equal("High: Rp22.500,00", store.custom1);
            Assert.Equal("Low: Rp30.000,00", store.custom2);
            Assert.Equal("95*", store.custom3);
        }

        /// <summary>
        /// Current Unix time in whole seconds, the scale the stamp fields use.
        /// </summary>
        static int Now()
        {
            return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        [Fact]
        public void StoreTellsTheTimeSinceItsStampInBands()
        {
            // Where .NET takes the local zone from TZ, ClearCachedData drops the cached local zone
            // so the change applies; the finally block restores both.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Jakarta");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.Equal("not yet", new Store { stamp = Now() + 60 }.stampy);
                // The bands truncate: 90 s gives 1 minute, 7200 s gives 2 hours, 15 days gives 2
                // weeks and 125 days gives 4 months. A stamp in the future gives "not yet".
                Assert.Equal("30 detik yg lalu", new Store { stamp = Now() - 30 }.stampy);
                Assert.Equal("1 menit yg lalu", new Store { stamp = Now() - 90 }.stampy);
                Assert.Equal("2 jam yg lalu", new Store { stamp = Now() - 7200 }.stampy);
                Assert.Equal("3 hari yg lalu", new Store { stamp = Now() - 3 * 86400 }.stampy);
                Assert.Equal("2 minggu yg lalu", new Store { stamp = Now() - 15 * 86400 }.stampy);
                Assert.Equal("4 bulan yg lalu", new Store { stamp = Now() - 125 * 86400 }.stampy);
                Assert.Equal("1 tahun yg lalu", new Store { stamp = 0 }.stampy);
                // Stamp 86400 is midnight UTC on the epoch's second day. In Jakarta, seven hours
                // ahead, that reads 07.00, with Indonesian day and month names and a dot between
                // hours and minutes.
                Assert.Equal("Jumat, 02 Januari 1970 07.00", new Store { stamp = 86400 }.stampx);
                Assert.Equal("Hotel, 02/01/1970 07.00", new Store { store = "Hotel", stamp = 86400 }.stampplay);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void StoreShowsNoDateForStampZeroAndAShortDescription()
        {
            // For Store a zero stamp gives no date at all, whereas Gadget below still formats it
            // as a date.
            Assert.Equal(string.Empty, new Store { stamp = 0 }.stampx);
            Assert.Equal("a b", new Store { description = "a\nb" }.custom6);
            // Newlines become spaces and long text is cut to 130 characters; a null description
            // gives an empty string.
            Assert.Equal(130, new Store { description = new string('x', 200) }.custom6.Length);
            Assert.Equal(string.Empty, new Store().custom6);
        }

        [Fact]
        public void BrandAndGadgetTexts()
        {
            // As the expected strings show, Brand's image1 is the minutes, image2 the exam name
            // and image3 the question count. Gadget takes its question count from image2 instead.
            var brand = new Brand { brand = "Hotel", image1 = "30", image2 = "UN", image3 = "40", stamp = 0 };
            var gadget = new Gadget { image1 = "45", image2 = "20" };

            Assert.Equal("Hotel - 30", brand.custom1);
            // A missing image1 leaves the dash and the trailing space in place.
            Assert.Equal("Hotel - ", new Brand { brand = "Hotel" }.custom1);
            Assert.Equal("Ujian: UN - Soal: 40 - Waktu: 30 menit", brand.custom2);
            Assert.Equal("UN - 40", brand.custom4);
            Assert.Equal("Soal: 20 - Waktu: 45 menit", gadget.custom1);
            Assert.StartsWith("Updated: ", brand.substampx);
            Assert.Contains("1970", gadget.stampx);
        }
    }
}
