// Stand-in for Grasshopper: the canvas, its mouse events and the answers objects give to them.
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_ObjectResponse { Ignore = 0, Capture = 1, Release = 2 }

    public enum GH_CanvasChannel { Objects = 2 }

    /// <summary>The surface a document is shown on (the stand-in draws nothing on it).</summary>
    public class GH_Canvas
    {
        public GH_Canvas(GH_Document document) { }
    }
}

namespace Grasshopper.GUI
{
    public class GH_CanvasMouseEvent
    {
        public GH_CanvasMouseEvent(PointF canvasLocation, MouseButtons button) { CanvasLocation = canvasLocation; Button = button; }
        public PointF CanvasLocation { get; }
        public MouseButtons Button { get; }
    }

    /// <summary>A control hosted in a context menu; keys pressed in it go to the key-down handler.</summary>
    public class GH_MenuCustomControl
    {
        public delegate void KeyDownEventHandler(GH_MenuCustomControl sender, KeyEventArgs e);

        public GH_MenuCustomControl(Control control, KeyDownEventHandler keydown)
        {
            Control = control;
            Host = new ToolStripControlHost(control);
            if (keydown != null) control.KeyDown += (s, e) => keydown(this, e);
        }
        public Control Control { get; }
        public ToolStripControlHost Host { get; }
    }
}
