/*
 * Runs the static unit list through one ordered sequence in which each step depends on the bus
 * left by the steps before it: the first scan, reads while another thread changes the list, the
 * attach and remove events, and last a unit of the wrong class.
 */
using CyUSB;
using FTUSB.Driver;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace FTUSB.Driver.Tests
{
    /// <summary>
    /// The unit list is static and InitUsbDevices runs once a process, so the whole sequence is one test.
    /// </summary>
    public class FTUsbDevicesTests
    {
        [Fact]
        public async Task ListFollowsScanAttachAndRemove()
        {
            // The scan must keep only A and B. C differs only in the case of its manufacturer, and
            // D has an empty product, so unknown models stay out.
            USBDeviceList.Attach(new CyUSBDevice(1, 2, "A", "Brilano", "FT8205"));
            USBDeviceList.Attach(new CyUSBDevice(1, 3, "B", "Brilano", "FT7001"));
            USBDeviceList.Attach(new CyUSBDevice(1, 2, "C", "brilano", "FT8205"));
            USBDeviceList.Attach(new CyUSBDevice(1, 2, "D", "Brilano", ""));

            FTUsbDevices.InitUsbDevices();
            Assert.Equal(new[] { "1-2-A", "1-3-B" }, FTUsbDevices.GetFTUsbDevIds());
            Assert.Equal(new[] { FTModel.DAQ, FTModel.FTDIO }, FTUsbDevices.GetFTUsbDevs().ConvertAll(d => d.Model));

            // Look-ups on this thread while a unit comes and goes on the USB event thread.
            Task churn = Task.Run(() =>
            {
                // The list is read on this thread while the worker thread changes it, and no read
                // may throw.
                for (int i = 0; i < 100000; i++)
                {
                    USBDeviceList.Attach(new CyUSBDevice(1, 5, "F", "Brilano", "FT8205"));
                    USBDeviceList.Remove(1, 5, "F");
                }
            });
            while (!churn.IsCompleted)
            {
                FTUsbDevices.GetFTUsbDev("1-5-F");
                FTUsbDevices.GetFTUsbDevs();
            }
            // Awaiting rethrows any exception that the worker thread hit.
            await churn;

            List<FTDevice> attached = new List<FTDevice>();
            List<FTDevice> removed = new List<FTDevice>();
            // The handlers are added after the worker loop, so those events are not counted.
            FTUsbDevices.FTUsbAttachedEvent += attached.Add;
            FTUsbDevices.FTUsbRemovedEvent += removed.Add;

            CyUSBDevice unit = new CyUSBDevice(1, 4, "E", "Brilano", "FT8261");
            USBDeviceList.Attach(unit);
            Assert.Same(unit, Assert.Single(attached).UsbDev);
            Assert.Same(attached[0], FTUsbDevices.GetFTUsbDev(FTUsbDevices.GetDeviceId(unit)));

            // A second unit with the same key raises no event, yet it stays on the bus.
            USBDeviceList.Attach(new CyUSBDevice(1, 4, "E", "Brilano", "FT8261"));
            Assert.Single(attached);

            // Only the first match leaves the bus, but the listed unit must still be gone.
            USBDeviceList.Remove(1, 4, "E");
            Assert.Same(attached[0], Assert.Single(removed));
            Assert.Null(FTUsbDevices.GetFTUsbDev("1-4-E"));

            // C was never listed, so removing it raises nothing.
            USBDeviceList.Remove(1, 2, "C");
            Assert.Single(removed);

            // A maker-matched unit that is not a CyUSB unit fails the attach and the scan.
            Assert.Throws<Exception>(() => USBDeviceList.Attach(new OtherUnit()));
            // The failed attach left the unit on the bus, so the rescan meets it as well and wraps
            // the cast error.
            Exception ex = Assert.Throws<Exception>(() => FTUsbDevices.InitUsbDevices());
            Assert.Equal("Initialize USB Device Error", ex.Message);
            Assert.IsType<InvalidCastException>(ex.InnerException);
        }

        private class OtherUnit : USBDevice
        {
            public OtherUnit() : base(1, 6, "G", "Brilano", "FT8205")
            {
            }
        }
    }
}
