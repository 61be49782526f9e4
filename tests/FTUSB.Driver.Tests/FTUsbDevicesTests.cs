using CyUSB;
using FTUSB.Driver;
using System;
using System.Collections.Generic;
using Xunit;

namespace FTUSB.Driver.Tests
{
    /// <summary>
    /// The unit list is static and InitUsbDevices runs once a process, so the whole sequence is one test.
    /// </summary>
    public class FTUsbDevicesTests
    {
        [Fact]
        public void ListFollowsScanAttachAndRemove()
        {
            USBDeviceList.Attach(new CyUSBDevice(1, 2, "A", "Brilano", "FT8205"));
            USBDeviceList.Attach(new CyUSBDevice(1, 3, "B", "Brilano", "FT7001"));
            USBDeviceList.Attach(new CyUSBDevice(1, 2, "C", "brilano", "FT8205"));
            USBDeviceList.Attach(new CyUSBDevice(1, 2, "D", "Brilano", ""));

            FTUsbDevices.InitUsbDevices();
            Assert.Equal(new[] { "1-2-A", "1-3-B" }, FTUsbDevices.GetFTUsbDevIds());
            Assert.Equal(new[] { FTModel.DAQ, FTModel.FTDIO }, FTUsbDevices.GetFTUsbDevs().ConvertAll(d => d.Model));

            List<FTDevice> attached = new List<FTDevice>();
            List<FTDevice> removed = new List<FTDevice>();
            FTUsbDevices.FTUsbAttachedEvent += attached.Add;
            FTUsbDevices.FTUsbRemovedEvent += removed.Add;

            CyUSBDevice unit = new CyUSBDevice(1, 4, "E", "Brilano", "FT8261");
            USBDeviceList.Attach(unit);
            Assert.Same(unit, Assert.Single(attached).UsbDev);
            Assert.Same(attached[0], FTUsbDevices.GetFTUsbDev(FTUsbDevices.GetDeviceId(unit)));

            USBDeviceList.Attach(new CyUSBDevice(1, 4, "E", "Brilano", "FT8261"));
            Assert.Single(attached);

            USBDeviceList.Remove(1, 4, "E");
            Assert.Same(attached[0], Assert.Single(removed));
            Assert.Null(FTUsbDevices.GetFTUsbDev("1-4-E"));

            USBDeviceList.Remove(1, 2, "C");
            Assert.Single(removed);

            Exception ex = Assert.Throws<Exception>(() => FTUsbDevices.InitUsbDevices());
            Assert.Equal("Initialize USB Device Error", ex.Message);
            Assert.IsType<ArgumentException>(ex.InnerException);
        }
    }
}
