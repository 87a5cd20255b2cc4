using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SysCompare
{
    partial class DirectoryObjectPicker : CommonDialog
    {       
        /// <summary>
        /// Created lazily on the first RunDialog and then kept, so later calls reuse the same COM
        /// picker instance.
        /// </summary>
        IDSObjectPicker directoryObjectPicker;
        /// <summary>
        /// Cleared by Reset so the next RunDialog rebuilds initInfo and calls Initialize again with
        /// the current filter and selection settings.
        /// </summary>
        bool directoryObjectPickerInitialized;

        DsopInitInfo initInfo;
        /// <summary>
        /// Always two scopes: index 0 is the joined domain with the target computer, index 1 takes
        /// every remaining scope type.
        /// </summary>
        DsopScopeInitInfo[] scopeInitInfo = new DsopScopeInitInfo[2];
        uint clipboardFormatId;
        /// <summary>
        /// One row per selected object, each holding three strings: account name, ADsPath or SID
        /// string, and object class.
        /// </summary>
        string[][] selections;

        // Default to filtering = computers
        DirectoryObjects directoryObjectsFilter = DirectoryObjects.Computers;

        // Default to single selection
        bool multipleSelect;

        /// <summary>
        /// Bits are only ever OR-ed in and never cleared, so after a Reset with a narrower Filter
        /// the earlier object kinds stay selected.
        /// </summary>
        uint filterModes;

        /// <summary>
        /// Never assigned, so it stays None; the SIDString branches depend on that value.
        /// </summary>
        DirectorySelectionFormats directorySelectionFormat;

        internal DirectoryObjectPicker()
        {
            
        }

        internal DirectoryObjectPicker(DirectoryObjects directoryObjectsFilter, bool multipleSelect)
        {
            this.directoryObjectsFilter = directoryObjectsFilter;
            this.multipleSelect = multipleSelect;
        }
        
        #region Properties

        internal DirectoryObjects Filter
        {
            set { directoryObjectsFilter = value; }
        }

        /// <summary>
        /// Returns only the account name of the first selected object, or an empty string when
        /// nothing was selected or the first row is empty.
        /// </summary>
        internal string Selection
        {
            get
            {
                // Covers both the dialog never having run and a selection list with zero items.
                if (selections == null || selections.Length == 0)
                {
                    return string.Empty;
                }
                else if (selections[0].Length == 0)
                {
                    return string.Empty;
                }
                return selections[0][0];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Marks the picker for reinitialization and clears the object kinds taken from the last
        /// Filter; the COM object and the last selections are kept.
        /// </summary>
        public override void Reset()
        {
            directoryObjectPickerInitialized = false;
            filterModes = 0;
        }

        /// <summary>
        /// Returns false on cancel and on any COM or Win32 failure, and true only after the
        /// selections have been read out of the returned data object.
        /// </summary>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            IDataObject dataObject = null;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (directoryObjectPicker == null)
                {
                    directoryObjectPicker = (IDSObjectPicker)new DSObjectPicker();
                }

                #region Initialize Directory Object Picker

                if (!directoryObjectPickerInitialized)
                {                    
                    // cbSize must be the marshaled size, or the picker rejects the structure.
                    initInfo.cbSize = Marshal.SizeOf(initInfo);
                    initInfo.cDsScopeInfos = scopeInitInfo.Length;
                    initInfo.flOptions = multipleSelect ? DsopInitInfoFilters.DsopFilterMultipleSelect : 0;

                    if (directorySelectionFormat == DirectorySelectionFormats.SIDString)
                    {
                        // Request an additional attribute that we can use to retrieve the SID.
                        string attribName = "objectSID";
                        // The string and the one-entry pointer array are allocated with the COM
                        // task allocator; this method never frees them.
                        IntPtr pAttrNames = Marshal.StringToCoTaskMemUni(attribName);
                        IntPtr pAllAttrNames = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
                        Marshal.WriteIntPtr(pAllAttrNames, pAttrNames);
                        initInfo.cAttributesToFetch = 1;
                        initInfo.apwzAttributeNames = pAllAttrNames;
                    }
                    else
                    {
                        initInfo.cAttributesToFetch = 0;
                        initInfo.apwzAttributeNames = IntPtr.Zero;
                    }
                    
                    // Initialize the scope init info structures
                    for (int i = 0; i < scopeInitInfo.Length; i++)
                    {
                        scopeInitInfo[i].cbSize = Marshal.SizeOf(scopeInitInfo[i]);
                        unsafe
                        {
                            scopeInitInfo[i].pwzADsPath = null;
                            scopeInitInfo[i].pwzDcName = null;
                        }
                        scopeInitInfo[i].hr = 0;
                        scopeInitInfo[i].Filter.flDownlevel = 0;
                        scopeInitInfo[i].flScope = 0;
                        // For SIDString the scope asks for SID paths; otherwise the format value
                        // itself is used as the scope flag bits.
                        scopeInitInfo[i].flScope |= (directorySelectionFormat == DirectorySelectionFormats.SIDString ? DsopScopeInitInfoFilters.DsopScopeFilterWantSidPath : 
                            (uint)directorySelectionFormat);

                        // Configure required DC Flags
                        if ((directoryObjectsFilter & DirectoryObjects.Computers) != 0)
                        {                            
                            scopeInitInfo[i].Filter.flDownlevel |= DsopDownLevelFilters.DsopDownLevelFilterComputer;
                            scopeInitInfo[i].flScope |= DsopScopeInitInfoFilters.DsopScopeFilterDefaultFilterComputer;
                            // filterModes is shared by both loop passes, so scope 1 also gets
                            // every bit added while building scope 0.
                            filterModes |= DsopFilters.DsopFilterComputer;

                            // Groups only add well-known principals and the default group filter
                            // when combined with Computers or Users.
                            if ((directoryObjectsFilter & DirectoryObjects.Groups) != 0)
                            {
                                filterModes |= DsopFilters.DsopFilterWellKnownPrincipal;
                                scopeInitInfo[i].flScope |= DsopScopeInitInfoFilters.DsopScopeFilterDefaultFilterGroup;
                            }
                        }

                        if ((directoryObjectsFilter & DirectoryObjects.Users) != 0)
                        {
                            scopeInitInfo[i].Filter.flDownlevel |= DsopDownLevelFilters.DsopDownLevelFilterUser;
                            scopeInitInfo[i].flScope |= DsopScopeInitInfoFilters.DsopScopeFilterDefaultFilterUser;
                            filterModes |= DsopFilters.DsopFilterUser;

                            if ((directoryObjectsFilter & DirectoryObjects.Groups) != 0)
                            {
                                filterModes |= DsopFilters.DsopFilterWellKnownPrincipal;
                                scopeInitInfo[i].flScope |= DsopScopeInitInfoFilters.DsopScopeFilterDefaultFilterGroup;
                            }
                        }
                        
                        if ((directoryObjectsFilter & DirectoryObjects.Groups) != 0)
                        {
                            filterModes |= DsopFilters.DsopFilterBuiltInGroup |
                                DsopFilters.DsopFilterUniversalGroupsSE |
                                DsopFilters.DsopFilterGlobalGroupsSE |
                                DsopFilters.DsopFilterDomainLocalGroupsSE;
                        }

                        // The same bits go to downlevel and all three uplevel modes, so the filter
                        // does not depend on the domain mode.
                        scopeInitInfo[i].Filter.flDownlevel |= filterModes;
                        scopeInitInfo[i].Filter.Uplevel.flBothModes = filterModes;
                        scopeInitInfo[i].Filter.Uplevel.flMixedModeOnly = filterModes;
                        scopeInitInfo[i].Filter.Uplevel.flNativeModeOnly = filterModes;
                    }

                    // Scope-specific: The first scope specific structure is the StartingScope
                    scopeInitInfo[0].flScope |= DsopScopeInitInfoFilters.DsopScopeFilterStartingScope;

                    scopeInitInfo[0].flType = DsopScopeTypeFilters.DsopScopeTypeUpLevelJoinedDomain | DsopScopeTypeFilters.DsopScopeTypeDownLevelJoinedDomain;
                    // All bits set, so the second scope accepts every scope type not already
                    // covered by the first.
                    scopeInitInfo[1].flType = uint.MaxValue;
                   
                    unsafe
                    {
                        // The array is pinned only inside this block, so Initialize, which reads
                        // it through the pointer in initInfo, runs inside it.
                        fixed (DsopScopeInitInfo* p = scopeInitInfo)
                        {
                            initInfo.aDsScopeInfos = p;
                            // Initialize the object picker, and mark it as initialized
                            directoryObjectPicker.Initialize(ref initInfo);
                        }
                    }

                    // Set only after Initialize is called; its HRESULT is not checked, so a failed
                    // initialization still counts as done.
                    directoryObjectPickerInitialized = true;
                }
                #endregion
                                
                // A null dataObject is how the picker reports that the user cancelled.
                directoryObjectPicker.InvokeDialog(hwndOwner, out dataObject);

                if (dataObject == null)
                {
                    // Dialog canceled
                    return false;
                }

                // Shown again because the cursor may have changed while the modal dialog was open.
                Cursor.Current = Cursors.WaitCursor;

                #region Handle Selections                
                // The format id is registered once and cached; registering the same name again
                // returns the same id anyway.
                if (clipboardFormatId == 0)
                {
                    clipboardFormatId = NativeMethods.RegisterClipboardFormat(ClipBoardFormat.CfstrDsopDSSelectionList);

                    if (clipboardFormatId == 0)
                    {                        
                        int win32Error = Marshal.GetLastWin32Error();
                        throw new Win32Exception(win32Error);
                    }
                }

                StgMedium stgMedium = new StgMedium();
                stgMedium.tymed = (uint)Tymed.HGlobal;
                stgMedium.hGlobal = IntPtr.Zero;
                stgMedium.pUnkForRelease = IntPtr.Zero;

                FormatEtc primaryFormatEtc = new FormatEtc();
                primaryFormatEtc.cfFormat = clipboardFormatId;
                primaryFormatEtc.ptd = IntPtr.Zero;
                primaryFormatEtc.dwAspect = (uint)DvaSpect.Content;
                primaryFormatEtc.lindex = -1;
                primaryFormatEtc.tymed = (uint)Tymed.HGlobal;

                // GetData is not PreserveSig, so a failed HRESULT surfaces as a COMException and
                // the method returns false.
                dataObject.GetData(ref primaryFormatEtc, out stgMedium);
                IntPtr hGlobal = NativeMethods.GlobalLock(stgMedium.hGlobal);

                if (hGlobal == IntPtr.Zero)
                {                    
                    int win32Error = Marshal.GetLastWin32Error();
                    throw new Win32Exception(win32Error);
                }

                try
                {
                    IntPtr current = hGlobal;
                    DSSelectionList selectionList = (DSSelectionList)Marshal.PtrToStructure(current, typeof(DSSelectionList));

                    if (selectionList.cItems > 0)
                    {
                        selections = new string[selectionList.cItems][];

                        // Skips cItems and cFetchedAttributes (2 × 4 = 8 bytes) to reach the first
                        // DSSelection.
                        current = new IntPtr(current.ToInt64() + Marshal.SizeOf(typeof(UInt32)) * 2);
                        for (int n = 0; n < selectionList.cItems; ++n)
                        {
                            DSSelection selection = (DSSelection)Marshal.PtrToStructure(current, typeof(DSSelection));
                            selections[n] = new string[3];
                            selections[n].Initialize();

                            byte[] sid = null;
                            string adorgpath = null;
                            if (directorySelectionFormat == DirectorySelectionFormats.SIDString)
                            {
                                // With objectSID requested, the fetched-attribute VARIANT holds
                                // the binary SID as a byte array.
                                sid = (byte[])Marshal.GetObjectForNativeVariant(selection.pvarFetchedAttributes);
                            }
                            else
                            {
                                try
                                {
                                    // Query the object for its SID, and ADsPath with its Originating server
                                    using (DirectoryEntry dirEntry = new DirectoryEntry(selection.pwzADsPath))
                                    {
                                        // The objectSid value may be missing, which leaves sid
                                        // null and skips name resolution for this entry.
                                        sid = (byte[])dirEntry.Properties["objectSid"].Value;

                                        // Extract the originating server from the ADsPath
                                        dirEntry.RefreshCache(new String[] { "canonicalName" });
                                        PropertyValueCollection propVals = dirEntry.Properties["canonicalName"];
                                        if (propVals != null && propVals.Count > 0 && propVals[0] != null)
                                        {
                                            string adorg = propVals[0].ToString();
                                            if (!string.IsNullOrEmpty(adorg))
                                            {
                                                adorgpath = adorg;
                                            }
                                        }
                                    }
                                }
                                catch (COMException)
                                {
                                    // Objects that do not yet exist in the directory cannot be queried for SIDs.
                                    selections[n][0] = selection.pwzName;
                                    selections[n][1] = selection.pwzADsPath;
                                }
                            }

                            // This bit of code resolves the SID of the object to its account name.
                            if (sid != null)
                            {
                                // The SID bytes start at offset 0 of the fetched array.
                                SecurityIdentifier sidObject = new SecurityIdentifier(sid, 0);
                                try
                                {
                                    NTAccount ntAccount = (NTAccount)sidObject.Translate(typeof(NTAccount));
                                    selections[n][0] = ntAccount.ToString();

                                    if (selection.pwzClass.Equals("computer", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Computer accounts resolve to NAME$, and the trailing
                                        // dollar sign is removed to get the plain machine name.
                                        selections[n][0] = selections[n][0].TrimEnd('$');
                                    }
                                }
                                catch (IdentityNotMappedException)
                                {
                                    // Since the object is not yet in the directory, just set the name value to the selection name.
                                    selections[n][0] = selection.pwzName;
                                }
                                catch (System.Security.SecurityException)
                                {
                                    selections[n][0] = selection.pwzName;
                                }
                                                                

                                // This bit of code resolves the ADsPath of the object to be able to use the ADSI provider.
                                if (directorySelectionFormat == DirectorySelectionFormats.SIDString)
                                {                                    
                                    selections[n][1] = sidObject.ToString();
                                }
                                else
                                {
                                    string adPath = String.Empty;
                                    if (adorgpath != null)
                                    {
                                        // canonicalName starts with the DNS domain, e.g.
                                        // "corp.example.com/Computers/PC1" gives
                                        // "corp.example.com/".
                                        int index = adorgpath.IndexOf('/');
                                        if (index > 0)
                                        {
                                            adPath = adorgpath.Substring(0, index + 1);
                                        }
                                    }
                                    selections[n][1] = selection.pwzADsPath.Insert(7, adPath);
                                }
                            }

                            selections[n][2] = selection.pwzClass;
                            // Moves forward by one marshaled DSSelection to reach the next array
                            // entry.
                            current = new IntPtr(current.ToInt64() + Marshal.SizeOf(typeof(DSSelection)));
                        }
                    }
                }
                finally
                {
                    NativeMethods.GlobalUnlock(hGlobal);
                    NativeMethods.ReleaseStgMedium(ref stgMedium);
                }
                #endregion
            }
            catch (COMException)
            {
                return false;
            }
            catch (Win32Exception)
            {
                return false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return true;
        }       
        #endregion

        #region Constants and Enumerations


        #region Enumerations
        internal enum Tymed : uint
        {
            HGlobal = 1,
            File = 2,
            IStream = 4,
            IStorage = 8,
            Gdi = 16,
            MFPict = 32,
            EnhMF = 64,
            Null = 0
        }

        internal enum DvaSpect : uint
        {
            None = 0,
            Content = 1,
            ThumbNail = 2,
            Icon = 4,
            DocPrint = 8
        }
        #endregion

        #region Structures and Classes
        internal class DsopScopeTypeFilters
        {
            internal const uint DsopScopeTypeTargetComputer = 0x00000001;

            internal const uint DsopScopeTypeUpLevelJoinedDomain = 0x00000002;

            internal const uint DsopScopeTypeDownLevelJoinedDomain = 0x00000004;

            internal const uint DsopScopeTypeEnterpriseDomain = 0x00000008;

            internal const uint DsopScopeTypeGlobalCatalog = 0x00000010;

            internal const uint DsopScopeTypeExternalUpLevelDomain = 0x00000020;

            internal const uint DsopScopeTypeExternalDownLevelDomain = 0x00000040;

            internal const uint DsopScopeTypeWorkGroup = 0x00000080;

            internal const uint DsopScopeTypeUserEnteredUpLevelScope = 0x00000100;

            internal const uint DsopScopeTypeUserEnteredDownLevelScope = 0x00000200;

            private DsopScopeTypeFilters()
            {
            }
        }

        internal class DsopInitInfoFilters
        {
            /// <summary>
            /// The dialog box will let users make multiple selections. By default, users can select only a single object.
            /// </summary>
            internal const uint DsopFilterMultipleSelect = 0x00000001;

            /// <summary>
            /// The object picker will not query the selected object to verify that it is a domain controller.
            /// </summary>
            internal const uint DsopFilterSkipTargetComputerDCCheck = 0x00000002;

            private DsopInitInfoFilters()
            {
            }
        }

        internal class DsopScopeInitInfoFilters
        {
            /// <summary>
            /// The current scope is the scope that the user will see when the dialog box is opened. 
            /// This scope must be either the scope that is related to the <i>ptzTargetComputer</i> member of the DsopInitInfo structure 
            /// or the default domain for the user. Only one scope can have the flag set, while the others must clear the flag (See Remarks section in MSDN).            
            /// </summary>
            internal const uint DsopScopeFilterStartingScope = 0x00000001;

            /// <summary>
            /// The WinNT namespace will be searched for this scope.
            /// </summary>
            internal const uint DsopScopeFilterWantProviderWinNT = 0x00000002;

            /// <summary>
            /// The LDAP namespace will be searched for this scope.
            /// </summary>
            internal const uint DsopScopeFilterWantProviderLdap = 0x00000004;

            /// <summary>
            /// The global catalog for the enterprise will be searched for objects.
            /// </summary>
            internal const uint DsopScopeFilterWantProviderGC = 0x00000008;

            /// <summary>
            /// Retrieve the binary SID of the object from the datastore if possible.
            /// </summary>
            internal const uint DsopScopeFilterWantSidPath = 0x00000010;

            /// <summary>
            /// Some well-known objects (such as BUILT_IN_GROUP) have names that are the same at all downlevel domains. Those names will appear with an ADsPath that refers to the first domain name found for the SID in 
            /// question. Therefore, a second search will be performed both in the DsopScopeTypeDownLevelJoinedDomain and from the local machine (depending on the location of the first entry) to ensure that the object has 
            /// been found. If the object can be found in multiple locations, they will be described in the dialog box. The data object provides information about the scope where the names were found that caused the 
            /// second query. Each scope then appears once in the dialog box instead of once for each name in the scope. Use the previous flag to ensure that the search is run locally only on a member workstation or 
            /// member server. All other searches are run across the domain.
            /// </summary>
            internal const uint DsopScopeFilterWantDownLevelBuiltInPath = 0x00000020;

            internal const uint DsopScopeFilterDefaultFilterUser = 0x00000040;

            internal const uint DsopScopeFilterDefaultFilterGroup = 0x00000080;

            internal const uint DsopScopeFilterDefaultFilterComputer = 0x00000100;

            internal const uint DsopScopeFilterDefaultFilterContact = 0x00000200;

            private DsopScopeInitInfoFilters()
            {
            }
        }

        
        internal class DsopFilters
        {
            /// <summary>
            /// Return objects that are hidden from AD DS display.
            /// </summary>
            internal const uint DsopFilterIncludeAdvancedView = 0x00000001;

            /// <summary>
            /// Return user objects.
            /// </summary>
            internal const uint DsopFilterUser = 0x00000002;

            /// <summary>
            /// Return member groups that appear in a well-known or built-in container in AD DS. Some groups in Windows Vista appear in a built-in or well-known container; however, they are listed in a different 
            /// container in the directory so that users can assign privileges. The following new well-known groups now appear in the new Users container in the AD DS database: Server Operators Group,
            /// AuthenticatedUsers, Batch, CreatorGroupID, CreatorOwnerID, Dialup, Interactive, Nobody, Network, ReplicatorGroup, Self, ServiceGroup, System,
            /// Terminal Server User Group, This Organization Group.
            /// </summary>
            internal const uint DsopFilterBuiltInGroup = 0x00000004;

            /// <summary>
            /// Return any local or downlevel well-known objects that have been defined.
            /// </summary>
            internal const uint DsopFilterWellKnownPrincipal = 0x00000008;

            /// <summary>
            /// Return objects for universal security group and distribution lists.
            /// </summary>
            internal const uint DsopFilterUniversalGroupsDL = 0x00000010;

            /// <summary>
            /// Return objects for universal security groups.
            /// </summary>
            internal const uint DsopFilterUniversalGroupsSE = 0x00000020;

            /// <summary>
            /// Return objects for global security group and distribution lists.
            /// </summary>
            internal const uint DsopFilterGlobalGroupsDL = 0x00000040;            

            /// <summary>
            /// Return objects for global security group.
            /// </summary>
            internal const uint DsopFilterGlobalGroupsSE = 0x00000080;

            /// <summary>
            /// Return objects for domain local security group and distribution lists.
            /// </summary>
            internal const uint DsopFilterDomainLocalGroupsDL = 0x00000100;

            /// <summary>
            /// Return objects for domain local security groups.
            /// </summary>
            internal const uint DsopFilterDomainLocalGroupsSE = 0x00000200;

            /// <summary>
            /// Return objects for Contacts.
            /// </summary>
            internal const uint DsopFilterContact = 0x00000400;

            /// <summary>
            /// Return objects for Computers.
            /// </summary>
            internal const uint DsopFilterComputer = 0x00000800;

            private DsopFilters()
            {

            }
        }

        internal class DsopDownLevelFilters
        {
            /// <summary>
            /// Return downlevel user objects.
            /// </summary>
            internal const uint DsopDownLevelFilterUser = 0x80000001;

            /// <summary>
            /// Return downlevel local group objects.
            /// </summary>
            internal const uint DsopDownLevelFilterLocalGroup = 0x80000002;

            /// <summary>
            /// Return downlevel global group objects.
            /// </summary>
            internal const uint DsopDownLevelFilterGlobalGroup = 0x80000004;

            /// <summary>
            /// Return downlevel computer account objects.
            /// </summary>
            internal const uint DsopDownLevelFilterComputer = 0x80000008;
            
            /// <summary>
            /// Return World SID.
            /// </summary>
            internal const uint DsopDownLevelFilterWorld = 0x80000010;

            /// <summary>
            /// Return Authenticated User SID.
            /// </summary>
            internal const uint DsopDownLevelFilterAuthenticatedUser = 0x80000020;

            /// <summary>
            /// Return Anonymous SID.
            /// </summary>
            internal const uint DsopDownLevelFilterAnonymous = 0x80000040;

            /// <summary>
            /// Return Batch SID.
            /// </summary>
            internal const uint DsopDownLevelFilterBatch = 0x80000080;

            /// <summary>
            /// Return CreatorOwner SID.
            /// </summary>
            internal const uint DsopDownLevelFilterCreatorOwner = 0x80000100;

            /// <summary>
            /// Return CreatorOwnerGroup SID.
            /// </summary>
            internal const uint DsopDownLevelFilterCreatorGroup = 0x80000200;

            /// <summary>
            /// Return Dialup SID.
            /// </summary>
            internal const uint DsopDownLevelFilterDialUp = 0x80000400;
            
            /// <summary>
            /// Return Interactive SID.
            /// </summary>
            internal const uint DsopDownLevelFilterInteractive = 0x80000800;
            
            /// <summary>
            /// Return Network SID.
            /// </summary>
            internal const uint DsopDownLevelFilterNetwork = 0x80001000;

            /// <summary>
            /// Return Service SID.
            /// </summary>
            internal const uint DsopDownLevelFilterService = 0x80002000;

            /// <summary>
            /// Return System SID.
            /// </summary>
            internal const uint DsopDownLevelFilterSystem = 0x80004000;
            
            /// <summary>
            /// Return all SIDs (User SIDs, LocalGroup SIDs, GlobalGroup SIDs, and Computer SIDs), excluding BuiltInGroup SIDs.
            /// </summary>
            internal const uint DsopDownLevelFilterExcludeBuiltInGroup = 0x80008000;

            /// <summary>
            /// Return TerminalServer SID.
            /// </summary>
            internal const uint DsopDownLevelFilterTerminalServer = 0x80010000;

            /// <summary>
            /// Return All WellKnown SIDs (World, Authentication and everything up to but not including Local System).
            /// </summary>
            internal const uint DsopDownLevelFilterAllWellKnownSids = 0x80020000;

            /// <summary>
            /// Return Local Service SID.
            /// </summary>
            internal const uint DsopDownLevelFilterLocalService = 0x80040000;

            /// <summary>
            /// Return Network Service SID.
            /// </summary>
            internal const uint DsopDownLevelFilterNetworkService = 0x80080000;

            /// <summary>
            /// Return Remote Logon SID.
            /// </summary>
            internal const uint DsopDownLevelFilterRemoteLogon = 0x80100000;

            private DsopDownLevelFilters()
            {
            }
        }

        internal class HResult
        {
            /* Dsop return values */
            internal const int Ok = 0;
            internal const int False = 1;
            /// <summary>
            /// E_NOTIMPL as a signed int; unchecked is needed because the constant does not fit in
            /// int.
            /// </summary>
            internal const int NotImpl = unchecked((int)0x80004001);

            private HResult()
            {
            }
        }

        internal class ClipBoardFormat
        {
            /// <summary>
            /// ClipboardFormat identifier for the DS_SELECTION_LIST.
            /// </summary>
            internal const string CfstrDsopDSSelectionList = "CFSTR_DSOP_DS_SELECTION_LIST";

            private ClipBoardFormat()
            {
            }
        }
        #endregion
        #endregion

        #region Interop
        #region Structures
        /// <summary>
        /// Field order and sizes must match the native DSOP_INIT_INFO exactly, because cbSize is
        /// computed from this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct DsopInitInfo
        {
            internal int cbSize;

            // Target computer name - Leave NULL to have the dialog use the DS APIs with a credentials context
            // to determone the target computer, this can be used to display domains to which the user is NOT
            // currently logged into.
            //
            // NOTE: A valid machine name or dns host name.
            //
            internal string pwzTargetComputer;

            // Scope info flags
            internal int cDsScopeInfos;
            internal unsafe DsopScopeInitInfo* aDsScopeInfos;

            // Initialization options
            internal uint flOptions;

            // Attributes that will be requested back in the selected objects
            internal int cAttributesToFetch;
            internal IntPtr apwzAttributeNames;
        }

        internal struct DsopScopeInitInfo
        {
            internal int cbSize;

            internal uint flType;
            internal uint flScope;

            internal DsopFilter Filter;

            internal unsafe ushort* pwzDcName;
            internal unsafe ushort* pwzADsPath;
            internal uint hr;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct DsopUpLevelFilter
        {
            internal uint flBothModes;
            internal uint flMixedModeOnly;
            internal uint flNativeModeOnly;
        }

        /// <summary>
        /// The field order matches the native DSOP_FILTER_FLAGS: the uplevel block first, then the
        /// downlevel flags.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct DsopFilter
        {
            internal DsopUpLevelFilter Uplevel;
            internal uint flDownlevel;
        }

        /// <summary>
        /// The strings are marshaled from the native Unicode pointers when PtrToStructure copies
        /// the entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct DSSelection
        {
            internal string pwzName;
            internal string pwzADsPath;
            internal string pwzClass;
            internal string pwzUPN;

            internal IntPtr pvarFetchedAttributes;
            internal uint flScopeType;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct DSSelectionList
        {
            internal uint cItems;
            internal uint cFetchedAttributes;
            internal IntPtr aDsSelection;
        }

        internal struct FormatEtc
        {
            internal uint cfFormat;
            internal IntPtr ptd;
            internal uint dwAspect;
            internal int lindex;
            internal uint tymed;
        }

        internal struct StgMedium
        {
            internal uint tymed;
            internal IntPtr hGlobal;
            internal IntPtr pUnkForRelease;
        }

        #endregion Structures

        #region Interfaces
        /// <summary>
        /// Only the first two vtable slots are declared, and they must stay in this order.
        /// </summary>
        [ComImport, Guid("0C87E64E-3B7A-11D2-B9E0-00C04FD8DBF7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IDSObjectPicker
        {
            [PreserveSig]
            int Initialize(ref DsopInitInfo pInitInfo);

            [PreserveSig]
            int InvokeDialog(IntPtr hwnd, out IDataObject lpDataObject);
        }

        /// <summary>
        /// Methods are declared in vtable order; reordering them would call the wrong COM slot.
        /// </summary>
        [ComImport, Guid("0000010e-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IDataObject
        {
            /// <summary>
            /// Without PreserveSig a failed HRESULT is thrown as an exception instead of being
            /// returned.
            /// </summary>
            void GetData(ref FormatEtc pFormatEtc, out StgMedium b);
            void GetDataHere(ref FormatEtc pFormatEtc, out StgMedium b);

            [PreserveSig]
            int QueryGetData(ref FormatEtc a);

            [PreserveSig]
            int GetCanonicalFormatEtc(ref FormatEtc a, out FormatEtc b);

            [PreserveSig]
            int SetData(ref FormatEtc a, ref FormatEtc b, int c);

            [PreserveSig]
            int EnumFormatEtc(uint a, out IntPtr b);

            [PreserveSig]
            int DAdvise(ref FormatEtc a, uint b, IntPtr c, out uint d);

            [PreserveSig]
            int DUnadvise(uint a);

            [PreserveSig]
            int EnumDAdvise(out IntPtr a);
        }

        #endregion Interfaces

        #region Native Methods

        private class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern IntPtr GlobalLock(IntPtr hMem);

            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern int GlobalUnlock(IntPtr hMem);

            [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern uint RegisterClipboardFormat(string lpszFormat);

            [DllImport("ole32.dll")]
            internal static extern void ReleaseStgMedium(ref StgMedium pmedium);

            private NativeMethods()
            {
            }
        }

        #endregion Native Methods
        #endregion Interop
    }
}
