using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace ZenviNia.GH
{
    /// <summary>
    /// Base of the structural components. mExistData holds the ids of what the component allocated
    /// in the current model, so that its ClearData can release them before the next solution.
    /// </summary>
    public abstract class ggGHComp : GH_Component
    {
        protected List<int> mExistData = new List<int>();
        protected ggGHComp(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }
        /// <summary>
        /// True when the active Rhino document is in feet or inches; components then default to
        /// imperial units.
        /// </summary>
        protected static bool isActiveRhinoImperial()
        {
            Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
            return doc != null && (doc.ModelUnitSystem == Rhino.UnitSystem.Feet || doc.ModelUnitSystem == Rhino.UnitSystem.Inches);
        }
    }
    /// <summary>
    /// Components that create model elements (nodes, beams, plates, lists, groups).
    /// </summary>
    public abstract class ggGHCompStructureElement : ggGHComp
    {
        protected ggGHCompStructureElement(string name, string nickname, string description)
            : base(name, nickname, description, ggGH.mGHCat, ggGH.mGHSubCat) { }
    }
    /// <summary>
    /// Components that create attributes, properties and supports for model elements.
    /// </summary>
    public abstract class ggGHCompStructureAttributes : ggGHComp
    {
        protected ggGHCompStructureAttributes(string name, string nickname, string description)
            : base(name, nickname, description, ggGH.mGHCat, ggGH.mGHSubCat) { }
    }
    /// <summary>
    /// Attribute components for curve elements (beams).
    /// </summary>
    public abstract class ggGHCompStructureAttributeCurve : ggGHCompStructureAttributes
    {
        protected ggGHCompStructureAttributeCurve(string name, string nickname, string description)
            : base(name, nickname, description) { }
    }
    /// <summary>
    /// Marks a component that writes the model out, so it is meant to solve after the components
    /// that build the model.
    /// </summary>
    public interface ggGHDeferredSolve { }
    /// <summary>
    /// Components whose work runs only when enabled; the component sets mEnabled when it runs it.
    /// </summary>
    public abstract class ggGHSolveBase : GH_Component
    {
        protected bool mEnabled = false;
        protected ggGHSolveBase(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }
    }
    /// <summary>
    /// A component with a button drawn below its parameters and a menu item of the same text.
    /// Pressing either solves the component once: during that solution ButtonActivate or
    /// MenuActivate answers true, afterwards false again.
    /// </summary>
    public abstract class ggGHButtonComponentSolveBase : ggGHSolveBase
    {
        private bool mButtonPressed = false, mMenuPressed = false;
        protected ggGHButtonComponentSolveBase(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }
        public virtual string getButtonText() { return "Solve"; }
        protected bool ButtonActivate() { return mButtonPressed; }
        protected bool MenuActivate() { return mMenuPressed; }
        public override void CreateAttributes() { m_attributes = new ggGHButtonAttributes(this); }
        internal void PressButton()
        {
            mButtonPressed = true;
            ExpireSolution(true);
        }
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            Menu_AppendItem(menu, getButtonText(), (sender, e) => { mMenuPressed = true; ExpireSolution(true); });
        }
        protected override void AfterSolveInstance()
        {
            mButtonPressed = mMenuPressed = false;
            base.AfterSolveInstance();
        }
    }
    /// <summary>
    /// Component attributes that add a button strip of ButtonHeight below the standard layout. A
    /// left click (down and up) inside the strip presses the owner's button.
    /// </summary>
    public class ggGHButtonAttributes : GH_ComponentAttributes
    {
        internal const int ButtonHeight = 22;
        private RectangleF mButtonBounds;
        private bool mMouseDown = false;
        public ggGHButtonAttributes(ggGHButtonComponentSolveBase owner) : base(owner) { }
        public RectangleF ButtonBounds { get { return mButtonBounds; } }
        protected override void Layout()
        {
            base.Layout();
            RectangleF bounds = Bounds;
            bounds.Height += ButtonHeight;
            Bounds = bounds;
            mButtonBounds = new RectangleF(bounds.X + 2, bounds.Bottom - ButtonHeight + 2, bounds.Width - 4, ButtonHeight - 4);
        }
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            if (channel != GH_CanvasChannel.Objects)
                return;
            using (Brush fill = new SolidBrush(mMouseDown ? Color.DimGray : Color.Black))
                graphics.FillRectangle(fill, mButtonBounds);
            using (StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                graphics.DrawString(((ggGHButtonComponentSolveBase)Owner).getButtonText(), SystemFonts.DefaultFont, Brushes.White, mButtonBounds, format);
        }
        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left && mButtonBounds.Contains(e.CanvasLocation))
            {
                mMouseDown = true;
                return GH_ObjectResponse.Capture;
            }
            return base.RespondToMouseDown(sender, e);
        }
        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (mMouseDown)
            {
                mMouseDown = false;
                if (mButtonBounds.Contains(e.CanvasLocation))
                    ((ggGHButtonComponentSolveBase)Owner).PressButton();
                return GH_ObjectResponse.Release;
            }
            return base.RespondToMouseUp(sender, e);
        }
    }
}
