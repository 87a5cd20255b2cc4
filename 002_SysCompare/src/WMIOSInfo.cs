using System;
using System.Collections.Generic;
using System.Globalization;

namespace SysCompare
{
    /// <summary>
    /// Operating system category: one row from Win32_OperatingSystem. Keys whose WMI name is not an
    /// operating system property are placeholders that later queries fill through the indexer.
    /// </summary>
    [Serializable]
    internal class WMIOSInfo : WMIQuery
    {
        private static readonly string[] _domainRoles = { "Standalone Workstation", "Member Workstation", "Standalone Server", "Member Server", "Backup Domain Controller", "Primary Domain Controller" };
        private static readonly string[] _boostTypes = { "None", "Minimum", "Maximum" };
        private static readonly string[] _depPolicies = { "AlwaysOff", "AlwaysOn", "OptIn", "OptOut" };
        private static readonly string[] _productSuites = { "SmallBusiness", "Enterprise", "BackOffice", "Communications", "Terminal Services", "SmallBusiness Restricted", "Embedded", "DataCenter", "Single User", "Personal", "Blade" };

        internal WMIOSInfo()
            : base()
        {
            this._queryName = "Operating System";
            this._querySyntax = "select CSName, Caption, CSDVersion, Version, SystemDirectory, MaxProcessMemorySize, ForegroundApplicationBoost, DataExecutionPrevention_SupportPolicy, TotalVirtualMemorySize, OSProductSuite from Win32_OperatingSystem";
            this._propertyNames = new Dictionary<string, string> { { "Machine Name", "CSName" },
                                                                    { "Operating System Version", "Caption" },
                                                                    { "Service Pack Level", "CSDVersion" },
                                                                    { "Version Number", "Version" },
                                                                    { "System Directory", "SystemDirectory" },
                                                                    { "Domain", "Domain" },
                                                                    { "Domain Role", "DomainRole" },
                                                                    { "Roles", "Roles" },
                                                                    { "OS Product Suite", "OSProductSuite" },
                                                                    { "Total Physical Memory Size", "TotalPhysicalMemory" },
                                                                    { "Total Virtual Memory Size", "TotalVirtualMemorySize" },
                                                                    { "Maximum Process Memory", "MaxProcessMemorySize" },
                                                                    { "Foreground Application Boost", "ForegroundApplicationBoost" },
                                                                    { "Data Execution Support Policy", "DataExecutionPrevention_SupportPolicy" },
                                                                    { "System Startup Options", "SystemStartupOptions" },
                                                                    { "System Startup Delay", "SystemStartupDelay" },
                                                                    { "Windows Activation Required", "ActivationRequired" },
                                                                    { "Windows Remaining Grace Period", "RemainingGracePeriod" },
                                                                    { "Windows Remaining Evaluation Period", "RemainingEvaluationPeriod" }};
        }

        /// <summary>
        /// The scanned computer's name, or null before the scan.
        /// </summary>
        internal string MachineName
        {
            get { return GetResult("Machine Name"); }
        }

        /// <summary>
        /// Takes the Win32_ComputerSystem DomainRole code and stores its text, e.g. "1" gives
        /// "Member Workstation".
        /// </summary>
        internal string DomainRole
        {
            get { return GetResult("Domain Role"); }
            set { this._result["Domain Role"] = GetCodeText(_domainRoles, value); }
        }

        internal string GetApplicationBoostType(string value)
        {
            return GetCodeText(_boostTypes, value);
        }

        internal string GetDEPPolicyType(string value)
        {
            return GetCodeText(_depPolicies, value);
        }

        /// <summary>
        /// Names every bit set in the suite mask, e.g. "18" gives "Enterprise, Terminal Services".
        /// </summary>
        internal string GetOSProductTypes(string value)
        {
            return GetFlagsText(_productSuites, value);
        }

        private string GetResult(string key)
        {
            string value;
            this._result.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// The text for a code that indexes texts. Null, unknown codes and empty texts give the
        /// value back unchanged.
        /// </summary>
        internal static string GetCodeText(string[] texts, string value)
        {
            int code;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out code) && code >= 0 && code < texts.Length && texts[code].Length > 0)
            {
                return texts[code];
            }
            return value;
        }

        /// <summary>
        /// The texts of the bits set in a mask (bit i names texts[i]), joined by ", ". A value
        /// that sets none of them is given back unchanged.
        /// </summary>
        internal static string GetFlagsText(string[] texts, string value)
        {
            long mask;
            List<string> names = new List<string>();
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out mask))
            {
                for (int i = 0; i < texts.Length; i++)
                {
                    if ((mask & (1L << i)) != 0)
                    {
                        names.Add(texts[i]);
                    }
                }
            }
            return names.Count > 0 ? string.Join(", ", names.ToArray()) : value;
        }
    }
}
