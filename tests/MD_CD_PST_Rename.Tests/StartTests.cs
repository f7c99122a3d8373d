using System.Linq;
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
                    hook.Version(2200);
                    Assert.Equal(MCamReturn.ErrorOccurred, hook.Run(0));
                    Assert.Contains("requires", dialogs.Seen.Single());
                }
            });
        }

        [Fact]
        public void OpenPartWarningCancelledStopsTheStart()
        {
            using (Sample sample = new Sample())
            {
                System.Environment.SetEnvironmentVariable("MCAM_PART", sample.Machine);
                try
                {
                    Ui.Run(() =>
                    {
                        using (Dialogs dialogs = new Dialogs(text => DialogResult.Cancel))
                        {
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
