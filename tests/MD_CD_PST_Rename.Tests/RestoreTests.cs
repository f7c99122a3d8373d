/*
 * Checks what protects an Apply: the zip backup of the files about to change, what a failing step
 * leaves behind, and putting the originals back. The first test uses DotNetZipIt on a Sample with
 * no form. The others drive the form through Priv, with Dialogs answering its questions, and call
 * the steps of Apply one by one as well as through the Apply button.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MD_CD_PST_Rename.Tests
{
    /// <summary>
    /// The backup package, a failed Apply and the restore from the package.
    /// </summary>
    public class RestoreTests
    {
        [Fact]
        public void RestoringABackupPutsTheOriginalsBackAtTheirPaths()
        {
            using (Sample sample = new Sample())
            {
                // Control file bytes before any change, compared after the restore.
                byte[] control = File.ReadAllBytes(sample.Control);
                DotNetZipIt zip = new DotNetZipIt();
                // The package holds the control file and MILL1. The control is then overwritten
                // and MILL1 renamed, so the restore must overwrite one file and recreate the
                // other.
                string package = zip.CreateZipPackage(Path.Combine(sample.Root, "backup"), new[] { sample.Control, sample.Post("MILL1.pst") });
                File.Move(sample.Post("MILL1.pst"), sample.Post("NEWMILL.pst"));
                File.WriteAllText(sample.Control, "changed");

                string workingDirectory = Directory.GetCurrentDirectory();
                // The unzip runs from another working folder. The files must still come back at
                // their own paths, and nothing may be left in that folder, as the last assert
                // checks. The finally block restores the working folder even when the unzip
                // throws.
                Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(sample.Root, "elsewhere")).FullName);
                try
                {
                    Assert.True(zip.UnZipFiles(package));
                }
                finally
                {
                    Directory.SetCurrentDirectory(workingDirectory);
                }

                Assert.Equal(control, File.ReadAllBytes(sample.Control));
                Assert.Equal("[CTRL_MILL|X]\n", File.ReadAllText(sample.Post("MILL1.pst")));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(sample.Root, "elsewhere")));
            }
        }

        [Fact]
        public void AFailedStepFailsTheApplyWhichOffersTheRestore()
        {
            // The posts hold no tag of the control file, so rewriting them fails.
            using (Sample sample = new Sample("OTHER"))
            Ui.Run(() =>
            {
                // Original bytes of the machine and control files, compared after each restore.
                byte[] machine = File.ReadAllBytes(sample.Machine);
                byte[] control = File.ReadAllBytes(sample.Control);
                // Yes is the answer to any message that mentions a restore, and OK to all others.
                using (Dialogs dialogs = new Dialogs(text => text.Contains("restore") ? DialogResult.Yes : DialogResult.OK))
                using (FrmRename form = Priv.Open())
                {
                    // The steps of Apply are run one by one. The control rename is found and the
                    // files are backed up. The update then returns false, although the control
                    // file has already been renamed, and none of these steps shows a message.
                    Priv.Get<TextBox>(form, "textBoxCD").Text = "NEWCTRL";
                    ChangeFiles changes = new ChangeFiles();
                    Assert.True((bool)Priv.Call(form, "CheckForFilenameChanges", changes, new List<string>()));
                    Priv.Call(form, "CreateFilesBackUpPackage", changes);
                    Assert.False((bool)Priv.Call(form, "ApplyFileUpdates", changes));
                    Assert.True(File.Exists(Path.Combine(sample.Machines, "CONTROL", "NEWCTRL.mcam-control")));
                    Assert.Empty(dialogs.Seen);

                    // RevertAllFiles brings both files back byte for byte from the package made
                    // above.
                    Priv.Call(form, "RevertAllFiles");
                    Assert.Equal(machine, File.ReadAllBytes(sample.Machine));
                    Assert.Equal(control, File.ReadAllBytes(sample.Control));

                    // The same through Apply, after one that succeeded: the error, the log of this
                    // Apply, the restore question.
                    Priv.Call(form, "LoadFileDataToForm", sample.Machine);
                    // A machine rename first succeeds, so the failing control rename is the second
                    // Apply. Seen is cleared between them so that only the second Apply's messages
                    // are checked.
                    Priv.Get<TextBox>(form, "textBoxMD").Text = "Y";
                    Priv.Click(form, "btnApply");
                    dialogs.Seen.Clear();
                    Priv.Get<TextBox>(form, "textBoxCD").Text = "NEWCTRL2";
                    Priv.Click(form, "btnApply");
                    // The log shown names NEWCTRL2 and warns of potential problems, and the
                    // restore question is asked. Exactly one message that is not the log says the
                    // originals were restored. The machine, now Y, and the control then hold their
                    // original bytes.
                    Assert.Contains(dialogs.Seen, text => text.StartsWith("View Log: ") && text.Contains("NEWCTRL2") && text.Contains("potential problems"));
                    Assert.Contains(dialogs.Seen, text => text.Contains("Would you like to restore them?"));
                    Assert.Single(dialogs.Seen, text => !text.StartsWith("View Log: ") && text.Contains("The original files have been restored."));
                    Assert.Equal(machine, File.ReadAllBytes(Path.Combine(sample.Machines, "Y.MCAM-MMD")));
                    Assert.Equal(control, File.ReadAllBytes(sample.Control));
                }
            });
        }

        [Fact]
        public void CopyInsteadOfRenameKeepsTheOriginal()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // The setting is switched on before the machine is reloaded. A machine rename
                    // then leaves X.MCAM-MMD in place beside the new Y.MCAM-MMD.
                    Priv.Setting("CopyInsteadOfRename").SetValue(null, true);
                    Priv.Call(form, "LoadFileDataToForm", sample.Machine);
                    Priv.Get<TextBox>(form, "textBoxMD").Text = "Y";
                    Priv.Click(form, "btnApply");
                    Assert.True(File.Exists(sample.Machine));
                    Assert.True(File.Exists(Path.Combine(sample.Machines, "Y.MCAM-MMD")));
                }
            });
        }
    }
}
