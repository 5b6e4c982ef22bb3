// Stand-in for Grasshopper: parameters, which hold a tree of goo, take it from their sources or
// their persistent data, and convert what arrives into their own goo type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_Param : IGH_ActiveObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        GH_DataMapping DataMapping { set; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
        void AddSource(IGH_Param source);
        void AddVolatileDataList(GH_Path path, IEnumerable list);
    }

    /// <summary>Links a parameter to the component that holds it.</summary>
    internal interface IGH_OwnedParam
    {
        GH_DocumentObject Owner { get; set; }
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_OwnedParam where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();
        private readonly List<IGH_Param> mSources = new List<IGH_Param>();
        private readonly List<IGH_Param> mRecipients = new List<IGH_Param>();

        protected GH_Param(GH_InstanceDescription tag) : base(tag) { }

        GH_DocumentObject IGH_OwnedParam.Owner { get; set; }
        private GH_DocumentObject Owner => ((IGH_OwnedParam)this).Owner;

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public GH_DataMapping DataMapping { get; set; }
        public IList<IGH_Param> Sources => mSources;
        public IList<IGH_Param> Recipients => mRecipients;
        public IGH_Structure VolatileData => m_data;
        public int VolatileDataCount => m_data.DataCount;
        public virtual string TypeName => InstantiateT()?.TypeName ?? typeof(T).Name.Replace("IGH_", "").Replace("GH_", "");

        public override GH_Document OnPingDocument() => Owner != null ? Owner.OnPingDocument() : base.OnPingDocument();

        public void AddSource(IGH_Param source)
        {
            if (source == null || mSources.Contains(source)) return;
            mSources.Add(source);
            source.Recipients.Add(this);
            ExpireSolution(false);
        }

        /// <summary>A parameter inside a component reports its messages on the component.</summary>
        public override void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            if (Owner is GH_ActiveObject owner) owner.AddRuntimeMessage(level, text);
            else base.AddRuntimeMessage(level, text);
        }

        public override void ExpireSolution(bool recompute)
        {
            if (Owner != null) Owner.ExpireSolution(recompute);
            else base.ExpireSolution(recompute);
        }
        protected override void ExpireDownStreamObjects() => ExpireRecipients(new[] { this });

        public override void ClearData()
        {
            base.ClearData();
            m_data.Clear();
        }

        /// <summary>Makes an empty goo of this parameter's type, or null for interface types.</summary>
        protected virtual T InstantiateT() => (T)GH_Convert.NewGoo(typeof(T));

        /// <summary>Converts a goo or plain value into this parameter's goo type, the way a wire does.</summary>
        protected bool ConvertData(object data, out T result)
        {
            result = null;
            if (data == null) return true;
            if (data is T direct) { result = direct; return true; }
            IGH_Goo goo = GH_Convert.ToGoo(data);
            if (goo is T wrapped) { result = wrapped; return true; }
            T target = InstantiateT();
            if (target != null && (target.CastFrom(goo) || target.CastFrom(goo.ScriptVariable()))) { result = target; return true; }
            if (goo.CastTo(out T cast)) { result = cast; return true; }
            if (typeof(T) == typeof(IGH_GeometricGoo) && GH_Convert.ToGeometricGoo(goo) is T geo) { result = geo; return true; }
            return false;
        }

        /// <summary>Appends the items to the branch, each converted; one that does not convert
        /// becomes null, with an error.</summary>
        public void AddVolatileDataList(GH_Path path, IEnumerable list)
        {
            List<T> branch = m_data.EnsurePath(path);
            if (list == null) return;
            foreach (object data in list)
            {
                if (!ConvertData(data, out T item))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {(data as IGH_Goo)?.TypeName ?? data.GetType().Name} to {TypeName} ({NickName})");
                branch.Add(item);
            }
        }

        /// <summary>Takes the data of every source, converting each item; without sources the
        /// parameter's own data is used. The data mapping is applied last.</summary>
        public override void CollectData()
        {
            m_data.Clear();
            if (mSources.Count > 0)
            {
                foreach (IGH_Param source in mSources)
                    foreach (GH_Path path in source.VolatileData.Paths)
                        AddVolatileDataList(path, source.VolatileData.get_Branch(path));
            }
            else CollectVolatileData_Custom();
            ApplyDataMapping();
        }
        protected virtual void CollectVolatileData_Custom() { }

        private void ApplyDataMapping()
        {
            if (DataMapping == GH_DataMapping.None) return;
            GH_Structure<T> old = new GH_Structure<T>(m_data, true);
            m_data.Clear();
            foreach (GH_Path p in old.Paths)
            {
                List<T> branch = old.get_Branch(p);
                for (int j = 0; j < branch.Count; j++)
                    m_data.Append(branch[j], DataMapping == GH_DataMapping.Flatten ? new GH_Path(0) : p.AppendElement(j));
            }
        }

        /// <summary>A parameter on the canvas by itself solves by collecting its data.</summary>
        public override void ComputeData()
        {
            CollectData();
            Phase = GH_SolutionPhase.Computed;
        }
    }

    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        private readonly GH_Structure<T> m_persistent = new GH_Structure<T>();
        protected GH_PersistentParam(GH_InstanceDescription tag) : base(tag) { }
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subcategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subcategory)) { }

        /// <summary>The data the parameter holds itself, used while nothing is wired into it.</summary>
        public GH_Structure<T> PersistentData => m_persistent;

        /// <summary>Replaces the persistent data with the given values (goo or plain, or lists of them).</summary>
        public void SetPersistentData(params object[] values)
        {
            m_persistent.Clear();
            foreach (object v in values)
            {
                IEnumerable many = v is IEnumerable e && !(v is string) && !(v is IGH_Goo) ? e : new[] { v };
                foreach (object o in many)
                {
                    if (ConvertData(o, out T item)) m_persistent.Append(item);
                    else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Persistent data conversion failed from {o?.GetType().Name} to {TypeName} ({NickName})");
                }
            }
        }

        protected override void CollectVolatileData_Custom()
        {
            foreach (GH_Path p in m_persistent.Paths)
                m_data.AppendRange(m_persistent.get_Branch(p), p);
        }

        /// <summary>Prompts pick values in Rhino; the stand-in has no Rhino viewport to pick in,
        /// so the prompt is cancelled.</summary>
        protected virtual GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;
        protected virtual GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;
        protected virtual ToolStripMenuItem Menu_CustomSingleValueItem() => null;

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            ToolStripMenuItem single = Menu_CustomSingleValueItem();
            if (single != null) menu.Items.Add(single);
        }
    }
}
