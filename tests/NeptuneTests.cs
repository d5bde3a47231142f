using System.Collections.Generic;
using System.IO;
using Com.Pax.Dal;
using Com.Pax.Dal.Entity;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.SytaRen.Droid.Neptune;
using Xunit;

namespace Tests
{
    public class NeptuneTests
    {
        [Fact]
        public void ScannedCodesReachTheHandlerInTheirOrder()
        {
            List<string> read = new List<string>();
            // The trailing newline adds no code, since empty lines are skipped; every code is
            // reported as QRCODE whatever its content.
            Scanner scanner = new Scanner(new StandInTerminal(new StringReader("4006381333931\nhttps://example.com/t/42\n")), EScannerType.REAR,
                (data, type) => read.Add($"{type} {data}"));

            scanner.Scan();

            Assert.Equal(new[] { "QRCODE 4006381333931", "QRCODE https://example.com/t/42" }, read);
        }

        [Theory]
        [InlineData(EChannelType.WIFI, 5000)]
        [InlineData(EChannelType.MOBILE, null)]
        public void ChannelOpensWhenEnabledAndClosesWhenDisabled(EChannelType channelType, int? timeout)
        {
            Communication communication = new Communication(new StandInTerminal(TextReader.Null));
            Assert.Equal(Communication.NetworkStatus.CLOSED, communication.GetNetworkStatus(channelType));

            if (timeout.HasValue)
            {
                communication.EnableChannel(channelType, timeout.Value);
            }
            else
            {
                communication.EnableChannel(channelType);
            }
            Assert.Equal(Communication.NetworkStatus.OPEN, communication.GetNetworkStatus(channelType));

            communication.DisableChannel(channelType);
            Assert.Equal(Communication.NetworkStatus.CLOSED, communication.GetNetworkStatus(channelType));
        }

        [Fact]
        public void ChannelTheTerminalLacksIsAnError()
        {
            Communication communication = new Communication(new StandInTerminal(TextReader.Null));

            communication.EnableChannel(EChannelType.LAN);
            Assert.Equal(Communication.NetworkStatus.ERROR, communication.GetNetworkStatus(EChannelType.LAN));
            Assert.Equal("Timeout", Assert.Throws<EAException>(() => communication.EnableChannel(EChannelType.LAN, 5000)).Message);
        }
    }
}
