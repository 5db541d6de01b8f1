using System;
using System.Windows;
using Size = System.Drawing.Size;
using Newtonsoft.Json;
using Xunit;

namespace Tests.Windows
{
    public class TypeConverterJsonAdapterTests
    {
        [Fact]
        public void RoundTripsAValueThroughItsTypeConverterAndRefusesOtherTokens()
        {
            var adapter = new TypeConverterJsonAdapter<Size>();
            var json = JsonConvert.SerializeObject(new Size(3, 4), adapter);
            Assert.Equal("\"3, 4\"", json);
            Assert.Equal(new Size(3, 4), JsonConvert.DeserializeObject<Size>(json, adapter));
            Assert.ThrowsAny<Exception>(() => JsonConvert.DeserializeObject<Size>("5", adapter));
        }
    }
}
