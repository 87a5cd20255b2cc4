/*
 * A registry query node that can hold child registry queries keyed by subkey name, which forms a
 * tree, plus a flag that says whether subkeys are included. The constructor sets none of the
 * inherited query fields.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    class WMIRegistry : WMIQuery
    {
        //Member Fields
        private bool _includeSubRegistryKeys;
        //Member Objects
        private Dictionary<string, WMIRegistry> _registrySubKeys = new Dictionary<string, WMIRegistry>();

        //Constructors

        internal WMIRegistry()
        {

        }
        //Methods

        internal void AddRegistrySubKeys(string subKeyName, WMIRegistry query)
        {
            // Dictionary.Add throws ArgumentException when the subkey name is already present, so
            // each name can be added only once.
            this._registrySubKeys.Add(subKeyName, query);
        }

        //Properties
        internal Dictionary<string, WMIRegistry> RegistrySubKeys { get { return this._registrySubKeys; } }

        internal bool IncludeSubRegistryKeys { get { return this._includeSubRegistryKeys; } set { this._includeSubRegistryKeys = value; } }
    }
}
