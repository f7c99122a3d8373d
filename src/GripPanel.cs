/*
 * Draws a size grip in the panel's lower right corner, using the themed status-bar gripper when
 * visual styles are on and define it, else the classic ControlPaint grip. The constructor picks
 * the renderer once, and OnPaint branches on whether it is null.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Panel that draws a size grip in its lower right corner.
	/// </summary>
	public class GripPanel : Panel {
		readonly VisualStyleRenderer renderer;
		public GripPanel() : base()
		{
			// ResizeRedraw repaints the whole panel on resize, so the grip follows the moving
			// corner.
			SetStyle(ControlStyles.UserPaint |
			         ControlStyles.ResizeRedraw |
			         ControlStyles.Selectable |
			         ControlStyles.AllPaintingInWmPaint |
			         ControlStyles.OptimizedDoubleBuffer,
			         true);
			if (Application.RenderWithVisualStyles &&
				VisualStyleRenderer.IsElementDefined(VisualStyleElement.Status.Gripper.Normal)) {
				renderer = new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal);
			}
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int size = 22;
			if (renderer != null) {
				// The themed grip gets a 24-pixel square: on a 300x40 panel it starts at (276,16).
				size +=  2;
				Rectangle gripBounds = new Rectangle(Width - size, Height - size, size, size);
				renderer.DrawBackground(e.Graphics, gripBounds);	
			}
			else {
				Rectangle gripBounds = new Rectangle(Width - size, Height - size, size, size);
				ControlPaint.DrawSizeGrip(e.Graphics, BackColor, gripBounds);
			}
		}
	}
}
