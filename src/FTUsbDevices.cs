using CyUSB;
using FTDAQ.DIO.Driver;
using FTDAQ.SilverX.Driver;
using System;
using System.Collections.Generic;

namespace FTUSB.Driver
{
    /// <summary>
    /// Keeps one static list of maker-matched USB units keyed by "VendorID-ProductID-Serial"; every
    /// change to the list raises FTUsbAttachedEvent or FTUsbRemovedEvent.
    /// </summary>
    public static class FTUsbDevices
    {

        #region Private Fields

        /// <summary>
        /// Only units whose reported manufacturer string equals this exactly are wrapped; the
        /// comparison is case-sensitive.
        /// </summary>
        private const string Manufacturer = "Brilano";

        #endregion

        #region Public Methods
        /// <summary>
        /// Initialize
        /// </summary>
        public static void InitUsbDevices()
        {
            // Any failure is logged and rethrown wrapped, so a single bad unit makes the whole
            // initialisation fail.
            try
            {
                //获取USB设备
                foreach (USBDevice dev in Devices)
                {
                    // Units with no product or manufacturer string are skipped at startup, but
                    // units attached later are not filtered this way.
                    if(!string.IsNullOrEmpty(dev.Product)&&!string.IsNullOrEmpty(dev.Manufacturer))
                    {
                        FTDevice daq = GetFTDevice(dev);
                        if (daq != null)
                        {
                            // A duplicate ID, for example two units with the same serial, keeps
                            // the first unit, as AddDAQDevice does.
                            lock (_lock)
                            {
                                FTDeviceDict.TryAdd(daq.ID, daq);
                            }
                        }
                    }
                }


                // Handlers are subscribed after the first scan, so a unit attached during the scan
                // raises no event. Calling this twice subscribes twice and repeats the scan.
                Devices.DeviceAttached += new EventHandler(usbDevices_DeviceAttached);
                Devices.DeviceRemoved += new EventHandler(usbDevices_DeviceRemoved);


            }

            catch (Exception ex)
            {
                ValraNia.Log.LogUtils.Error("Initialize USB Device Error", ex);
                throw new Exception("Initialize USB Device Error", ex);
            }


        }

        #endregion


        #region Events

        public delegate void FTUsbUpdate(FTDevice dev);

        /// <summary>
        /// USB设备添加事件
        /// </summary>
        public static event FTUsbUpdate FTUsbAttachedEvent;
        /// <summary>
        /// USB设备移除事件
        /// </summary>
        public static event FTUsbUpdate FTUsbRemovedEvent;
        /// <summary>
        /// 触发USB设备添加或移除事件
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="isAdd"></param>
        private static void UpdateUsbDevice(FTDevice dev, bool isAdd)
        {
            if (isAdd)
            {
                // Raised on the USB event thread; handlers run synchronously before the list
                // update returns.
                FTUsbAttachedEvent?.Invoke(dev);
            }
            else
            {
                FTUsbRemovedEvent?.Invoke(dev);
            }

        }

        #endregion


        #region FTUsb设备列表


