// Stand-in for Grasshopper: document objects, active objects and their runtime messages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI;

namespace Grasshopper.Kernel
{
    public class GH_InstanceDescription
    {
        /// <summary>category and subcategory pick the toolbar tab of a real host; the stand-in has no toolbar, so it keeps neither.</summary>
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subcategory)
        {
            Name = name; NickName = nickname; Description = description;
        }
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
    }

    public interface IGH_DocumentObject
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        IGH_Attributes Attributes { get; }
        void CreateAttributes();
        GH_Document OnPingDocument();
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        GH_SolutionPhase Phase { get; }
        void ClearData();
        void CollectData();
        void ComputeData();
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;
        internal GH_Document m_document;

        protected GH_DocumentObject(GH_InstanceDescription tag)
        {
            Name = tag.Name; NickName = tag.NickName; Description = tag.Description;
        }
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
            : this(new GH_InstanceDescription(name, nickname, description, category, subCategory)) { }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public Guid InstanceGuid { get; } = Guid.NewGuid();
        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;

        public IGH_Attributes Attributes
        {
            get { if (m_attributes == null) CreateAttributes(); return m_attributes; }
        }
        public virtual void CreateAttributes() { }

        public virtual GH_Document OnPingDocument() => m_document;

        /// <summary>Clears this object's data and everything downstream of it; with recompute the
        /// document solves again. Inside a running solution the expiry waits until it ends.</summary>
        public virtual void ExpireSolution(bool recompute)
        {
            GH_Document doc = OnPingDocument();
            if (doc != null && doc.SolutionRunning) { doc.ExpireAfterSolution(this, recompute); return; }
            ExpireNow();
            if (recompute) doc?.NewSolution(false);
        }
        internal virtual void ExpireNow() { }

        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetGuid("InstanceGuid", InstanceGuid);
            writer.SetString("Name", Name);
            writer.SetString("NickName", NickName);
            writer.SetString("Description", Description);
            return true;
        }

        /// <summary>Fills the object's context menu.</summary>
        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click = null, bool enabled = true, bool @checked = false)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Enabled = enabled, Checked = @checked };
            if (click != null) item.Click += click;
            menu.Items.Add(item);
            return item;
        }

        /// <summary>Puts a control in the menu; keys pressed in it go to keydown.</summary>
        public static GH_MenuCustomControl Menu_AppendCustomItem(ToolStripDropDown menu, Control control, GH_MenuCustomControl.KeyDownEventHandler keydown = null)
        {
            GH_MenuCustomControl custom = new GH_MenuCustomControl(control, keydown);
            menu.Items.Add(custom.Host);
            return custom;
        }

        public override string ToString() => Name;
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> mMessages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_ActiveObject(GH_InstanceDescription tag) : base(tag) { }
        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public GH_SolutionPhase Phase { get; set; }

        /// <summary>Adds a message once; the same text at the same level is not repeated.</summary>
        public virtual void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            var m = new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text);
            if (!mMessages.Contains(m)) mMessages.Add(m);
        }
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            mMessages.Where(m => m.Key == level).Select(m => m.Value).ToList();
        public virtual void ClearRuntimeMessages() => mMessages.Clear();

        public virtual void ClearData()
        {
            ClearRuntimeMessages();
            Phase = GH_SolutionPhase.Blank;
        }
        public abstract void CollectData();
        public abstract void ComputeData();

        internal override void ExpireNow()
        {
            if (Phase == GH_SolutionPhase.Blank) return;
            ClearData();
            ExpireDownStreamObjects();
        }
        protected virtual void ExpireDownStreamObjects() { }

        /// <summary>Expires the objects that take data from the given outputs.</summary>
        internal static void ExpireRecipients(IEnumerable<IGH_Param> outputs)
        {
            foreach (IGH_Param output in outputs)
                foreach (IGH_Param r in output.Recipients.ToList())
                    (GH_Document.OwnerOf(r) as GH_DocumentObject)?.ExpireNow();
        }
    }
}
