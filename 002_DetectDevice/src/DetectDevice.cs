/*
 * Decides whether a USB hub device from a known set of four-character codes is attached, and
 * reports the IDs it saw to a MixPanelHandler. IsDeviceConnected gets a snapshot from
 * GetUSBDevices, which reads Win32_USBHub through WMI into USBDeviceInfo objects. It then checks
 * each device's code against the list. The first match reports and returns true; with no match it
 * reports only on the first such call per instance.
 */
using System;
using System.Collections.Generic;
using System.Management;
using FbDetectDev = Dependencies;

namespace DetectDevice
{
    public class DetectDeviceClass
    {        
        /// <summary>
        /// Set after any call that finds no match and never cleared, so the no-match report is sent
        /// at most once per instance.
        /// </summary>
        private bool _deviceNotConnected;
//-------------------------------------------------------------------------------------------------------------------------------
        public  bool IsDeviceConnected()
        //--------------------------------------------------------------
        {
            var usbDevices = GetUSBDevices();
            var mixpanelHandler = new FbDetectDev.MixPanelHandler();
            var deviceId=string.Empty;
                //Collection of all devices of type Um by default

                var arrUsb = new string[]{"054c","0fce","1004","04e8","12d1","0bb4","413c","0e8d","05c6",
                                        "22b8","0b05","1189","0502","19d2","0482","2340","0489","04c5","091e","201E","18d1",
                                        "109b","8087","0930","24e3","2116","17ef","0409","2080","0955","2257","10a9","1d4d","0471","04da","05c6"
                                        , "1f53","04dd"};
            foreach (var usbDevice in usbDevices)
            {
                // deviceId accumulates "code *** DeviceID" for every device checked so far, joined
                // by ", ". If the second device matches, the report holds both entries, for
                // example "18d1 *** A, 04e8 *** B".
                if (deviceId == "")
                {
                    deviceId = usbDevice.DeviceID.Substring(8, 4) + " *** " + usbDevice.DeviceID;
                }
                else deviceId = deviceId + ", " + usbDevice.DeviceID.Substring(8, 4) + " *** " + usbDevice.DeviceID;
                foreach (string t in arrUsb)
                {
                    // Compares DeviceID characters 8 to 11 case-insensitively, so "201E" in the
                    // list also matches "201e".
                    if (string.Equals(usbDevice.DeviceID.Substring(8, 4), t, StringComparison.OrdinalIgnoreCase))
                    {
                        mixpanelHandler.RecognizedDevices(deviceId);
                        return true;
                    }
                }
            }
            if (!_deviceNotConnected)
            {
                mixpanelHandler.RecognizedDevices(deviceId);
            }
            _deviceNotConnected = true;
            return false;            
        }
//-------------------------------------------------------------------------------------------------------------------------
        private static List<USBDeviceInfo> GetUSBDevices()
        //----------------------------------------------
        {
            var devices = new List<USBDeviceInfo>();
            ManagementObjectCollection collection;
            // The searcher is disposed once Get returns; the collection it produced is disposed
            // separately after copying.
            using (var searcher = new ManagementObjectSearcher(@"Select * From Win32_USBHub"))
                         { collection = searcher.Get(); }
            foreach (var device in collection)
            {
                devices.Add(new USBDeviceInfo(
                (string)device.GetPropertyValue("DeviceID"),
                (string)device.GetPropertyValue("PNPDeviceID"),
                (string)device.GetPropertyValue("Description")
                ));
            }
            collection.Dispose();
            return devices;
        }
        }
    //------
    class USBDeviceInfo
    {
        public USBDeviceInfo(string deviceID, string pnpDeviceID, string description)
        {
            DeviceID = deviceID;
            PnpDeviceID = pnpDeviceID;
            Description = description;
        }
        public string DeviceID { get; private set; }
        public string PnpDeviceID { get; private set; }
        public string Description { get; private set; }
    }
}
