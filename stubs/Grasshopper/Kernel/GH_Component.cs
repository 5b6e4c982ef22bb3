// Stand-in for Grasshopper: components, their parameter managers and their solution.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
    public interface IGH_Component : IGH_ActiveObject
    {
        GH_ComponentParamServer Params { get; }
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
        /// <summary>The text shown under the component.</summary>
        public string Message { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// Any output at all makes the component bake-capable in this stub, whereas Grasshopper
        /// asks whether any of the output parameters can itself bake its data.
        /// </summary>
        public virtual bool IsBakeCapable => Params.Output.Count > 0;

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }

        public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu) => AppendAdditionalComponentMenuItems(menu);
        protected virtual void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu) { }

        public override void CreateAttributes() { m_attributes = new GH_ComponentAttributes(this); }

        public override void ClearData()
        {
            base.ClearData();
            foreach (IGH_Param p in Params.Input.Concat(Params.Output)) p.ClearData();
        }

        protected override void ExpireDownStreamObjects() => ExpireRecipients(Params.Output);

        public override void CollectData()
        {
            foreach (IGH_Param p in Params.Input) p.CollectData();
        }

        /// <summary>Collects the inputs and runs SolveInstance once per iteration of the data
        /// matching; a required input without data stops the solution with a warning.</summary>
        public override void ComputeData()
        {
            if (Phase == GH_SolutionPhase.Computed) return;
            Phase = GH_SolutionPhase.Computing;
            CollectData();
            foreach (IGH_Param p in Params.Output) p.VolatileData.Clear();
            bool missing = false;
            foreach (IGH_Param p in Params.Input)
                if (!p.Optional && p.VolatileDataCount == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {p.NickName} failed to collect data");
                    missing = true;
                }
            if (!missing)
            {
                BeforeSolveInstance();
                new GH_ComponentDataAccess(this).Solve(SolveInstance);
                AfterSolveInstance();
            }
            Phase = GH_SolutionPhase.Computed;
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetBoolean("Hidden", Hidden);
            if (Message != null) writer.SetString("Message", Message);
            return true;
        }

        /// <summary>Adds parameters to one side of a component.</summary>
        public abstract class GH_ParamManager
        {
            private readonly GH_Component mOwner;
            private readonly List<IGH_Param> mList;
            internal GH_ParamManager(GH_Component owner, List<IGH_Param> list) { mOwner = owner; mList = list; }

            public IGH_Param this[int index] => mList[index];
            public IGH_Param Param(int index) => mList[index];

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                parameter.Name = name; parameter.NickName = nickname; parameter.Description = description;
                parameter.Access = access;
                if (parameter is IGH_OwnedParam owned) owned.Owner = mOwner;
                mList.Add(parameter);
                return mList.Count - 1;
            }
            private int Add<G>(GH_PersistentParam<G> p, string name, string nickname, string description, GH_ParamAccess access, object[] defaults)
                where G : class, Types.IGH_Goo
            {
                if (defaults != null) p.SetPersistentData(defaults);
                return AddParameter(p, name, nickname, description, access);
            }

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_GenericObject(), name, nickname, description, access, null);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Geometry(), name, nickname, description, access, null);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Integer(), name, nickname, description, access, null);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) =>
                Add(new Param_Integer(), name, nickname, description, access, new object[] { @default });
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Number(), name, nickname, description, access, null);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) =>
                Add(new Param_Number(), name, nickname, description, access, new object[] { @default });
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Boolean(), name, nickname, description, access, null);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) =>
                Add(new Param_Boolean(), name, nickname, description, access, new object[] { @default });
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_String(), name, nickname, description, access, null);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Colour(), name, nickname, description, access, null);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) =>
                Add(new Param_Colour(), name, nickname, description, access, new object[] { @default });
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Point(), name, nickname, description, access, null);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Vector(), name, nickname, description, access, null);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Mesh(), name, nickname, description, access, null);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Brep(), name, nickname, description, access, null);
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner, owner.Params.Input) { }
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner, owner.Params.Output) { }
            /// <summary>The older way to add an item output for meshes.</summary>
            public void Register_MeshParam(string name, string nickname, string description) =>
                AddMeshParameter(name, nickname, description, GH_ParamAccess.item);
        }
    }
}
