using System;
using System.Drawing;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
	partial class FrmViewLog
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmViewLog));
			this.btnOK = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.gripPanelButtons = new GripPanel();
			this.gripPanelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.ImageList = this.imageList;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Silver;
			this.imageList.Images.SetKeyName(0, "ok_24.bmp");
			this.imageList.Images.SetKeyName(1, "apply_24.bmp");
			this.imageList.Images.SetKeyName(2, "cancel_24.bmp");
			this.imageList.Images.SetKeyName(3, "help_24.bmp");
			// 
			// richTextBox
			// 
			resources.ApplyResources(this.richTextBox, "richTextBox");
			this.richTextBox.Name = "richTextBox";
			// 
			// gripPanelButtons
			// 
			this.gripPanelButtons.Controls.Add(this.btnOK);
			resources.ApplyResources(this.gripPanelButtons, "gripPanelButtons");
			this.gripPanelButtons.Name = "gripPanelButtons";
			// 
			// FrmViewLog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBox);
			this.Controls.Add(this.gripPanelButtons);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmViewLog";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.FrmViewLogLoad);
			this.gripPanelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		private string filename = string.Empty;
		private System.Windows.Forms.RichTextBox richTextBox;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Button btnOK;
		private GripPanel gripPanelButtons;
	}
}
