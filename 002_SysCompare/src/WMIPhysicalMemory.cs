using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// Memory category: one row per module from Win32_PhysicalMemory, keyed by its slot.
    /// </summary>
    [Serializable]
    internal class WMIPhysicalMemory : WMIQuery
    {
        private static readonly string[] _typeDetails = { "Reserved", "Other", "Unknown", "Fast-paged", "Static Column", "Pseudo-static", "RAMBUS", "Synchronous", "CMOS", "EDO", "Window DRAM", "Cache DRAM", "Non-volatile" };
        private static readonly string[] _memoryTypes = { "Unknown", "Other", "DRAM", "Synchronous DRAM", "Cache DRAM", "EDO", "EDRAM", "VRAM", "SRAM", "RAM", "ROM", "Flash", "EEPROM", "FEPROM", "EPROM", "CDRAM", "3DRAM", "SDRAM", "SGRAM", "RDRAM", "DDR", "DDR2", "DDR2 FB-DIMM", "", "DDR3" };
        private static readonly string[] _formFactors = { "Unknown", "Other", "SIP", "DIP", "ZIP", "SOJ", "Proprietary", "SIMM", "DIMM", "TSOP", "PGA", "RIMM", "SODIMM", "SRIMM", "SMD", "SSMP", "QFP", "TQFP", "SOIC", "LCC", "PLCC", "BGA", "FPBGA", "LGA" };

        internal WMIPhysicalMemory()
            : base()
        {
            this._queryName = "Memory";
            this._indexPropertyName = "Slot Location";
            this._querySyntax = "select DeviceLocator, Name, BankLabel, Capacity, Speed, MemoryType, TypeDetail, FormFactor, Manufacturer, PartNumber, SerialNumber from Win32_PhysicalMemory";
            this._propertyNames = new Dictionary<string, string> { { "Slot Location", "DeviceLocator" },
                                                                    { "Name", "Name" },
                                                                    { "Bank Label", "BankLabel" },
                                                                    { "Capacity", "Capacity" },
                                                                    { "Speed", "Speed" },
                                                                    { "Memory Type", "MemoryType" },
                                                                    { "Memory Type Detail", "TypeDetail" },
                                                                    { "Memory Form Factor", "FormFactor" },
                                                                    { "Manufacturer", "Manufacturer" },
                                                                    { "Part Number", "PartNumber" },
                                                                    { "Serial Number", "SerialNumber" }};
        }

        /// <summary>
        /// Names the TypeDetail bits, e.g. "128" gives "Synchronous".
        /// </summary>
        internal string GetMemoryDetails(string value)
        {
            return WMIOSInfo.GetFlagsText(_typeDetails, value);
        }

        internal string GetMemoryType(string value)
        {
            return WMIOSInfo.GetCodeText(_memoryTypes, value);
        }

        internal string GetMemoryFormFactor(string value)
        {
            return WMIOSInfo.GetCodeText(_formFactors, value);
        }
    }
}
