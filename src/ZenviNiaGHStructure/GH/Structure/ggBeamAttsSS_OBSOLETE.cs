/*
 * Two hidden components turn optional end releases, end offsets and starting node and beam ids
 * into one beam-attributes value. Each component registers its inputs in a fixed order, and
 * SolveInstance reads them back with a running index, so the two lists must stay in step. Any
 * input that yields no data keeps its preset default: a default release, a zero offset, or an id
 * of 1. The name, the colour and the false flag passed to StructCurveElemAtts are fixed in code,
 * not taken from inputs. The two classes differ only in the coincident node tolerance: the first
 * reads it as a seventh input, the second has no such input and passes 0.
 */
using System;
using System.Runtime.InteropServices;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Seven-input variant; the seventh input, the coincident node tolerance, is forwarded as the
    /// last StructCurveElemAtts argument.
    /// </summary>
    public class ggBeamAttsSS2_OBSOLETE : ggGHCompStructureAttributeCurve
    {
        public ggBeamAttsSS2_OBSOLETE() : base(ggGH.mPref + "BeamAtts", "ggBA", "Create Beam Attributes") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each release parameter is seeded with a default GH_ElemRelease as persistent data,
            // so it supplies a value even when nothing is wired in.
            ggParamBeamRelease rA = new ggParamBeamRelease();
            rA.SetPersistentData(new GH_ElemRelease());
            ggParamBeamRelease rB = new ggParamBeamRelease();
            rB.SetPersistentData(new GH_ElemRelease());
            pManager.AddParameter(rA, "ReleaseA", "RA", "Beam End Release end A", GH_ParamAccess.item);
            pManager.AddParameter(rB, "ReleaseB", "RB", "Beam End Release end B", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetA", "OA", "Beam offset end A", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetB", "OB", "Beam offset end B", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Node ID", "NID", "Generated node id lowest number", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Beam ID", "BID", "Generated beam id lowest number", GH_ParamAccess.item);
            // Has a default of 0 but is not flagged optional below. Its description gives the
            // meaning of the sign: negative forces node creation, and zero takes the plugin
            // default.
            pManager.AddNumberParameter("Coincident Node Tol", "T", "Generated nodes coincidence tolerance for existing, negative to force creation, zero rhino plugin default", GH_ParamAccess.item, 0);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("BeamAtts", "A", "Attributes of Beam", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String name = new GH_String("");
            GH_Colour col = new GH_Colour(Color.Empty);
            // i advances after each read, so the reads below must follow the registration order
            // above; inserting an input means shifting every later read.
            int i = 0;
            GH_ElemRelease rA = new GH_ElemRelease(), rB = new GH_ElemRelease();
            DA.GetData(i++, ref rA);
            DA.GetData(i++, ref rB);
            GH_Vector offA = new GH_Vector(), offB = new GH_Vector();
            DA.GetData(i++, ref offA);
            DA.GetData(i++, ref offB);
            // Both ids start at 1 and keep that value when their input yields no data, because
            // GetData leaves the target unchanged in that case.
            GH_Integer id_node = new GH_Integer(1), id_beam = new GH_Integer(1);
            DA.GetData(i++, ref id_node);
            DA.GetData(i++, ref id_beam);
            GH_Number tol = new GH_Number(0);
            DA.GetData(i++, ref tol);
            // Arguments follow the constructor order: beam id, name, colour, a false flag, node
            // id, both releases, both offsets and the tolerance. With nothing wired in this gives
            // ids 1 and 1, an empty name, Color.Empty and a tolerance of 0.
            GH_BeamAtts res = new GH_BeamAtts(new ZenviNia.Structure.Elements.StructElem.StructCurveElemAtts(id_beam.Value, name.Value, col.Value, false, id_node.Value, rA.Value, rB.Value, offA.Value, offB.Value, tol.Value));
            DA.SetData(0, res);
        }

        public override bool Write(GH_IWriter writer) { return base.Write(writer); }

        /// <summary>
        /// The GUID identifies this component in saved definitions, so changing it stops files that
        /// contain the component from resolving it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{0904d2ed-c046-45ae-a7d9-9f821af32c8e}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
    
    
    /// <summary>
    /// Six-input variant; its output equals ggBeamAttsSS2_OBSOLETE's output with the tolerance
    /// fixed at 0.
    /// </summary>
    public class ggBeamAttsSS_OBSOLETE : ggGHCompStructureAttributeCurve
    {
        public ggBeamAttsSS_OBSOLETE() : base(ggGH.mPref + "BeamAtts", "ggBA", "Create Beam Attributes") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            ggParamBeamRelease rA = new ggParamBeamRelease();
            rA.SetPersistentData(new GH_ElemRelease());
            ggParamBeamRelease rB = new ggParamBeamRelease();
            rB.SetPersistentData(new GH_ElemRelease());
            pManager.AddParameter(rA, "ReleaseA", "RA", "Beam End Release end A", GH_ParamAccess.item);
            pManager.AddParameter(rB, "ReleaseB", "RB", "Beam End Release end B", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetA", "OA", "Beam offset end A", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetB", "OB", "Beam offset end B", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Node ID", "NID", "Generated node id lowest number", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Beam ID", "BID", "Generated beam id lowest number", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("BeamAtts", "A", "Attributes of Beam", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String name = new GH_String("");
            GH_Colour col = new GH_Colour(Color.Empty);
            int i = 0;
            GH_ElemRelease rA = new GH_ElemRelease(), rB = new GH_ElemRelease();
            DA.GetData(i++, ref rA);
            DA.GetData(i++, ref rB);
            GH_Vector offA = new GH_Vector(), offB = new GH_Vector();
            DA.GetData(i++, ref offA);
            DA.GetData(i++, ref offB);
            GH_Integer id_node = new GH_Integer(1), id_beam = new GH_Integer(1);
            DA.GetData(i++, ref id_node);
            DA.GetData(i++, ref id_beam);
            // The last argument is a literal 0, the same value the seven-input class uses when its
            // tolerance input keeps its default.
            GH_BeamAtts res = new GH_BeamAtts(new ZenviNia.Structure.Elements.StructElem.StructCurveElemAtts(id_beam.Value, name.Value, col.Value, false, id_node.Value, rA.Value, rB.Value, offA.Value, offB.Value, 0));
            DA.SetData(0, res);
        }

        public override bool Write(GH_IWriter writer) { return base.Write(writer); }

        /// <summary>
        /// This GUID differs from the other class's, so the two register as separate components
        /// even though they share a name and nickname.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{8f3b0b97-f43f-4273-b49a-40c3aeb5d03c}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
}