        /// <summary>
        /// Built when the class is first used, so enumeration happens before InitUsbDevices runs.
        /// </summary>
        private static USBDeviceList Devices = new USBDeviceList(CyConst.DEVICES_CYUSB);//获取USB设备列表
        /// <summary>
        /// Read and written only under _lock, as attach and remove events may change it while the
        /// getters below read it.
        /// </summary>
        private static Dictionary<string, FTDevice> FTDeviceDict = new Dictionary<string, FTDevice>();
        private static readonly object _lock = new object();
        /// <summary>
        /// USB设备添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void usbDevices_DeviceAttached(object sender, EventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Throws if e is not a USBEventArgs; the catch below turns that into a
                    // rethrown exception.
                    USBDevice dev = (e as USBEventArgs).Device;
                    if (dev != null)
                    {
                        AddDAQDevice(dev);
                    }

                }

            }
            catch (Exception ex)
            {
                ValraNia.Log.LogUtils.Error("New USB Attached Error", ex);
                // Rethrowing from a device event handler sends the exception back to the USB event
                // source.
                throw new Exception("New USB Attached Error", ex);
            }


        }
        /// <summary>
        /// USB设备移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void usbDevices_DeviceRemoved(object sender, EventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // The ID must be formatted exactly like GetDeviceId(USBDevice) so the key
                    // matches; a null cast yields "" and nothing is removed.
                    RemoveDAQDevice(GetDeviceId(e as USBEventArgs));
                }

               
            }
            catch (Exception ex)
            {
                ValraNia.Log.LogUtils.Error("Removed USB Error", ex);
                throw new Exception("Removed USB Error", ex);
            }
        }

        /// <summary>
        /// Removal builds the key from event args because the removed unit's object is no longer
        /// available.
        /// </summary>
        private static string GetDeviceId(USBEventArgs e)
        {
            if (e == null)
            {
                return "";
            }
            return string.Format("{0}-{1}-{2}", e.VendorID, e.ProductID, e.SerialNum);
        }
        /// <summary>
        /// 添加USB设备
        /// </summary>
        /// <param name="dev"></param>
        private static void AddDAQDevice(USBDevice dev)
        {
            string id = GetDeviceId(dev);
            FTDevice daq = null;
            // Ignores a re-attach with an ID already in the list, so no duplicate attach event is
            // raised.
            lock (_lock)
            {
                if (!FTDeviceDict.ContainsKey(id))
                {
                    daq = GetFTDevice(dev);
                    if (daq != null)
                    {
                        // The key is daq.ID, built by the same GetDeviceId(USBDevice) as id above.
                        FTDeviceDict.Add(daq.ID, daq);
                    }
                }
            }
            // Raised outside the lock, so a handler that waits on another thread's look-up does
            // not hang.
            if (daq != null)
            {
                UpdateUsbDevice(daq, true);
            }

        }
        /// <summary>
        /// 移除USB设备
        /// </summary>
        /// <param name="id"></param>
        private static void RemoveDAQDevice(string id)
        {
            FTDevice daq = null;
            lock (_lock)
            {
                if (FTDeviceDict.ContainsKey(id))
                {
                    daq = FTDeviceDict[id];

                    // Removed before notifying, so handlers no longer see the unit in the list.
                    FTDeviceDict.Remove(id);
                }
            }
            if (daq != null)
            {
                UpdateUsbDevice(daq, false);
            }
        }
        /// <summary>
        /// 转换为F/T USB设备
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private static FTDevice GetFTDevice(USBDevice dev)
        {
            if(dev!=null&&dev.Manufacturer== Manufacturer)
            {
               // Throws InvalidCastException if a maker-matched unit is not a CyUSBDevice.
               return new FTDevice((CyUSBDevice)dev);
            }
            return null;
        }


        /// <summary>
        /// 获取Usb设备ID
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        public static string GetDeviceId(USBDevice dev)
        {
            if (dev == null)
            {
                return "";
            }
            return string.Format("{0}-{1}-{2}", dev.VendorID, dev.ProductID, dev.SerialNumber);
        }


        #endregion


        #region F/T设备  

        /// <summary>
        /// 获取F/T USB设备ID列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetFTUsbDevIds()
        {
            List<string> ids = new List<string>();
            if (FTDeviceDict != null)
            {
                // Returns a copy, so callers may keep it while the list changes.
                lock (_lock)
                {
                    ids.AddRange(FTDeviceDict.Keys);
                }

            }
            return ids;
        }

        /// <summary>
        /// 获取F/T USB设备列表
        /// </summary>
        /// <returns></returns>
        public static List<FTDevice> GetFTUsbDevs()
        {
            List<FTDevice> ds = new List<FTDevice>();
            if (FTDeviceDict != null)
            {
                lock (_lock)
                {
                    ds.AddRange(FTDeviceDict.Values);
                }
            }
            return ds;
        }

        /// <summary>
        /// 根据ID获取F/T USB设备
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FTDevice GetFTUsbDev(string id)
        {
            FTDevice d = null;
            if (FTDeviceDict != null)
            {
                lock (_lock)
                {
                    if (FTDeviceDict.ContainsKey(id))
                    {
                        d = FTDeviceDict[id];

                    }
                }
            }
            return d;

        }

        #endregion

    }
}
