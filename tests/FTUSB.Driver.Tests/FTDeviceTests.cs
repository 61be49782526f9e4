/*
 * Checks that FTDevice picks its model and driver from the product string and builds ID as
 * vendor-product-serial.
 */
using CyUSB;
using FTDAQ.DIO.Driver;
using FTDAQ.SilverX.Driver.Device;
using FTUSB.Driver;
using System;
using Xunit;

namespace FTUSB.Driver.Tests
{
    public class FTDeviceTests
    {
        private static FTDevice Make(string product)
        {
            // Vendor and product IDs are fixed, so every ID here is "1204-4099-SN1".
            return new FTDevice(new CyUSBDevice(1204, 4099, "SN1", "Brilano", product));
        }

        [Fact]
        public void ModelAndDriverFollowTheProductPrefix()
        {
            FTDevice silverX = Make("FT8204-B");
            Assert.Equal(FTModel.DAQ, silverX.Model);
            Assert.IsType<SilverXDevice>(silverX.DaqDevice);
            Assert.Null(silverX.FTDIODev);
            Assert.Equal("1204-4099-SN1", silverX.ID);

            Assert.IsType<FT8261Device>(Make("FT8261").DaqDevice);

            FTDevice dio = Make("FT7001");
            Assert.Equal(FTModel.FTDIO, dio.Model);
            Assert.IsType<FTDIODevice>(dio.FTDIODev);
            Assert.Null(dio.DaqDevice);

            // An unknown prefix and an empty product both give Unknown and no driver.
            foreach (string product in new[] { "FT9999", "" })
            {
                FTDevice unknown = Make(product);
                Assert.Equal(FTModel.Unknown, unknown.Model);
                Assert.Null(unknown.DaqDevice);
                Assert.Null(unknown.FTDIODev);
            }

            // Assert.Throws needs exactly Exception here, so a subclass such as
            // NullReferenceException would fail the test.
            Assert.Throws<Exception>(() => new FTDevice(null));
        }
    }
}
