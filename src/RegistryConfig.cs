using System;
using System.Windows.Forms;
using Mastercam.Support;
using Microsoft.Win32;

namespace MD_CD_PST_Rename
{
    /// <summary>
    /// Both key names are static, so constructing another instance with a different appKeyName
    /// redirects every existing instance to that key as well.
    /// </summary>
    public class RegistryConfig
    {
        #region Fields

        /// <summary>The stem of the Mastercam registry path</summary>
        private static string _appBaseKeyName;

        /// <summary>The key name specific to this application</summary>
        private static string _appSubKeyName;

        #endregion

        #region Constructor

        /// <summary>
        /// Registry access for app-specific settings
        /// </summary>
        /// <param name="appKeyName">The specific app key name</param>
        public RegistryConfig(string appKeyName)
        {
            // Set the app base key
            AppBaseKeyName = RegistryManager.MastercamKey();

            // Just in case we are outside MC space
            if (String.IsNullOrEmpty(AppBaseKeyName)) AppBaseKeyName = @"Software\CNC Software, Inc.\Mastercam 2021";
            
            // The base name is reset from MastercamKey first, so repeated construction never
            // stacks the suffix. Example: "Software\CNC Software, Inc.\Mastercam 2021" becomes
            // "Software\CNC Software, Inc.\Mastercam 2021\User Apps".
            AppBaseKeyName = AppBaseKeyName + @"\User Apps";

            // Set the sub-key as the app-specific name
            AppSubKeyName = appKeyName;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The stem of the Mastercam registry keypath
        /// </summary>
        public static string AppBaseKeyName
        {
            get { return _appBaseKeyName; }
            set { _appBaseKeyName = value; }
        }

        /// <summary>
        /// The app-specific key name below the stem
        /// </summary>
        public static string AppSubKeyName
        {
            get { return _appSubKeyName; }
            set { _appSubKeyName = value; }
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Read a string value from the Registry
        /// </summary>
        /// <param name="name">The registry name</param>
        /// <returns>What we found</returns>
        public string GetStringValue(string name)
        {
            var sValue = string.Empty;
            var keyName = AppBaseKeyName;
            var appKeyName = AppSubKeyName;

            // The key is opened read-only and nothing is created here, so a missing base key, app
            // key or value reads as string.Empty.
            using (var mkey = Registry.CurrentUser.OpenSubKey(keyName, RegistryKeyPermissionCheck.ReadSubTree))
            {
                if (mkey == null) return sValue;

                try
                {
                    using (var appKey = mkey.OpenSubKey(appKeyName))
                    {
                        // A value stored with a non-string kind makes the cast throw; the catch
                        // reports it and string.Empty is returned.
                        if (appKey != null) sValue = (string) appKey.GetValue(name, string.Empty);
                    }
                }
                catch (Exception e)
                {
                    ShowMessage(AppSubKeyName, e);
                }
            }
            return sValue;
        }

        /// <summary>
        /// Save a string value to the registry
        /// </summary>
        /// <param name="name">The registry name</param>
        /// <param name="value">The value for it</param>
        /// <returns>Did it work?</returns>
        public bool SetStringValue(string name, string value)
        {
            var success = false;
            var keyName = AppBaseKeyName;
            var appKeyName = AppSubKeyName;

            // CreateSubKey builds any missing part of the path, so the first save on a fresh user
            // profile still succeeds.
            using (var mkey = Registry.CurrentUser.CreateSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                if (mkey == null) return false;

                try
                {
                    using (var appKey = mkey.CreateSubKey(appKeyName))
                    {
                        if (appKey != null)
                        {
                            appKey.SetValue(name, value, RegistryValueKind.String);
                            success = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    ShowMessage(AppSubKeyName, e);
                }
            }
            return success;
        }

        /// <summary>
        /// Read a numeric value from the Registry
        /// </summary>
        /// <param name="name">The registry name</param>
        /// <returns>What we found</returns>
        public int GetNumericValue(string name)
        {
            var v = 0;
            var keyName = AppBaseKeyName;
            var appKeyName = AppSubKeyName;

            using (var mkey = Registry.CurrentUser.OpenSubKey(keyName, RegistryKeyPermissionCheck.ReadSubTree))
            {
                if (mkey == null) return v;

                try
                {
                    using (var appKey = mkey.OpenSubKey(appKeyName))
                    {
                        if (appKey != null)
                        {
                            // The second argument is the default returned for a missing name. Its
                            // text "DWord" fails TryParse, so a missing value reads as 0.
                            var val = appKey.GetValue(name, RegistryValueKind.DWord);
                            if (val == null) return v;
                            // The value goes through text, so a non-numeric stored value also
                            // gives 0. A stored 0 cannot be told apart from a missing one.
                            if (!Int32.TryParse(val.ToString(), out v)) v = 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    ShowMessage(AppSubKeyName, e);
                }
            }
            return v;
        }

        /// <summary>
        /// Save a numeric value to the registry
        /// </summary>
        /// <param name="name">The registry name</param>
        /// <param name="value">The value for it</param>
        /// <returns>Did it work?</returns>
        public bool SetNumericValue(string name, int value)
        {
            var success = false;
            var keyName = AppBaseKeyName;
            var appKeyName = AppSubKeyName;

            using (var mkey = Registry.CurrentUser.CreateSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                if (mkey == null) return false;

                try
                {
                    using (var appKey = mkey.CreateSubKey(appKeyName))
                    {
                        if (appKey != null)
                        {
                            // This is written as a DWORD, which GetNumericValue converts back
                            // through its text.
                            appKey.SetValue(name, value, RegistryValueKind.DWord);
                            success = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    ShowMessage(AppSubKeyName, e);
                }
            }
            return success;
        }

        /// <summary>
        /// This shows a modal warning. The caller still gets the default value or false, so the
        /// user sees registry errors but callers never do.
        /// </summary>
        private void ShowMessage(string keyName, Exception e)
        {
            MessageBox.Show(@"Error accessing the Registry" + Environment.NewLine + e.Message, keyName,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        #endregion
    }
}
