using System;
using System.IO;
using System.Text;

namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Description of PostTextFixUp hooks into CHook in order to modify text strings in the
	/// Post file to be renamed.
	/// </summary>
	public class PostTextFixUp
	{
		#region Public Methods
		/// <summary>
		/// Fix up the control file based on the rename operation performed.
		/// </summary>
		/// <param name="filename">The Post file to use as the target file.</param>
		/// <param name="type">The control type text string.</param>
		/// <param name="match">The text string to look for.</param>
		/// <param name="replace">The text string to use to replace what is matched.</param>
		/// <returns>1 if fixed-up, 0 otherwise.</returns>
		public int FixPostTextReference(string filename, string type, string match, string replace)
		{
			// Returns 0 for a missing file or any empty argument, before anything is logged.
			if (!File.Exists(filename) || string.IsNullOrEmpty(type)
			    || string.IsNullOrEmpty(match) || string.IsNullOrEmpty(replace)) {
				return 0;
			}
			return ReplaceCtrlName(filename, type, match, replace);
		}
		#endregion
		
		#region Private Methods
		private int ReplaceCtrlName(string filename, string matchType, string matchText, string replaceText)
		{
			if (!File.Exists(filename) || matchType.Length < 1 || matchText.Length < 1 || replaceText.Length < 1) {
				// -1 from these checks is kept apart from 0, which means the native replace
				// failed.
				return -1;
			}
			
			Logging.Write(string.Format("\n--- {0} ---", Properties.Resources.IdsUpdatePostText));
			Logging.Write(string.Format(Properties.Resources.IdsTargetFile + filename));
			Logging.Write(string.Format("{0} [{1}|{2}]", Properties.Resources.IdsPostTextMatch, matchType, matchText));
			
			// 260 is only the starting capacity; longer text still fits.
			StringBuilder target = new StringBuilder(filename, 260);
			// Both sides are upper-cased as "TYPE|TEXT": type "CTRL_MILL" with match "old" gives
			// "CTRL_MILL|OLD". The replacement keeps the same type.
			StringBuilder matchTag = new StringBuilder(matchType.ToUpper() + "|" + matchText.ToUpper(), 260);
			StringBuilder replaceTag = new StringBuilder(matchType.ToUpper() + "|" + replaceText.ToUpper(), 260);
			// A false result is logged as an error and gives 0; nothing here checks the file's
			// contents afterwards.
			if (!CHookInterop.RenameControlTagForMDCDPSTRename(target, matchTag, replaceTag)) {
				Logging.Write(string.Format("{0} - {1}\n> {2}", Properties.Resources.IdsErrError, Properties.Resources.IdsUpdatePostText, filename));
				return 0;
			}
			Logging.Write(string.Format("{0} [{1}|{2}]", Properties.Resources.IdsPostTextReplaced, matchType, replaceText));
			return 1;
		}
		#endregion
	}
}
