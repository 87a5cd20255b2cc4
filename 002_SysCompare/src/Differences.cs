using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Management;
using System.Windows.Forms;
using System.Collections;
using System.Linq;

namespace SysCompare
{
    static class Differences
    {
        /// <summary>
        /// Builds rows for multi-instance results, such as one row per disk or share, keyed on
        /// IndexProperty. Each row is [property name, value per machine]. A null entry in the list
        /// is a machine that was not scanned. Returns null when no machine has data or nothing
        /// qualifies to show.
        /// </summary>
        internal static object[][] GetHorizontalDifferences(List<WMIQuery> arrayOfComputerWMIResults)
        {
            WMIQuery firstWMIResult = null;
            foreach (WMIQuery wmiInstance in arrayOfComputerWMIResults)
            {
                if (wmiInstance != null)
                {
                    firstWMIResult = wmiInstance;
                    break;
                }
            }
            //check to ensure we don't have null data.
            if (firstWMIResult == null)
                return null;

            // Property labels and disabled settings come from the first non-null result, so every
            // machine is assumed to use the same query.
            string[] propertyNames = firstWMIResult.PropertyNames;
            List<object[]> returnValues = new List<object[]>();
            ArrayList arrTrackedIndices = new ArrayList();
            ArrayList disabledProperties = UserOptions.GetDisabledProperties(firstWMIResult.QueryName);
            bool fullRowMissing = false;
            bool foundDifference = false;

            //go through the column list of the results.. and create a list of all unique indices.. for instance.. device id for Win32_LogicalDisk.. share name for Win32_Share..
            foreach (WMIQuery singleWMIResult in arrayOfComputerWMIResults)
            {
                if (singleWMIResult != null)
                {
                    foreach (Dictionary<string, string> wmiRow in singleWMIResult.ArrayOfResults)
                    {
                        // Indices are matched in upper case, so "c:" and "C:" count as one entry.
                        // The list is sorted so entries appear in a stable alphabetical order.
                        if (wmiRow.ContainsKey(singleWMIResult.IndexProperty)
                            && wmiRow[singleWMIResult.IndexProperty] != null
                            && !arrTrackedIndices.Contains(wmiRow[singleWMIResult.IndexProperty].ToUpperInvariant()))
                            arrTrackedIndices.Add(wmiRow[singleWMIResult.IndexProperty].ToUpperInvariant());
                    }
                }
            }
            //now we need to sort the indices..
            arrTrackedIndices.Sort();

