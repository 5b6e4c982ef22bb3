/*
 * Grasshopper component that packs six spring stiffness values, three translational and three
 * rotational, into a StructNodeSupport and outputs it wrapped as a GH_NodeSupport. Every input is
 * optional with a default of 0, so an unconnected input contributes zero stiffness in that
 * direction. The node component's Support input reads a GH_NodeSupport and stores its Value as the
 * node attributes' SupportStiffness. The component keeps no state between solves and offers
 * nothing to bake.
 */
using System;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using GH_IO.Serialization;
using ZenviNia.Structure;
using ZenviNia.SolviFen;
using Rhino;

namespace ZenviNia.GH.Structure
{
    public class ggSGNodeSupport : ggGHCompStructureAttributes
    {
        public ggSGNodeSupport() : base(ggGH.mPref + "NodeSupport", "ggNS", "Create Node Support") {  }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Support X", "X", "Support X Direction N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Support Y", "Y", "Support Y Direction N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Support Z", "Z", "Support Z Direction N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Support XX", "XX", "Support XX Direction Nm/rad", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Support YY", "YY", "Support YY Direction Nm/rad", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Support ZZ", "ZZ", "Support ZZ Direction Nm/rad", GH_ParamAccess.item, 0);
            pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { pManager.AddGenericParameter("NodeSupport", "S", "Node Support", GH_ParamAccess.item); }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The locals start at 0, so any input that yields nothing still gives a defined
            // stiffness.
            double dX = 0, dY = 0, dZ = 0, dXX = 0, dYY = 0, dZZ = 0;
            DA.GetData(0, ref dX);
            DA.GetData(1, ref dY);
            DA.GetData(2, ref dZ);
            DA.GetData(3, ref dXX);
            DA.GetData(4, ref dYY);
            DA.GetData(5, ref dZZ);
            // The constructor arguments follow the input order X, Y, Z, XX, YY, ZZ. For example,
            // connecting only Z = 1e6 gives the support (0, 0, 1e6, 0, 0, 0).
            GH_NodeSupport gh = new GH_NodeSupport(new StructNodeSupport(dX, dY, dZ, dXX, dYY, dZZ));
            DA.SetData(0, gh);
        }
        /// <summary>
        /// Returning false disables baking for this component, which outputs a support definition
        /// rather than geometry.
        /// </summary>
        public override bool IsBakeCapable
        {
            get { return false; }
        }
        public override Guid ComponentGuid { get { return new Guid("{f666ed16-3f97-4381-946f-fa7f7da8043e}"); } }

        protected override System.Drawing.Bitmap Icon { get { return ggGH.mNodeSupport; } }
    }
}
