// Stand-in for Grasshopper: the attributes that place an object on the canvas, draw it and answer
// the mouse (the stand-in draws nothing itself). A click reaches an object as RespondToMouseDown then RespondToMouseUp at a canvas
// point inside its Bounds.
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    public interface IGH_Attributes
    {
        RectangleF Bounds { get; }
        PointF Pivot { get; set; }
        void ExpireLayout();
        void PerformLayout();
        bool IsPickRegion(PointF point);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
    }

    public abstract class GH_Attributes<T> : IGH_Attributes where T : class, IGH_DocumentObject
    {
        private bool mLayoutExpired = true;
        protected GH_Attributes(T owner) { Owner = owner; }

        public T Owner { get; }
        public virtual RectangleF Bounds { get; set; }
        public virtual PointF Pivot { get; set; }

        public void ExpireLayout() => mLayoutExpired = true;
        /// <summary>Lays the object out again when its layout has expired.</summary>
        public void PerformLayout()
        {
            if (!mLayoutExpired) return;
            Layout();
            mLayoutExpired = false;
        }
        protected virtual void Layout() { }
        public virtual bool IsPickRegion(PointF point) => Bounds.Contains(point);

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }

        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
    }
}

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>A component's box: its height follows the larger of its input and output counts.</summary>
    public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
    {
        public const float ParamHeight = 20f, BoxWidth = 120f;
        public GH_ComponentAttributes(IGH_Component component) : base(component) { }

        protected override void Layout()
        {
            int rows = System.Math.Max(2, System.Math.Max(Owner.Params.Input.Count, Owner.Params.Output.Count));
            Bounds = new RectangleF(Pivot.X, Pivot.Y, BoxWidth, rows * ParamHeight);
        }
    }
}
