using System.Linq;
using Selvivo.Instruments;
using Xunit;

namespace Selvivo.Instruments.Tests
{
    public class InstrumentTests
    {
        [Fact]
        public void SupportedDevicesConstructsEveryDriver()
        {
            var devices = Instrument.SupportedDevices();
            Assert.Contains(devices, d => d.GetType().Name == "Secutest");
            Assert.Contains(devices, d => d.GetType().Name == "NieafCMBS");
            Assert.Contains(devices, d => d.GetType().Name == "Profitest");
        }

        [Fact]
        public void GetLayOutItemFindsShippedTextAndReturnsIdOtherwise()
        {
            var device = Instrument.SupportedDevices().First();
            Assert.NotEqual("588", device.GetLayOutItem(588));
            Assert.NotEqual("", device.GetLayOutItem(588));
            Assert.Equal("999999", device.GetLayOutItem(999999));
        }
    }
}
