/*
 * Drives the rename window end to end on a fresh Sample folder. Each test runs inside Ui.Run, has
 * Dialogs collect every message text in Seen, and opens the form with Priv, which reaches the
 * form's controls and methods by name. New names are typed into the "Rename to" list the way a
 * committed edit does it, and Apply is pressed with Priv.Click. The path from the list's
 * ItemEdited event to the files on disk and the paths stored inside them is therefore covered as a
 * whole. Results are read back from the lists, the text boxes and the files.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MD_CD_PST_Rename.ListBoxWithIcons;
using Xunit;

namespace MD_CD_PST_Rename.Tests
{
    /// <summary>
    /// Loading a machine and renaming its files through the main window.
    /// </summary>
    public class RenameTests
    {
        /// <summary>
        /// Positions read with Sample.Slot. The asserts below show what each holds: at 16 the
        /// control file keeps its first post path, at 8 a machine file keeps its control path, and
        /// at 528 it keeps its active post path. RuleTests reads the same 8 and 528 directly.
        /// </summary>
        private const int FirstPostSlot = 16;
        private const int MachineControlSlot = 8;
        private const int MachineActivePostSlot = 528;

        /// <summary>
        /// Text of each item of the new-names list, in list order, so it can be compared with the
        /// expected file names.
        /// </summary>
        private static string[] NewNames(FrmRename form)
        {
            return Priv.Get<EditListBox>(form, "listboxNewPostNames").Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        /// <summary>Renames item index of the "Rename to" list as a user's edit does.</summary>
        private static void TypeNewName(FrmRename form, int index, string name)
        {
            EditListBox list = Priv.Get<EditListBox>(form, "listboxNewPostNames");
            // BeginEdit opens the in-place box only for an index inside the list while ReadOnly is
            // off. Otherwise EndEdit finds no edit open and does nothing, and the name stays as it
            // was.
            Priv.Call(list, "BeginEdit", index);
            // The edit box is the one TextBox the list adds to its own controls. Setting its Text
            // stands for the user's typing, and EndEdit(true) then raises ItemEdited with that
            // text, so the form's handler decides what is shown.
            list.Controls.OfType<TextBox>().Single().Text = name;
            Priv.Call(list, "EndEdit", true);
        }

        [Fact]
        public void MachineFilesOfTheCheckedTypeAreListedAndAnEmptyFolderSaysSo()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // The form opens on the sample's machine folder. There the only file of the
                    // checked type is X.MCAM-MMD, shown by the FileName of its combo item.
                    Assert.Equal(sample.Machines, Priv.Get<Label>(form, "labelCNCMachineFolder").Text);
                    Assert.Equal(new[] { "X.MCAM-MMD" }, Priv.Get<ComboBox>(form, "comboBoxFilesMD").Items.Cast<object>()
                                                             .Select(i => Priv.Get<string>(i, "FileName")).ToArray());

                    // The form is loaded from an empty folder with an empty second argument.
                    // Exactly one message is expected, the "no MD file" notice, which also proves
                    // that opening showed none. The post list and the control name must be
                    // cleared.
                    string empty = Directory.CreateDirectory(Path.Combine(sample.Root, "EMPTY")).FullName;
                    Priv.Call(form, "LoadMachineDefinitionFileComboBox", empty, string.Empty);
                    Assert.Contains("There's no MD file", dialogs.Seen.Single());
                    Assert.Equal(0, Priv.Get<ListBoxControlWithIcons>(form, "listBoxOldPostNames").Count);
                    Assert.Equal(string.Empty, Priv.Get<TextBox>(form, "textBoxCD").Text);
                }
            });
        }

        [Fact]
        public void LoadingAMachineShowsItsControlFileAndThePostsOfTheCheckedType()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // X names both the machine and its control. The first post is the machine's
                    // active one, marked CheckYesActive, and the second is marked plain CheckYes.
                    Assert.Equal("X", Priv.Get<TextBox>(form, "textBoxMD").Text);
                    Assert.Equal(sample.Control, Priv.Get<TextBox>(form, "textBoxCDfilename").Text);
                    Assert.Equal("X", Priv.Get<TextBox>(form, "textBoxCD").Text);
                    Assert.Equal(new[] { "MILL1.pst", "MILL2.pst" }, NewNames(form));
                    ListBoxControlWithIcons oldNames = Priv.Get<ListBoxControlWithIcons>(form, "listBoxOldPostNames");
                    Assert.Equal((int)ListBoxControlWithIcons.ImageIndexes.CheckYesActive, ((PostFileEntry)oldNames.GetItem(0)).ImageIndex);
                    Assert.Equal((int)ListBoxControlWithIcons.ImageIndexes.CheckYes, ((PostFileEntry)oldNames.GetItem(1)).ImageIndex);

                    // Lathe lists its mill-turn posts too.
                    Priv.Get<RadioButton>(form, "radioButtonLMD").Checked = true;
                    // Checking the lathe radio button reloads from machine L, listing its lathe
                    // post and its mill-turn post. Neither load may show a message.
                    Assert.Equal("L", Priv.Get<TextBox>(form, "textBoxMD").Text);
                    Assert.Equal(new[] { "LATHE1.pst", "MT1.pst" }, NewNames(form));
                    Assert.Empty(dialogs.Seen);
                }
            });
        }

        [Fact]
        public void AMissingControlFileIsMarkedAndAnActivePostInNoListIsReported()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                // The machine now points at a control file that does not exist, keeping MILL1 as
                // its active post. Opening must report that path in its one message, color the
                // control file name red and list no posts.
                Sample.WriteFile(sample.Machine, "%MCAMDIR%/CNC_MACHINES/CONTROL/GONE.mcam-control", "%MCAMDIR%/POSTS/MILL1.pst");
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    Assert.Contains(Path.Combine(sample.Machines, "CONTROL", "GONE.mcam-control"), dialogs.Seen.Single());
                    Assert.Equal(System.Drawing.Color.Red, Priv.Get<TextBox>(form, "textBoxCDfilename").ForeColor);
                    Assert.Empty(NewNames(form));

                    // The machine now names the existing X control but an active post, OTHER.pst,
                    // that the control does not list. The reload reports that post in its last
                    // message and still lists the control's two posts.
                    Sample.WriteFile(sample.Machine, "%MCAMDIR%/CNC_MACHINES/CONTROL/X.mcam-control", "%MCAMDIR%/POSTS/OTHER.pst");
                    Priv.Call(form, "LoadFileDataToForm", sample.Machine);
                    Assert.Contains("OTHER.pst", dialogs.Seen.Last());
                    Assert.Equal(2, NewNames(form).Length);
                }
            });
        }

        [Fact]
        public void APostRenamedInTheListIsAppliedWithItsRelatedFileAndReferences()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // The box holds the name without its extension, so the committed NEWMILL is
                    // shown as NEWMILL.pst.
                    TypeNewName(form, 0, "NEWMILL");
                    Assert.Equal("NEWMILL.pst", NewNames(form)[0]);
                    // A character not allowed in file names is dropped from the new name.
                    TypeNewName(form, 1, "NEW/MILL2");
                    Priv.Click(form, "btnApply");

                    // After Apply, MILL1.pst is gone, and both the post and its .PSB file carry
                    // the new name. The control's first post slot and the machine's active post
                    // slot hold the new path in %MCAMDIR% form, and "NEW/MILL2" ended up as
                    // NEWMILL2.pst.
                    Assert.False(File.Exists(sample.Post("MILL1.pst")));
                    Assert.True(File.Exists(sample.Post("NEWMILL.pst")));
                    Assert.True(File.Exists(sample.Post("NEWMILL.PSB")));
                    Assert.Equal("%MCAMDIR%/POSTS/NEWMILL.pst", Sample.Slot(sample.Control, FirstPostSlot));
                    Assert.Equal("%MCAMDIR%/POSTS/NEWMILL.pst", Sample.Slot(sample.Machine, MachineActivePostSlot));
                    Assert.True(File.Exists(sample.Post("NEWMILL2.pst")));
                    Assert.Equal(new[] { "NEWMILL.pst", "NEWMILL2.pst" }, NewNames(form));
                }
            });
        }

        [Fact]
        public void TypingAPostsOwnNameQueuesNothingAndTypingItBackReverts()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // Entry of the second post, MILL2, whose flags are checked after each edit.
                    PostFileEntry entry = (PostFileEntry)Priv.Get<ListBoxControlWithIcons>(form, "listBoxOldPostNames").GetItem(1);
                    // Typing MILL2 over itself gives no new path. A different name marks the entry
                    // renamed, and typing MILL2 again clears the new path and shows the old name.
                    TypeNewName(form, 1, "MILL2");
                    Assert.False(entry.IsNewPath);
                    TypeNewName(form, 1, "NEWMILL");
                    Assert.True(entry.IsRenamed);
                    TypeNewName(form, 1, "MILL2");
                    Assert.False(entry.IsNewPath);
                    Assert.Equal("MILL2.pst", NewNames(form)[1]);

                    // With no change left, Apply shows a single "Nothing to do" message and leaves
                    // the post file where it was.
                    Priv.Click(form, "btnApply");
                    Assert.Contains("Nothing to do", dialogs.Seen.Single());
                    Assert.True(File.Exists(sample.Post("MILL2.pst")));
                }
            });
        }

        [Fact]
        public void AControlRenameRewritesTheMachineAndThePostTags()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open("*.MCAM-LMD"))
                {
                    // The form is opened on lathe machines, so the control X is renamed as L's
                    // control. Apply must rename the file, rewrite L's control slot and rewrite
                    // the control tags of the lathe and mill-turn posts, including both tags in
                    // MT1. The mill post's tag still names X.
                    Priv.Get<TextBox>(form, "textBoxCD").Text = "NEWCTRL";
                    Priv.Click(form, "btnApply");

                    // Full path the renamed control must have; the form's control file name shows
                    // it after Apply.
                    string renamed = Path.Combine(sample.Machines, "CONTROL", "NEWCTRL.mcam-control");
                    Assert.False(File.Exists(sample.Control));
                    Assert.True(File.Exists(renamed));
                    Assert.Equal("%MCAMDIR%/CNC_MACHINES/CONTROL/NEWCTRL.mcam-control", Sample.Slot(Path.Combine(sample.Machines, "L.MCAM-LMD"), MachineControlSlot));
                    Assert.Equal("[CTRL_LATHE|NEWCTRL]\n", File.ReadAllText(sample.Post("LATHE1.pst")));
                    Assert.Equal("[CTRL_MT_MILL|NEWCTRL] [CTRL_MT_LATHE|NEWCTRL]\n", File.ReadAllText(sample.Post("MT1.pst")));
                    Assert.Equal("[CTRL_MILL|X]\n", File.ReadAllText(sample.Post("MILL1.pst")));
                    Assert.Equal(renamed, Priv.Get<TextBox>(form, "textBoxCDfilename").Text);
                }
            });
        }

        [Fact]
        public void AMachineRenameReloadsItAndIsRememberedOnClose()
        {
            using (Sample sample = new Sample())
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (FrmRename form = Priv.Open())
                {
                    // OK starts disabled and is enabled by the Apply that renames the machine.
                    Assert.False(Priv.Get<Button>(form, "btnOK").Enabled);
                    Priv.Get<TextBox>(form, "textBoxMD").Text = "Y";
                    Priv.Click(form, "btnApply");

                    Assert.True(Priv.Get<Button>(form, "btnOK").Enabled);
                    // The machine file moves to Y.MCAM-MMD, and the form reloads from it with the
                    // same two posts.
                    string renamed = Path.Combine(sample.Machines, "Y.MCAM-MMD");
                    Assert.False(File.Exists(sample.Machine));
                    Assert.True(File.Exists(renamed));
                    Assert.Equal("Y", Priv.Get<TextBox>(form, "textBoxMD").Text);
                    Assert.Equal(new[] { "MILL1.pst", "MILL2.pst" }, NewNames(form));

                    // Closing the form stores the renamed machine's path as the LastFile setting,
                    // read back with Priv.Setting.
                    form.Close();
                    Assert.Equal(renamed, Priv.Setting("LastFile").GetValue(null));
                }
            });
        }
    }
}
