/*
 * A settings dialog for three folders (backup zip, new zip package and report) and a
 * copy-instead-of-rename choice, backed by AppConfigData. On load, LoadSettings copies the stored
 * values into the properties and text boxes and sets one validity flag per folder. OK is enabled
 * only while all three flags are true. The browse buttons and each text box's Leave handler update
 * their flag, property, text and error icon, then call UpdateUi to re-evaluate OK. OK writes the
 * three folders and the copy flag back through SaveCurrentConfigSettings before closing. Cancel
 * closes without writing anything.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    public partial class FrmConfig : Form
    {
        /// <summary>
        /// One flag per folder, each recording whether that folder existed when last checked;
        /// DataIsValid requires all three, so one bad folder keeps OK disabled.
        /// </summary>
        private bool isValidBackupZipFolder;
        private bool isValidNewZipFolder;
        private bool isValidReportFileFolder;
        private bool allowEditingMissingFile;
        private bool copyInsteadOfRename;

        /// <summary>
        /// Raw stored values; the public getters substitute a fallback whenever the stored folder
        /// does not exist, so these fields may hold stale or missing paths.
        /// </summary>
        private string backupZipFolder = string.Empty;
        private string newZipFolder = string.Empty;
        private string reportFileFolder = string.Empty;
        /// <summary>
        /// Fallback for NewZipFolder and the value an emptied new-zip text box is reset to; it
        /// stays empty when the parameterless constructor is used.
        /// </summary>
        private string currentPathMd = string.Empty;

        public FrmConfig()
        {
            InitializeComponent();
        }

        public FrmConfig(string currentpathMd)
        {
            InitializeComponent();
            // Kept only when the path exists as a folder. Otherwise it defaults to the shared
            // directory, e.g. "<shared>\CNC_MACHINES".
            if (Directory.Exists(currentpathMd))
            {
                currentPathMd = currentpathMd;
            }
            else
            {
                currentPathMd = Path.Combine(Mastercam.IO.SettingsManager.SharedDirectory, "CNC_MACHINES");
            }
        }

        /// <summary>
        /// Writing the check box raises CheckedChanged when the state changes, and that handler
        /// stores the same value again, so field and check box stay in step either way.
        /// </summary>
        public bool CopyFilesInsteadOfRename
        {
            get { return copyInsteadOfRename; }
            set
            {
                copyInsteadOfRename = value;
                cbxCopyFiles.Checked = value;
            }
        }

        public bool AllowEditingMissingFile
        {
            get { return allowEditingMissingFile; }
            set
            {
                allowEditingMissingFile = value;
                cbxAllowEditMissingFile.Checked = value;
            }
        }

        /// <summary>
        /// Never returns a missing folder: a stored "D:\Gone" that no longer exists yields
        /// Path.GetTempPath() instead. The setter stores any string unchecked.
        /// </summary>
        public string BackupZipFolder
        {
            get
            {
                return (Directory.Exists(backupZipFolder) ? backupZipFolder : Path.GetTempPath());
            }
            set
            {
                backupZipFolder = value;
            }
        }

        /// <summary>
        /// Unlike the other two folders, this one falls back to currentPathMd rather than the temp
        /// directory.
        /// </summary>
        public string NewZipFolder
        {
            get
            {
                return (Directory.Exists(newZipFolder) ? newZipFolder : currentPathMd);
            }
            set
            {
                newZipFolder = value;
            }
        }

        public string ReportFileFolder
        {
            get
            {
                return (Directory.Exists(reportFileFolder) ? reportFileFolder : Path.GetTempPath());
            }
            set
            {
                reportFileFolder = value;
            }
        }

        private bool DataIsValid
        {
            get { return isValidBackupZipFolder && isValidNewZipFolder && isValidReportFileFolder; }
        }

        /// <summary>
        /// Because the getters already replace missing folders with their fallbacks, the text boxes
        /// show the fallback paths. A flag ends up false only when the fallback itself is missing,
        /// for example an empty currentPathMd. Returns whether OK may be enabled.
        /// </summary>
        public bool LoadSettings()
        {
            CopyFilesInsteadOfRename = AppConfigData.CopyInsteadOfRename;
            BackupZipFolder = AppConfigData.ZipBackupFolder;
            NewZipFolder = AppConfigData.NewZipPackageFolder;
            ReportFileFolder = AppConfigData.ReportFileFolder;

            txbBackUpFileFolder.Text = BackupZipFolder;
            txbNewFilesZipFolder.Text = NewZipFolder;
            txbReportFileFolder.Text = ReportFileFolder;

            isValidBackupZipFolder = Directory.Exists(BackupZipFolder);
            isValidNewZipFolder = Directory.Exists(NewZipFolder);
            isValidReportFileFolder = Directory.Exists(ReportFileFolder);

            return DataIsValid;
        }

        /// <summary>
        /// Saves getter values, so a stored folder that has vanished is saved back as its fallback
        /// path. AllowEditingMissingFile is not written here.
        /// </summary>
        private void SaveCurrentConfigSettings()
        {
            AppConfigData.ZipBackupFolder = BackupZipFolder;
            AppConfigData.NewZipPackageFolder = NewZipFolder;
            AppConfigData.ReportFileFolder = ReportFileFolder;
            AppConfigData.CopyInsteadOfRename = CopyFilesInsteadOfRename;
        }

        /// <summary>
        /// LoadSettings must run first so the text boxes hold their paths before LoadToolTips sets
        /// their error icons from that text.
        /// </summary>
        private void ConfigFormLoad(object sender, EventArgs e)
        {
            btnOK.Enabled = LoadSettings();
            Text = Properties.Resources.IdsConfiguration;
            lblNewZipFileFolder.Text = Properties.Resources.IdsFolderNewZip;
            lblBackUpFileFolder.Text = Properties.Resources.IdsFolderBackupZip;
            lblReportFileFolder.Text = Properties.Resources.IdsFolderReport;
            cbxCopyFiles.Text = Properties.Resources.IdsLabelCopyInsteadOfRename;
            LoadToolTips();
        }

        private void LoadToolTips()
        {
            toolTip.SetToolTip(btnOK, Properties.Resources.IdsTtBtnOk);
            toolTip.SetToolTip(btnCancel, Properties.Resources.IdsTtBtnCancel);
            toolTip.SetToolTip(btnHelp, Properties.Resources.IdsTtBtnHelp);

            toolTip.SetToolTip(btnBrowseForFolderBackupFile, Properties.Resources.IdsTtBtnBrowseForFolder);
            toolTip.SetToolTip(btnBrowseForFolderNewZipFile, Properties.Resources.IdsTtBtnBrowseForFolder);
            toolTip.SetToolTip(btnBrowseForFolderReportFile, Properties.Resources.IdsTtBtnBrowseForFolder);

            SetBackupFileFolderTextBoxToolTip();
            SetNewFilesZipFolderTextBoxToolTip();
            SetReportFileFolderTextBoxToolTip();
        }

        /// <summary>
        /// Called after every browse and every text box Leave, so OK always reflects the latest
        /// validity flags.
        /// </summary>
        private void UpdateUi()
        {
            btnOK.Enabled = DataIsValid;
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            SaveCurrentConfigSettings();
            Close();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The 260-character buffer receives the root directory from the native call. A missing DLL
        /// or entry point is reported and help is not shown. Otherwise the help file is
        /// "&lt;root&gt;\HELP\McCHooks.CHM".
        /// </summary>
        private void BtnHelpClick(object sender, EventArgs e)
        {
            StringBuilder path = new StringBuilder(260);
            try
            {
                CHookInterop.GetCurrentMCDir(path); // gets the Mastercam root directory (not shared root dir).
            }
            catch (DllNotFoundException)
            {
                CHookInterop.ReportFatalChookDllProblem(Properties.Resources.IdsErrdllnotfound);
                return;
            }
            catch (EntryPointNotFoundException)
            {
                CHookInterop.ReportFatalChookDllProblem(Properties.Resources.IdsErrdllentrynotfound);
                return;
            }

            const int resourceId = 4013; 
            string chmHelpFile = Path.Combine(Path.Combine(path.ToString(), "HELP"), "McCHooks.CHM");
            CHookInterop.GetDialogHelp(chmHelpFile, resourceId);
        }

        /// <summary>
        /// Returns the chosen folder, or an empty string when the user cancels. The start path is
        /// preset only if it exists; otherwise the dialog opens at its default location.
        /// </summary>
        private string BrowseForFolder(string title, string path)
        {
            string folder = string.Empty;
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            folderBrowserDialog1.Description = title;
            if (Directory.Exists(path))
            {
                folderBrowserDialog1.SelectedPath = path;
            }

            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                folder = folderBrowserDialog1.SelectedPath;
            }

            folderBrowserDialog1.Dispose();
            return folder;
        }

        private enum FolderId { BackupZipFolder, NewZipFolder, ReportFileFolder }
        /// <summary>
        /// The first switch picks the dialog title and start path for the folder; the second
        /// applies a non-empty result to that folder's flag, property, text box and error icon. On
        /// cancel, nothing is changed.
        /// </summary>
        private void SelectFolder(FolderId id)
        {
            string folder;
            string title = string.Empty;
            string path = string.Empty;
            switch (id)
            {
                case FolderId.BackupZipFolder:
                    title = Properties.Resources.IdsFolderBackupZip;
                    path = BackupZipFolder;
                    break;

                case FolderId.NewZipFolder:
                    title = Properties.Resources.IdsFolderNewZip;
                    path = NewZipFolder;
                    break;

                case FolderId.ReportFileFolder:
                    title = Properties.Resources.IdsFolderReport;
                    path = ReportFileFolder;
                    break;
            }

            folder = BrowseForFolder(title, path);
            if (folder != string.Empty)
            {
                switch (id)
                {
                    case FolderId.BackupZipFolder:
                        // Rechecked rather than assumed true, since a folder from the dialog could
                        // be gone by the time this runs.
                        isValidBackupZipFolder = Directory.Exists(folder);
                        BackupZipFolder = folder;
                        txbBackUpFileFolder.Text = folder;
                        SetBackupFileFolderTextBoxToolTip();
                        break;

                    case FolderId.NewZipFolder:
                        isValidNewZipFolder = Directory.Exists(folder);
                        NewZipFolder = folder;
                        txbNewFilesZipFolder.Text = folder;
                        SetNewFilesZipFolderTextBoxToolTip();
                        break;

                    case FolderId.ReportFileFolder:
                        isValidReportFileFolder = Directory.Exists(folder);
                        ReportFileFolder = folder;
                        txbReportFileFolder.Text = folder;
                        SetReportFileFolderTextBoxToolTip();
                        break;
                }
            }
        }

        /// <summary>
        /// SelectFolder may change a validity flag, so UpdateUi must follow it for OK to match.
        /// </summary>
        private void BtnBrowseForFolderBackupFileClick(object sender, EventArgs e)
        {
            SelectFolder(FolderId.BackupZipFolder);
            UpdateUi();
        }

        private void BtnBrowseForFolderNewZipFileClick(object sender, EventArgs e)
        {
            SelectFolder(FolderId.NewZipFolder);
            UpdateUi();
        }

        private void BtnBrowseForFolderReportFileClick(object sender, EventArgs e)
        {
            SelectFolder(FolderId.ReportFileFolder);
            UpdateUi();
        }

        /// <summary>
        /// Only the field is updated here; nothing in this form persists this flag.
        /// </summary>
        private void CbxAllowEditMissingFileCheckedChanged(object sender, EventArgs e)
        {
            allowEditingMissingFile = ((CheckBox)sender).Checked;
        }

        private void CbxCopyFilesCheckedChanged(object sender, EventArgs e)
        {
            // Also runs when the CopyFilesInsteadOfRename setter changes the check box.
            copyInsteadOfRename = ((CheckBox)sender).Checked;
        }

        /// <summary>
        /// Sets the box's tooltip, then shows the not-exists error icon unless the trimmed text
        /// names an existing folder. Passing an empty string to SetError clears the icon. Blank
        /// text counts as an error.
        /// </summary>
        private void SetFolderTextBoxToolTip(TextBox tb, string toolTip)
        {
            this.toolTip.SetToolTip(tb, toolTip);
            string folder = tb.Text.Trim();
            if ((!string.IsNullOrEmpty(folder)) && Directory.Exists(folder))
            {
                errorProvider.SetError(tb, string.Empty);
            }
            else
            {
                errorProvider.SetError(tb, Properties.Resources.IdsErrPathfilenotexists);
            }
        }

        private void SetBackupFileFolderTextBoxToolTip()
        {
            SetFolderTextBoxToolTip(txbBackUpFileFolder, Properties.Resources.IdsTtTxtboxPathBackupZip);
        }

        private void SetNewFilesZipFolderTextBoxToolTip()
        {
            SetFolderTextBoxToolTip(txbNewFilesZipFolder, Properties.Resources.IdsTtTxtboxPathNewZip);
        }

        private void SetReportFileFolderTextBoxToolTip()
        {
            SetFolderTextBoxToolTip(txbReportFileFolder, Properties.Resources.IdsTtTxtboxPathReportFile);
        }

        /// <summary>
        /// Blank text is replaced by the raw AppConfigData.ZipBackupFolder value, not the getter's
        /// fallback, so the restored path may itself be missing. The property changes only when the
        /// folder exists. For example, typing "C:\nope" leaves BackupZipFolder unchanged, sets the
        /// flag false and disables OK.
        /// </summary>
        private void TxbBackUpFileFolderLeave(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                string folder = tb.Text.Trim();
                if (string.IsNullOrEmpty(folder))
                {
                    folder = AppConfigData.ZipBackupFolder;
                    tb.Text = folder;
                }

                isValidBackupZipFolder = Directory.Exists(folder);
                if (isValidBackupZipFolder)
                {
                    BackupZipFolder = folder;
                }
                else
                {
                    // Returns focus to the box with its text selected and sounds an alert, so the
                    // user can correct the path at once.
                    tb.Focus();
                    tb.SelectAll();
                    System.Media.SystemSounds.Exclamation.Play();
                }
            }
            
            SetBackupFileFolderTextBoxToolTip();
            UpdateUi();
        }

        /// <summary>
        /// Same flow as the backup box, except blank text is reset to currentPathMd instead of a
        /// stored setting.
        /// </summary>
        private void TxbNewFilesZipFolderLeave(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                string folder = tb.Text.Trim();
                if (string.IsNullOrEmpty(folder))
                {
                    folder = currentPathMd;
                    tb.Text = folder;
                }

                isValidNewZipFolder = Directory.Exists(folder);
                if (isValidNewZipFolder)
                {
                    NewZipFolder = folder;
                }
                else
                {
                    tb.Focus();
                    tb.SelectAll();
                    System.Media.SystemSounds.Exclamation.Play();
                }
            }

            SetNewFilesZipFolderTextBoxToolTip();
            UpdateUi();
        }

        /// <summary>
        /// Same flow as the backup box, with blank text reset to the raw
        /// AppConfigData.ReportFileFolder value.
        /// </summary>
        private void TxbReportFileFolderLeave(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                string folder = tb.Text.Trim();
                if (string.IsNullOrEmpty(folder))
                {
                    folder = AppConfigData.ReportFileFolder;
                    tb.Text = folder;
                }

                isValidReportFileFolder = Directory.Exists(folder);
                if (isValidReportFileFolder)
                {
                    ReportFileFolder = folder;
                }
                else
                {
                    tb.Focus();
                    tb.SelectAll();
                    System.Media.SystemSounds.Exclamation.Play();
                }
            }

            // Runs even when the sender is not a TextBox, so the error icon and OK state are
            // always refreshed from the current text.
            SetReportFileFolderTextBoxToolTip();
            UpdateUi();
        }
    }
}
