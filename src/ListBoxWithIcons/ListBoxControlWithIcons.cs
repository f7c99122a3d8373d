/*
 * A user control that wraps an owner-drawn list box showing a status icon before each entry's
 * text. InitializeComponent loads the images from the resources into an image list, names six
 * positions, and hands the list to the inner list box. The constructor then makes rows at least as
 * tall as the images. Callers either bind a List of PostFileEntry or add items one at a time.
 * Selection changes are filtered and passed to the registered callbacks with the selected items
 * and index, and errors while binding or clearing are shown in a message box instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace MD_CD_PST_Rename.ListBoxWithIcons
{
    public class ListBoxControlWithIcons : UserControl
    {
        private System.ComponentModel.IContainer components;
        private ImageList imageList;
        private ListBoxWithIconsClass listBox;

        public delegate void SelectionChangedEventDelegate(ListBox.SelectedObjectCollection selectedItems, int selectedIndex);

        /// <summary>
        /// Index of each status image in the image list (see the keys in InitializeComponent).
        /// </summary>
        public enum ImageIndexes
        {
            CheckYes = 0,       // fstatok
            CheckNo = 2,        // fstatnoexist
            CheckYesActive = 4, // fstatactive
            CheckNoActive = 5   // fstatactivemissing
        }

        public ListBoxControlWithIcons()
        {
            this.InitializeComponent();
            this.SelectedIndex = -1;

            // Rows take the larger of image height and font-based height. For example, 16-pixel
            // images with a 13-pixel item height give 16-pixel rows, so icons are not clipped.
            // This relies on InitializeComponent having already assigned ListBoxImageList.
            this.listBox.ItemHeight = Math.Max(this.listBox.ListBoxImageList.ImageSize.Height, this.listBox.ItemHeight);
        }

        public event SelectionChangedEventDelegate SelectionChangedEvent;

        /// <summary>
        /// Holds the last index reported to callbacks, not the live list box index. Only the
        /// selection handler and ClearDataSource change it.
        /// </summary>
        public int SelectedIndex { get; private set; }

        public int Count
        {
            get { return this.listBox.Items.Count; }
        }
        public Object SelectedItem
        {
            get { return this.listBox.SelectedItem; }
            set { this.listBox.SelectedItem = value; }
        }

        public void RegisterCallback(SelectionChangedEventDelegate callback)
        {
            this.SelectionChangedEvent += callback;
        }

        public void UnRegisterCallback(SelectionChangedEventDelegate callback)
        {
            this.SelectionChangedEvent -= callback;
        }

        /// <summary>
        /// Does nothing when no callback is registered.
        /// </summary>
        public void NotifySelectionChanged(ListBox.SelectedObjectCollection selectedItems, int selectedIndex)
        {
            if (this.SelectionChangedEvent != null)
            {
                this.SelectionChangedEvent(selectedItems, selectedIndex);
            }
        }

        public void ClearSelected()
        {
            this.listBox.ClearSelected();
        }

        /// <summary>
        /// Binds rows to the DisplayName property and leaves ValueMember as it was.
        /// </summary>
        public void SetDataSource(List<PostFileEntry> ds)
        {
            this.SetDataSource(ds, "DisplayName", string.Empty);
        }

        /// <summary>
        /// An empty or null member name skips that assignment, so a previous setting stays in
        /// force. If a member assignment fails, the data source may already be bound when the error
        /// message appears.
        /// </summary>
        public void SetDataSource(List<PostFileEntry> ds, string displayName, string valueName)
        {
            try
            {
                this.listBox.DataSource = ds;
                if (!string.IsNullOrEmpty(valueName))
                {
                    this.listBox.ValueMember = valueName;
                }
                if (!string.IsNullOrEmpty(displayName))
                {
                    this.listBox.DisplayMember = displayName;
                }
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show("ListBoxWithIcons.SetDataSource\n" + e.Message, "ERROR!");
            }
        }

        /// <summary>
        /// Windows Forms throws when Items is changed while a DataSource is bound, so this and
        /// AddItem only work on an unbound list.
        /// </summary>
        public void RemoveItem(ListBoxItemWithIcon item)
        {
            this.listBox.Items.Remove(item);
        }

        public void RemoveAll()
        {
            try
            {
                // The data source must be removed before Items.Clear, which fails on a bound list.
                // The call also resets SelectedIndex, so selecting the same row again still
                // notifies.
                this.ClearDataSource();
                this.listBox.Items.Clear();
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show("ListBoxWithIcons.RemoveAll\n" + e.Message, "ERROR!");
            }
        }

        public void AddItem(ListBoxItemWithIcon item)
        {
            this.listBox.Items.Add(item);
        }

        /// <summary>
        /// Returns null for an empty list or any index outside 0..Count-1. For example, index 3
        /// with Count 3 gives null.
        /// </summary>
        public object GetItem(int index)
        {
            if (this.Count > 0 && index > -1 && index < this.Count)
            {
                return this.listBox.Items[index];
            }
            return null;
        }

        private void ClearDataSource()
        {
            this.listBox.DataSource = null;
            this.SelectedIndex = -1;
        }

        private void ListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselection (-1) and reselecting the same row are ignored. SelectedIndex starts at
            // -1 and is reset when the list is cleared, so selecting row 0 first raises the event.
            if (this.listBox.SelectedIndex != -1 && this.listBox.SelectedIndex != this.SelectedIndex)
            {
                this.SelectedIndex = this.listBox.SelectedIndex;
                this.NotifySelectionChanged(this.listBox.SelectedItems, this.SelectedIndex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ListBoxControlWithIcons));
            this.imageList = new ImageList(this.components);
            this.listBox = new ListBoxWithIconsClass();
            this.SuspendLayout();

            this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;

            this.imageList.Images.SetKeyName(0, "fstatok.bmp");
            this.imageList.Images.SetKeyName(1, "fstatmissingnx.bmp");
            this.imageList.Images.SetKeyName(2, "fstatnoexist.bmp");
            this.imageList.Images.SetKeyName(3, "fstatnew.bmp");
            this.imageList.Images.SetKeyName(4, "fstatactive.bmp");
            this.imageList.Images.SetKeyName(5, "fstatactivemissing.bmp");

            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBoxIcons";
            this.listBox.Size = new System.Drawing.Size(500, 95);
            this.listBox.TabIndex = 0;
            this.listBox.ListBoxImageList = this.imageList;
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.ListBoxSelectedIndexChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.listBox);
            this.Name = "ListBoxWithIcons";
            this.Size = new System.Drawing.Size(3427, 98);
            this.ResumeLayout(false);
        }
    }
}
