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
            var store = new Store { pricenew = 1.5f, priceold = 2f };

            Assert.Equal("High Rate: Rp22.500,00", store.custom4);
            Assert.Equal("Low Rate: Rp30.000,00", store.custom5);
            Assert.Equal("High: Rp22.500,00", store.custom1);
        }
    }
}
