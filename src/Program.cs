using System.IO;

using Mastercam.App;
using Mastercam.App.Types;
using Mastercam.Support;
using Mastercam.IO;

namespace MD_CD_PST_Rename
{
	#region Program
	/// <summary>
	/// Program wide constants, file names and paths.
	/// </summary>
	public sealed class Program
	{
		#region PROGRAM CONSTANTS
		/// <summary>
		/// These names are fixed rather than unique per run, so every run uses the same temp files.
		/// </summary>
		const string TemporaryFilename = "~MD_CD_PST_Rename~";
		const string CHookDll = "MD_CD_PST_Rename_Interop.DLL";
		const string ResDll = "MD_CD_PST_Rename_Res.DLL";
		const string BaseRegistryKey = @"user apps";
		const string ApplicationRegistryKey = @"MD_CD_PST_Rename Utility";
		/// <summary>
		/// Same base name as TemporaryFilename, with an .XML extension.
		/// </summary>
		private const string MachineDataXML = @"~MD_CD_PST_Rename~.XML";
		#endregion

		#region PROGRAM DATA
		static string logFilename;
		static string reportFilename;
		static string zipBackupFilename;
		static string helpFilenamePdf;
		static string appTempFolder;
		#endregion
		
        static Program()
        {
            // Names only, without folders; callers join them with AppTempFolder, as the log viewer
            // does.
            logFilename = @"~MD_CD_PST_Rename Utility~.LOG";
            reportFilename = @"~MD_CD_PST_Rename Utility~.REPORT";
            zipBackupFilename = @"~MD_CD_PST_Rename BACKUP";
            helpFilenamePdf = @"MD_CD_PST_Rename.PDF";
            // The temp path is read once when the class is first used; later changes come only
            // through the AppTempFolder setter.
            appTempFolder = Path.GetTempPath();
            
        }

		#region PROGRAM PROPERTIES
		/// <summary>
		/// Get/Set the name of the ZIP file - callback result during file selection.
		/// </summary>
		public static string ZipBackupFilename {
			get { return zipBackupFilename; }
			set { zipBackupFilename = value; }
		}
		public static string MachineDataXml { get { return MachineDataXML; } }
		public static string TempFilename { get { return TemporaryFilename; } }
		public static string TheHelpPdf { get {return helpFilenamePdf;} }
		public static string TheDataDll { get {return CHookDll;} }
		public static string TheResDll { get {return ResDll;} }
		
		/// <summary>
		/// Get the shared directory path of the running Mastercam.
		/// </summary>
		public static string McRootDir {			
			get { 
				// return the System Directory
				return SettingsManager.SharedDirectory;
			}
		}
		#endregion
		
		#region Program/Add-On Specific Methods
		//=====================================================================================
		//									REGISTRY STUFF
		/// <summary>
		/// Get the Addin's Registry SubKey name.
		/// </summary>
		public static string AppRegistrySubKeyName {
			get { return ApplicationRegistryKey; }
		}
		
		/// <summary>
		/// Property to get the registry subkey where this Add-ons information is stored.
		/// </summary>
		public static string AppRegistryKey {
			get { return Path.Combine(Path.Combine(RegistryManager.MastercamKey(), BaseRegistryKey), ApplicationRegistryKey); }
		}
		
		//===========================    TEMPORARY FILES   ====================================
		/// <summary>
		/// Get/Set the default System Temp directory.
		/// </summary>
		public static string AppTempFolder {
			get { return appTempFolder; }
			set { appTempFolder = value; }
		}
		
		/// <summary>
		/// Get/Set the Log filename.
		/// </summary>
		public static string LogFilename {
			get { return logFilename; }
			set { logFilename = value; }
		}
		
		/// <summary>
		/// Get/Set the Report filename.
		/// </summary>
		public static string ReportFilename {
			get { return reportFilename; }
			set { reportFilename = value; }
		}
		
		#endregion
	}
	#endregion
}
