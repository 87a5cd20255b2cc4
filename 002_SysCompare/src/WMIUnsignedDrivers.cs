using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// Unsigned Drivers category: Win32_PnPSignedDriver rows that are not signed (XP or later).
    /// </summary>
    [Serializable]
    internal class WMIUnsignedDrivers : WMIQuery
    {
        internal WMIUnsignedDrivers()
            : base()
        {
            this._queryName = "Unsigned Drivers";
            this._indexPropertyName = "Device Name";
            this._querySyntax = "select DeviceName, DeviceClass, DriverVersion, DriverDate, Manufacturer, InfName, Signer, IsSigned from Win32_PnPSignedDriver where IsSigned = false";
            this._propertyNames = new Dictionary<string, string> { { "Device Name", "DeviceName" },
                                                                    { "Device Class", "DeviceClass" },
                                                                    { "Driver Version", "DriverVersion" },
                                                                    { "Driver Date", "DriverDate" },
                                                                    { "Manufacturer", "Manufacturer" },
                                                                    { "Inf Name", "InfName" },
                                                                    { "Signer", "Signer" },
                                                                    { "Signed", "IsSigned" }};
        }
    }
}
