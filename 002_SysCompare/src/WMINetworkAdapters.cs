/*
 * Describes the Network Adapters scan category by filling the fields the WMIQuery base holds.
 * These are its display name, the display key that indexes rows, the WQL query, and a map from
 * display labels to WMI property names. Only adapters that report a MAC address are selected.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// Network Adapters category: one row per adapter with a MAC address, joined with its
    /// Win32_NetworkAdapterConfiguration row, link speed and registry settings.
    /// </summary>
    [Serializable]
    internal class WMINetworkAdapters : WMIQuery
    {
        internal WMINetworkAdapters()
            : base()
        {
            this._queryName = "Network Adapters";
            // A display label, a key of the map below, and not the WMI name ProductName.
            this._indexPropertyName = "Product Name";
            // ComputerScan appends " and NetConnectionID != null", so the query keeps a WHERE clause.
            this._querySyntax = "select * from Win32_NetworkAdapter where MACAddress != null";
            // Keys are the labels shown for each property, and values are the WMI names read for
            // them. Values such as DHCPEnabled, IPAddress and DNSServerSearchOrder are not columns
            // of Win32_NetworkAdapter but of Win32_NetworkAdapterConfiguration. NdisLinkSpeed and
            // Bind belong to neither class, so their values come from the joined sources rather
            // than from this query.
            this._propertyNames = new Dictionary<string, string> { { "Product Name", "ProductName" },
                                                                    { "Net Connection ID", "NetConnectionID" },
                                                                    { "MAC Address", "MACAddress" },
                                                                    { "Adapter Type", "AdapterType" },
                                                                    { "Service Name", "ServiceName" },
                                                                    { "Link Speed", "NdisLinkSpeed" },
                                                                    { "Duplex", "Duplex" },
                                                                    { "Bind Order", "Bind" },
                                                                    { "DHCP Enabled", "DHCPEnabled" },
                                                                    { "DHCP Server", "DHCPServer" },
                                                                    { "IP Address", "IPAddress" },
                                                                    { "IP Subnet", "IPSubnet" },
                                                                    { "Default IP Gateway", "DefaultIPGateway" },
                                                                    { "DNS Server Search Order", "DNSServerSearchOrder" },
                                                                    { "DNS Domain Suffix Search Order", "DNSDomainSuffixSearchOrder" },
                                                                    { "DNS Enabled For WINS Resolution", "DNSEnabledForWINSResolution" },
                                                                    { "Register IP Address as Domain and Computer", "DomainDNSRegistrationEnabled" },
                                                                    { "Register IP Address as Computer", "FullDNSRegistrationEnabled" },
                                                                    { "WINS Enabled LMHosts Lookup", "WINSEnableLMHostsLookup" },
                                                                    { "WINS Primary Server", "WINSPrimaryServer" },
                                                                    { "WINS Secondary Server", "WINSSecondaryServer" },
                                                                    { "Setting Id", "SettingID" }};
        }
    }
}