            //now go through each index.. to present a sensible listing of differences.
            //outer loop.. indice.. we're going to evaluate the positive indices.. and find whether or not they have differences.
            Dictionary<string, string> currentSampleToCompare;
            Dictionary<string, string> prevSampleToCompare = new Dictionary<string, string>();
            foreach (string currentIndex in arrTrackedIndices)
            {
                //now go throug each computer to see if it has a matching result..
                foreach(WMIQuery wmiInstance in arrayOfComputerWMIResults)
                {
                    // Each machine's row for this index is compared with the first machine that
                    // had it, until any enabled property differs. A machine without the row flags
                    // the whole entry as missing instead.
                    if(wmiInstance != null && wmiInstance.GetNamedResult(currentIndex, out currentSampleToCompare))
                    {
                        // The first match becomes the baseline, since a real row is never empty.
                        // It is only replaced after the Clear below, once per index.
                        if (prevSampleToCompare.Count == 0)
                        {
                            prevSampleToCompare = currentSampleToCompare;
                        }
                        else
                        {
                            //check to see if there is at least one difference amongst the properties.
                            foreach (string currentProperty in propertyNames)
                            {
                                if (!disabledProperties.Contains(currentProperty))
                                {
                                    //check to see if at least one has the property.
                                    if (prevSampleToCompare.ContainsKey(currentProperty) || currentSampleToCompare.ContainsKey(currentProperty))
                                    {
                                        //check to see if both have the property.
                                        if (prevSampleToCompare.ContainsKey(currentProperty) && currentSampleToCompare.ContainsKey(currentProperty))
                                        {
                                            //time to do a comparison.
                                            if ((prevSampleToCompare[currentProperty] ?? "").ToUpperInvariant() != (currentSampleToCompare[currentProperty] ?? "").ToUpperInvariant())
                                            {
                                                foundDifference = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            //WMI data does not match.
                                            foundDifference = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        //there is no match.
                        fullRowMissing = true;
                    }

                    // One difference settles the entry, so the remaining machines are skipped. Any
                    // missing row found before this point still stands.
                    if (foundDifference)
                        break;
                }

                //reset the host positive sample for comparison..
                prevSampleToCompare.Clear();

                //see if we are set to show all properties, or if there is a different, or if a host is missing for this entry.
                if (fullRowMissing || foundDifference || UserOptions.ShowAllProperties)
                {
                    //if this is not the first entry downward.. add a spacer here. (null) we will not do any checking .. if there isn't at least 1 result in collection. This will output a null collection.
                    if (returnValues.Count > 0 && propertyNames.Length > 1)
                    {
                        // A spacer row of all nulls separates entries. It has one slot for the
                        // label plus one per machine, so column counts stay equal.
                        returnValues.Add(new object[arrayOfComputerWMIResults.Count + 1]);
                    }

                    //go through each property listed.
                    foreach (string currentProperty in propertyNames)
                    {
                        //check with the disabled property list to see if we should print or not.
                        if (!disabledProperties.Contains(currentProperty))
                        {
                            object[] aObject = new object[arrayOfComputerWMIResults.Count + 1];
                            //assign the property label.
                            aObject[0] = currentProperty;
                            //iterate through each computer.. to populate the value of the difference for that property.
                            for (int column = 1; column <= arrayOfComputerWMIResults.Count; column++)
                            {
                                WMIQuery tmpWMIRes = arrayOfComputerWMIResults[column - 1];
                                //I can only fill it in with real data if it was included in the scan
                                if (tmpWMIRes != null)
                                {
                                    //check to see if the computer has full reference to the row in question.
                                    if (tmpWMIRes.GetNamedResult(currentIndex, out currentSampleToCompare) && currentSampleToCompare.ContainsKey(currentProperty))
                                    {
                                        //populate the difference value in this spot.
                                        aObject[column] = currentSampleToCompare[currentProperty];
                                    }
                                    //if the computer doesn't have a primary matching result, but this is the primary index for this row.. just assume it's not installed.. otherwise it will stay as a "missing row."
                                    else if (tmpWMIRes.IndexProperty == currentProperty)
                                    {
                                        //this is an odd case, but it won't show up.. so the label needs to be populated with something to say it wasn't found.
                                        aObject[column] = "Not Found";
                                    }
                                }
                                else
                                {
                                    //if the result is null.. it's be ok for us to say we Don't have the data if it was not included in the original scan
                                    aObject[column] = "Data Not Included In Scan";
                                }
                            }

                            returnValues.Add(aObject);
                        }
                    }

                    // Both flags are only reset inside this block. A set flag always forces the
                    // block to run, so every index starts clean.
                    fullRowMissing = false;
                    foundDifference = false;
                }
            }
            // An empty result is returned as null rather than as an empty array. Callers must
            // check for null.
            if (returnValues.Count > 0)
            {
                object[][] myDiffRes = new object[returnValues.Count][];
                returnValues.CopyTo(myDiffRes);
                return myDiffRes;
            }
            else
                return null;
        }

        /// <summary>
        /// Builds rows for single-instance results, one row per property across machines. Columns
        /// keep the list order, with the label in slot zero.
        /// </summary>
        internal static object[][] GetVerticalDifferences(List<WMIQuery> listOfComputerWMIResults)
        {
            bool displayDifferenceRow = false;
            ArrayList returnValues = new ArrayList();
            ArrayList allPropertyNames = new ArrayList();
            // Hidden properties come from the first machine that was scanned.
            ArrayList disabledProperties = UserOptions.GetDisabledProperties(listOfComputerWMIResults.Find(r => r != null)?.QueryName);

            bool computerNotInScan = true;

            foreach (WMIQuery singleWMIResult in listOfComputerWMIResults)
            {
                if (singleWMIResult != null)
                {
                    foreach (string s in singleWMIResult.PropertyNames)
                    {
                        if (!String.IsNullOrEmpty(s) && !allPropertyNames.Contains(s) && !disabledProperties.Contains(s))
                            allPropertyNames.Add(s);

                    }
                    computerNotInScan = false;
                }
            }
            if (computerNotInScan)
                return null;

            // The first machine that was scanned is the baseline for every comparison.
            WMIQuery baseResult = listOfComputerWMIResults.Find(r => r != null);

            foreach (string s in allPropertyNames)
            {
                string first;
                string data;
                //set whether the first sample has this property so we can test if it's missing or just different.
                baseResult.Results.TryGetValue(s, out first);

                //we're going to go through all other samples against our first and see if they are a different..
                foreach (WMIQuery wmiComputer in listOfComputerWMIResults)
                {
                    if (wmiComputer == null)
                        continue;
                    wmiComputer.Results.TryGetValue(s, out data);
                    //this is assuming the first was the lowest common denominator for WMI versions and hotfix installs.
                    
                    if (data != first)
                    {
                        displayDifferenceRow = true;
                        break;
                    }
                }

                //now check between showing all properties, or displaying after we found a difference in the properties.
                if (displayDifferenceRow || UserOptions.ShowAllProperties)
                {
                    object[] aObject = new object[listOfComputerWMIResults.Count + 1];
                    aObject[0] = s;
                    for (int column = 1; column <= listOfComputerWMIResults.Count; column++)
                    {
                        WMIQuery currResult = listOfComputerWMIResults[column - 1];
                        if (currResult != null)
                        {
                            //check to make sure the data includes the property.
                            if (currResult.Results.ContainsKey(s))
                            {
                                //and additionally.. if the data is non NULL.. assign it to the return..
                                if (!String.IsNullOrEmpty(currResult.Results[s]))
                                {
                                    aObject[column] = currResult.Results[s];
                                }
                                else
                                {
                                    aObject[column] = "Not Found";
                                }
                            }
                            else
                            {
                                aObject[column] = "Not Found";
                            }
                        }
                        else
                        {
                            aObject[column] = "Data Not Included In Scan";
                        }
                    }

                    returnValues.Add(aObject);
                    // The flag is only cleared when a row is added. With ShowAllProperties off, a
                    // row always follows a set flag, so it never carries over to the next
                    // property.
                    displayDifferenceRow = false;
                }
            }
            if (returnValues.Count > 0)
            {
                object[][] myVertRes = new object[returnValues.Count][];
                returnValues.CopyTo(myVertRes);
                return myVertRes;
            }
            else
                return null;
        }
    }
}
