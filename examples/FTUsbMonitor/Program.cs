/*
 * Reads commands from standard input until it ends, and prints each result or error on standard
 * output. The attach and remove commands put units on the USB bus or take them off it. The init
 * and list commands run the FTUsbDevices scan and print its list. The two handlers are hooked up
 * before any command is read, so they print every attach or remove event that FTUsbDevices raises.
 */
using CyUSB;
using FTUSB.Driver;
using System;

// Watches the unit list on the stand-in USB bus; units are plugged in and out by commands on
// standard input.
FTUsbDevices.FTUsbAttachedEvent += dev => Console.WriteLine("attached {0} {1}", dev.ID, dev.Model);
FTUsbDevices.FTUsbRemovedEvent += dev => Console.WriteLine("removed {0}", dev.ID);

string line;
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces give no empty words here, but init and list are matched on the whole trimmed
    // line, so "init x" falls through to the usage text.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        // Manufacturer and product are optional and default to "". For example, "attach 1 2 A"
        // builds the unit (1, 2, "A", "", ""), and any words after the sixth are ignored.
        if (w.Length >= 4 && w[0] == "attach")
        {
            // A value that is not a number, or one above 65535, makes ushort.Parse throw, and the
            // catch below prints it.
            USBDeviceList.Attach(new CyUSBDevice(ushort.Parse(w[1]), ushort.Parse(w[2]), w[3],
                w.Length > 4 ? w[4] : "", w.Length > 5 ? w[5] : ""));
        }
        else if (w.Length == 4 && w[0] == "remove")
        {
            USBDeviceList.Remove(ushort.Parse(w[1]), ushort.Parse(w[2]), w[3]);
        }
        else if (line.Trim() == "init")
        {
            FTUsbDevices.InitUsbDevices();
        }
        else if (line.Trim() == "list")
        {
            foreach (string id in FTUsbDevices.GetFTUsbDevIds())
            {
                FTDevice dev = FTUsbDevices.GetFTUsbDev(id);
                // The DAQ driver is shown first. An FT7001 unit falls back to its DIO driver, and
                // a unit with neither driver prints an empty name.
                object driver = (object)dev.DaqDevice ?? dev.FTDIODev;
                Console.WriteLine("{0} {1} {2} {3}", dev.ID, dev.SN, dev.Model, driver?.GetType().Name);
            }
            Console.WriteLine("{0} unit(s)", FTUsbDevices.GetFTUsbDevs().Count);
        }
        else
        {
            Console.WriteLine("usage: attach <vendorId> <productId> <serial> [manufacturer] [product] | remove <vendorId> <productId> <serial> | init | list");
        }
    }
    catch (Exception ex)
    {
        // The inner message is printed too, because a failed scan wraps its cause; it is empty
        // when there is none.
        Console.WriteLine("error: {0} {1}", ex.Message, ex.InnerException?.Message);
    }
}
