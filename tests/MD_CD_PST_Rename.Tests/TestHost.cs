/*
 * Shared test fixtures. Ui runs actions one at a time on a single background STA thread and
 * rethrows their failures to the caller. Dialogs polls with a WinForms timer on that thread to
 * answer and record modal windows, Priv reaches private members and settings by reflection, and
 * Sample builds a temporary shared folder of binary machine and control files plus text post
 * files. The assembly attribute runs the tests one after another because they share process
 * environment variables, static settings and the one UI thread. Dialogs and Priv.Open must be used
 * inside Ui.Run so that their windows and timer belong to that thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MD_CD_PST_Rename.Tests
{
    /// <summary>
    /// Runs every piece of window code on one UI thread, as the host does.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// The queue is never completed, so the consuming loop below runs for the life of the
        /// process.
        /// </summary>
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

        static Ui()
        {
            // The settings go to a key of their own (RegistryManager.MastercamKey follows MCAM_VERSION).
            Environment.SetEnvironmentVariable("MCAM_VERSION", "2301");
            // Actions run in the order they were added. One that blocks, such as a modal dialog,
            // holds up every later action.
            Thread thread = new Thread(() => { foreach (Action action in Queue.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            // Windows Forms dialogs expect a single-threaded apartment, and it must be set before
            // Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Blocks the calling test thread until action has finished on the UI thread. Any exception
        /// thrown there is captured and rethrown here, wrapped with its message copied and the
        /// original kept as InnerException, so xUnit reports the failure against the test.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }
    }

    /// <summary>
    /// Answers every modal window that opens while it lives (message boxes, the log viewer) and
    /// records their titles and texts.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer raises Tick through the message loop of the thread that created
        /// it. It therefore fires while a modal dialog on the UI thread is pumping messages, which
        /// is exactly when there is something to answer.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        /// <summary>
        /// Keeps a dialog from being answered and recorded again on the 50 ms ticks that come
        /// before it has closed.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public Dialogs(Func<string, DialogResult> answer = null)
        {
            Seen = new List<string>();
            timer.Tick += (o, e) =>
            {
                // Only modal forms are handled, so a main window opened with Show is left alone.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !answered.Contains(f)).ToList())
                {
                    answered.Add(form);
                    // Each record is the title, a colon and every gathered text joined with
                    // spaces. The answer function receives this same string.
                    string text = form.Text + ": " + string.Join(" ", AllText(form));
                    Seen.Add(text);
                    DialogResult result = answer == null ? DialogResult.OK : answer(text);
                    // An editable combo box for the file name marks a save dialog. It is filled in
                    // only when FileName was set; otherwise the form is handled like a message
                    // box.
                    ComboBox fileName = form.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    if (FileName != null && fileName != null)
                    {
                        // A save dialog: type the name and save.
                        fileName.Text = FileName;
                        form.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                        continue;
                    }
                    // A message box takes its answer from the button clicked.
                    Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text == result.ToString());
                    if (button != null)
                        button.PerformClick();
                    else
                        form.DialogResult = result;
                }
            };
            timer.Start();
        }

        public List<string> Seen { get; private set; }

        /// <summary>The name typed into a save dialog.</summary>
        public string FileName { get; set; }

        /// <summary>
        /// Walks depth-first. First comes the value of a private "msgbox_text" field when the
        /// control's type has one, then for each child its Text followed by all texts beneath it.
        /// Empty texts are included, so joined records can contain extra spaces.
        /// </summary>
        private static IEnumerable<string> AllText(Control control)
        {
            FieldInfo message = control.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            if (message != null)
                yield return (string)message.GetValue(control);
            foreach (Control child in control.Controls)
            {
                yield return child.Text;
                foreach (string text in AllText(child))
                    yield return text;
            }
        }

        public void Dispose()
        {
            // After disposal no further windows are answered or recorded, but Seen keeps what was
            // gathered.
            timer.Dispose();
        }
    }

    /// <summary>
    /// Reaches the form's own members as its event handlers do.
    /// </summary>
    public static class Priv
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// When target is itself a Type, a static method of that type is called with a null
        /// instance. The first method with the given name and argument count is taken, so overloads
        /// that differ only in parameter types cannot be told apart. TargetInvocationException is
        /// unwrapped so the test sees the exception the method itself threw.
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            try
            {
                return type.GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length)
                           .Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(name, Any);
            // A field of that name takes precedence over a property. If neither exists,
            // GetProperty gives null and the call throws NullReferenceException.
            return (T)(field != null ? field.GetValue(target) : type.GetProperty(name, Any).GetValue(target));
        }

        public static void Click(object form, string button)
        {
            // PerformClick raises the button's Click handlers synchronously on the calling thread.
            Get<Button>(form, button).PerformClick();
        }

        public static PropertyInfo Setting(string name)
        {
            // AppConfigData is looked up by its full name in FrmRename's assembly. Its settings
            // are static properties, so callers pass null as the instance.
            return typeof(FrmRename).Assembly.GetType("MD_CD_PST_Rename.AppConfigData").GetProperty(name, Any);
        }

        /// <summary>
        /// The main window as Nethook.Run opens it, on the machine file of the given filter, with
        /// the backup warning off.
        /// </summary>
        public static FrmRename Open(string filter = "*.MCAM-MMD")
        {
            // These are static settings shared by every form, so they are written before the form
            // is built; every test then starts from the same values instead of whatever an earlier
            // test left behind.
            Setting("DoNotShowAgain").SetValue(null, true);
            Setting("LastFile").SetValue(null, string.Empty);
            Setting("FileTypeFilter").SetValue(null, filter);
            Setting("CopyInsteadOfRename").SetValue(null, false);
            FrmRename form = new FrmRename();
            // A false result means startup stopped early, so the test fails here rather than later
            // on a half-built window.
            Assert.True(form.InitializeStartup());
            form.Show();
            // Lets the window messages queued by Show run before the caller starts clicking.
            Application.DoEvents();
            return form;
        }
    }

    /// <summary>
    /// A host shared folder (MCAM_SHARED_DIR) in the stand-in file layout: machines X.MCAM-MMD
    /// (active post MILL1) and L.MCAM-LMD (active post LATHE1) share one control file that lists
    /// two mill posts, a lathe post and a mill-turn post.
    /// </summary>
    public sealed class Sample : IDisposable
    {
        /// <summary>
        /// 520 bytes hold 260 UTF-16 characters, padded with zero bytes.
        /// </summary>
        public const int SlotBytes = 520;

        public Sample(string controlName = "X")
        {
            Root = Path.Combine(Path.GetTempPath(), "mdcdpst-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Root, "CNC_MACHINES", "CONTROL"));
            Directory.CreateDirectory(Path.Combine(Root, "POSTS"));
            // Set for the whole process. Every new Sample overwrites it, and Dispose does not
            // clear it.
            Environment.SetEnvironmentVariable("MCAM_SHARED_DIR", Root);

            // Two header ints come before the slots, so the control path slot starts at byte 8 and
            // the post slot at byte 528.
            WriteFile(Machine, "%MCAMDIR%/CNC_MACHINES/CONTROL/X.mcam-control", "%MCAMDIR%/POSTS/MILL1.pst");
            WriteFile(Path.Combine(Machines, "L.MCAM-LMD"), "%MCAMDIR%/CNC_MACHINES/CONTROL/X.mcam-control", "%MCAMDIR%/POSTS/LATHE1.pst");
            WriteControl(Control, new[] { 0, 0, 2, 4 }, new[] { "MILL1.pst", "MILL2.pst", "LATHE1.pst", "MT1.pst" });
            // controlName lets a test make the posts name a control other than X. Only MILL1 gets
            // a companion .PSB file.
            File.WriteAllText(Post("MILL1.pst"), "[CTRL_MILL|" + controlName + "]\n");
            File.WriteAllText(Post("MILL2.pst"), "[CTRL_MILL|" + controlName + "]\n");
            File.WriteAllText(Post("LATHE1.pst"), "[CTRL_LATHE|" + controlName + "]\n");
            File.WriteAllText(Post("MT1.pst"), "[CTRL_MT_MILL|" + controlName + "] [CTRL_MT_LATHE|" + controlName + "]\n");
            File.WriteAllText(Post("MILL1.PSB"), "psb\n");
        }

        public string Root { get; private set; }
        public string Machines { get { return Path.Combine(Root, "CNC_MACHINES"); } }
        public string Machine { get { return Path.Combine(Machines, "X.MCAM-MMD"); } }
        public string Control { get { return Path.Combine(Machines, "CONTROL", "X.mcam-control"); } }

        public string Post(string name)
        {
            return Path.Combine(Root, "POSTS", name);
        }

        public static void WriteFile(string path, params string[] slots)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(23);
                writer.Write(0);
                foreach (string slot in slots)
                    writer.Write(SlotOf(slot));
            }
        }

        /// <summary>
        /// The layout is two header ints, the entry count, then for each entry an int type and a
        /// 520-byte slot, 524 bytes per entry. With four entries the first post slot starts at byte
        /// 16 and the second at byte 540.
        /// </summary>
        public static void WriteControl(string path, int[] types, string[] posts)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(23);
                writer.Write(0);
                writer.Write(types.Length);
                for (int i = 0; i < types.Length; i++)
                {
                    writer.Write(types[i]);
                    // types and posts are paired by index, so posts needs at least as many items
                    // as types.
                    writer.Write(SlotOf("%MCAMDIR%/POSTS/" + posts[i]));
                }
            }
        }

        /// <summary>The text of the path slot at pos.</summary>
        public static string Slot(string path, long pos)
        {
            byte[] data = File.ReadAllBytes(path);
            // Reads exactly SlotBytes starting at pos and drops the zero padding. If fewer than
            // 520 bytes remain after pos, GetString throws.
            return Encoding.Unicode.GetString(data, (int)pos, SlotBytes).TrimEnd('\0');
        }

        private static byte[] SlotOf(string text)
        {
            byte[] slot = new byte[SlotBytes];
            // Text longer than 260 characters does not fit, and GetBytes throws ArgumentException.
            Encoding.Unicode.GetBytes(text, 0, text.Length, slot, 0);
            return slot;
        }

        public void Dispose()
        {
            // An IOException during removal, such as from a file that is still open, is ignored
            // and leaves the folder behind; any other exception still escapes.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
