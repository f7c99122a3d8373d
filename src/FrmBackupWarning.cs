/*
 * Backup warning dialog that loads its texts from resources and, when OK is clicked, stores the
 * checkbox in AppConfigData.DoNotShowAgain before closing.
 */
using System;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    public partial class FrmBackupWarning : Form
    {
        public FrmBackupWarning()
        {
            InitializeComponent();
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            AppConfigData.DoNotShowAgain = checkBoxDoNotShowAgain.Checked;

            this.Close();
        }

        private void BackupWarningFormLoad(object sender, EventArgs e)
        {
            this.Text = Properties.Resources.IdsTitleBackupDialog;
            labelWarning.Text = Properties.Resources.IdsMsgWarningAboutBackups;
            checkBoxDoNotShowAgain.Text = Properties.Resources.IdsMsgDoNotShowAgain;
            // The checkbox starts from the saved setting, so the earlier choice is kept.
            checkBoxDoNotShowAgain.Checked = AppConfigData.DoNotShowAgain;
        }
    }
}
