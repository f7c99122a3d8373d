/*
 * Pairs the text shown for a list entry with an image index, and ToString yields that text.
 */
namespace MD_CD_PST_Rename.ListBoxWithIcons
{
    public class ListBoxItemWithIcon
    {
        public ListBoxItemWithIcon(string text, int index)
        {
            // The leading space is stored in Text itself, so Text reads back one character longer
            // than the argument.
            Text = " " + text;
            ImageIndex = index;
        }

        public ListBoxItemWithIcon(string text) : this(text, -1) { }
        public ListBoxItemWithIcon() : this(string.Empty) { }

        public string Text { get; set; }

        public int ImageIndex { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
