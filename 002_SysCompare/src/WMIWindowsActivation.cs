/*
 * Defines the Windows Activation query, which has no index property or label map and reads the
 * activation-required, evaluation-period and grace-period values.
 */
using System;

namespace SysCompare
{
    [Serializable]
    class WMIWindowsActivation : WMIQuery
    {
        internal WMIWindowsActivation()
        {
            this._queryName = "Windows Activation";
            this._querySyntax = "select ActivationRequired, RemainingEvaluationPeriod, RemainingGracePeriod from Win32_WindowsProductActivation";
        }
    }
}
