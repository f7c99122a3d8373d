using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Form that displays the contents of a LOG file.
	/// </summary>
	public partial class FrmViewLog : Form {
		#region Constructors
		public FrmViewLog() {
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		public FrmViewLog(string filename)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			this.filename = filename;
		}
		#endregion
		
		#region Form Events
		void FrmViewLogLoad(object sender, EventArgs e)
		{
			// The title is set at load rather than in the designer so it comes from the localized
			// resources.
			this.Text = Properties.Resources.IdsViewLog;
			LoadFile();
		}
		
		void BtnOkClick(object sender, EventArgs e)
		{
			this.Close();
		}
		#endregion
		
		#region Methods
		void LoadFile()
		{
			string theFile = string.Empty;
			
			try {
				// Falls back to the program's temp log when no name was given or the named file is
				// missing, so there is always a path to show.
				if (!string.IsNullOrEmpty(filename)
				    && File.Exists(filename)) {
					theFile = filename;
				}
				else {
					theFile = Path.Combine(Program.AppTempFolder, Program.LogFilename);
				}
				
				if (File.Exists(theFile)) {
					string text;
					using (var sr = new StreamReader(theFile, Encoding.UTF8)) {
						text = sr.ReadToEnd();
					}
					richTextBox.Text = text;
				}
				else {
					// A missing file is reported in the text box; only read failures raise a
					// dialog.
					richTextBox.Text = string.Format("*ERROR* - Specified file not found!\n-> {0}", theFile);
				}
			}
			catch (Exception ex) {
				MessageBox.Show( "Error occurred reading LOG file!\n" + theFile + "\n" + ex.Message, "View Log",  MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			}
		}
		#endregion
	}
}
