/*
 * Exposes the entry assembly's name and version and can save that version as a config entry named
 * "<name>.ver". Both WirteVersionToFile and GetVersion swallow every exception; GetVersion returns
 * an empty string on failure.
 */
using System;
using System.Reflection;

namespace QueuingSystem.Common.Utils
{
    public class VersionHelper
    {
        public static string EntryAssemblyVersion
        {
            get
            {
                // This is the assembly version, which can differ from the file ProductVersion that
                // UpdateHelper compares against.
                return Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public static string EntryAssemblyName
        {
            get
            {
                return Assembly.GetEntryAssembly().GetName().Name;
            }
        }

        public static void WirteVersionToFile()
        {
            try
            {
                ConfigHelper.SaveConfig(string.Format("{0}.ver", EntryAssemblyName), EntryAssemblyVersion, false, false);
            }
            catch (Exception)
            { 

            }
            
        }

        public static string GetVersion()
        {
            try
            {
                return EntryAssemblyVersion;
            }
            catch (Exception)
            {
            }

            return "";
        }
    }
}
