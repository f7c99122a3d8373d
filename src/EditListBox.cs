using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    /// <summary>
    /// ListBox whose items can be renamed in place. Double-click, F2 or Enter opens a text box over
    /// the selected item holding its name without the extension; a commit raises ItemEdited.
    /// </summary>
    public class EditListBox : ListBox
    {
        private readonly TextBox editBox;

        /// <summary>
        /// Index of the item being edited, -1 when no edit is open.
        /// </summary>
        private int editIndex = -1;

        public EditListBox()
        {
            editBox = new TextBox { Visible = false, BorderStyle = BorderStyle.FixedSingle };
            // Tab is taken as an input key so it reaches KeyDown instead of moving the focus.
            editBox.PreviewKeyDown += (o, e) => { if (e.KeyCode == Keys.Tab) e.IsInputKey = true; };
            editBox.KeyDown += EditBoxKeyDown;
            editBox.Leave += (o, e) => EndEdit(CommitOnLeave);
            Controls.Add(editBox);
        }

        public event EventHandler<EditEventArgs> ItemEdited;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Items are never deleted from here; the form keeps this off.
        /// </summary>
        public bool AllowDelete { get; set; }
        public bool ConfirmDelete { get; set; }
        public string ConfirmDeleteText { get; set; }

        public bool CommitOnEnter { get; set; }
        public bool CommitOnLeave { get; set; }
        public bool CommitOnTab { get; set; }

        /// <summary>
        /// No item can be edited while set.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Colors of the edit box; Color.Empty uses the list's own.
        /// </summary>
        public Color EditBoxBackColor { get; set; }
        public Color EditBoxForeColor { get; set; }

        /// <summary>
        /// One item per entry, showing the entry's file name, with the entry as its tag.
        /// </summary>
        public void SetDataSource(List<PostFileEntry> entries)
        {
            RemoveAll();
            foreach (PostFileEntry entry in entries)
            {
                Items.Add(new ListItem(Path.GetFileName(entry.GetPostPath()), entry));
            }
        }

        public void RemoveAll()
        {
            EndEdit(false);
            Items.Clear();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Enter || keyData == Keys.F2 || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter)
            {
                BeginEdit(SelectedIndex);
                e.Handled = true;
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            BeginEdit(SelectedIndex);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs(SelectedIndices, SelectedIndex));
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), e.Font, e.Bounds, e.ForeColor,
                                      TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
        }

        private void BeginEdit(int index)
        {
            if (ReadOnly || index < 0 || index >= Items.Count)
                return;

            editIndex = index;
            editBox.Bounds = GetItemRectangle(index);
            editBox.BackColor = EditBoxBackColor.IsEmpty ? BackColor : EditBoxBackColor;
            editBox.ForeColor = EditBoxForeColor.IsEmpty ? ForeColor : EditBoxForeColor;
            editBox.Text = Path.GetFileNameWithoutExtension(Items[index].ToString());
            editBox.Visible = true;
            editBox.Focus();
            editBox.SelectAll();
        }

        /// <summary>
        /// Closes the edit box; with commit, raises ItemEdited and shows NewText when the handler
        /// sets Changed.
        /// </summary>
        private void EndEdit(bool commit)
        {
            int index = editIndex;
            if (index < 0)
                return;

            // Cleared before the box hides, so its Leave event finds no edit open.
            editIndex = -1;
            editBox.Visible = false;

            ListItem item = index < Items.Count ? Items[index] as ListItem : null;
            if (commit && item != null)
            {
                EditEventArgs args = new EditEventArgs(item, editBox.Text);
                if (ItemEdited != null)
                {
                    ItemEdited(this, args);
                }
                if (args.Changed)
                {
                    item.DisplayName = args.NewText;
                    Invalidate();
                }
            }
            Focus();
        }

        private void EditBoxKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    EndEdit(CommitOnEnter);
                    break;
                case Keys.Tab:
                    EndEdit(CommitOnTab);
                    break;
                case Keys.Escape:
                    EndEdit(false);
                    break;
                default:
                    return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        public class EditEventArgs : EventArgs
        {
            public EditEventArgs(ListItem item, string newText)
            {
                Item = item;
                NewText = newText;
            }

            public ListItem Item { get; private set; }

            public string NewText { get; set; }

            /// <summary>
            /// Set by the handler when the item is to show NewText.
            /// </summary>
            public bool Changed { get; set; }
        }

        public class SelectionChangedEventArgs : EventArgs
        {
            public SelectionChangedEventArgs(SelectedIndexCollection items, int selectedIndex)
            {
                Items = items;
                SelectedIndex = selectedIndex;
            }

            /// <summary>
            /// The selected indices.
            /// </summary>
            public SelectedIndexCollection Items { get; private set; }

            public int SelectedIndex { get; private set; }
        }
    }
}
