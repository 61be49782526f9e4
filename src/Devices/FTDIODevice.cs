using CyUSB;

namespace FTDAQ.DIO.Driver
{
    /// <summary>
    /// Driver of the FT7001 digital I/O unit.
    /// </summary>
    public class FTDIODevice
    {
        private readonly CyUSBDevice _usbDev;

        public FTDIODevice(CyUSBDevice usbDev)
        {
            _usbDev = usbDev;
        }

        /// <summary>
        /// The unit this driver is made for.
        /// </summary>
        public CyUSBDevice UsbDev { get => _usbDev; }
    }
}
