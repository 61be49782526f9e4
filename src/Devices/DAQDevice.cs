using CyUSB;

namespace FTDAQ.SilverX.Driver.Device
{
    /// <summary>
    /// Common base of the DAQ drivers that FTDevice holds as DaqDevice.
    /// </summary>
    public abstract class DAQDevice
    {
        private readonly CyUSBDevice _usbDev;

        protected DAQDevice(CyUSBDevice usbDev)
        {
            _usbDev = usbDev;
        }

        /// <summary>
        /// The unit this driver is made for.
        /// </summary>
        public CyUSBDevice UsbDev { get => _usbDev; }
    }

    /// <summary>
    /// Driver of the FT8202 to FT8206 units.
    /// </summary>
    public class SilverXDevice : DAQDevice
    {
        public SilverXDevice(CyUSBDevice usbDev) : base(usbDev)
        {
        }
    }

    /// <summary>
    /// Driver of the FT8261 unit.
    /// </summary>
    public class FT8261Device : DAQDevice
    {
        public FT8261Device(CyUSBDevice usbDev) : base(usbDev)
        {
        }
    }
}
