/*
 * Tests the single rules the form's jobs rest on, calling FileUpdater, Logging and the form's own
 * members directly, through Priv where needed, on a fresh Sample. The rules are: rewriting one
 * path slot inside a machine file, renaming onto an existing file, reading extra post extensions
 * from XML, and completing a typed name with its extension. They also cover which files a change
 * marks for backup, and how log files are named and their messages counted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MD_CD_PST_Rename.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void UpdateFileEntryRewritesOnlyASlotHoldingTheExpectedName()
        {
            using (Sample sample = new Sample())
            {
                string renamed = Path.Combine(sample.Machines, "CONTROL", "NEW.mcam-control");
                byte[] before = File.ReadAllBytes(sample.Machine);
                // This FileData names the slot at 8 with MILL1's path as the one expected there.
                // The slot holds the control path, so UpdateFileEntry refuses and the machine file
                // keeps every byte.
                FileData other = new FileData { FilePos = 8, EntryLength = Sample.SlotBytes, File = sample.Post("MILL1.pst"), UpdatedFile = renamed };
                Assert.False(FileUpdater.UpdateFileEntry(sample.Machine, other));
                Assert.Equal(before, File.ReadAllBytes(sample.Machine));

                // With the control's path as the expected one, the slot gets the new path in
                // %MCAMDIR% form. The active post slot at 528 is left as it was.
                FileData control = new FileData { FilePos = 8, EntryLength = Sample.SlotBytes, File = sample.Control, UpdatedFile = renamed };
                Assert.True(FileUpdater.UpdateFileEntry(sample.Machine, control));
                Assert.Equal("%MCAMDIR%/CNC_MACHINES/CONTROL/NEW.mcam-control", Sample.Slot(sample.Machine, 8));
                Assert.Equal("%MCAMDIR%/POSTS/MILL1.pst", Sample.Slot(sample.Machine, 528));

                // A name longer than the slot is refused, and the slot after it is kept.
                before = File.ReadAllBytes(sample.Machine);
                // The expected path is now the NEW control written just above, so only the
                // 260-character name causes the refusal.
                FileData tooLong = new FileData { FilePos = 8, EntryLength = Sample.SlotBytes, File = renamed, UpdatedFile = Path.Combine(sample.Machines, new string('N', 260)) };
                Assert.False(FileUpdater.UpdateFileEntry(sample.Machine, tooLong));
                Assert.Equal(before, File.ReadAllBytes(sample.Machine));
            }
        }

        [Fact]
        public void RenameFileOntoAnExistingFileNeedsTheUsersYes()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                // Dialogs answering No turns the overwrite down, so the rename returns false and
                // both files keep their content.
                using (Dialogs dialogs = new Dialogs(text => DialogResult.No))
                {
                    Assert.False(FileUpdater.RenameFile(sample.Post("MILL1.pst"), sample.Post("MILL2.pst"), false));
                    Assert.True(File.Exists(sample.Post("MILL1.pst")));
                    Assert.Equal("[CTRL_MILL|X]\n", File.ReadAllText(sample.Post("MILL2.pst")));
                }
                // Answering Yes lets MILL1 replace MILL2: MILL2 then holds "first", and MILL1 is
                // gone.
                using (Dialogs dialogs = new Dialogs(text => DialogResult.Yes))
                {
                    File.WriteAllText(sample.Post("MILL1.pst"), "first");
                    Assert.True(FileUpdater.RenameFile(sample.Post("MILL1.pst"), sample.Post("MILL2.pst"), false));
                    Assert.False(File.Exists(sample.Post("MILL1.pst")));
                    Assert.Equal("first", File.ReadAllText(sample.Post("MILL2.pst")));
                }
            });
        }

        [Fact]
        public void RelatedExtensionsAndFileNamesAreCleanedUp()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                // A plain FrmRename, not opened on a machine, is enough for these helpers.
                using (FrmRename form = new FrmRename())
                {
                    // Each extension is trimmed and given a leading dot, and the blank one is
                    // dropped, so three entries give two. A missing XML file gives an empty list
                    // and no exception.
                    string xml = Path.Combine(sample.Root, "extensions.xml");
                    File.WriteAllText(xml, "<Root><PostRelatedFiles><Extension>psb</Extension><Extension> .mcpost </Extension>" +
                                           "<Extension>  </Extension></PostRelatedFiles></Root>");
                    Assert.Equal(new[] { ".psb", ".mcpost" }, (List<string>)Priv.Call(form, "GetAdditionalPostFileRelatedExtensions", xml));
                    Assert.Empty((List<string>)Priv.Call(form, "GetAdditionalPostFileRelatedExtensions", xml + ".missing"));

                    // FixUpFilename changes its first argument in place, so the args array is read
                    // back. "NEW" gets ".mcam-control" appended, while "NEW.MCAM-CONTROL" already
                    // ends in it in another case and is kept as typed.
                    object[] args = { "NEW", ".mcam-control" };
                    Priv.Call(form, "FixUpFilename", args);
                    Assert.Equal("NEW.mcam-control", args[0]);
                    args = new object[] { "NEW.MCAM-CONTROL", ".mcam-control" };
                    Priv.Call(form, "FixUpFilename", args);
                    Assert.Equal("NEW.MCAM-CONTROL", args[0]);
                }
            });
        }

        [Fact]
        public void ChangesMarkTheFilesThatHoldTheirReferences()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // Only the case changes: no rename.
                    Priv.Get<TextBox>(form, "textBoxCD").Text = "x";
                    // Changing only the case of the control name, X to x, is no rename. The check
                    // returns false and adds nothing to the backup list.
                    List<string> backup = new List<string>();
                    Assert.False((bool)Priv.Call(form, "CheckForFilenameChanges", new ChangeFiles(), backup));
                    Assert.Empty(backup);

                    // A post rename marks the control file; the active post's also the machine file.
                    PostFileEntry active = (PostFileEntry)Priv.Get<ListBoxWithIcons.ListBoxControlWithIcons>(form, "listBoxOldPostNames").GetItem(0);
                    PostFileEntry other = (PostFileEntry)Priv.Get<ListBoxWithIcons.ListBoxControlWithIcons>(form, "listBoxOldPostNames").GetItem(1);
                    // Only the second post gets a new path. The backup list then holds that post
                    // and the control file that lists it, in that order, and the machine is not
                    // marked.
                    other.PostFileData.UpdatedFile = sample.Post("NEW2.pst");
                    ChangeFiles changes = new ChangeFiles();
                    Assert.True((bool)Priv.Call(form, "CheckForFilenameChanges", changes, backup));
                    Assert.Equal(new[] { sample.Post("MILL2.pst"), sample.Control }, backup);
                    Assert.False(changes.HasMachineChange);

                    // Renaming the active post as well marks the machine file, whose active post
                    // slot names it, along with the control.
                    active.PostFileData.UpdatedFile = sample.Post("NEW1.pst");
                    changes = new ChangeFiles();
                    backup.Clear();
                    Assert.True((bool)Priv.Call(form, "CheckForFilenameChanges", changes, backup));
                    Assert.Contains(sample.Machine, backup);
                    Assert.True(changes.HasActivePostNameChange && changes.HasControlChange && changes.HasMachineChange);
                }
            });
        }

        [Fact]
        public void LogFilesAreNamedAndTheirMessagesCounted()
        {
            // A bare name goes to the temp folder with .LOG added, while a given extension is
            // kept. A path in a folder that does not exist is moved to the temp folder.
            string temp = Path.GetTempPath();
            Assert.Equal(Path.Combine(temp, "run.LOG"), Logging.GenerateLogFileName("run"));
            Assert.Equal(Path.Combine(temp, "run.txt"), Logging.GenerateLogFileName("run.txt"));
            Assert.Equal(Path.Combine(temp, "a.LOG"), Logging.GenerateLogFileName(Path.Combine(temp, "missing-folder-" + System.Guid.NewGuid(), "a.LOG")));

            // SetDefaultLogFileName returns the log path, which the finally block deletes.
            string log = Logging.SetDefaultLogFileName(Path.Combine(temp, "counts-" + System.Guid.NewGuid()));
            try
            {
                // Only errors and warnings are counted, so the plain line counts as neither. The
                // two-line error counts once, which gives 2 errors, 1 warning and 3 in all.
                Logging.Write("plain");
                Logging.Write("first\nsecond line", Logging.LogEntryType.Error);
                Logging.Write("late", Logging.LogEntryType.Error);
                Logging.Write("careful", Logging.LogEntryType.Warning);
                Assert.Equal(2, Logging.MessageCountError);
                Assert.Equal(1, Logging.MessageCountWarning);
                Assert.Equal(3, Logging.TotalMessageCount());

                // Reading with the Error type returns the plain and error lines but not the
                // warning, with the error prefix only on an error's first line. Afterwards the
                // counts are back to zero.
                Assert.Equal(new[] { "plain", "*ERROR*:\tfirst", "second line", "*ERROR*:\tlate" }, Logging.ReadLogFile(Logging.LogEntryType.Error));
                Assert.Equal(0, Logging.TotalMessageCount());
            }
            finally
            {
                Logging.DeleteLog(log);
            }
        }
    }
}
