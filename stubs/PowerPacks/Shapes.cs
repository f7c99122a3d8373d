// Stand-in for the Visual Basic PowerPacks shape controls (not on NuGet, not in Mono): a
// container control that draws the outlines of its visible rectangle shapes.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public class ShapeContainer : UserControl
    {
        public ShapeContainer()
        {
            Shapes = new ShapeCollection(this);
        }

        public ShapeCollection Shapes { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Shape shape in Shapes)
            {
                RectangleShape rectangle = shape as RectangleShape;
                if (rectangle != null && rectangle.Visible)
                {
                    // Each visible rectangle is drawn as a thin outline in the system control text
                    // color. PowerPacks shapes have BorderColor, BorderWidth and FillColor
                    // properties, which this stub lacks.
                    e.Graphics.DrawRectangle(SystemPens.ControlText, new Rectangle(rectangle.Location, rectangle.Size));
                }
            }
        }
    }

    public class ShapeCollection : List<Shape>
    {
        private readonly ShapeContainer owner;

        public ShapeCollection(ShapeContainer owner)
        {
            this.owner = owner;
        }

        public new void AddRange(IEnumerable<Shape> shapes)
        {
            foreach (Shape shape in shapes)
            {
                shape.Parent = owner;
                Add(shape);
            }
            owner.Invalidate();
        }
    }

    public abstract class Shape : Component
    {
        private bool visible = true;

        public string Name { get; set; }

        public ShapeContainer Parent { get; set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Parent != null)
                    Parent.Invalidate();
            }
        }
    }

    public class RectangleShape : Shape
    {
        public Point Location { get; set; }

        public Size Size { get; set; }
    }
}
