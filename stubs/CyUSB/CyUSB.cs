// Stand-in for the Cypress CyUSB library and the USB bus, which need the Windows CyUSB driver and
// real units. It holds only the members that FTUSB.Driver calls. Units are plugged in and pulled
// out in code with USBDeviceList.Attach and USBDeviceList.Remove; the stand-in has none of its own.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyUSB
{
    /// <summary>
    /// Device masks for USBDeviceList.
    /// </summary>
    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 0x01;
    }

    /// <summary>
    /// One unit on the bus, as its descriptors describe it.
    /// </summary>
    public abstract class USBDevice
    {
        protected USBDevice(ushort vendorID, ushort productID, string serialNumber, string manufacturer, string product)
        {
            VendorID = vendorID;
            ProductID = productID;
            SerialNumber = serialNumber;
            Manufacturer = manufacturer;
            Product = product;
        }

        public ushort VendorID { get; }
        public ushort ProductID { get; }
        public string SerialNumber { get; }
        public string Manufacturer { get; }
        public string Product { get; }
    }

    /// <summary>
    /// A unit bound to the CyUSB driver.
    /// </summary>
    public class CyUSBDevice : USBDevice
    {
        public CyUSBDevice(ushort vendorID, ushort productID, string serialNumber, string manufacturer, string product)
            : base(vendorID, productID, serialNumber, manufacturer, product)
        {
        }
    }

    /// <summary>
    /// Sent with DeviceAttached (Device is the new unit) and DeviceRemoved (Device is null).
    /// </summary>
    public class USBEventArgs : EventArgs
    {
        public USBDevice Device { get; init; }
        public ushort VendorID { get; init; }
        public ushort ProductID { get; init; }
        public string SerialNum { get; init; }
    }

    /// <summary>
    /// The units attached to the bus now, and the hot-plug events. The bus is one for the process.
    /// </summary>
    public class USBDeviceList : IEnumerable<USBDevice>
    {
        private static readonly List<USBDevice> _bus = new List<USBDevice>();
        private static readonly List<USBDeviceList> _lists = new List<USBDeviceList>();

        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;

        /// <summary>
        /// Every unit on this bus is a CyUSB unit, so DEVICES_CYUSB selects them all.
        /// </summary>
        public USBDeviceList(byte deviceMask)
        {
            _lists.Add(this);
        }

        /// <summary>
        /// Plugs a unit in; every list raises DeviceAttached for it.
        /// </summary>
        public static void Attach(USBDevice dev)
        {
            _bus.Add(dev);
            USBEventArgs e = new USBEventArgs { Device = dev, VendorID = dev.VendorID, ProductID = dev.ProductID, SerialNum = dev.SerialNumber };
            foreach (USBDeviceList list in _lists.ToArray())
            {
                list.DeviceAttached?.Invoke(list, e);
            }
        }

        /// <summary>
        /// Pulls out the first unit with this key; every list raises DeviceRemoved. No match: nothing happens.
        /// </summary>
        public static void Remove(ushort vendorID, ushort productID, string serialNumber)
        {
            int i = _bus.FindIndex(d => d.VendorID == vendorID && d.ProductID == productID && d.SerialNumber == serialNumber);
            if (i < 0)
            {
                return;
            }
            _bus.RemoveAt(i);
            USBEventArgs e = new USBEventArgs { VendorID = vendorID, ProductID = productID, SerialNum = serialNumber };
            foreach (USBDeviceList list in _lists.ToArray())
            {
                list.DeviceRemoved?.Invoke(list, e);
            }
        }

        public IEnumerator<USBDevice> GetEnumerator()
        {
            return new List<USBDevice>(_bus).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
