/*
 * Checks three startup paths: the version check in Nethook.Run, loading an assembly from another
 * assembly's embedded resources, and the warning shown when a part is already open. The tests with
 * windows go through Ui.Run, so every form and every Dialogs timer lives on the shared STA thread.
 * The resource test opens no window and runs on the test thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Mastercam.App.Types;
using Xunit;

namespace MD_CD_PST_Rename.Tests
{
    public class StartTests
    {
        [Fact]
        public void HostOlderThan2300GetsTheMessageAndAnError()
        {
            Ui.Run(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                {
                    Nethook hook = new Nethook();
                    // 2200 is below the 2300 named in the test, so Run is expected to refuse with
                    // ErrorOccurred and to raise exactly one message that contains "requires".
                    hook.Version(2200);
                    Assert.Equal(MCamReturn.ErrorOccurred, hook.Run(0));
                    Assert.Contains("requires", dialogs.Seen.Single());
                }
            });
        }

        [Fact]
        public void AnEmbeddedAssemblyIsLoadedFromTheAssemblyThatHoldsIt()
        {
            // An assembly "Inner" embedded as "Outer.Inner.dll" in an assembly "Outer", both saved in a folder of their own.
            string folder = Path.Combine(Path.GetTempPath(), "embedded-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A fresh name on each run keeps an earlier load of the same name in this domain from
            // satisfying Assembly.Load.
            string inner = "Inner" + Guid.NewGuid().ToString("N");
            AssemblyBuilder innerBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(inner), AssemblyBuilderAccess.Save, folder);
            innerBuilder.DefineDynamicModule(inner, inner + ".dll");
            innerBuilder.Save(inner + ".dll");
            AssemblyBuilder outerBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Outer"), AssemblyBuilderAccess.Save, folder);
            outerBuilder.DefineDynamicModule("Outer", "Outer.dll")
                        .DefineManifestResource("Outer." + inner + ".dll", new MemoryStream(File.ReadAllBytes(Path.Combine(folder, inner + ".dll"))), ResourceAttributes.Public);
            outerBuilder.Save("Outer.dll");
            // Deleting the file on disk leaves the embedded resource as the only copy, so the Load
            // below can succeed only through the resolver that is installed next.
            File.Delete(Path.Combine(folder, inner + ".dll"));

            ResolveReferencedAssemblies.EnableDynamicLoadingOfDll(Assembly.LoadFile(Path.Combine(folder, "Outer.dll")), "Outer");
            // Expected to resolve by name to the resource "Outer." + inner + ".dll", found under
            // the prefix "Outer" in the loaded Outer.dll.
            Assert.Equal(inner, Assembly.Load(inner).GetName().Name);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OpenPartWarningCancelledStopsTheStart()
        {
            using (Sample sample = new Sample())
            {
                // Makes the sample's machine file the open part. The finally block clears it
                // because all tests in this assembly share one process environment.
                System.Environment.SetEnvironmentVariable("MCAM_PART", sample.Machine);
                try
                {
                    Ui.Run(() =>
                    {
                        using (Dialogs dialogs = new Dialogs(text => DialogResult.Cancel))
                        {
                            // Cancel at the warning must make InitializeStartup return false after
                            // exactly one dialog; answering OK in the second pass lets it return
                            // true.
                            Assert.False(new FrmRename().InitializeStartup());
                            Assert.Single(dialogs.Seen);
                        }
                        using (new Dialogs(text => DialogResult.OK))
                        {
                            Assert.True(new FrmRename().InitializeStartup());
                        }
                    });
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("MCAM_PART", null);
                }
            }
        }
    }
}
