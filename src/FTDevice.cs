/*
 * Wraps one Cypress USB device, reading its serial number, an ID that FTUsbDevices.GetDeviceId
 * builds from vendor, product and serial, and a model chosen from the prefix of the product
 * string. The constructor then builds at most one driver: a DAQ driver for the DAQ prefixes or a
 * DIO driver for the FT7001 prefix, while Unknown leaves both null. GetModel and GetDAQDevice test
 * the same DAQ prefixes, so a prefix added to one and not the other leaves DaqDevice null.
 */
using FTDAQ.SilverX.Driver.Device;
using CyUSB;
using FTDAQ.DIO.Driver;
using System;

namespace FTUSB.Driver
{
  public  class FTDevice
    {
        #region private fileds

        /// <summary>
        /// At most one of these two is set, the one matching _model; the other stays null.
        /// </summary>
        FTDAQ.SilverX.Driver.Device.DAQDevice _daqDevice;
        FTDAQ.DIO.Driver.FTDIODevice _FTDIODev;
        FTModel _model;
        string _id;
        string _sn;
        CyUSBDevice _usbDev;

        #endregion

        #region Public Fields
        public FTDAQ.SilverX.Driver.Device.DAQDevice DaqDevice { get => _daqDevice; }
        public FTDAQ.DIO.Driver.FTDIODevice FTDIODev { get => _FTDIODev; }
        public string ID { get => _id; }
        public string SN { get => _sn; }
        public CyUSBDevice UsbDev { get => _usbDev;}
        public FTModel Model { get => _model;  }
        #endregion
        /// <summary>
        /// Every field is set here and the properties have only getters, so a device's identity and
        /// driver never change after construction.
        /// </summary>
        public FTDevice(CyUSBDevice usbDev)
        {
            if(usbDev==null)
            {
                throw new Exception("Invaild Usb Device");
            }
            _usbDev = usbDev;
            _sn = usbDev.SerialNumber;
            _id = FTUsbDevices.GetDeviceId(usbDev);

            // A null or empty product string gives Unknown, so neither driver is built.
            _model =GetModel(usbDev.Product);

            if(_model==FTModel.DAQ)
            {
                _daqDevice = GetDAQDevice(usbDev.Product,_usbDev);
            }
            else if(_model==FTModel.FTDIO)
            {
                _FTDIODev = new FTDIODevice(_usbDev);
            }
        }

        /// <summary>
        /// Only the leading text counts: "FT8204A" gives DAQ, while "XFT8204" gives Unknown.
        /// </summary>
        public static FTModel GetModel(string modelStr)
        {
            if(string.IsNullOrEmpty(modelStr))
            {
                return FTModel.Unknown;
            }
            if (modelStr.StartsWith("FT8202"))
            {
                return FTModel.DAQ;
            }
            if (modelStr.StartsWith("FT8203"))
            {
                return FTModel.DAQ;
            }
            if (modelStr.StartsWith("FT8204"))
            {
                return FTModel.DAQ;
            }
            if (modelStr.StartsWith("FT8205"))
            {
                return FTModel.DAQ;
            }
            if (modelStr.StartsWith("FT8206"))
            {
                return FTModel.DAQ;
            }
            if (modelStr.StartsWith("FT8261"))
            {
                return FTModel.DAQ;
            }
            if (modelStr.StartsWith("FT7001"))
            {
                return FTModel.FTDIO;
            }
            return FTModel.Unknown;
        }

        /// <summary>
        /// Prefixes FT8202 to FT8206 share SilverXDevice and FT8261 gets its own class; any other
        /// prefix returns null.
        /// </summary>
        public static DAQDevice GetDAQDevice(string modelStr, CyUSBDevice usbDev)
        {
            if (string.IsNullOrEmpty(modelStr))
            {
                return null;
            }
            if (modelStr.StartsWith("FT8202"))
            {
                return new SilverXDevice(usbDev);
            }
            if (modelStr.StartsWith("FT8203"))
            {
                return new SilverXDevice(usbDev);
            }
            if (modelStr.StartsWith("FT8204"))
            {
                return new SilverXDevice(usbDev);
            }
            if (modelStr.StartsWith("FT8205"))
            {
                return new SilverXDevice(usbDev);
            }
            if (modelStr.StartsWith("FT8206"))
            {
                return new SilverXDevice(usbDev);
            }
            if (modelStr.StartsWith("FT8261"))
            {
                return new FT8261Device(usbDev);
            }
            return null;
        }
    }

    /// <summary>
    /// Unknown covers empty product strings and every prefix GetModel does not list.
    /// </summary>
    public enum FTModel
    {
        DAQ=0,FTDIO=1,Unknown=255
    }
    


}
