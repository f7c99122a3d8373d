using System;
using System.IO;
using System.Windows.Forms;
using Mastercam.App;
using Mastercam.App.Types;
using Mastercam.Support;
using Mastercam.IO;

namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Main entry point from Mastercam to this Add-On.
	/// </summary>
	public class Nethook : NetHook3App
	{
		#region Private Properties
		// For input of Mastercam version
		private int requiredVersion = 23;
		/// <summary>
		/// Set by Version, which the host calls before Run.
		/// </summary>
		private int currentVersion;
		#endregion
		
		#region Version Check
		/// <summary>
		/// Mastercam calls this routine to make sure this Add-On is supported with the version of Mastercam being used.
		/// </summary>
		/// <param name="version">The version of Mastercam this Add-On will run under.</param>
		/// <returns>Returns the original version or one of the standard Enum values.</returns>
		public override int Version(int version)
		{
			currentVersion = version;
			
			// Versions are compared in hundreds: 2300 / 100 = 23, so a host reporting 2300 to 2399
			// or higher passes, and 2299 fails.
			requiredVersion = 2300;
			
			return version;
		}
		
		/// <summary>
		/// Mastercam invokes this routine to start the Add-On.
		/// </summary>
		/// <param name="param">The value Mastercam passes... not being used.</param>
		/// <returns>A standard Enum MCamReturn value.</returns>
		override public MCamReturn Run(int param)
		{
			// Check for the required version
			if ((currentVersion / 100) < (requiredVersion / 100)) {
				MessageBox.Show("This add-on requires Mastercam 2021! ", " MD_CD_PST_Rename Utility ", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return MCamReturn.ErrorOccurred;
			}
			
			// Mastercam plug-in method, where add-on plug-in begins. Basic handling of error messages
			// is required for safe encapsulation of Mastercam interface
			try {
				// Make sure the base Reference Directory for the unmanaged code dll is setup.
				ResolveReferencedAssemblies.SetResolveAssemblyHook(this.GetType().Namespace);
				
				// Create the form dialog
				FrmRename frm = new FrmRename();
				// The dialog is shown only when startup initialisation succeeds; otherwise Run
				// still reports no errors.
				if (frm.InitializeStartup()) {
					frm.ShowDialog();
				}
			}
			catch (Exception ex) {
				// Exceptions are shown with their stack trace and reported to the host as an error
				// instead of escaping into it.
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace, "ERROR! (UnHandled)");
				return MCamReturn.ErrorOccurred;
			}
			return MCamReturn.NoErrors;
		}
		#endregion
	}
}
