/*
 * Grasshopper component that builds STRAND7 attachment links between a list of structural nodes
 * and a list of beams. SolveInstance reads both lists, a distance threshold and a connectivity
 * integer, then hands them to ggGHUtil.generateAttachmentLinkBeams. It outputs the resulting links
 * wrapped as GH_StructObj and appends their IDs to the shared mExistData list. ClearData passes
 * that list to ggGHUtil.releaseAttachmentLinks before emptying it, so the links from one solution
 * are freed before the next one runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using GH_IO.Serialization;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.STRAND7;
namespace ZenviNia.GH.Structure
{
    public class ggSTR7CreateAttachmentLinks : ggGHCompStructureAttributes
    {
        public ggSTR7CreateAttachmentLinks() : base(ggGH.mPref + "CreateAttachmentLinksBeams", "ggAttachmentLinksBeams", "Create attachment links to beams")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Nodes", "N", "Nodes", GH_ParamAccess.list);
            pManager.AddGenericParameter("Beams", "B", "Beams", GH_ParamAccess.list);
            pManager.AddNumberParameter("Threshold", "T", "Distance Threshold", GH_ParamAccess.item);
            string[] names = System.Enum.GetNames(typeof(ZenviNia.Structure.STRAND7.STRAND7AttachmentLink.Connectivity));
            pManager.AddIntegerParameter("Connectivity", "C", "Link Connectivity " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)ZenviNia.Structure.STRAND7.STRAND7AttachmentLink.Connectivity.Both);
            // Index 3 must stay the Connectivity input registered just above, because the enum
            // value list is attached by position; reordering the inputs would put it on the wrong
            // parameter.
            ggGHBasic.setIntParameterWithEnum(pManager[3] as Grasshopper.Kernel.Parameters.Param_Integer, names);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Link", "L", "Attachment Links", GH_ParamAccess.list);
        }
        public override void ClearData()
        {
            // Releasing has to come before Clear, otherwise the IDs of the previous solution's
            // links are lost and those links stay allocated.
            ggGHUtil.releaseAttachmentLinks(mExistData);
            mExistData.Clear();
            base.ClearData();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<GH_Node> nodes = new List<GH_Node>();
            List<GH_Beam> beams = new List<GH_Beam>();
            // Nothing is output unless both lists yield data, and then only if the threshold and
            // connectivity also yield values.
            if (DA.GetDataList(0, nodes) && DA.GetDataList(1, beams))
            {
                double dThreshold = 0;
                int iDir = 0;
                if (DA.GetData(2, ref dThreshold) && DA.GetData(3, ref iDir))
                {
                    STRAND7AttachmentLink.Connectivity direction = STRAND7AttachmentLink.Connectivity.Both;
                    try { direction = (STRAND7AttachmentLink.Connectivity)iDir; }
                    catch { }

                    List<IStructBeam> lines = beams.Select(X => X.Value).OfType<IStructBeam>().ToList();
                    List<StructNode> nds = nodes.Select(x => (StructNode)x.Value).OfType<StructNode>().ToList();
                    // The threshold is entered in model units and converted with the CAD scale
                    // factor. For example, a factor of 1000 turns a threshold of 0.05 into 50.
                    double scale = GGRhino.GGRhino.mScaleFromCAD;
                    List<STRAND7AttachmentLink> attLinks = ggGHUtil.generateAttachmentLinkBeams(lines, nds, direction, dThreshold * scale);
                    // SolveInstance runs once per data iteration, so IDs accumulate here until
                    // ClearData releases them all.
                    mExistData.AddRange(attLinks.Select(x => x.ID));
                    DA.SetDataList(0, attLinks.Select(x => new GH_StructObj(x)));
                }
            }
        }
        public override Guid ComponentGuid { get { return new Guid("4d93b412-be8a-46c0-a40e-8d758cd5456f"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
    }
}
