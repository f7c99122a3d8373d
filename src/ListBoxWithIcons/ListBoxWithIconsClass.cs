/*
 * A ListBox that paints each row itself. The row's image from ListBoxImageList goes at the left
 * edge, and the item text is shifted right by the image width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MD_CD_PST_Rename.ListBoxWithIcons
{
    internal class ListBoxWithIconsClass : ListBox
    {
        public ListBoxWithIconsClass() { }
        public ListBoxWithIconsClass(System.Windows.Forms.ImageList imageList)
        {
            this.ListBoxImageList = imageList;
        }
        public System.Windows.Forms.ImageList ListBoxImageList
        {
            get;
            set;
        }

        /// <summary>
        /// Items are expected to be PostFileEntry; an ImageIndex of -1 draws text only, flush left.
        /// Any exception, such as an item of another type, falls back to the item's ToString. An
        /// index of -1 draws the control's Text instead. Nothing is painted in design mode.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (!this.DesignMode)
            {
                base.OnDrawItem(e);
                e.DrawBackground();
                Rectangle bounds = e.Bounds;
                Size imageSize = this.ListBoxImageList.ImageSize;
                SolidBrush brush = new SolidBrush(e.ForeColor);
                try
                {
                    Object o = this.Items[e.Index];
                    string itemText = this.GetItemText(o);
                    PostFileEntry li = (PostFileEntry)(this.Items[e.Index]);
                    if (li.ImageIndex != -1)
                    {
                        this.ListBoxImageList.Draw(e.Graphics, bounds.Left, bounds.Top, li.ImageIndex);
                        e.Graphics.DrawString(itemText, e.Font, brush, bounds.Left + imageSize.Width, bounds.Top);
                    }
                    else
                    {
                        e.Graphics.DrawString(itemText, e.Font, brush, bounds.Left, bounds.Top);
                    }


                }
                catch (Exception)
                {
                    if (e.Index != -1)
                        e.Graphics.DrawString(this.Items[e.Index].ToString(), e.Font, brush, bounds.Left, bounds.Top);
                    else
                        e.Graphics.DrawString(this.Text, e.Font, brush, bounds.Left, bounds.Top);

                }
                finally
                {
                    // The brush is released on every path, including the fallback.
                    brush.Dispose();
                }
            }
        }
    }
}
