namespace MD_CD_PST_Rename
{
    public partial class FrmConfig
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cbxAllowEditMissingFile;
        private System.Windows.Forms.TextBox txbBackUpFileFolder;
        private System.Windows.Forms.Label lblBackUpFileFolder;
        private System.Windows.Forms.Label lblNewZipFileFolder;
        private System.Windows.Forms.TextBox txbNewFilesZipFolder;
        private System.Windows.Forms.Label lblReportFileFolder;
        private System.Windows.Forms.TextBox txbReportFileFolder;
        private System.Windows.Forms.Button btnBrowseForFolderBackupFile;
        private System.Windows.Forms.Button btnBrowseForFolderNewZipFile;
        private System.Windows.Forms.Button btnBrowseForFolderReportFile;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblSepLine2;
        private System.Windows.Forms.Label lblSepLine1;
        private System.Windows.Forms.CheckBox cbxCopyFiles;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private GripPanel gripPanelButtons;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmConfig));
            this.cbxAllowEditMissingFile = new System.Windows.Forms.CheckBox();
            this.txbBackUpFileFolder = new System.Windows.Forms.TextBox();
            this.lblBackUpFileFolder = new System.Windows.Forms.Label();
            this.lblNewZipFileFolder = new System.Windows.Forms.Label();
            this.txbNewFilesZipFolder = new System.Windows.Forms.TextBox();
            this.lblReportFileFolder = new System.Windows.Forms.Label();
            this.txbReportFileFolder = new System.Windows.Forms.TextBox();
            this.btnBrowseForFolderBackupFile = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnBrowseForFolderNewZipFile = new System.Windows.Forms.Button();
            this.btnBrowseForFolderReportFile = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblSepLine2 = new System.Windows.Forms.Label();
            this.lblSepLine1 = new System.Windows.Forms.Label();
            this.cbxCopyFiles = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.gripPanelButtons = new GripPanel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.gripPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxAllowEditMissingFile
            // 
            resources.ApplyResources(this.cbxAllowEditMissingFile, "cbxAllowEditMissingFile");
            this.cbxAllowEditMissingFile.Name = "cbxAllowEditMissingFile";
            this.cbxAllowEditMissingFile.UseVisualStyleBackColor = true;
            this.cbxAllowEditMissingFile.CheckedChanged += new System.EventHandler(this.CbxAllowEditMissingFileCheckedChanged);
            // 
            // txbBackUpFileFolder
            // 
            resources.ApplyResources(this.txbBackUpFileFolder, "txbBackUpFileFolder");
            this.errorProvider.SetIconAlignment(this.txbBackUpFileFolder, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txbBackUpFileFolder.IconAlignment"))));
            this.txbBackUpFileFolder.Name = "txbBackUpFileFolder";
            this.txbBackUpFileFolder.Leave += new System.EventHandler(this.TxbBackUpFileFolderLeave);
            // 
            // lblBackUpFileFolder
            // 
            resources.ApplyResources(this.lblBackUpFileFolder, "lblBackUpFileFolder");
            this.lblBackUpFileFolder.Name = "lblBackUpFileFolder";
            // 
            // lblNewZipFileFolder
            // 
            resources.ApplyResources(this.lblNewZipFileFolder, "lblNewZipFileFolder");
            this.lblNewZipFileFolder.Name = "lblNewZipFileFolder";
            // 
            // txbNewFilesZipFolder
            // 
            resources.ApplyResources(this.txbNewFilesZipFolder, "txbNewFilesZipFolder");
            this.errorProvider.SetIconAlignment(this.txbNewFilesZipFolder, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txbNewFilesZipFolder.IconAlignment"))));
            this.txbNewFilesZipFolder.Name = "txbNewFilesZipFolder";
            this.txbNewFilesZipFolder.Leave += new System.EventHandler(this.TxbNewFilesZipFolderLeave);
            // 
            // lblReportFileFolder
            // 
            resources.ApplyResources(this.lblReportFileFolder, "lblReportFileFolder");
            this.lblReportFileFolder.Name = "lblReportFileFolder";
            // 
            // txbReportFileFolder
            // 
            resources.ApplyResources(this.txbReportFileFolder, "txbReportFileFolder");
            this.errorProvider.SetIconAlignment(this.txbReportFileFolder, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txbReportFileFolder.IconAlignment"))));
            this.txbReportFileFolder.Name = "txbReportFileFolder";
            this.txbReportFileFolder.Leave += new System.EventHandler(this.TxbReportFileFolderLeave);
            // 
            // btnBrowseForFolderBackupFile
            // 
            resources.ApplyResources(this.btnBrowseForFolderBackupFile, "btnBrowseForFolderBackupFile");
            this.btnBrowseForFolderBackupFile.ImageList = this.imageList;
            this.btnBrowseForFolderBackupFile.Name = "btnBrowseForFolderBackupFile";
            this.btnBrowseForFolderBackupFile.Tag = string.Empty;
            this.btnBrowseForFolderBackupFile.UseVisualStyleBackColor = true;
            this.btnBrowseForFolderBackupFile.Click += new System.EventHandler(this.BtnBrowseForFolderBackupFileClick);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Silver;
            this.imageList.Images.SetKeyName(0, "ok_24.bmp");
            this.imageList.Images.SetKeyName(1, "apply_24.bmp");
            this.imageList.Images.SetKeyName(2, "cancel_24.bmp");
            this.imageList.Images.SetKeyName(3, "help_24.bmp");
            this.imageList.Images.SetKeyName(4, "FolderBrowse_24.bmp");
            // 
            // btnBrowseForFolderNewZipFile
            // 
            resources.ApplyResources(this.btnBrowseForFolderNewZipFile, "btnBrowseForFolderNewZipFile");
            this.btnBrowseForFolderNewZipFile.ImageList = this.imageList;
            this.btnBrowseForFolderNewZipFile.Name = "btnBrowseForFolderNewZipFile";
            this.btnBrowseForFolderNewZipFile.Tag = string.Empty;
            this.btnBrowseForFolderNewZipFile.UseVisualStyleBackColor = true;
            this.btnBrowseForFolderNewZipFile.Click += new System.EventHandler(this.BtnBrowseForFolderNewZipFileClick);
            // 
            // btnBrowseForFolderReportFile
            // 
            resources.ApplyResources(this.btnBrowseForFolderReportFile, "btnBrowseForFolderReportFile");
            this.btnBrowseForFolderReportFile.ImageList = this.imageList;
            this.btnBrowseForFolderReportFile.Name = "btnBrowseForFolderReportFile";
            this.btnBrowseForFolderReportFile.Tag = string.Empty;
            this.btnBrowseForFolderReportFile.UseVisualStyleBackColor = true;
            this.btnBrowseForFolderReportFile.Click += new System.EventHandler(this.BtnBrowseForFolderReportFileClick);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.ImageList = this.imageList;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ImageList = this.imageList;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ImageList = this.imageList;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.BtnHelpClick);
            // 
            // lblSepLine2
            // 
            resources.ApplyResources(this.lblSepLine2, "lblSepLine2");
            this.lblSepLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSepLine2.Name = "lblSepLine2";
            // 
            // lblSepLine1
            // 
            resources.ApplyResources(this.lblSepLine1, "lblSepLine1");
            this.lblSepLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSepLine1.Name = "lblSepLine1";
            // 
            // cbxCopyFiles
            // 
            resources.ApplyResources(this.cbxCopyFiles, "cbxCopyFiles");
            this.cbxCopyFiles.Name = "cbxCopyFiles";
            this.cbxCopyFiles.UseVisualStyleBackColor = true;
            this.cbxCopyFiles.CheckedChanged += new System.EventHandler(this.CbxCopyFilesCheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // gripPanelButtons
            // 
            this.gripPanelButtons.Controls.Add(this.btnHelp);
            this.gripPanelButtons.Controls.Add(this.btnOK);
            this.gripPanelButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.gripPanelButtons, "gripPanelButtons");
            this.gripPanelButtons.Name = "gripPanelButtons";
            // 
            // FrmConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gripPanelButtons);
            this.Controls.Add(this.cbxCopyFiles);
            this.Controls.Add(this.lblSepLine1);
            this.Controls.Add(this.lblSepLine2);
            this.Controls.Add(this.btnBrowseForFolderReportFile);
            this.Controls.Add(this.btnBrowseForFolderNewZipFile);
            this.Controls.Add(this.btnBrowseForFolderBackupFile);
            this.Controls.Add(this.lblReportFileFolder);
            this.Controls.Add(this.txbReportFileFolder);
            this.Controls.Add(this.lblNewZipFileFolder);
            this.Controls.Add(this.txbNewFilesZipFolder);
            this.Controls.Add(this.lblBackUpFileFolder);
            this.Controls.Add(this.txbBackUpFileFolder);
            this.Controls.Add(this.cbxAllowEditMissingFile);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmConfig";
            this.Load += new System.EventHandler(this.ConfigFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.gripPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
