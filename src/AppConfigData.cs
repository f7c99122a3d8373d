using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Mastercam.IO;

namespace MD_CD_PST_Rename 
{
    /// <summary><para>Class for application configuration data storage.</para>
    ///     <para>Uses the Mastercam Configuration Data Store under the subkey</para>
    ///     <code>  MD_CD_PST_Rename Utility </code>
    /// </summary>
    internal class AppConfigData
    {
        #region Definitions
        /// <summary>
        /// Renaming this subkey orphans every setting already stored under the old name.
        /// </summary>
        private const string AppSubKeyName = @"MD_CD_PST_Rename Utility";
        #endregion Definitions

        #region Constructors
        static AppConfigData()
        {
            // Created once per AppDomain; every static accessor shares this one store.
            DataStore = new RegistryConfig(AppSubKeyName);
        }
        #endregion Constructors

        private static readonly RegistryConfig DataStore;

        #region Operations - Properties

        /// <summary>Last Input Folder -- used when choosing a file </summary>
        public static string InputFolder
        {
            get { return DataStore.GetStringValue("LastInputFolder"); }
            set { DataStore.SetStringValue("LastInputFolder", value); }
        }

        /// <summary>Temp Folder -- to use for modification / work of selected MCX files</summary>
        public static string TempFolder
        {
            // The stored folder is used only while it still exists; otherwise the system temp path
            // is returned without updating the registry.
            get { return GetFolder("TempFolder", Path.GetTempPath()); }
            set { DataStore.SetStringValue("TempFolder", value); }
        }

        /// <summary>Folder to search for backup - If Single File was Archived from an InfoExchange Call</summary>
        public static string ZipBackupFolder
        {
            get { return GetFolder("ZipBackupFolder", Path.GetTempPath()); }
            set { DataStore.SetStringValue("ZipBackupFolder", value); }
        }

        /// <summary>Folder to place backup script data or outptu zip of modifications</summary>
        public static string NewZipPackageFolder
        {
            // The default is built from SettingsManager.SharedDirectory on every read, so it
            // follows changes to the shared directory.
            get { return GetFolder("NewZipFolder", Path.Combine(SettingsManager.SharedDirectory, "CNC_MACHINES")); }
            set { DataStore.SetStringValue("NewZipFolder", value); }
        }
        
        /// <summary>Folder to look for/save report output to</summary>
        public static string ReportFileFolder
        {
            get { return GetFolder("ReportFileFolder", Path.GetTempPath()); }
            set { DataStore.SetStringValue("ReportFileFolder", value); }
        }
        
        public static string LastFile
        {
            // Goes through the guarded helpers, unlike the folder properties, which call DataStore
            // directly.
            get { return GetStringValue("LastFile"); }
            set { SetStringValue("LastFile", value); }
        }
       
        public static string FileTypeFilter
        {
            get { return GetStringValue("FileTypeFilter"); }
            set { SetStringValue("FileTypeFilter", value); }
        }

        /// <summary>True when user has requested to backup and copy instead of backup and rename - as originals are being used in another work order -Machine Descriptions</summary>
        public static bool CopyInsteadOfRename
        {
            // Only a stored value of exactly 1 reads as true, while GetBooleanValue treats any
            // nonzero value as true.
            get { return DataStore.GetNumericValue("CopyInsteadOfRename") == 1; }
            set { DataStore.SetNumericValue("CopyInsteadOfRename", value ? 1 : 0); }
        }
        
        /// <summary>True when user has requested to edit a missing file -- can not update a file that doesn't exist - but useful work off of for Search and Replace in file path name OR to search and populate a Ctrl file</summary>
        public static bool AllowEditingMissingFile
        {
            get { return DataStore.GetNumericValue("AllowEditingMissingFile") == 1; }
            set { DataStore.SetNumericValue("AllowEditingMissingFile", value ? 1 : 0); }
        }
        
        public static bool DoNotShowAgain
        {
            get { return DataStore.GetNumericValue("DoNotShowAgain")==1; }
            set{ DataStore.SetNumericValue( "DoNotShowAgain", value ? 1 : 0);}
        }

        #endregion Operations - Properties

        #region Operations

        /// <summary>Return form position from registry, keyed by <paramref name="form"/>.Name.</summary>
        public static Rectangle GetFormPosition(Form form)
        {
            // Keys are built from form.Name, so two forms with the same Name share one saved
            // position.
            var ix = DataStore.GetNumericValue( form.Name + "_Xpos");
            var iy = DataStore.GetNumericValue( form.Name + "_Ypos");
            var iw = DataStore.GetNumericValue( form.Name + "_Width");
            var ih = DataStore.GetNumericValue( form.Name + "_Height");

            // A form that was never saved gets whatever the store returns for missing keys;
            // callers should check the size before applying it.
            return new Rectangle(ix, iy, iw, ih);
        }

        /// <summary>Save form position to registry, keyed by <paramref name="form"/>.Name.</summary>
        public static void SaveFormPosition( Form form)
        {
            // Writes Left/Top/Width/Height as they are; a minimized or maximized form stores its
            // current bounds.
            DataStore.SetNumericValue(form.Name + "_Xpos",form.Left);
            DataStore.SetNumericValue(form.Name + "_Ypos",form.Top);
            DataStore.SetNumericValue(form.Name + "_Width",form.Width);
            DataStore.SetNumericValue(form.Name + "_Height",form.Height);
        }

        /// <summary>Return a string value for the given <paramref name="name"/> parameter.</summary>
        public static string GetStringValue(string name)
        {
            // A null or empty name returns string.Empty without touching the registry.
            string val = string.Empty;
            if(!string.IsNullOrEmpty(name))
            {
                val = DataStore.GetStringValue( name );
            }
            return val;
        }

        public static bool SetStringValue(string name, string value)
        {
            // Returns false instead of writing under an empty value name.
            if(string.IsNullOrEmpty(name))
            {
                return false;
            }
            
            DataStore.SetStringValue(name, value);

            return true;
        }

        /// <summary>Return a integer value for the given <paramref name="name"/> parameter.</summary>
        public static int GetNumericValue(string name)
        {
            int val = 0;
            if(!string.IsNullOrEmpty(name))
            {
                val = DataStore.GetNumericValue( name );
            }
            return val;
        }

        public static bool SetNumericValue(string name, int value)
        {
            if(string.IsNullOrEmpty(name))
            {
                return false;
            }
            DataStore.SetNumericValue(name, value);
            return true;
        }

        
        public static bool GetBooleanValue(string name)
        {
            bool val = false;
            if(!string.IsNullOrEmpty(name))
            {
                val = DataStore.GetNumericValue( name ) != 0;
            }
            return val;
        }
        
        public static bool SetBooleanValue(string name, bool value)
        {
            if(string.IsNullOrEmpty(name))
            {
                return false;
            }
            DataStore.SetNumericValue(name, value?1:0);

            return true;
        }
        
        private static string GetFolder(string name, string defFolder)
        {
            // A stale path, such as a deleted folder or an unplugged drive, falls back to
            // defFolder rather than failing later.
            string val = DataStore.GetStringValue(name);

            if (!string.IsNullOrEmpty(val) && Directory.Exists(val))
            {
                return val;
            }

            return defFolder;
        }


        #endregion Operations

    }

}
