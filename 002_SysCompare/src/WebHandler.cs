/*
 * Downloads a version file and a license text from the update site. The version check lets network
 * errors propagate, while the license fetch turns them into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Globalization;

namespace SysCompare
{
    static class WebHandler
    {
        internal static string CheckVersionOnWebsite()
        {
            try
            {
                //Set up our connection for downloading the file
                string stringVersion;
                using (WebClient client = new WebClient())
                    stringVersion = client.DownloadString("http://updates.example/ver.html").ToString();
                //Build our version number
                long currentVersion = long.Parse(Assembly.GetExecutingAssembly().GetName()
                                    .Version.ToString().Replace(".", ""), CultureInfo.InvariantCulture);
                //Comparison for Versioning
                if (currentVersion < long.Parse(stringVersion.Remove(8), CultureInfo.InvariantCulture))
                {
                    //Return download link
                    return stringVersion.Substring(9);
                }
                //No Versions are currently available
                return "";
            }
            catch (WebException)
            {
                throw;
            }
            catch (FormatException)
            {
                // A version text that does not parse as a number reports no update, the same as an
                // equal or older remote version.
                return "";
            }
        }

        internal static string CheckLicenseOnWebsite()
        {
            try
            {
                //Set up our connection for downloading the file
                string licenseAgreement;
                using (WebClient client = new WebClient())
                    licenseAgreement = client.DownloadString("http://updates.example/lic.txt").ToString();
                return licenseAgreement;
            }
            catch (WebException)
            {
                return "";
            }
        }
    }
}
