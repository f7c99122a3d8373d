/*
 * Drives the main rename window and the settings dialog end to end on a temporary Sample folder.
 * The tests cover packaging files into a zip, showing the log, saving or discarding settings,
 * asking the host for help, and restoring window state on the next start. Each test runs its body
 * through Ui.Run and keeps a Dialogs instance alive, so modal windows opened by button clicks are
 * answered instead of blocking. Handlers are reached through Priv, by clicking named buttons or
 * calling Leave handlers directly, and results are checked through the same static settings the
 * form uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace MD_CD_PST_Rename.Tests
{
    /// <summary>
    /// The zip package, the log viewer, the settings dialog, help and the kept settings.
    /// </summary>
    public class WindowTests
    {
        [Fact]
        public void CreateZipPackagesTheMachineItsControlAndThePostsOfTheCheckedType()
        {
            // This using has no braces, so the Sample outlives the whole Ui.Run call and is
            // deleted after it returns.
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                // A post-like file whose extension is not .pst; it must stay out of the package.
                File.WriteAllText(sample.Post("MILL2.MCBPOST"), "not with a .pst");
                string package = Path.Combine(sample.Root, "PKG.zip");
                // FileName makes Dialogs fill in and confirm the save dialog that the button
                // opens.
                using (Dialogs dialogs = new Dialogs { FileName = package })
                using (FrmRename form = Priv.Open())
                {
                    Priv.Click(form, "btnCreateZip");
                    using (ZipFile zip = ZipFile.Read(package))
                    {
                        // Only the mill posts and MILL1's .PSB come along with the machine and the
                        // control. LATHE1 and MT1 stay out under the MCAM-MMD filter that Open
                        // sets.
                        string[] expected = { sample.Machine, sample.Control, sample.Post("MILL1.pst"), sample.Post("MILL1.PSB"), sample.Post("MILL2.pst") };
                        // Entry names are compared without a leading slash and after sorting, so
                        // the order inside the zip does not matter.
                        Assert.Equal(expected.Select(f => f.TrimStart('/')).OrderBy(f => f), zip.EntryFileNames.OrderBy(f => f));
                    }
                    // Saving the package is expected to store its folder as the new-package folder
                    // setting.
                    Assert.Equal(sample.Root, Priv.Setting("NewZipPackageFolder").GetValue(null));
                }
            });
        }

        [Fact]
        public void ViewLogShowsTheLogOfTheLoad()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    Priv.Click(form, "btnViewLog");
                    // Single: the log viewer must be the only modal window that opens.
                    Assert.Contains("Scanned file: > " + sample.Machine, dialogs.Seen.Single());
                }
            });
        }

        /// <summary>The settings dialog as the main window opens it, on its machine folder.</summary>
        private static FrmConfig OpenSettings(string machineFolder)
        {
            FrmConfig settings = new FrmConfig(machineFolder);
            settings.Show();
            return settings;
        }

        /// <summary>
        /// Setting Text from code raises no Leave event, so the handler is called directly, with
        /// the box as sender, to run the same folder check that leaving the field would.
        /// </summary>
        private static void TypeFolder(FrmConfig settings, string folder)
        {
            TextBox box = Priv.Get<TextBox>(settings, "txbBackUpFileFolder");
            box.Text = folder;
            Priv.Call(settings, "TxbBackUpFileFolderLeave", box, EventArgs.Empty);
        }

        [Fact]
        public void SettingsAreSavedByOkOnlyAndAMissingFolderBlocksOk()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                Priv.Setting("ZipBackupFolder").SetValue(null, sample.Root);
                string posts = Path.Combine(sample.Root, "POSTS");

                FrmConfig settings = OpenSettings(sample.Machines);
                TypeFolder(settings, sample.Machines);
                // Cancel must discard the typed folder and leave the stored value untouched.
                Priv.Click(settings, "btnCancel");
                Assert.Equal(sample.Root, Priv.Setting("ZipBackupFolder").GetValue(null));

                // A blank new-zip folder falls back to the machine folder the main window gave.
                settings = OpenSettings(posts);
                TextBox newZip = Priv.Get<TextBox>(settings, "txbNewFilesZipFolder");
                newZip.Text = " ";
                Priv.Call(settings, "TxbNewFilesZipFolderLeave", newZip, EventArgs.Empty);
                Assert.Equal(posts, newZip.Text);
                // A folder that does not exist must disable OK. Typing an existing folder next
                // re-enables it before the click below.
                TypeFolder(settings, Path.Combine(sample.Root, "MISSING"));
                Assert.False(Priv.Get<Button>(settings, "btnOK").Enabled);
                TypeFolder(settings, posts);
                Priv.Get<CheckBox>(settings, "cbxCopyFiles").Checked = true;
                Priv.Click(settings, "btnOK");
                Assert.Equal(posts, Priv.Setting("ZipBackupFolder").GetValue(null));
                Assert.Equal(true, Priv.Setting("CopyInsteadOfRename").GetValue(null));
            });
        }

        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>What the host's help prints (on standard output) while action runs.</summary>
        private static string HostOutput(string file, Action action)
        {
            // Keeps a duplicate of descriptor 1 so standard output can be put back after the
            // action.
            int saved = dup(1);
            using (FileStream output = File.Create(file))
            {
                // Replaces descriptor 1 itself with the file, so anything written to standard
                // output at the descriptor level lands in it while action runs.
                dup2(output.SafeFileHandle.DangerousGetHandle().ToInt32(), 1);
                try { action(); }
                finally
                {
                    // Restored in finally so that a failing action does not leave standard output
                    // pointing at the file. The saved duplicate is then closed.
                    dup2(saved, 1);
                    close(saved);
                }
            }
            // Read only after the FileStream has been disposed.
            return File.ReadAllText(file);
        }

        [Fact]
        public void HelpAsksTheHostForTheTopicOfEachWindow()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (new Dialogs())
                using (FrmRename form = Priv.Open())
                using (FrmConfig settings = OpenSettings(sample.Machines))
                {
                    string help = Path.Combine(sample.Root, "HELP", "McCHooks.CHM");
                    string printed = HostOutput(Path.Combine(sample.Root, "help.txt"), () =>
                    {
                        Priv.Click(form, "btnHelp");
                        Priv.Click(settings, "btnHelp");
                    });
                    // One line per click, in click order: the main window asks for topic 4012 and
                    // the settings dialog for topic 4013, both in the help file under the sample
                    // root.
                    Assert.Equal("Help: " + help + ", topic 4012\nHelp: " + help + ", topic 4013\n", printed);
                }
            });
        }

        [Fact]
        public void FilterPositionAndLastFileAreKeptBetweenRuns()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (new Dialogs())
                {
                    FrmRename form = Priv.Open();
                    // Choosing the lathe filter and moving the window should both be stored when
                    // the form closes.
                    Priv.Get<RadioButton>(form, "radioButtonLMD").Checked = true;
                    form.Location = new System.Drawing.Point(40, 30);
                    form.Close();
                    // Closing with no file picked must leave LastFile empty.
                    Assert.Equal(string.Empty, Priv.Setting("LastFile").GetValue(null));

                    // A remembered file for the next start. The new form should select the filter
                    // that matches its extension and show its name without the extension.
                    Priv.Setting("LastFile").SetValue(null, Path.Combine(sample.Machines, "L.MCAM-LMD"));
                    form = new FrmRename();
                    Assert.True(form.InitializeStartup());
                    form.Show();
                    Assert.True(Priv.Get<RadioButton>(form, "radioButtonLMD").Checked);
                    Assert.Equal("L", Priv.Get<TextBox>(form, "textBoxMD").Text);
                    // The position set before the earlier Close comes back.
                    Assert.Equal(new System.Drawing.Point(40, 30), form.Location);
                    form.Close();
                }
            });
        }
    }
}
