using System.Windows.Forms;

namespace Selvivo.Instruments {
    /// <summary>
    /// Exposed to COM with a fixed GUID and an auto-dual interface, so changing the member order or
    /// signatures changes the COM interface seen by clients.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.GuidAttribute("DD80AF9A-8334-41d8-A70B-714FE2A658D2")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    /// <summary>
    /// This class is used to save and retrieve general information about the instrument used. Eg. name, type, brand attributes.
    /// </summary>
    public class DeviceInfo {        
        int baudrate;
        string name;
        string brand;
        string type;
        string serial;
        string deviceDateTime;
        string portNo;
        string measurementCount;
        string memoryUse;
        string deviceResponse;

        /// <summary>
        /// This class is used to hold information about the device.
        /// </summary>
        public DeviceInfo() {
            // New instances default to 9600 baud and an unknown memory use text, and the other
            // fields start null.
            baudrate = 9600;
            memoryUse = Selvivo.Instruments.Resources.Messages.Result_Unknown;
        }

        /// <summary>
        /// Gets and or sets the installed baudrate of the device.
        /// </summary>
        public int BaudRate {
            get {
                return baudrate;
            }
            set {
                baudrate = value;
            }
        }
        /// <summary>
        /// Gets and or sets the name of the device.
        /// </summary>
        public string DeviceName {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        /// <summary>
        /// Gets and or sets the current date and time of the device.
        /// </summary>
        public string DeviceDateTime {
            get {
                return deviceDateTime;
            }
            set {
                deviceDateTime = value;
            }
        }
        /// <summary>
        /// Gets and or sets the device port number which is connected to the hosting operating system.
        /// </summary>
        public string DevicePortNo {
            get {
                return portNo;
            }
            set {
                portNo = value;
            }
        }
        /// <summary>
        /// Gets and or sets the memory status of the device.
        /// </summary>
        public string MemoryUse {
            get {
                return memoryUse;
            }
            set {
                memoryUse = value;
            }
        }
        /// <summary>
        /// Gets and or sets the number of measurement currently available on the device.
        /// </summary>
        public string MeasurementCount {
            get {
                return measurementCount;
            }
            set {
                measurementCount = value;
            }
        }
        /// <summary>
        /// Gets and or sets the response of the device in string format.
        /// </summary>
        public string DeviceResponse {
            get {
                return deviceResponse;
            }
            set {
                deviceResponse = value;
            }
        }
        /// <summary>
        /// Gets and or sets the serial number the device
        /// </summary>
        public string DeviceSerialNo {
            get {
                return serial;
            }
            set {
                serial = value;
            }
        }
        /// <summary>
        /// Gets and or sets the brand of the device.
        /// </summary>
        public string DeviceBrand {
            get {
                return brand;
            }
            set {
                brand = value;
            }
        }
        /// <summary>
        /// Gets and or sets the type of the device.
        /// </summary>
        public string DeviceType {
            get {
                return type;
            }
            set {
                type = value;
            }
        }
    }
}
