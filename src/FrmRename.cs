/*
 * Provides a dialog that renames a machine definition file, its control definition file and the
 * post processor files it lists, and rewrites the references between them. Choosing a file runs a
 * native scan that writes an XML file; that file is deserialized into machineCdPstFileData and
 * shown in two list boxes bound to one postFileEntryList. Apply first gathers the new names into a
 * ChangeFiles set and zips the original files as a backup. It then renames files before updating
 * references, logging each step. btnApply.Enabled serves as the pending-edits flag, and
 * ZipBackupFile lets a failed or abandoned run be restored from the zip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using MD_CD_PST_Rename.ListBoxWithIcons;
using Mastercam.IO;
using Microsoft.VisualBasic.PowerPacks;
using MD_CD_PST_Rename.Properties;
using ImageIndexes = MD_CD_PST_Rename.ListBoxWithIcons.ListBoxControlWithIcons.ImageIndexes;
using Timer = System.Windows.Forms.Timer;

namespace MD_CD_PST_Rename
{
    /// <summary>
    /// InitializeStartup fills chookFolder, which RenameFormLoad uses to find the extension XML. If
    /// it has not run, chookFolder stays empty and the XML name is looked up relative to the
    /// current directory.
    /// </summary>
    public class FrmRename : Form
    {
        /// <summary>
        /// Order matters: indexes 1 to 4 match the MMD, RMD, LMD and WMD radio buttons in
        /// SetMachineTypeFilterRadioButtons and GetLastFileTypeFilter. Index 0 uses ? to match any
        /// one character and has no button, so selecting it leaves all buttons unchecked.
        /// </summary>
        private readonly List<string> fileFilterMask = new List<string> { "*.MCAM-?MD", "*.MCAM-MMD", "*.MCAM-RMD", "*.MCAM-LMD", "*.MCAM-WMD" };
        /// <summary>
        /// Appended after the extensions read from the XML file, so related .PSB and .MCBPOST files
        /// follow a renamed post even when that file is missing.
        /// </summary>
        private readonly List<string> additionalPostExtensions = new List<string> { ".PSB", ".MCBPOST" };
        /// <summary>
        /// Shared data source of both post list boxes, so row i in one list is row i in the other.
        /// ClearDataOnForm empties it before each load, because LoadPostProcessorListBoxes only
        /// appends.
        /// </summary>
        private readonly List<PostFileEntry> postFileEntryList = new List<PostFileEntry>();
        /// <summary>
        /// Created by HighlightZipButton(true) and stopped by HighlightZipButton(false); null until
        /// the first true call.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Deserialized scan result of the loaded machine file; null when nothing is loaded or the
        /// XML could not be read, which CreateZipPackage checks before doing anything.
        /// </summary>
        private MdCdPst machineCdPstFileData;
        /// <summary>
        /// Set only by the OK button, so RenameFormClosing skips the revert question.
        /// </summary>
        private bool closedOk;
        /// <summary>
        /// Result of the last Apply; SaveLastMachineFilename stores the selected file as the last
        /// file only when this is true.
        /// </summary>
        private bool finalResult;
        private Color originalBackColor;
        private Color originalForeColor;
        private Color changedForeColor;
        private Color errorBackColor;
        private Color errorForeColor;

        /// <summary>
        /// File name only; RenameFormLoad joins it to chookFolder.
        /// </summary>
        string additionalPostFileExtensionsXml = "MD_CD_PST Extensions.XML";

        private string currentFolderMd = string.Empty;
        private string currentFileMd = string.Empty;
        /// <summary>
        /// Filled by CheckForRequiredSupportFiles from the native call; empty until then.
        /// </summary>
        private string chookFolder = string.Empty;

        public FrmRename()
        {
            this.InitializeComponent();

            // Colors are captured after InitializeComponent so they reflect the designer settings
            // of textBoxCDfilename; LoadControlNameToForm switches between originalForeColor and
            // errorForeColor.
            originalBackColor = textBoxCDfilename.BackColor;
            originalForeColor = textBoxCDfilename.ForeColor;
            changedForeColor = Color.Blue;
            errorBackColor = Color.LightYellow;
            errorForeColor = Color.Red;

            // Selecting rows in the old-name list calls back into
            // PostOldNameListBoxSelectedIndexChanged, which mirrors the selection into the
            // new-name list.
            if (listBoxOldPostNames != null)
                listBoxOldPostNames.RegisterCallback(PostOldNameListBoxSelectedIndexChanged);
            // An empty context menu replaces the standard edit menu of the display-only box,
            // matching the key handlers that swallow typing.
            this.textBoxCDfilename.ContextMenu = new ContextMenu();
            // -1 matches no control definition type, so no posts are listed until a filter radio
            // button becomes checked.
            SelectedControlDefintionType = -1;
        }

        /// <summary>
        /// Set by MachDefRadioButtonFilterCheckedChanged from the checked machine type and compared
        /// with each control definition's CtrlType when posts are listed, checked and zipped.
        /// </summary>
        public int SelectedControlDefintionType { get; private set; }

        /// <summary>
        /// Full path of the live log, set in RenameFormLoad under ReportFileFolder or, when that
        /// folder is missing, under TempFolder.
        /// </summary>
        public string LogFilename { get; private set; }

        public bool CreateNewZipAllowed
        {
            get { return btnCreateZip.Enabled; }
            set { btnCreateZip.Enabled = value; }
        }
        
        /// <summary>
        /// Set by IsMachineFilenameValid on each validation; true when the typed base name differs,
        /// ignoring case, from the loaded one.
        /// </summary>
        public bool MachineDefinitionFileNameChanged { get; private set; }
        public bool ControlDefinitionFileNameChanged { get; private set; }
        public bool ChangesPending { get { return false; } }

        /// <summary>
        /// Extensions from the XML file followed by additionalPostExtensions; every entry starts
        /// with a period.
        /// </summary>
        public List<string> AdditionalPostFileRelatedExtensions { get; private set; }

        protected override CreateParams CreateParams
        {
            get
            {
                // Adds the WS_EX_COMPOSITED style, which enables double buffering not only for the form
                // but also for all the child controls, so there is no flickering during re-paint.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// Chooses which file ShowLog opens: the saved report after a successful Apply, otherwise
        /// the live log.
        /// </summary>
        private bool AnyUpdatesApplied { get; set; }
        /// <summary>
        /// Path of the automatic backup zip of the last Apply. It is empty when none was created,
        /// which turns off every revert path through IsBackedUp.
        /// </summary>
        private string ZipBackupFile { get; set; }
        private bool IsBackedUp { get { return !string.IsNullOrEmpty(ZipBackupFile); } }

        /// <summary>
        /// Name of the automatic backup zip inside ZipBackupFolder.
        /// </summary>
        private string TempName { get { return Program.TempFilename; } }

        /// <summary>
        /// Current mask from fileFilterMask; the machine file list and the filter radio buttons
        /// both follow it.
        /// </summary>
        private string FileTypeFilter { get; set; }
        /// <summary>
        /// Full path of the machine file last chosen in the combo box, used by ZipItClick for the
        /// default zip name.
        /// </summary>
        private string CurrentMachDefFilename { get; set; }

        /// <summary>
        /// Machine definition file name when form was loaded
        /// </summary>
        private string OriginalMachineDefinitionFileName { get; set; }

        /// <summary>
        /// Control definition file name when form was loaded
        /// </summary>
        private string OriginalControlFileName { get; set; }

        public bool InitializeStartup()
        {
            // Returns false when the native directory call fails, or when the database is not
            // empty and the user picks Cancel. OK continues with the database as it is.
            if (!CheckForRequiredSupportFiles()) {
                return false;
            }

            if (!CHookInterop.IsEmptyDB()) {
                SystemSounds.Exclamation.Play();
                string msgTitle = Resources.IdsErrWarning;
                if (MessageBox.Show(Resources.IdsMsgDatabasenotempty1 + "\n" + Resources.IdsMsgDatabasenotempty2, msgTitle,
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) {
                    return false;
                }
            }
            return true;
        }

        private static void DisplayMsg(string title, string msg, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            MessageBox.Show(msg, title, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Reads the xml file containing a list of additional post processor file extensions.
        /// </summary>
        /// <param name="filename">Xml file</param>
        private List<string> GetAdditionalPostFileRelatedExtensions(string filename)
        {
            List<string> extensions = new List<string>();

            if (File.Exists(filename))
            {
                try
                {
                    // Each Extension element under PostRelatedFiles is trimmed, blank ones are
                    // dropped, and a period is added when missing: " psb " becomes ".psb". A
                    // missing or unreadable file gives an empty list, since every exception is
                    // swallowed.
                    var definitions = XElement.Load(filename).Descendants("PostRelatedFiles").Descendants("Extension").Select(e1 => e1.Value).ToList();
                    if (definitions.Any())
                    {
                        foreach (string t in definitions)
                        {
                            string ext = SafeTrim(t);

                            if (ext.Length > 0)
                            {
                                extensions.Add(ext.StartsWith(".") ? ext : "." + ext);
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
            return extensions;
        }

        private bool AskDiscardChanges()
        {
            string msgTitle = Resources.IdsErrWarning;
            StringBuilder msgText = new StringBuilder();

            msgText.Append(Resources.IdsMsgDiscardPendingChanges1);
            msgText.Append("\n");
            msgText.Append(Resources.IdsMsgDiscardPendingChanges2);

            // Yes means discard: the caller goes on, reloads and drops the pending edits.
            return MessageBox.Show(msgText.ToString(), msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private string SafeTrim(string s)
        {
            // Null becomes an empty string, so callers can test Length or compare without a null
            // check.
            return (s ?? string.Empty).Trim();
        }

        private void SetListBoxNewPostNamesSelectedItemIndex(int index)
        {
            // The range check makes a -1 or stale index from the other list a no-op.
            if (index >= 0 && index < listboxNewPostNames.Items.Count)
            {
                // Need to actually clear selection (not done automatically)
                listboxNewPostNames.SelectedItems.Clear();
                listboxNewPostNames.SelectedItem = listboxNewPostNames.Items[index];
            }
        }

        private void PostNewNameListBoxEndEdit(object sender, EditListBox.EditEventArgs e)
        {
            // Blank input changes nothing: the edit is not marked changed and the entry keeps its
            // earlier name.
            string newFilename = SafeTrim(e.NewText);

            if (!string.IsNullOrEmpty(newFilename))
            {
                PostFileEntry pfe = e.Item.PostData;
                if (pfe != null)
                {
                    // The original extension is always appended, so the typed text is taken as a
                    // base name: LATHE typed for MILL.pst gives LATHE.pst.
                    newFilename += Path.GetExtension(pfe.PostFileData.File);

                    bool keepEdit;
                    // For an entry already renamed, typing the original name is kept as a revert,
                    // which leaves UpdatedFile empty; typing its current new name again is not
                    // kept. For an entry not yet renamed, only a name other than the original is
                    // kept.
                    if (pfe.IsNewPath)
                    {
                        if (pfe.IsSameAsOriginalName(newFilename))
                        {
                            keepEdit = true;
                            // Clearing NewText makes the block below leave newPath empty, so
                            // UpdatedFile is cleared and GetUserAlteredPostProcessors no longer
                            // counts the entry.
                            e.NewText = string.Empty;
                        }
                        else
                            keepEdit = !pfe.IsSameAsUpdatedName(newFilename);
                    }
                    else
                        keepEdit = !pfe.IsSameAsOriginalName(newFilename);

                    if (keepEdit)
                    {
                        string newPath = string.Empty;

                        if (!string.IsNullOrEmpty(e.NewText))
                        {
                            string targetFolder = Path.GetDirectoryName(pfe.PostFileData.File);
                            if (!string.IsNullOrWhiteSpace(targetFolder) && !string.IsNullOrWhiteSpace(newFilename))
                            {
                                // The name loses the characters not allowed in file names before
                                // it joins the folder, and FixUpFilenamePost cleans the path.
                                // Example: NEW|MILL.pst becomes NEWMILL.pst.
                                newPath = Path.Combine(targetFolder, string.Concat(newFilename.Split(Path.GetInvalidFileNameChars())));
                                FixUpFilenamePost(ref newPath);
                            }
                        }

                        // A non-empty UpdatedFile marks the entry for renaming, and the new file
                        // stays in the original post's folder. Example: MILL.pst renamed to LATHE
                        // in folder P gives P\LATHE.pst.
                        pfe.PostFileData.UpdatedFile = newPath;
                        e.Changed = true;
                        // The list shows the name with its extension, so after a revert it shows
                        // the original name again.
                        e.NewText = newFilename;
                        // Enabling Apply marks the edits as pending for the filter switch and for
                        // closing.
                        btnApply.Enabled = true;
                    }
                }
            }
        }

        private void PostOldNameListBoxSelectedIndexChanged(ListBox.SelectedObjectCollection selectedItems, int selectedIndex)
        {
            // Mirrors the row chosen in the old-name list into the new-name list using
            // selectedIndex; the shared data source keeps the row numbers aligned.
            for (int i = 0; i < selectedItems.Count; i++)
            {
                if (selectedItems.IndexOf(selectedItems[i]) != -1)
                {
                    SetListBoxNewPostNamesSelectedItemIndex(selectedIndex);
                }
            }

        }

        private void SetListBoxOldPostNamesSelectedItemIndex(int index)
        {
            // The guard keeps a -1 or out-of-range index from the new-name list from changing the
            // selection.
            if (index >= 0 && index < listBoxOldPostNames.Count)
            {
                listBoxOldPostNames.ClearSelected();
                listBoxOldPostNames.SelectedItem = listBoxOldPostNames.GetItem(index);
            }
        }

        private void PostNewNameListBoxSelectedIndexChanged(object sender, EditListBox.SelectionChangedEventArgs e)
        {
            // Mirrors a selection change in the new-name list to the same row of the old-name
            // list; the break makes this happen at most once per event.
            for (int i = 0; i < e.Items.Count; i++)
            {
                if (e.Items.IndexOf(i) != -1)
                {
                    SetListBoxOldPostNamesSelectedItemIndex(e.SelectedIndex);
                    break;
                }
            }
        }

        private int GetImageIndex(string pst, bool activePostProcessor)
        {
            int imageIndex;
            // Picks one of four icons by two facts: whether the post file exists on disk and
            // whether it is the machine's active post.
            if (activePostProcessor)
                imageIndex = File.Exists(pst) ? (int)ImageIndexes.CheckYesActive : (int)ImageIndexes.CheckNoActive;
            else
                imageIndex = File.Exists(pst) ? (int) ImageIndexes.CheckYes : (int) ImageIndexes.CheckNo;

            return imageIndex;
        }

        private int LoadPostProcessorListBoxes()
        {
            int count = machineCdPstFileData.MachCtrlDataPackage.CDs.Count();
            this.listBoxOldPostNames.RemoveAll();

            try
            {
                // The active post is matched by full path, ignoring case, against each listed
                // control definition's post.
                string activePostName = machineCdPstFileData.MachCtrlDataPackage.PostFile.File;

                foreach (ControlDefinition cd in machineCdPstFileData.MachCtrlDataPackage.CDs)
                {
                    // When lathe is selected, mill-turn control definitions are listed as well.
                    if (SelectedControlDefintionType == cd.CtrlType.Value || (SelectedControlDefintionType == CtrlDef.CTRLLATHE && cd.CtrlType.Value == CtrlDef.CTRLMILLTURN))
                    {
                        string pstPath = cd.Pst.File;

                        bool activePostProcessor = string.Compare(activePostName, pstPath, StringComparison.OrdinalIgnoreCase) == 0;
                        int imageIndex = GetImageIndex(pstPath, activePostProcessor);

                        // Each entry carries the post file data, its control type and the chosen
                        // icon; its UpdatedFile later records a rename.
                        PostFileEntry pfe = new PostFileEntry(cd.Pst, cd.CtrlType.Value, imageIndex, activePostProcessor);
                        postFileEntryList.Add(pfe);
                    }
                }
                // Binding only when entries exist leaves the lists empty when no definition
                // matches the filter; the old-name list was already emptied by RemoveAll above.
                if (postFileEntryList.Any())
                {
                    listboxNewPostNames.SetDataSource(postFileEntryList);
                    listBoxOldPostNames.SetDataSource(postFileEntryList);
                }
            }
            catch (Exception e)
            {
                // Any error while listing is shown with the XML name, and entries added before the
                // error stay in postFileEntryList.
                string msgTitle = Resources.IdsErrError;
                string msg = Resources.IdsErrLoadList + "\n" + Program.MachineDataXml;
                DisplayMsg(msgTitle, msg + "\n" + e.Message, MessageBoxIcon.Error);
            }

            // Returns the number of entries now in postFileEntryList.
            return postFileEntryList.Count;
        }

        private void LoadFormStrings()
        {
            this.Text = Resources.IdsMainformtitle;

            this.labelFilenameMD.Text = Resources.IdsLabelMachinefile;
            this.labelCDfilename.Text = Resources.IdsLabelControlfile;
            this.labelPST.Text = Resources.IdsLabelPostfiles;
            this.groupBoxFilter.Text = Resources.IdsLabelFilter;
            this.labelRenameTo.Text = Resources.IdsLabelRenameto;
        }

        private void LoadStringsToolTips()
        {
            this.toolTip.SetToolTip(btnApply, Resources.IdsTtBtnApply);
            this.toolTip.SetToolTip(btnExit, Resources.IdsTtBtnCancel);
            this.toolTip.SetToolTip(btnHelp, Resources.IdsTtBtnHelp);
            this.toolTip.SetToolTip(this.groupBoxFilter, Resources.IdsTtGrpbpxFilter);
            this.toolTip.SetToolTip(this.radioButtonMMD, Resources.IdsTtBtnMmd);
            this.toolTip.SetToolTip(this.radioButtonRMD, Resources.IdsTtBtnRmd);
            this.toolTip.SetToolTip(this.radioButtonLMD, Resources.IdsTtBtnLmd);
            this.toolTip.SetToolTip(this.radioButtonWMD, Resources.IdsTtBtnWmd);
            this.toolTip.SetToolTip(this.btnBrowseForFolderMD, Resources.IdsTtBtnBrowsefolderMd);
            this.toolTip.SetToolTip(this.comboBoxFilesMD, Resources.IdsTtComboboxFilesMd);
            this.toolTip.SetToolTip(this.textBoxCDfilename, Resources.IdsTtTxtboxFilenameCd);
            this.toolTip.SetToolTip(this.textBoxCD, Resources.IdsTtTxtboxFilenameCd);
            this.toolTip.SetToolTip(this.listBoxOldPostNames, Resources.IdsTtListboxPosts);
            this.toolTip.SetToolTip(this.listboxNewPostNames, Resources.IdsTtListboxPostsRename);
            this.toolTip.SetToolTip(btnConfig, Resources.IdsTtConfiguration);
            this.toolTip.SetToolTip(btnViewLog, Resources.IdsTtViewLogfile);
            this.toolTip.SetToolTip(btnCreateZip, Resources.IdsTtCreateZipfile);
        }

        private void RenameFormLoad(object sender, EventArgs e)
        {
            LoadFormStrings();
            LoadStringsToolTips();

            // The last machine file is preselected only if it still exists. Otherwise
            // currentFolderMd stays empty and LoadMachineDefinitionFileComboBox falls back to the
            // shared CNC_MACHINES folder.
            string lastMachDefFilename = AppConfigData.LastFile;
            if (File.Exists(lastMachDefFilename))
            {
                currentFileMd = Path.GetFileName(lastMachDefFilename);
                currentFolderMd = Path.GetDirectoryName(lastMachDefFilename);
            }

            //
            // Set previous FileTypeFilter
            //
            int index;
            // FileTypeFilter is assigned before the radio button is checked. The CheckedChanged
            // handler therefore sees the same mask, only sets SelectedControlDefintionType, and
            // does not load files before the folder is known.
            FileTypeFilter = GetLastFileTypeFilter(out index);
            SetMachineTypeFilterRadioButtons(index);

            //
            // Prepare report / log file
            //
            string logFilename = AppConfigData.ReportFileFolder;

            // A missing report folder sends the log to the temp folder instead.
            if (!Directory.Exists(logFilename))
                logFilename = AppConfigData.TempFolder;
            
            LogFilename = Path.Combine(logFilename, Program.LogFilename);
            Logging.SetDefaultLogFileName(LogFilename);

            // With an empty chookFolder the XML name is resolved against the current directory.
            AdditionalPostFileRelatedExtensions = GetAdditionalPostFileRelatedExtensions(Path.Combine(chookFolder, additionalPostFileExtensionsXml));
            AdditionalPostFileRelatedExtensions.AddRange(additionalPostExtensions);

            // Zip creation stays off until files are found; LoadMachineDefinitionFileComboBox
            // turns it on when the folder has matches, and LoadFileDataToForm sets it again per
            // file.
            CreateNewZipAllowed = false;
            RestoreFormPosition();
            // Called last, after the filter and log are ready, because selecting a file in the
            // combo box loads it and writes to the log.
            LoadMachineDefinitionFileComboBox(currentFolderMd, currentFileMd);
        }

        private void RenameFormShown(object sender, EventArgs e)
        {
            // Check to see if we are asked to not show this form (config control)
            // and use the AppConfigData.DoNotShowAgain boolean
            if (!AppConfigData.DoNotShowAgain)
            {
                // The zip button blinks while the modal backup warning is open and stops when it
                // closes.
                HighlightZipButton(true);
                FrmBackupWarning frm = new FrmBackupWarning { StartPosition = FormStartPosition.CenterParent };
                frm.ShowDialog();
                HighlightZipButton(false);
            }
        }

        private void HighlightZipButton(bool state)
        {
            // The false branch relies on the timer made by an earlier true call.
            if (!state)
            {
                timer.Enabled = false;
                rectangleShape1.Visible = false;
                return;
            }

            // The frame sits 2 pixels up and left of the button and is 3 pixels larger each way: a
            // 75x23 button at (10,10) gets a 78x26 frame at (8,8).
            Size s = btnCreateZip.Size;
            Point p = btnCreateZip.Location;
            p.Offset(-2, -2);
            s.Width += 3;
            s.Height += 3;

            rectangleShape1.Location = p;
            rectangleShape1.Size = s;

            // Each tick flips the frame's visibility, so it blinks every 500 ms.
            timer = new Timer();
            timer.Tick += (o, e) =>
            {
                rectangleShape1.Visible = !rectangleShape1.Visible;
            };
            timer.Interval = 500;
            timer.Enabled = true;
        }

        private void RenameFormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved once closing is final, whichever button closed the form.
            SaveLastMachineFilename();
            SaveLastFileTypeFilter();
            SaveFormPosition();
        }

        private void RenameFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing through OK skips the revert question; any other close runs AppShuttingDown.
            if (closedOk) {
                return;
            }

            AppShuttingDown();
        }

        /// <summary>
        /// Must be called after InitializeComponent(), if using the automatic resize function.
        /// </summary>
        private void RestoreFormPosition()
        {
            Rectangle flp = AppConfigData.GetFormPosition(this);
            int x = flp.X;
            int y = flp.Y;
            int w = flp.Width;
            int h = flp.Height;

            // A width or height of 0 from config keeps the current size, and neither may fall
            // below MinimumSize.
            if (w == 0)
                w = Width;
            if (h == 0)
                h = Height;

            if (w < MinimumSize.Width)
                w = MinimumSize.Width;
            if (h < MinimumSize.Height)
                h = MinimumSize.Height;

            // Screen.GetBounds returns the screen holding the point, or the nearest one. If x lies
            // outside it, the form moves 10 pixels inside that screen: a saved x of 3000 with one
            // 1920-wide screen at 0 becomes 10, and y becomes 10.
            Rectangle bounds = Screen.GetBounds(new Point(x, y));

            if (x < bounds.X || x > bounds.X + bounds.Width)
            {
                // Form was on another monitor. Placed on default monitor
                x = bounds.X + 10;
                y = bounds.Y + 10;
            }

            DesktopBounds = new Rectangle(x, y, w, h);
        }

        private void SaveFormPosition()
        {
            AppConfigData.SaveFormPosition(this);
        }

        private bool InitLog()
        {
            // Deletes the previous log and starts a new one with a timestamp in the invariant
            // culture; the result reports only whether the delete succeeded.
            bool result = Logging.DeleteLog(LogFilename);
            Logging.Write(DateTime.Now.ToString(CultureInfo.InvariantCulture));
            return result;
        }

        private bool SaveLog()
        {
            bool result = true;
            string reportFilename;
            // The report goes in the log's folder, or in the current directory when the log path
            // has no folder. An existing report is deleted first so the move has a free target.
            // Any exception gives false and leaves the log where it is.
            string path = Path.GetDirectoryName(LogFilename);

            if (!string.IsNullOrWhiteSpace(path))
            {
                reportFilename = Path.Combine(path, Program.ReportFilename);
            }
            else
            {
                reportFilename = Program.ReportFilename;
            }

            try
            {
                File.Delete(reportFilename);
                File.Move(LogFilename, reportFilename);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        private void ShowLog()
        {
            string logfilename = string.Empty;

            // After a successful Apply the report is opened: a log at folder\name.log maps to
            // folder\name.REPORT. Otherwise the live log is shown. Nothing opens when the chosen
            // file does not exist.
            if (AnyUpdatesApplied)
            {
                string path = Path.GetDirectoryName(LogFilename);
                string name = Path.GetFileNameWithoutExtension(LogFilename);
                if (!string.IsNullOrWhiteSpace(path) && !string.IsNullOrWhiteSpace(name))
                {
                    logfilename = Path.Combine(path, name) + ".REPORT";
                }
            }
            else
            {
                logfilename = LogFilename;
            }

            if (File.Exists(logfilename))
            {
                FrmViewLog frmViewLog = new FrmViewLog(logfilename);
                frmViewLog.ShowDialog();
            }
        }

        /// <summary>
        /// Get last used file type filter from app config
        /// </summary>
        private string GetLastFileTypeFilter(out int index)
        {
            // Default index 1 is the MMD mask. The saved value is upper-cased and matched exactly:
            // "*.mcam-lmd" gives index 3 and "*.MCAM-LMD". An empty or unknown value keeps index
            // 1.
            index = 1;

            string filter = AppConfigData.FileTypeFilter;
            if (filter != string.Empty)
            {
                for (int i = 0; i < fileFilterMask.Count; i++)
                {
                    if (filter.ToUpper() == fileFilterMask[i])
                    {
                        index = i;
                        break;
                    }
                }
            }
            return fileFilterMask[index];
        }
        /// <summary>
        /// Save file type filter in app config
        /// </summary>
        private void SaveLastFileTypeFilter()
        {
            // Stores the list's own spelling of the current mask; a mask not in the list leaves
            // the saved value unchanged.
            foreach (string s in fileFilterMask)
            {
                if (string.Compare(s, FileTypeFilter, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    AppConfigData.FileTypeFilter = s;
                    break;
                }
            }
        }

        private void SaveLastMachineFilename()
        {
            // SelectedValue is the FullName member, so the full path is stored.
            if (finalResult && comboBoxFilesMD.SelectedIndex != -1)
            {
                AppConfigData.LastFile = comboBoxFilesMD.SelectedValue.ToString();
            }
        }

        private void SetMachineTypeFilterRadioButtons(int index)
        {
            // Checking a button raises MachDefRadioButtonFilterCheckedChanged. Any index outside 1
            // to 4, such as 0 for the ? mask or -1, unchecks all four and leaves
            // SelectedControlDefintionType as it was.
            switch (index)
            {
                case 1:
                    radioButtonMMD.Checked = true;
                    break;
                case 2:
                    radioButtonRMD.Checked = true;
                    break;
                case 3:
                    radioButtonLMD.Checked = true;
                    break;
                case 4:
                    radioButtonWMD.Checked = true;
                    break;
                default:
                    radioButtonMMD.Checked = false;
                    radioButtonRMD.Checked = false;
                    radioButtonLMD.Checked = false;
                    radioButtonWMD.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// Handles CheckedChanged of the machine type filter radio buttons.
        /// </summary>
        private void MachDefRadioButtonFilterCheckedChanged(object sender, EventArgs e)
        {
            RadioButton c = sender as RadioButton;
            string newFileMask = string.Empty;

            // Only the button that becomes checked counts; the one it unchecks is passed over.
            if (c != null && c.Checked)
            {
                switch (c.Name)
                {
                    case "radioButtonMMD":
                        newFileMask = "*.MCAM-MMD";
                        SelectedControlDefintionType = (int) ControlDefinitionType.MachiningCenter;
                        break;
                    case "radioButtonRMD":
                        newFileMask = "*.MCAM-RMD";
                        SelectedControlDefintionType = (int) ControlDefinitionType.Router;
                        break;
                    case "radioButtonLMD":
                        newFileMask = "*.MCAM-LMD";
                        SelectedControlDefintionType = (int) ControlDefinitionType.Turning;
                        break;
                    case "radioButtonWMD":
                        SelectedControlDefintionType = (int) ControlDefinitionType.WireEtching;
                        newFileMask = "*.MCAM-WMD";
                        break;
                }

                // An empty mask comes only from an unknown sender name, and an unchanged mask
                // needs no reload, so both are skipped.
                if (newFileMask != FileTypeFilter && newFileMask != string.Empty)
                {
                    // An enabled Apply button means unapplied edits, so the user is asked before
                    // they are dropped.
                    if (btnApply.Enabled && !AskDiscardChanges())
                    {
                        // Kept edits keep the loaded filter: its button and type come back.
                        SetMachineTypeFilterRadioButtons(fileFilterMask.IndexOf(FileTypeFilter));
                        return;
                    }

                    // The folder is reloaded with no preferred file, so the first matching file is
                    // selected and loaded.
                    FileTypeFilter = newFileMask;
                    LoadMachineDefinitionFileComboBox(currentFolderMd, string.Empty);
                }
            }
        }

        private bool CheckForRequiredSupportFiles()
        {
            string chookDatabase = Program.TheDataDll;

            // The native call writes the folder into a 260-character buffer whose capacity is
            // passed along. Any exception shows the data DLL name and returns false.
            StringBuilder datadir = new StringBuilder(260);
            try
            {
                CHookInterop.GetCHookDir(datadir, datadir.Capacity);
                chookFolder = datadir.ToString();
            }
            catch
            {
                MessageBox.Show("Required file was NOT Found! ->\n" + chookDatabase, "FATAL ERROR!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects any character that is invalid in a file name or in a path. Because the file-name
        /// set includes both slash characters, any text with a folder part also fails here.
        /// </summary>
        private bool IsFilePathAndNameOk(string filename)
        {
            // Check for invalid characters
            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                filename.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clean up full path of filename if it contains invalid chars.
        /// Add/corrects extension to filename.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="ext"></param>
        private void FixUpFilename(ref string filename, string ext)
        {
            // Invalid characters are removed from the name and the folder separately, and the two
            // are rejoined only if something was removed. Example: NEW|CTRL with ext .mcam-control
            // gives the name NEWCTRL and an empty folder, so the result is NEWCTRL.mcam-control. A
            // blank name returns unchanged, without the extension.
            bool changed = false;

            //
            // Check for invalid characters. Names may contain
            // characters such as pipes that are not allowed
            // in file names. Must replace them.
            //

            var directory = Path.GetDirectoryName(filename);
            string name = Path.GetFileName(filename);
            if (string.IsNullOrWhiteSpace(name))
                return;

            // Check for invalid file name characters
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(c.ToString(CultureInfo.InvariantCulture), string.Empty);
                }
                changed = true;
            }

// ReSharper disable ConditionIsAlwaysTrueOrFalse
            if (directory != null)
// ReSharper restore ConditionIsAlwaysTrueOrFalse
            {
                // Check for invalid path characters
                if (directory.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    foreach (char c in Path.GetInvalidPathChars())
                    {
                        directory = directory.Replace(c.ToString(CultureInfo.InvariantCulture), string.Empty);
                    }
                    changed = true;
                }

                if (changed)
                {
                    filename = Path.Combine(directory, name);
                }
            }

            //
            // Check for extension
            //
            if (SafeTrim(ext) != string.Empty && string.Compare(Path.GetExtension(filename), ext, StringComparison.OrdinalIgnoreCase) != 0)
            {
                // The extension is appended whenever the current one differs, ignoring case, so
                // NAME.txt with .mcam-control becomes NAME.txt.mcam-control.
                filename = filename + ext;
            }
        }

        /// <summary>
        /// Clean up full path of filename if it contains invalid chars.
        /// </summary>
        /// <param name="filename"></param>
        private void FixUpFilenamePost(ref string filename)
        {
            // Same cleanup as FixUpFilename, but the extension is left as it is.
            bool changed = false;

            //
            // Check for invalid characters. Names may contain
            // characters such as pipes that are not allowed
            // in file names. Must replace them.
            //
            var directory = Path.GetDirectoryName(filename);
            string name = Path.GetFileName(filename);
            if (string.IsNullOrWhiteSpace(name))
                return;
            
            // Check for invalid file name characters
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(c.ToString(CultureInfo.InvariantCulture), string.Empty);
                }
                changed = true;
            }

// ReSharper disable ConditionIsAlwaysTrueOrFalse
            if (directory != null)
// ReSharper restore ConditionIsAlwaysTrueOrFalse
            {
                // Check for invalid path characters
                if (directory.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    foreach (char c in Path.GetInvalidPathChars())
                    {
                        directory = directory.Replace(c.ToString(CultureInfo.InvariantCulture), string.Empty);
                    }
                    changed = true;
                }

                if (changed)
                {
                    filename = Path.Combine(directory, name);
                }
            }
        }

        private void RenamePostProcessorRelatedFile(string oldName, string newName, string relExt)
        {
            // Looks beside the old post for a file with the same base name and extension relExt,
            // and renames it to the new post's base name in the same folder. Example: old
            // P\MILL.pst, new LATHE.pst and relExt psb turn P\MILL.psb into P\LATHE.psb.
            string source = Path.GetDirectoryName(oldName);
            string sourceName = Path.GetFileNameWithoutExtension(oldName);
            string postExtension = Path.GetExtension(oldName);
            
            if (string.IsNullOrWhiteSpace(source) || string.IsNullOrWhiteSpace(sourceName))
                return;

            // Make sure that extension starts with period
            string newExtension = relExt.Trim();
            // relExt from config may lack the period: psb becomes .psb.
            newExtension = newExtension.StartsWith(".") ? newExtension : "." + newExtension;

            string[] pbList = Directory.GetFiles(source, sourceName + newExtension);

            if (pbList.Length != 0)
            {
                string sourceFile = Path.Combine(source, sourceName) + newExtension;

                string destinationName = Path.GetFileNameWithoutExtension(newName);

                if (string.IsNullOrWhiteSpace(destinationName))
                    return;

                // Mismatched pairs are skipped: a .pst post never takes a .mcbpost along, and a
                // .mcpost never takes a .psb.
                if ((string.Compare(postExtension, ".pst", StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(newExtension, ".mcbpost", StringComparison.OrdinalIgnoreCase) == 0) ||
                    (string.Compare(postExtension, ".mcpost", StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(newExtension, ".psb", StringComparison.OrdinalIgnoreCase) == 0))
                {
                    return;
                }

                // The destination stays in the old post's folder even if newName names another
                // folder.
                string destinationFile = Path.Combine(source, destinationName) + newExtension;

                // CopyInsteadOfRename from config is passed through to FileUpdater.RenameFile. The
                // outcome is logged but not returned, so a failed related rename does not fail the
                // post rename.
                bool renameResult = FileUpdater.RenameFile(sourceFile, destinationFile, AppConfigData.CopyInsteadOfRename);

                Logging.Write((renameResult ? Resources.IdsMsgRenamedTo : Resources.IdsMsgErrorRenamingPsb));
                Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, sourceFile));
                Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, destinationFile));
            }
        }

        private bool AskUserAbort(string msg)
        {
            // Falls back to a fixed title when the resource string is empty; Yes means stop.
            string title = Resources.IdsMsgAbort;
            if (string.IsNullOrEmpty(title))
                title = "Abort?";

            return (MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
        }

        private void LogApplyFileUpdatesMessage(string funcName, bool result)
        {
            string errorMsgLabel = Resources.IdsApplyUpdates;
            // A failure of RenameControlFile logs "<error> - <label>: RenameControlFile => False";
            // success omits the error prefix.
            Logging.Write(string.Format("{0}{1}: {2} => {3}", result ? string.Empty : Resources.IdsErrError + " - ", errorMsgLabel, funcName, result));
        }

        private bool ApplyFileUpdates(ChangeFiles changeFiles)
        {
            //
            // Process all the necessary file renames
            //
            // We go in this order to make it easier
            // to fix up the files if an error occurs
            // during file updates.
            //

            bool result = true;

            // Renames come first so the reference updates below can write into the files under
            // their new names. After each failing step the user chooses: Yes stops with false, No
            // goes on with the result already false.
            if (changeFiles.HasPostNameChanges)
            {
                if (!RenamePostProcessorFiles(changeFiles))
                {
                    result = false;
                    LogApplyFileUpdatesMessage("RenamePostProcessorFiles", result);

                    if (AskUserAbort(Resources.IdsMsgErrorProcessingPst))
                    {
                        Logging.Write(Resources.IdsMsgErrorAbortedProcessingPst);
                        return result;
                    }
                }
            }

            if (changeFiles.HasControlNameChange)
            {
                if (!RenameControlFile(changeFiles))
                {
                    result = false;
                    LogApplyFileUpdatesMessage("RenameControlFile", result);

                    if (AskUserAbort(Resources.IdsMsgErrorProcessingCd))
                    {
                        Logging.Write(Resources.IdsMsgErrorAbortedProcessingCd);
                        return result;
                    }
                }
            }

            if (changeFiles.HasMachineNameChange)
            {
                if (!RenameMachineFile(changeFiles))
                {
                    result = false;
                    LogApplyFileUpdatesMessage("RenameMachineFile", result);

                    if (AskUserAbort(Resources.IdsMsgErrorProcessingMd))
                    {
                        Logging.Write(Resources.IdsMsgErrorAbortedProcessingMd);
                        return result;
                    }
                }
            }

            // Post references live in the control file, which is at its new path if the control
            // rename above succeeded.
            if (changeFiles.HasPostNameChanges)
            {
                if (!UpdatePostProcessorNameInControlFile(changeFiles))
                {
                    result = false;
                    LogApplyFileUpdatesMessage("UpdatePostProcessorNameInControlFile", result);

                    if (AskUserAbort(Resources.IdsMsgErrorProcessingCd))
                    {
                        // Lets not touch the machine file since
                        // there may be other cd in the file that don't agree
                        return result;
                    }
                }
            }

            if (changeFiles.HasControlNameChange)
            {
                if (!UpdateControlNameInMachineFile(changeFiles))
                {
                    result = false;
                    LogApplyFileUpdatesMessage("UpdateControlNameInMachineFile", result);

                    if (AskUserAbort(Resources.IdsMsgErrorProcessingMd))
                    {
                        return result;
                    }
                }
            }

            // HasActivePostNameChange may also have been set by RenamePostProcessorFiles when the
            // active post was renamed successfully.
            if (changeFiles.HasActivePostNameChange)
            {
                if (!UpdateActivePostProcessorNameInMachineFile(changeFiles))
                {
                    result = false;
                    LogApplyFileUpdatesMessage("UpdateActivePostProcessorNameInMachineFile", result);

                    if (AskUserAbort(Resources.IdsMsgErrorProcessingMd))
                    {
                        return result;
                    }
                }
            }

            //
            // Now fix up any control name references in the post processor files
            //

            if (changeFiles.HasControlNameChange)
            {
                PostTextFixUp postTextFixup = new PostTextFixUp();

                // Every listed post is scanned, renamed or not, because any of them may name the
                // control file; a renamed post is read at its new path.
                foreach (PostFileEntry pfe in GetPostProcessorsInList())
                {
                    string postFilename = string.IsNullOrEmpty(pfe.PostFileData.UpdatedFile) ? pfe.PostFileData.File : pfe.PostFileData.UpdatedFile;
                    List<string> lookAtKeys = new List<string>();

                    bool specialHandlingRequired = false;
                    if (pfe.TypeNameCd == "CTRL_MT")
                    {
                        // Has wizard style MT ctrl types only, scan both looking for references
                        specialHandlingRequired = true;
                    }

                    if (specialHandlingRequired)
                    {
                        lookAtKeys.Add("CTRL_MT_MILL");
                        lookAtKeys.Add("CTRL_MT_LATHE");
                    }
                    else
                    {
                        lookAtKeys.Add(pfe.TypeNameCd);
                    }

                    foreach (string type in lookAtKeys)
                    {
                        // Control names are passed without extension, so Mill.mcam-control to Mill
                        // 2.mcam-control replaces Mill with Mill 2. Any key with zero replacements
                        // marks the run failed, but the remaining posts are still processed.
                        int replaced = postTextFixup.FixPostTextReference(postFilename, type, Path.GetFileNameWithoutExtension(changeFiles.ControlFile.File), 
                                                                                              Path.GetFileNameWithoutExtension(changeFiles.ControlFile.UpdatedFile));
                        if (replaced == 0)
                            result = false;
                    }
                }
            }

            return result;
        }

        private List<PostFileEntry> GetUserAlteredPostProcessors()
        {
            List<PostFileEntry> items = new List<PostFileEntry>();

            // Counts rows in the new-name list but reads entries from the old-name list; the
            // shared data source makes both refer to the same entries. An entry counts only while
            // its UpdatedFile is non-empty.
            for (int i = 0; i < listboxNewPostNames.Items.Count; i++)
            {
                PostFileEntry pfe = listBoxOldPostNames.GetItem(i) as PostFileEntry;
                if (pfe != null && !string.IsNullOrEmpty(pfe.PostFileData.UpdatedFile))
                {
                    items.Add(pfe);
                }
            }

            return items;
        }

        private IEnumerable<PostFileEntry> GetPostProcessorsInList()
        {
            List<PostFileEntry> items = new List<PostFileEntry>();

            // Returns every listed entry in list order, including unaltered ones; an item that is
            // not a PostFileEntry is added as null.
            for (int i = 0; i < listboxNewPostNames.Items.Count; i++)
            {
                PostFileEntry pfe = listBoxOldPostNames.GetItem(i) as PostFileEntry;
                items.Add(pfe);
            }
            return items;
        }

        private bool RenamePostProcessorFiles(ChangeFiles changeFiles)
        {
            bool result = true;

            // Each post is renamed on its own; a failure sets the result to false, but the loop
            // goes on with the remaining posts.
            if (changeFiles.HasPostNameChanges)
            {
                Logging.Write("\n--- " + Resources.IdsMsgProcessPstFile + " ---");

                foreach (PostFileEntry pfe in changeFiles.PostFilesList)
                {
                    string sourceFile = pfe.PostFileData.File;
                    string destinationFile = pfe.PostFileData.UpdatedFile;

                    bool renameResult = FileUpdater.RenameFile(sourceFile, destinationFile, AppConfigData.CopyInsteadOfRename);

                    Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, sourceFile));
                    Logging.Write(string.Format("{0}", renameResult ? Resources.IdsMsgRenamedTo : Resources.IdsMsgErrorRenamingPst));
                    Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, destinationFile));

                    if (!renameResult)
                        result = false;

                    // Related files follow each post that was renamed, even after another post
                    // failed.
                    if (renameResult)
                    {
                        // Marks the machine file's active post reference for updating later in
                        // ApplyFileUpdates.
                        if (pfe.IsActivePost)
                        {
                            changeFiles.HasActivePostNameChange = true;
                        }

                        //
                        // Now that we've process the pst file
                        // we can deal with related files
                        //
                        foreach (string relatedFileExtension in AdditionalPostFileRelatedExtensions)
                        {
                            RenamePostProcessorRelatedFile(sourceFile, destinationFile, relatedFileExtension);
                        }
                    }
                }
            }
            else
                Logging.Write(Resources.IdsMsgNoPstFiles);

            return result;
        }

        private bool RenameControlFile(ChangeFiles changeFiles)
        {
            bool result = true;

            // The old name is logged even when no rename is needed; with no change the result
            // stays true.
            string file = changeFiles.ControlFile.File;
            Logging.Write("\n--- " + Resources.IdsMsgProcessCdFile + " ---");
            Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, file));

            if (changeFiles.HasControlNameChange)
            {
                string destinationFile = changeFiles.ControlFile.UpdatedFile;

                result = FileUpdater.RenameFile(file, destinationFile, AppConfigData.CopyInsteadOfRename);
                if (result)
                    Logging.Write(Resources.IdsMsgRenamedTo);
                else
                    Logging.Write(Resources.IdsMsgErrorProcessingCd);

                Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, destinationFile));
            }
            else
                Logging.Write(Resources.IdsMsgNoNameChange);

            return result;
        }
        
        private bool RenameMachineFile(ChangeFiles changeFiles)
        {
            bool result = true;

            string file = changeFiles.MachineFile.File;
            Logging.Write("\n--- " + Resources.IdsMsgProcessMdFile + " ---");
            Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, file));

            if (changeFiles.HasMachineNameChange)
            {
                string destinationFile = changeFiles.MachineFile.UpdatedFile;

                result = FileUpdater.RenameFile(file, destinationFile, AppConfigData.CopyInsteadOfRename);
                Logging.Write(result ? Resources.IdsMsgRenamedTo : Resources.IdsMsgErrorProcessingMd);
                Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, destinationFile));
            }
            else
                Logging.Write(Resources.IdsMsgNoNameChange);

            return result;
        }

        private bool UpdateControlNameInMachineFile(ChangeFiles changeFiles)
        {
            bool result = true;

            if (changeFiles.HasControlNameChange)
            {
                Logging.Write("\n--- " + Resources.IdsMsgUpdatingControlRef + " ---");

                //
                // Original OR updated machine name
                // was determined in ApplyRequestedFileChanges()
                //
                string file = changeFiles.HasMachineNameChange ? changeFiles.MachineFile.UpdatedFile : changeFiles.MachineFile.File;
                Logging.Write(string.Format("{0} {1}", Resources.IdsTargetFile, file));
                Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, changeFiles.ControlFile.File));
                Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, changeFiles.ControlFile.UpdatedFile));

                // FileUpdater.UpdateFileEntry receives the whole control file data, which carries
                // both the old and the new name.
                result = FileUpdater.UpdateFileEntry(file, changeFiles.ControlFile);
                if (result)
                    Logging.Write(string.Format("{0} => {1}", Resources.IdsFileUpdated, true));
                else
                    Logging.Write(Resources.IdsMsgErrorUpdatingCdInMd);
            }

            return result;
        }

        private bool UpdatePostProcessorNameInControlFile(ChangeFiles changeFiles)
        {
            bool result = true;

            if (changeFiles.HasPostNameChanges)
            {
                Logging.Write("\n--- " + Resources.IdsMsgUpdatingPstRef + " ---");

                // Original OR updated file name was determined earlier
                string file = changeFiles.HasControlNameChange ? changeFiles.ControlFile.UpdatedFile : changeFiles.ControlFile.File;
                Logging.Write(string.Format("{0} {1}", Resources.IdsTargetFile, file));

                // Each post reference is updated separately; a failure is logged and the remaining
                // references are still tried.
                foreach (PostFileEntry pfe in changeFiles.PostFilesList)
                {
                    if (FileUpdater.UpdateFileEntry(file, pfe.PostFileData))
                    {
                        Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, pfe.PostFileData.File));
                        Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, pfe.PostFileData.UpdatedFile));
                        Logging.Write(string.Format("{0} => {1}", Resources.IdsFileUpdated, true));
                    }
                    else
                    {
                        Logging.Write(Resources.IdsMsgErrorUpdatingPstRef2);
                        result = false;
                    }
                }
            }
            return result;
        }

        private bool UpdateActivePostProcessorNameInMachineFile(ChangeFiles changeFiles)
        {
            bool result = true;

            if (changeFiles.HasActivePostNameChange)
            {
                Logging.Write("\n--- " + Resources.IdsMsgUpdatingActivePstRef + " ---");

                //
                // Original OR updated machine name
                // was determined in ApplyRequestedFileChanges()
                //
                string file = changeFiles.HasMachineNameChange ? changeFiles.MachineFile.UpdatedFile : changeFiles.MachineFile.File;
                Logging.Write(string.Format("{0} {1}", Resources.IdsTargetFile, file));
                // Only file names are logged for the active post, while the update receives the
                // full data.
                Logging.Write(string.Format("{0} {1}", Resources.IdsOldName, Path.GetFileName(changeFiles.PostFile.File)));
                Logging.Write(string.Format("{0} {1}", Resources.IdsNewName, Path.GetFileName(changeFiles.PostFile.UpdatedFile)));

                result = FileUpdater.UpdateFileEntry(file, changeFiles.PostFile);
                if (result)
                    Logging.Write(string.Format("{0} => {1}", Resources.IdsFileUpdated, true));
                else
                    Logging.Write(Resources.IdsMsgErrorUpdatingActivePst);
            }
            return result;
        }

        private bool CheckForFilenameChanges(ChangeFiles changes, ICollection<string> filesToBackup)
        {
            //
            // For each item in listboxNew, check if it has a file name 
            // Looking for anything that changed
            //
            // Note that the postname is changed only
            // if it has a new path defined
            //
            bool hasPostNameChanges = false;
            bool hasControlChanges = false;
            bool hasMachineChanges = false;

            // Fills changes and filesToBackup in three stages: posts, then control file, then
            // machine file. A later stage also counts as changed when an earlier one forces its
            // references to be rewritten.
            List<PostFileEntry> postList = GetUserAlteredPostProcessors();
            hasPostNameChanges = postList.Any();

            if (hasPostNameChanges)
            {
                foreach (PostFileEntry pfe in postList)
                {
                    changes.PostFilesList.Add(pfe);
                    filesToBackup.Add(pfe.PostFileData.File);

                    if (pfe.IsActivePost)
                    {
                        // The active post's data comes from the package, and its new path from the
                        // edited entry.
                        changes.PostFile = machineCdPstFileData.MachCtrlDataPackage.PostFile;
                        changes.PostFile.UpdatedFile = pfe.PostFileData.UpdatedFile;
                        changes.HasActivePostNameChange = true; // saves us looking later
                    }
                }
            }

            // Validating with showError also strips a typed .mcam-control from the box and can
            // enable Apply.
            if (IsControlFilenameValid(textBoxCD, true))
            {
                changes.ControlFile = machineCdPstFileData.MachCtrlDataPackage.ControlFile;

                string newFilename = SafeTrim(textBoxCD.Text);
                // A base name gets the control extension: Mill 2 becomes Mill 2.mcam-control. It
                // is then compared, ignoring case, with the current file name, so
                // Mill.mcam-control against Mill 2.mcam-control counts as a change.
                if (!CheckControlFileExtension(newFilename))
                    newFilename += ".mcam-control";

                hasControlChanges = string.Compare(Path.GetFileName(machineCdPstFileData.MachCtrlDataPackage.ControlFile.File), newFilename, StringComparison.OrdinalIgnoreCase) != 0;
                if (hasControlChanges)
                {
                    FixUpFilename(ref newFilename, Path.GetExtension(machineCdPstFileData.MachCtrlDataPackage.ControlFile.File));
                    string directory = Path.GetDirectoryName(machineCdPstFileData.MachCtrlDataPackage.ControlFile.File) ?? string.Empty;
                    // The new control path keeps the original folder: C:\CNC\Mill.mcam-control
                    // with Mill 2 becomes C:\CNC\Mill 2.mcam-control.
                    machineCdPstFileData.MachCtrlDataPackage.ControlFile.UpdatedFile = Path.Combine(directory, newFilename);
                }

                // The control file counts as changed when changes reports a control rename or post
                // renames, because its post references are then rewritten; in that case it goes on
                // the backup list.
                if (changes.HasControlNameChange || changes.HasPostNameChanges)
                {
                    hasControlChanges = true;
                    changes.HasControlChange = true;

                    filesToBackup.Add(machineCdPstFileData.MachCtrlDataPackage.ControlFile.File);
                }
            }

            if (IsMachineFilenameValid(textBoxMD, true))
            {
                changes.MachineFile.File = machineCdPstFileData.MachCtrlDataPackage.MachineFile;

                string newFilename = SafeTrim(textBoxMD.Text);
                // For a .mcam-mmd machine file, Haas becomes Haas.mcam-mmd before the comparison.
                if (!CheckControlFileExtension(newFilename))
                    newFilename += Path.GetExtension(changes.MachineFile.File);

                hasMachineChanges = string.Compare(Path.GetFileName(machineCdPstFileData.MachCtrlDataPackage.MachineFile), newFilename, StringComparison.OrdinalIgnoreCase) != 0;
                if (hasMachineChanges)
                {
                    FixUpFilename(ref newFilename, Path.GetExtension(machineCdPstFileData.MachCtrlDataPackage.MachineFile));
                    string directory = Path.GetDirectoryName(machineCdPstFileData.MachCtrlDataPackage.MachineFile) ?? string.Empty;
                    // The new machine path keeps the original folder and is stored both in the
                    // package and in changes.
                    machineCdPstFileData.MachCtrlDataPackage.MachineFileUpdated = Path.Combine(directory, newFilename);
                    changes.MachineFile.UpdatedFile = machineCdPstFileData.MachCtrlDataPackage.MachineFileUpdated;
                }

                // The machine file is rewritten when it is renamed, when its control reference
                // changes or when its active post reference changes, and it is then backed up.
                if (changes.HasMachineNameChange || changes.HasControlNameChange || changes.HasActivePostNameChange)
                {
                    hasMachineChanges = true;
                    changes.HasMachineChange = true;

                    filesToBackup.Add(machineCdPstFileData.MachCtrlDataPackage.MachineFile);
                }
            }

            // Final tally if any changes are required
            return (hasPostNameChanges || hasControlChanges || hasMachineChanges);
        }

        private bool CreateFilesBackUpPackage(ChangeFiles changeFiles)
        {
            //
            // Create automatic file backup zip file
            //
            List<string> files = new List<string>();
            DotNetZipIt zip = new DotNetZipIt();

            // Only files that will be renamed or rewritten go into the zip, under their original
            // paths.
            if (changeFiles.HasMachineChange || changeFiles.HasMachineNameChange)
            {
                files.Add(changeFiles.MachineFile.File);
            }

            if (changeFiles.HasControlChange || changeFiles.HasControlNameChange)
            {
                files.Add(changeFiles.ControlFile.File);
            }

            if (changeFiles.HasPostNameChanges)
            {
                foreach (PostFileEntry pfe in changeFiles.PostFilesList)
                {
                    if (!string.IsNullOrEmpty(pfe.PostFileData.UpdatedFile))
                    {
                        files.Add(pfe.PostFileData.File);

                        //
                        // Check for related pb or psb file
                        //
                        string directory = Path.GetDirectoryName(pfe.PostFileData.File);
                        string name = Path.GetFileNameWithoutExtension(pfe.PostFileData.File);

                        // Each renamed post brings its paired file when present: MILL.pst adds
                        // MILL.psb, and MILL.mcpost adds MILL.mcbpost.
                        if (string.Compare(Path.GetExtension(pfe.PostFileData.File), ".pst", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            string pb = Path.Combine(directory, name) + ".psb";
                            if (File.Exists(pb))
                            {
                                files.Add(pb);
                            }
                        }
                        else if (string.Compare(Path.GetExtension(pfe.PostFileData.File), ".mcpost", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            string pb = Path.Combine(directory, name) + ".mcbpost";
                            if (File.Exists(pb))
                            {
                                files.Add(pb);
                            }
                        }
                    }
                }
            }
            // An empty return means no zip was made. ZipBackupFile then stays empty and IsBackedUp
            // is false, so no revert is offered later.
            ZipBackupFile = zip.CreateZipPackage(Path.Combine(AppConfigData.ZipBackupFolder, TempName), files);

            bool result = !string.IsNullOrEmpty(ZipBackupFile);
            Logging.Write((result ? string.Format("{0} -> {1}", Resources.IdsMsgCreatedBackupPackage, ZipBackupFile) : 
                                    string.Format("{0}", Resources.IdsMsgFailedBackupPackage)));
            return result;
        }

        /// <summary>
        /// Creates a zip package of the current machine definition and its related files.
        /// </summary>
        /// <param name="defaultFilename">Default name of the zip file</param>
        private void CreateZipPackage(string defaultFilename)
        {
            // Nothing loaded
            if (machineCdPstFileData == null) return;

            // Collects the machine file, the control file and each post of exactly the selected
            // type. It also adds every existing file with that post's base name and an extension
            // from AdditionalPostFileRelatedExtensions.
            var packageItems = new List<string>();
            var extensions = new List<string>();

            //
            // Add additional (related) file extensions from XML document
            // 
            if (AdditionalPostFileRelatedExtensions.Any())
                extensions.AddRange(AdditionalPostFileRelatedExtensions);

            packageItems.Add(machineCdPstFileData.MachCtrlDataPackage.MachineFile);
            packageItems.Add(machineCdPstFileData.MachCtrlDataPackage.ControlFile.File);

            foreach (ControlDefinition cd in machineCdPstFileData.MachCtrlDataPackage.CDs)
            {
                if (SelectedControlDefintionType == cd.CtrlType.Value)
                {
                    string postFilename = cd.Pst.File;
                    packageItems.Add(postFilename);

                    string directory = Path.GetDirectoryName(postFilename);
                    string name = Path.GetFileNameWithoutExtension(postFilename);
                    string ext = Path.GetExtension(postFilename);

                    foreach (string t in extensions)
                    {
                        string ext2 = t.Trim();
                        ext2 = ext2.StartsWith(".") ? ext2 : "." + ext2;

                        if (!string.IsNullOrWhiteSpace(directory) && !string.IsNullOrWhiteSpace(name))
                        {
                            // Mismatched pairs are skipped, as in RenamePostProcessorRelatedFile.
                            if ((string.Compare(ext, ".pst", StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(ext2, ".mcbpost", StringComparison.OrdinalIgnoreCase) == 0) ||
                                (string.Compare(ext, ".mcpost", StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(ext2, ".psb", StringComparison.OrdinalIgnoreCase) == 0))
                            {
                                continue;
                            }

                            string sourceFile = Path.Combine(directory, name) + ext2;
                            if (File.Exists(sourceFile))
                            {
                                packageItems.Add(sourceFile);
                            }
                        }
                    }
                }
            }

            if (packageItems.Any())
            {
                // The folder is chosen in this order: the saved zip folder, else the folder of
                // defaultFilename, else empty, which FileSaveAsDialog replaces with the shared
                // directory.
                string path = AppConfigData.NewZipPackageFolder;
                if (!Directory.Exists(path))
                {
                    string tempPath = Path.GetDirectoryName(defaultFilename);
                    if (!string.IsNullOrEmpty(tempPath) && Directory.Exists(tempPath))
                        path = tempPath;
                    else
                        path = string.Empty;
                }
            
                string title = Resources.IdsTitleSaveZip;
                // The dialog proposes the machine file's base name; an empty result means the user
                // cancelled and nothing is written.
                string fn = FileSaveAsDialog(title, path, Path.GetFileNameWithoutExtension(defaultFilename));
                if (!string.IsNullOrEmpty(fn))
                {
                    DotNetZipIt zip = new DotNetZipIt();
                    string package = zip.CreateZipPackage(fn, packageItems);
                    if (!string.IsNullOrEmpty(package))
                    {
                        // The folder is remembered only when a zip was produced.
                        AppConfigData.NewZipPackageFolder = Path.GetDirectoryName(fn);
                    }
                }
            }
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // closedOk tells RenameFormClosing not to offer a revert.
            closedOk = true;
            Close();
        }

        private void BtnApplyClick(object sender, EventArgs e)
        {
            // Apply is disabled whatever the outcome; new edits enable it again.
            finalResult = ApplyRequestedFileChanges();
            btnApply.Enabled = false;
        }

        private void BtnExitClick(object sender, EventArgs e)
        {
            Close();
        }

        private void BtnHelpClick(object sender, EventArgs e)
        {
            // The help file is looked up under the HELP subfolder of the folder the native call
            // returns. A missing DLL or entry point is reported and no help opens.
            StringBuilder workDir = new StringBuilder(260);
            try
            {
                CHookInterop.GetCurrentMCDir(workDir);
            }
            catch (System.DllNotFoundException)
            {
                CHookInterop.ReportFatalChookDllProblem(Resources.IdsErrdllnotfound);
                return;
            }
            catch (System.EntryPointNotFoundException)
            {
                CHookInterop.ReportFatalChookDllProblem(Resources.IdsErrdllentrynotfound);
                return;
            }

            CHookInterop.GetDialogHelp(Path.Combine(Path.Combine(workDir.ToString(), "HELP"), "McCHooks.CHM"), (int)GeneralConstants.DialogHelpId.CHookHelpTopicMdCdPstRename);
        }

        private void ZipItClick(object sender, EventArgs e)
        {
            // Creates zip file of applicable files of current machine def
            string path = Path.GetDirectoryName(CurrentMachDefFilename);
            string name = Path.GetFileNameWithoutExtension(CurrentMachDefFilename);
            // Example: C:\CNC\Haas.mcam-mmd gives C:\CNC\Haas, whose folder and base name seed the
            // save dialog. Nothing happens when no machine file has been chosen.
            if (!string.IsNullOrWhiteSpace(path) && !string.IsNullOrWhiteSpace(name))
            {
                string fullname = Path.Combine(path, name);
                CreateZipPackage(fullname);
            }
        }

        private void MachDefBrowseForFolderClick(object sender, EventArgs e)
        {
            string title = Resources.IdsSelectFolderMd;
            string path = labelCNCMachineFolder.Text;

            string folder = BrowseForFolder(title, path);

            // An empty path means the dialog was cancelled.
            if (folder != string.Empty)
            {
                LoadMachineDefinitionFileComboBox(folder, string.Empty);
            }
        }

        private void BtnViewLogClick(object sender, EventArgs e)
        {
            ShowLog();
        }

        private void BtnConfigClick(object sender, EventArgs e)
        {
            // The config dialog starts from the current machine folder.
            FrmConfig frm = new FrmConfig(currentFolderMd);
            frm.ShowDialog();
        }

        private bool CheckForValidActivePostProcessor()
        {
            // Succeeds when any control definition of exactly the selected type uses the active
            // post, matched by path ignoring case. If definitions of that type exist but none
            // matches, an error is shown and logged. With no definition of the type, false is
            // returned silently.
            bool found = false;
            int count = 0;
            string activePostName = machineCdPstFileData.MachCtrlDataPackage.PostFile.File;

            foreach (ControlDefinition cd in machineCdPstFileData.MachCtrlDataPackage.CDs)
            {
                if (SelectedControlDefintionType == cd.CtrlType.Value)
                {
                    count++;
                    if (string.Compare(activePostName, cd.Pst.File, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        found = true;
                    }
                }
            }

            if (!found && count > 0)
            {
                string msgTitle = Resources.IdsErrError;
                string msgTxt = string.Format("{0}\n> {1}\n{2}\n> {3}", Resources.IdsActivePst, activePostName, Resources.IdsActivePstInCd,
                                              machineCdPstFileData.MachCtrlDataPackage.ControlFile.File);

                DisplayMsg(msgTitle, msgTxt, MessageBoxIcon.Error);
                Logging.Write("\n" + msgTitle + "\n" + msgTxt);
            }

            return found;
        }

        private bool ApplyRequestedFileChanges()
        {
            string msgTitle, msg;

            // Determine each file's new file name, if required
            ChangeFiles changeFiles = new ChangeFiles();
            List<string> filesToBackup = new List<string>();
            // All new names are worked out first; nothing on disk changes unless this reports
            // changes.
            bool hasChanges = CheckForFilenameChanges(changeFiles, filesToBackup);

            bool result = true;

            if (hasChanges)
            {
                result = CreateFilesBackUpPackage(changeFiles);
                // If the backup fails, Yes aborts before any file is touched. No goes on without a
                // backup, so no revert can be offered.
                if (!result && AskUserAbort(Resources.IdsMsgFailedBackupPackage))
                {
                    return false;
                }

                result = ApplyFileUpdates(changeFiles);
                if (result)
                {
                    AnyUpdatesApplied = true;
                    btnOK.Enabled = true; // Once we have done an update, you should be able to press OK to exit, if nothing else is wanted.
                }
                else
                {
                    msgTitle = Resources.IdsErrError;
                    msg = Resources.IdsMsgFileProcessingErrors;
                    DisplayMsg(msgTitle, msg, MessageBoxIcon.Error);
                    Logging.Write("\n" + msgTitle + " > " + msg);

                    // The log of this failed Apply is shown, not the report of an earlier one.
                    AnyUpdatesApplied = false;
                    ShowLog();

                    // A revert is offered only when the backup zip exists.
                    if (IsBackedUp && AskRevertFileUpdateErrors())
                    {
                        RevertAllFiles();
                    }
                }
            }

            // Beep so you know it's done
            SystemSounds.Beep.Play();

            // We need to see what to display to the user
            if (hasChanges)
            {
                msgTitle = Resources.IdsProcessComplete;
                msg = result ? Resources.IdsMsgChangesucces : Resources.IdsMsgChangefailure;
            }
            else
            {
                msgTitle = Resources.IdsMsgNochanges;
                msg = Resources.IdsMsgNothingtodo;
            }

            DisplayMsg(msgTitle, msg, MessageBoxIcon.Information);
            Logging.Write("\n" + msgTitle);
            Logging.Write(msg);
            Logging.Write("\n" + Resources.IdsMsgEndLog);
            if (hasChanges)
            {
                if (result)
                {
                    // A successful run turns the log into the report and starts a new log; a
                    // failed run keeps the log in place.
                    SaveLog();
                    InitLog(); // Re set the log file
                }

                // Reload file
                string machDefFile = changeFiles.HasMachineNameChange ? changeFiles.MachineFile.UpdatedFile : changeFiles.MachineFile.File;
                // Reloads from the new machine path when the file was renamed, so the form matches
                // the files on disk.
                ReLoadFiles(machDefFile);
            }
            return result;
        }

        private bool AskRevertFileUpdateErrors()
        {
            string msgTitle = Resources.IdsRevertFiles;
            StringBuilder msgText = new StringBuilder();

            // Error during file updates encountered
            msgText.Append(Resources.IdsMsgFileProcessingErrors);
            msgText.Append("\n");
            msgText.Append(Resources.IdsMsgRestoreFiles);

            return MessageBox.Show(msgText.ToString(), msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private bool AskRevertFileOnExit()
        {
            string msgTitle = Resources.IdsConfirmExit;
            StringBuilder msgText = new StringBuilder();

            // Still in apply mode - ask to revert files
            msgText.Append(Resources.IdsUpdatesWereApplied);
            msgText.Append("\n");
            msgText.Append(Resources.IdsDiscardUpdates);

            return MessageBox.Show(msgText.ToString(), msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void AppShuttingDown()
        {
            // User wants to exit - but changes were still pending.
            if (btnApply.Enabled && IsBackedUp && AskRevertFileOnExit())
            {
                RevertAllFiles();
            }
        }

        private bool RevertAllFiles()
        {
            bool result = false;
            // Restores from the backup zip through DotNetZipIt.UnZipFiles. Without a backup the
            // result is false and the failure message is shown.
            if (IsBackedUp)
            {
                DotNetZipIt zipHandler = new DotNetZipIt();
                result = zipHandler.UnZipFiles(ZipBackupFile);
            }

            string msgTitle = Resources.IdsRevertFiles;
            string msg = result ? Resources.IdsOriginalFilesRestored : Resources.IdsErrOriginalFilesRestore;

            DisplayMsg(msgTitle, msg, result ? MessageBoxIcon.Information : MessageBoxIcon.Hand);
            Logging.Write("\n" + msgTitle + " - " + msg + "\n> " + ZipBackupFile);
            return result;
        }

        /// <summary>
        /// Control definition file name. Handles KeyDown event.
        /// </summary>
        private void ControlDefFilenameTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Display only, ignore all keys
            e.Handled = true;
        }
        /// <summary>
        /// Control definition file name. Handles KeyPress event.
        /// </summary>
        private void ControlDefFilenameTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Display only, ignore all keys
            e.Handled = true;
        }
        /// <summary>
        /// Control definition file name. Handles KeyUp event.
        /// </summary>
        private void ControlDefFilenameTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Display only, ignore all keys
            e.Handled = true;
        }

        /// <summary>
        /// Reload files available in comboBox
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="filename"></param>
        /// <returns>Text of the selected entry, or empty if no machine file was found</returns>
        private string LoadMachineDefinitionFileComboBox(string folder, string filename)
        {
            // A missing folder, including the empty one at first start, falls back to CNC_MACHINES
            // under the shared directory.
            if (!Directory.Exists(folder))
                folder = Path.Combine(SettingsManager.SharedDirectory, "CNC_MACHINES");

            currentFolderMd = folder;
            labelCNCMachineFolder.Text = folder;

            // get file names by file type from folder
            comboBoxFilesMD.DataSource = null;
            DirectoryInfo df = new DirectoryInfo(folder);
            // Lists files directly in the folder that match FileTypeFilter; subfolders are not
            // searched.
            var fileList = df.GetFiles(FileTypeFilter, SearchOption.TopDirectoryOnly).Select(f => new { FullName = f.FullName, FileName = f.Name }).ToList();

            if (fileList.Any())
            {
                // The handler is detached while binding, so the automatic selection from setting
                // DataSource does not load a file. Reattaching it after SelectedIndex = -1 makes
                // the assignment below raise exactly one load.
                comboBoxFilesMD.SelectedIndexChanged -= MachDefFilesComboBoxSelectedIndexChanged;
                comboBoxFilesMD.ValueMember = "FullName";
                comboBoxFilesMD.DisplayMember = "FileName";
                comboBoxFilesMD.DataSource = fileList;

                comboBoxFilesMD.SelectedIndex = -1;
                comboBoxFilesMD.SelectedIndexChanged += MachDefFilesComboBoxSelectedIndexChanged;

                int selectedIndex = 0;
                // The requested file is preselected if it exists in the folder, else the first
                // entry is used. With files A and B and filename b.mcam-mmd, the match ignores
                // case and index 1 is chosen.
                if (!string.IsNullOrEmpty(filename) && File.Exists(Path.Combine(folder, filename)))
                {
                    // Try to select what was being worked with
                    for (int i = 0; i < fileList.Count; i++ )
                    {
                        if (string.Compare(fileList[i].FileName, filename, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            selectedIndex = i;
                            break;
                        }
                    }
                }
                comboBoxFilesMD.SelectedIndex = selectedIndex;

                btnCreateZip.Enabled = true;
                return comboBoxFilesMD.Items[selectedIndex].ToString();
            }
            else
            {
                #region No machine definitions found

                comboBoxFilesMD.DataSource = null; // This will also clear the SelectedItem & SelectedValue of whatever there may have been

                // Everything from the previous machine is cleared, so none of its names remain
                // shown.
                postFileEntryList.Clear();
                // Clear textfield on the form
                textBoxCDfilename.Text = string.Empty;
                textBoxMD.Text = string.Empty;
                textBoxCD.Text = string.Empty;
                listBoxOldPostNames.RemoveAll();

                string msgTitle = Resources.IdsErrWarning;
                string msg = Resources.IdsMsgNoMdInFolder + "\n" + folder + "  ";
                DisplayMsg(msgTitle, msg, MessageBoxIcon.Information);

                btnCreateZip.Enabled = false; // No data was loaded, disables the Create Zip file button
                return string.Empty;

                #endregion
            }
        }

        /// <summary>
        /// Handles form combo box SelectedIndexChanged event.
        /// </summary>
        private void MachDefFilesComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Also fires with no selection during rebinding; that case is ignored.
            if (comboBoxFilesMD.SelectedItem == null)
                return;
            
            FileUtils fileUtils = new FileUtils();

            // Only want to process files of a valid version
            if (fileUtils.IsValidVersion(comboBoxFilesMD.SelectedValue.ToString()))
            {
                // Selected machine file name
                CurrentMachDefFilename = comboBoxFilesMD.SelectedValue.ToString();
                LoadFileDataToForm(CurrentMachDefFilename);
            }
            else
            {
                // An unsupported file clears the form and disables Apply.
                ClearDataOnForm();
                btnApply.Enabled = false;
            }
        }

        private bool InterrogateMachineDefinitionToXml(string machFilename, string xmlFilename, out string ctrlFilename)
        {
            // The native scan writes the machine and control data to xmlFilename and returns the
            // control file name through a 512-character buffer. retVal stays -1 when the machine
            // file is missing or the call throws, and the method then returns false.
            int retVal = -1;
            string errMsg = string.Empty;
            string filename = string.Empty;

            // Scan Machine definition
            if (File.Exists(machFilename))
            {
                try
                {
                    StringBuilder filenameBuffer = new StringBuilder(512);

                    retVal = CHookInterop.GetMachineAndControlFileData(machFilename, xmlFilename, filenameBuffer, 512);
                    filename = filenameBuffer.ToString();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    MessageBox.Show("InterrogateMachineDefinition\n" + errMsg, Resources.IdsErrErrorFatal, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (retVal == (int)GeneralConstants.McamPostAssessorExecRetVal.InitSuccess)
            {
                Logging.Write("\n" + Resources.IdsScannedFile + " > " + machFilename + "\n");
            }
            else if (retVal == (int)GeneralConstants.McamPostAssessorExecRetVal.ErrorDocNotFound)
            {
                // When the scan names a missing document, that name is logged and shown; otherwise
                // the error text, possibly empty, is only logged.
                if (!string.IsNullOrEmpty(filename))
                {
                    string msgTitle = Resources.IdsErrFilenotexists;
                    Logging.Write("\n" + msgTitle + " > " + filename + "\n");
                    MessageBox.Show(msgTitle + "\n" + filename, Resources.IdsErrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    Logging.Write("\n" + Resources.IdsErrError + " - InterrogateMachineDefinition -\n" + machFilename + "\n" + errMsg);
                }
            }

            // ctrlFilename is set on every path and is empty when the scan gave no name;
            // LoadFileDataToForm uses it even after a failed scan.
            ctrlFilename = filename;

            return retVal == (int)GeneralConstants.McamPostAssessorExecRetVal.InitSuccess;
        }

        private bool ReadMachineDataXml(string filename)
        {
            // Cleared first, so a failed read never leaves the previous machine's data in place.
            machineCdPstFileData = null;

            if (File.Exists(filename))
            {
                machineCdPstFileData = DeserializeObject<MdCdPst>(filename);
            }

            bool success = machineCdPstFileData != null;

            if (!success)
            {
                Logging.Write(Resources.IdsErrErrorFatal + " - ReadMachineDataXML -\n" + filename);
            }
            return success;
        }

        /// <summary>
        /// Handles Deserialization of XML data file to data object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filename"></param>
        private T DeserializeObject<T>(string filename) where T : class
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                // DTD processing is ignored and no resolver is set, so the reader fetches no
                // external resources named in the file.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (TextReader textReader = new StreamReader(filename))
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    return (T)deserializer.Deserialize(xmlReader);
                }
            }
            catch (FileNotFoundException) { }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // A missing file returns null quietly; any other error is shown and also returns null.
            return default(T);
        }

        private void ClearDataOnForm()
        {
            // Empties the shared post list as well as both list boxes, so
            // LoadPostProcessorListBoxes starts from zero entries.
            machineCdPstFileData = null;
            textBoxMD.Text = string.Empty;
            textBoxCD.Text = string.Empty;
            textBoxCDfilename.Text = string.Empty;
            postFileEntryList.Clear();
            listBoxOldPostNames.RemoveAll();
            listboxNewPostNames.RemoveAll();
        }

        private void LoadFileDataToForm(string machFilename)
        {
            // Zip creation stays off until the control file is confirmed to exist.
            CreateNewZipAllowed = false;
            ClearDataOnForm();

            // Run Machine Definition rename process and fill out data in ListBox,
            // if failed, we still need to try to load the control definition we found.
            string xmlPath = Path.Combine(Program.AppTempFolder, Program.MachineDataXml);
            // The log is reset before the scan so the scan messages open the new log.
            InitLog(); // Prepare for console messages

            string activeControlDefinition;
            if (InterrogateMachineDefinitionToXml(machFilename, xmlPath, out activeControlDefinition))
            {
                if (!ReadMachineDataXml(xmlPath))
                {
                    Logging.Write("ERROR! - ReadMachineDataXML ->\n" + xmlPath);
                    DisplayMsg("Error!", "\nReadMachineDataXML ->\n" + xmlPath, MessageBoxIcon.Error);
                }

                if (machineCdPstFileData != null)
                {
                    // OriginalMachineDefinitionFileName is set before the text box, so the
                    // TextChanged validator compares against this machine and not the previous
                    // one.
                    OriginalMachineDefinitionFileName = Path.GetFileName(machineCdPstFileData.MachCtrlDataPackage.MachineFile);
                    textBoxMD.Text = OriginalMachineDefinitionFileName;
                    // OriginalControlFileName is the full control path, or empty when the file is
                    // missing or its version is not accepted; posts are listed only in the first
                    // case.
                    OriginalControlFileName = LoadControlNameToForm(machineCdPstFileData.MachCtrlDataPackage.ControlFile.File);
                    if (File.Exists(OriginalControlFileName))
                    {
                        CheckForValidActivePostProcessor();
                        LoadPostProcessorListBoxes();
                        CreateNewZipAllowed = true; // So we can recreate the files
                    }
                }
            }
            else if (!string.IsNullOrEmpty(activeControlDefinition))
            {
                // After a failed scan the control name, if one was returned, is still shown, and
                // it is marked red when the file is missing.
                LoadControlNameToForm(activeControlDefinition);
            }
            // The text assignments above run the TextChanged validators, which can enable Apply.
            // textBoxCD, for example, is compared with the previous OriginalControlFileName before
            // it is replaced. So Apply is disabled last.
            btnApply.Enabled = false;
        }

        private void ReLoadFiles(string machFilename)
        {
            // Reloads the folder of machFilename with that file preselected, then reloads its data
            // when the combo box finds an entry exactly equal to machFilename.
            if (File.Exists(machFilename) && LoadMachineDefinitionFileComboBox(Path.GetDirectoryName(machFilename), Path.GetFileName(machFilename)) != string.Empty)
            {
                int index = comboBoxFilesMD.FindStringExact(machFilename);
                if (index != -1)
                {
                    comboBoxFilesMD.SelectedIndex = index;
                    CurrentMachDefFilename = machFilename;
                    LoadFileDataToForm(machFilename);
                }
            }
        }

        private string LoadControlNameToForm(string controlFilename)
        {
            controlFilename = SafeTrim(controlFilename);
            // The display box shows the full path as given, even when the file is missing.
            textBoxCDfilename.Text = controlFilename;

            FileUtils utils = new FileUtils();
            if (File.Exists(controlFilename) && utils.IsValidVersion(controlFilename))
            {
                textBoxCDfilename.ForeColor = originalForeColor;
                // The editable box holds the base name only. The MaxLength set below is 260 minus
                // the folder length, so a 6-character folder such as C:\CNC allows 254.
                textBoxCD.Text = Path.GetFileNameWithoutExtension(controlFilename);

                // Max length is max path - size of folder
                var tempDir = Path.GetDirectoryName(controlFilename);
                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (tempDir != null)
                    textBoxCD.MaxLength = 260 - tempDir.Length;
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                
                return controlFilename; // This the "Original" control file name
            }
            else
            {
                // A missing or unaccepted control file is shown in red, the edit box is emptied
                // and Apply is disabled.
                textBoxCDfilename.ForeColor = errorForeColor;
                textBoxCD.Text = string.Empty;
                btnApply.Enabled = false;
                return string.Empty; // no original control file name
            }
        }

        private string BrowseForFolder(string title, string path)
        {
            // Returns the chosen folder, or an empty string on cancel; an existing path is
            // preselected.
            string strFilename = string.Empty;
            FolderBrowserDialog frmFile = new FolderBrowserDialog();
            frmFile.ShowNewFolderButton = false;

            frmFile.Description = title;

            if (Directory.Exists(path))
                frmFile.SelectedPath = path;

            if (frmFile.ShowDialog() == DialogResult.OK)
            {
                strFilename = frmFile.SelectedPath;
            }
            return strFilename;
        }

        private string FileSaveAsDialog(string title, string path, string name)
        {
            string strFilename = string.Empty;
            SaveFileDialog frmFile = new SaveFileDialog();

            // A missing start folder falls back to the shared directory. The dialog offers zip
            // files first and returns an empty string on cancel.
            if (Directory.Exists(path))
                frmFile.InitialDirectory = path;
            else
                frmFile.InitialDirectory = SettingsManager.SharedDirectory;

            frmFile.Title = title;
            frmFile.FileName = name;
            frmFile.RestoreDirectory = true;
            frmFile.Filter = "Zip file (*.ZIP)|*.zip|All Files (*.*)|*.*";
            frmFile.FilterIndex = 1;
            if (frmFile.ShowDialog() == DialogResult.OK)
            {
                strFilename = frmFile.FileName;
            }
            return strFilename;
        }

        private bool IsFilenameValid(TextBox tbx, bool showError)
        {
            bool valid = false;

            // The trimmed text must be non-empty, contain no invalid path or name characters, and
            // have no folder part; MILL|2 fails.
            string fileToCheck = SafeTrim(tbx.Text);

            if (!string.IsNullOrEmpty(fileToCheck))
            {
                // ---------------------------------------
                // check for invalid file name or dir path
                // ---------------------------------------

                valid = IsFilePathAndNameOk(fileToCheck);

                if (valid)
                {
                    // there must be no higher level path in it
                    valid = Path.GetDirectoryName(fileToCheck) == string.Empty;
                }
            }
            // On failure with showError, the box is refocused, its text selected and the error
            // icon set. A valid result does not clear the icon here; the callers do.
            if (!valid && showError)
            {
                SystemSounds.Exclamation.Play();
                tbx.Focus();
                tbx.Select(0, tbx.Text.Length);
                string msg = Resources.IdsErrFilename;
                errorProvider.SetError(tbx, msg);
            }
            return valid;
        }

        private bool IsMachineFilenameValid(TextBox tbx, bool showError)
        {
            bool result = IsFilenameValid(tbx, showError);

            // A typed machine extension is stripped, so Haas.mcam-mmd becomes Haas. Setting Text
            // raises TextChanged, which runs this again; that second pass finds no extension.
            if (result && CheckMachineFileExtension(Path.GetExtension(tbx.Text)))
            {
                // Remove extension, the app will put it back on
                tbx.Text = Path.GetFileNameWithoutExtension(tbx.Text);
            }

            if (result)
            {
                errorProvider.SetError(tbx, string.Empty);
                // Compared as base names, ignoring case. A difference enables Apply, but a match
                // never disables it.
                MachineDefinitionFileNameChanged = string.Compare(SafeTrim(tbx.Text), Path.GetFileNameWithoutExtension(OriginalMachineDefinitionFileName), StringComparison.OrdinalIgnoreCase) != 0;
                if (MachineDefinitionFileNameChanged)
                {
                    btnApply.Enabled = true;
                }
            }

            return result;
        }

        private bool IsControlFilenameValid(TextBox tbx, bool showError)
        {
            bool result = IsFilenameValid(tbx, showError);

            // A typed .mcam-control is stripped in the same way.
            if (result && CheckControlFileExtension(Path.GetExtension(tbx.Text)))
            {
                // Remove extension, the app will put it back on
                tbx.Text = Path.GetFileNameWithoutExtension(tbx.Text);
            }
            
            if (result)
            {
                errorProvider.SetError(tbx, string.Empty);
                // OriginalControlFileName is a full path, so only its base name is compared.
                ControlDefinitionFileNameChanged = string.Compare(SafeTrim(tbx.Text), Path.GetFileNameWithoutExtension(OriginalControlFileName), StringComparison.OrdinalIgnoreCase) != 0;
                if (ControlDefinitionFileNameChanged)
                {
                    btnApply.Enabled = true;
                }
            }

            return result;
        }

        private bool CheckMachineFileExtension(string ext)
        {
            bool valid = false;
            foreach (string s in fileFilterMask)
            {
                // Each mask minus its leading * is compared, so "*.MCAM-RMD" gives ".MCAM-RMD".
                // The ? mask yields ".MCAM-?MD", which matches only that literal text.
                if (string.Compare(ext, s.Substring(1), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    valid = true;
                    break;
                }
            }
            return valid;
        }

        private bool CheckControlFileExtension(string ext)
        {
            // Only the exact .mcam-control extension counts, ignoring case.
            return (string.Compare(ext, ".mcam-control", StringComparison.OrdinalIgnoreCase) == 0);
        }

        private void MachDefTextBoxLeave(object sender, EventArgs e)
        {
            // Leaving the box validates with visible errors.
            IsMachineFilenameValid(sender as TextBox, true);
        }

        private void ControlDefTextBoxLeave(object sender, EventArgs e)
        {
            IsControlFilenameValid(sender as TextBox, true);
        }

        private void MachDefTextBoxTextChanged(object sender, EventArgs e)
        {
            // Each text change validates silently, so Apply turns on as soon as the name differs.
            IsMachineFilenameValid(sender as TextBox, false);
        }

        private void ControlDefTextBoxTextChanged(object sender, EventArgs e)
        {
            IsControlFilenameValid(sender as TextBox, false);
        }
        
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRename));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnArrow = new System.Windows.Forms.Button();
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.radioButtonWMD = new System.Windows.Forms.RadioButton();
            this.radioButtonLMD = new System.Windows.Forms.RadioButton();
            this.radioButtonRMD = new System.Windows.Forms.RadioButton();
            this.radioButtonMMD = new System.Windows.Forms.RadioButton();
            this.listBoxOldPostNames = new MD_CD_PST_Rename.ListBoxWithIcons.ListBoxControlWithIcons();
            this.labelCNCMachineFolder = new System.Windows.Forms.Label();
            this.comboBoxFilesMD = new System.Windows.Forms.ComboBox();
            this.btnBrowseForFolderMD = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.labelPST = new System.Windows.Forms.Label();
            this.labelFilenameMD = new System.Windows.Forms.Label();
            this.textBoxCDfilename = new System.Windows.Forms.TextBox();
            this.labelCDfilename = new System.Windows.Forms.Label();
            this.btnViewLog = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnConfig = new System.Windows.Forms.Button();
            this.textBoxMD = new System.Windows.Forms.TextBox();
            this.listboxNewPostNames = new MD_CD_PST_Rename.EditListBox();
            this.labelRenameTo = new System.Windows.Forms.Label();
            this.textBoxCD = new System.Windows.Forms.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnCreateZip = new System.Windows.Forms.Button();
            this.imageList4 = new System.Windows.Forms.ImageList(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.gripPanelButtons = new MD_CD_PST_Rename.GripPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.shapeContainer1 = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            this.rectangleShape1 = new Microsoft.VisualBasic.PowerPacks.RectangleShape();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.gripPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnArrow);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxFilter);
            this.splitContainer1.Panel1.Controls.Add(this.listBoxOldPostNames);
            this.splitContainer1.Panel1.Controls.Add(this.labelCNCMachineFolder);
            this.splitContainer1.Panel1.Controls.Add(this.comboBoxFilesMD);
            this.splitContainer1.Panel1.Controls.Add(this.btnBrowseForFolderMD);
            this.splitContainer1.Panel1.Controls.Add(this.labelPST);
            this.splitContainer1.Panel1.Controls.Add(this.labelFilenameMD);
            this.splitContainer1.Panel1.Controls.Add(this.textBoxCDfilename);
            this.splitContainer1.Panel1.Controls.Add(this.labelCDfilename);
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnViewLog);
            this.splitContainer1.Panel2.Controls.Add(this.btnConfig);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxMD);
            this.splitContainer1.Panel2.Controls.Add(this.listboxNewPostNames);
            this.splitContainer1.Panel2.Controls.Add(this.labelRenameTo);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxCD);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            // 
            // btnArrow
            // 
            resources.ApplyResources(this.btnArrow, "btnArrow");
            this.btnArrow.ForeColor = System.Drawing.SystemColors.Control;
            this.btnArrow.ImageList = this.imageList3;
            this.btnArrow.Name = "btnArrow";
            this.btnArrow.UseVisualStyleBackColor = true;
            // 
            // imageList3 
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Black;
            this.imageList3.Images.SetKeyName(0, "blue_right_arrow.bmp");
            // 
            // groupBoxFilter
            // 
            resources.ApplyResources(this.groupBoxFilter, "groupBoxFilter");
            this.groupBoxFilter.Controls.Add(this.radioButtonWMD);
            this.groupBoxFilter.Controls.Add(this.radioButtonLMD);
            this.groupBoxFilter.Controls.Add(this.radioButtonRMD);
            this.groupBoxFilter.Controls.Add(this.radioButtonMMD);
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.TabStop = false;
            this.toolTip.SetToolTip(this.groupBoxFilter, resources.GetString("groupBoxFilter.ToolTip"));
            // 
            // radioButtonWMD
            // 
            resources.ApplyResources(this.radioButtonWMD, "radioButtonWMD");
            this.radioButtonWMD.Name = "radioButtonWMD";
            this.toolTip.SetToolTip(this.radioButtonWMD, resources.GetString("radioButtonWMD.ToolTip"));
            this.radioButtonWMD.UseVisualStyleBackColor = true;
            this.radioButtonWMD.CheckedChanged += new System.EventHandler(this.MachDefRadioButtonFilterCheckedChanged);
            // 
            // radioButtonLMD
            // 
            resources.ApplyResources(this.radioButtonLMD, "radioButtonLMD");
            this.radioButtonLMD.Name = "radioButtonLMD";
            this.toolTip.SetToolTip(this.radioButtonLMD, resources.GetString("radioButtonLMD.ToolTip"));
            this.radioButtonLMD.UseVisualStyleBackColor = true;
            this.radioButtonLMD.CheckedChanged += new System.EventHandler(this.MachDefRadioButtonFilterCheckedChanged);
            // 
            // radioButtonRMD
            // 
            resources.ApplyResources(this.radioButtonRMD, "radioButtonRMD");
            this.radioButtonRMD.Name = "radioButtonRMD";
            this.toolTip.SetToolTip(this.radioButtonRMD, resources.GetString("radioButtonRMD.ToolTip"));
            this.radioButtonRMD.UseVisualStyleBackColor = true;
            this.radioButtonRMD.CheckedChanged += new System.EventHandler(this.MachDefRadioButtonFilterCheckedChanged);
            // 
            // radioButtonMMD
            // 
            resources.ApplyResources(this.radioButtonMMD, "radioButtonMMD");
            this.radioButtonMMD.Name = "radioButtonMMD";
            this.toolTip.SetToolTip(this.radioButtonMMD, resources.GetString("radioButtonMMD.ToolTip"));
            this.radioButtonMMD.UseVisualStyleBackColor = true;
            this.radioButtonMMD.CheckedChanged += new System.EventHandler(this.MachDefRadioButtonFilterCheckedChanged);
            // 
            // listBoxOldPostNames
            // 
            resources.ApplyResources(this.listBoxOldPostNames, "listBoxOldPostNames");
            this.listBoxOldPostNames.Name = "listBoxOldPostNames";
            this.listBoxOldPostNames.SelectedItem = null;
            this.listBoxOldPostNames.TabStop = false;
            this.toolTip.SetToolTip(this.listBoxOldPostNames, resources.GetString("listBoxOldPostNames.ToolTip"));
            // 
            // labelCNCMachineFolder
            // 
            resources.ApplyResources(this.labelCNCMachineFolder, "labelCNCMachineFolder");
            this.labelCNCMachineFolder.Name = "labelCNCMachineFolder";
            // 
            // comboBoxFilesMD
            // 
            resources.ApplyResources(this.comboBoxFilesMD, "comboBoxFilesMD");
            this.comboBoxFilesMD.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFilesMD.FormattingEnabled = true;
            this.comboBoxFilesMD.Name = "comboBoxFilesMD";
            this.toolTip.SetToolTip(this.comboBoxFilesMD, resources.GetString("comboBoxFilesMD.ToolTip"));
            this.comboBoxFilesMD.SelectedIndexChanged += new System.EventHandler(this.MachDefFilesComboBoxSelectedIndexChanged);
            // 
            // btnBrowseForFolderMD
            // 
            resources.ApplyResources(this.btnBrowseForFolderMD, "btnBrowseForFolderMD");
            this.btnBrowseForFolderMD.ImageList = this.imageList;
            this.btnBrowseForFolderMD.Name = "btnBrowseForFolderMD";
            this.btnBrowseForFolderMD.Tag = "";
            this.toolTip.SetToolTip(this.btnBrowseForFolderMD, resources.GetString("btnBrowseForFolderMD.ToolTip"));
            this.btnBrowseForFolderMD.UseVisualStyleBackColor = true;
            this.btnBrowseForFolderMD.Click += new System.EventHandler(this.MachDefBrowseForFolderClick);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Silver;
            this.imageList.Images.SetKeyName(0, "ok_24.bmp");
            this.imageList.Images.SetKeyName(1, "apply_24.bmp");
            this.imageList.Images.SetKeyName(2, "cancel_24.bmp");
            this.imageList.Images.SetKeyName(3, "help_24.bmp");
            this.imageList.Images.SetKeyName(4, "Config_24.bmp");
            this.imageList.Images.SetKeyName(5, "FolderBrowse_24.bmp");
            this.imageList.Images.SetKeyName(6, "LogFile_24.bmp");
            // 
            // labelPST
            // 
            resources.ApplyResources(this.labelPST, "labelPST");
            this.labelPST.Name = "labelPST";
            // 
            // labelFilenameMD
            // 
            resources.ApplyResources(this.labelFilenameMD, "labelFilenameMD");
            this.labelFilenameMD.Name = "labelFilenameMD";
            // 
            // textBoxCDfilename
            // 
            resources.ApplyResources(this.textBoxCDfilename, "textBoxCDfilename");
            this.textBoxCDfilename.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxCDfilename.Name = "textBoxCDfilename";
            this.textBoxCDfilename.TabStop = false;
            this.toolTip.SetToolTip(this.textBoxCDfilename, resources.GetString("textBoxCDfilename.ToolTip"));
            this.textBoxCDfilename.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ControlDefFilenameTextBoxKeyDown);
            this.textBoxCDfilename.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ControlDefFilenameTextBoxKeyPress);
            this.textBoxCDfilename.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ControlDefFilenameTextBoxKeyUp);
            // 
            // labelCDfilename
            // 
            resources.ApplyResources(this.labelCDfilename, "labelCDfilename");
            this.labelCDfilename.Name = "labelCDfilename";
            // 
            // btnViewLog
            // 
            resources.ApplyResources(this.btnViewLog, "btnViewLog");
            this.btnViewLog.ImageList = this.imageList1;
            this.btnViewLog.Name = "btnViewLog";
            this.btnViewLog.Tag = "";
            this.toolTip.SetToolTip(this.btnViewLog, resources.GetString("btnViewLog.ToolTip"));
            this.btnViewLog.UseVisualStyleBackColor = true;
            this.btnViewLog.Click += new System.EventHandler(this.BtnViewLogClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Silver;
            this.imageList1.Images.SetKeyName(0, "log.png");
            this.imageList1.Images.SetKeyName(1, "settings.ico");
            // 
            // btnConfig
            // 
            resources.ApplyResources(this.btnConfig, "btnConfig");
            this.btnConfig.ImageList = this.imageList1;
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Tag = "";
            this.toolTip.SetToolTip(this.btnConfig, resources.GetString("btnConfig.ToolTip"));
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.BtnConfigClick);
            // 
            // textBoxMD
            // 
            resources.ApplyResources(this.textBoxMD, "textBoxMD");
            this.textBoxMD.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxMD.Name = "textBoxMD";
            this.toolTip.SetToolTip(this.textBoxMD, resources.GetString("textBoxMD.ToolTip"));
            this.textBoxMD.TextChanged += new System.EventHandler(this.MachDefTextBoxTextChanged);
            this.textBoxMD.Leave += new System.EventHandler(this.MachDefTextBoxLeave);
            // 
            // listboxNewPostNames
            // 
            this.listboxNewPostNames.AllowDelete = false;
            resources.ApplyResources(this.listboxNewPostNames, "listboxNewPostNames");
            this.listboxNewPostNames.CommitOnEnter = true;
            this.listboxNewPostNames.CommitOnLeave = true;
            this.listboxNewPostNames.CommitOnTab = false;
            this.listboxNewPostNames.ConfirmDelete = true;
            this.listboxNewPostNames.ConfirmDeleteText = "Are you sure you want to delete the selected items?";
            this.listboxNewPostNames.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listboxNewPostNames.EditBoxBackColor = System.Drawing.Color.LightYellow;
            this.listboxNewPostNames.EditBoxForeColor = System.Drawing.Color.Empty;
            this.listboxNewPostNames.FormattingEnabled = true;
            this.listboxNewPostNames.Name = "listboxNewPostNames";
            this.listboxNewPostNames.ReadOnly = false;
            this.listboxNewPostNames.TabStop = false;
            this.listboxNewPostNames.ItemEdited += new System.EventHandler<MD_CD_PST_Rename.EditListBox.EditEventArgs>(this.PostNewNameListBoxEndEdit);
            this.listboxNewPostNames.SelectionChanged += new System.EventHandler<MD_CD_PST_Rename.EditListBox.SelectionChangedEventArgs>(this.PostNewNameListBoxSelectedIndexChanged);
            // 
            // labelRenameTo
            // 
            resources.ApplyResources(this.labelRenameTo, "labelRenameTo");
            this.labelRenameTo.Name = "labelRenameTo";
            // 
            // textBoxCD
            // 
            resources.ApplyResources(this.textBoxCD, "textBoxCD");
            this.textBoxCD.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxCD.Name = "textBoxCD";
            this.toolTip.SetToolTip(this.textBoxCD, resources.GetString("textBoxCD.ToolTip"));
            this.textBoxCD.TextChanged += new System.EventHandler(this.ControlDefTextBoxTextChanged);
            this.textBoxCD.Leave += new System.EventHandler(this.ControlDefTextBoxLeave);
            // 
            // btnCreateZip
            // 
            resources.ApplyResources(this.btnCreateZip, "btnCreateZip");
            this.btnCreateZip.ImageList = this.imageList4;
            this.btnCreateZip.Name = "btnCreateZip";
            this.btnCreateZip.Tag = "";
            this.toolTip.SetToolTip(this.btnCreateZip, resources.GetString("btnCreateZip.ToolTip"));
            this.btnCreateZip.UseVisualStyleBackColor = true;
            this.btnCreateZip.Click += new System.EventHandler(this.ZipItClick);
            // 
            // imageList4
            // 
            this.imageList4.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList4.ImageStream")));
            this.imageList4.TransparentColor = System.Drawing.Color.Black;
            this.imageList4.Images.SetKeyName(0, "32x32px.png");
            this.imageList4.Images.SetKeyName(1, "zipit.ico");
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // gripPanelButtons
            // 
            this.gripPanelButtons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gripPanelButtons.Controls.Add(this.btnCreateZip);
            this.gripPanelButtons.Controls.Add(this.btnOK);
            this.gripPanelButtons.Controls.Add(this.btnHelp);
            this.gripPanelButtons.Controls.Add(this.btnExit);
            this.gripPanelButtons.Controls.Add(this.btnApply);
            this.gripPanelButtons.Controls.Add(this.shapeContainer1);
            resources.ApplyResources(this.gripPanelButtons, "gripPanelButtons");
            this.gripPanelButtons.Name = "gripPanelButtons";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.ImageList = this.imageList;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ImageList = this.imageList;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.BtnHelpClick);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.ImageList = this.imageList;
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.BtnExitClick);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.ImageList = this.imageList;
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.BtnApplyClick);
            // 
            // shapeContainer1
            // 
            resources.ApplyResources(this.shapeContainer1, "shapeContainer1");
            this.shapeContainer1.Name = "shapeContainer1";
            this.shapeContainer1.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] {
            this.rectangleShape1});
            this.shapeContainer1.TabStop = false;
            // 
            // rectangleShape1
            // 
            resources.ApplyResources(this.rectangleShape1, "rectangleShape1");
            this.rectangleShape1.Name = "rectangleShape1";
            // 
            // FrmRename
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.gripPanelButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRename";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RenameFormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RenameFormClosed);
            this.Load += new System.EventHandler(this.RenameFormLoad);
            this.Shown += new System.EventHandler(this.RenameFormShown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxFilter.ResumeLayout(false);
            this.groupBoxFilter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.gripPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private SplitContainer splitContainer1;
        private Label labelCNCMachineFolder;
        private ComboBox comboBoxFilesMD;
        private Button btnBrowseForFolderMD;
        private Label labelPST;
        private Label labelFilenameMD;
        /// <summary>
        /// Read-only display of the full control file path, shown in red when the file is missing.
        /// </summary>
        private TextBox textBoxCDfilename;
        private Label labelCDfilename;
        private TextBox textBoxCD;
        private Label labelRenameTo;
        private GroupBox groupBoxFilter;
        private RadioButton radioButtonWMD;
        private RadioButton radioButtonLMD;
        private RadioButton radioButtonRMD;
        private RadioButton radioButtonMMD;
        /// <summary>
        /// Bound to postFileEntryList like listboxNewPostNames, so row numbers in this read-only
        /// list match those of the editable one.
        /// </summary>
        private ListBoxControlWithIcons listBoxOldPostNames;
        /// <summary>
        /// Editable list of new post names; each committed edit runs PostNewNameListBoxEndEdit.
        /// </summary>
        private EditListBox listboxNewPostNames;
        private ToolTip toolTip;
        private TextBox textBoxMD;
        private Button btnConfig;
        private Button btnViewLog;
        private ImageList imageList;
        private ErrorProvider errorProvider;
        private ImageList imageList1;
        private Button btnArrow;
        private GripPanel gripPanelButtons;
        private ImageList imageList3;
        private Button btnCreateZip;
        private ImageList imageList4;
        private Button btnOK;
        private Button btnHelp;
        private Button btnExit;
        /// <summary>
        /// Its Enabled state is the pending-edits flag read by the filter switch and by
        /// AppShuttingDown.
        /// </summary>
        private Button btnApply;
        private Microsoft.VisualBasic.PowerPacks.ShapeContainer shapeContainer1;
        /// <summary>
        /// Frame around the zip button that HighlightZipButton positions, sizes and blinks.
        /// </summary>
        private Microsoft.VisualBasic.PowerPacks.RectangleShape rectangleShape1;

        #endregion
    }
}
