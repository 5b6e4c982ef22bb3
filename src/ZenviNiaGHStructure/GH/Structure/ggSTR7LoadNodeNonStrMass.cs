/*
 * Assigns a non-structural mass, with a dynamic factor and an optional offset, to nodes under a
 * load case. SolveInstance converts the offset from CAD to model scale and the mass into stored
 * units. It then calls ggGHUtil.allocateLoadNodeNonStrMass once, either for a GH_List of nodes or
 * for a single GH_Node. The IDs of all loads made are kept in mExistData so that ClearData can
 * free them with ggGHUtil.clearLoads.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Structure;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using StructLoads = ZenviNia.Structure.StructLoads;
using StructLists = ZenviNia.Structure.StructLists;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7LoadNodeNonStrMass : ggGHComp
    {
        public ggSTR7LoadNodeNonStrMass() : base(ggGH.mPref + "LoadNodeNonStrMass", "ggNLNSM", "Create Non Structural Mass for Nodes", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + ggSTR7LoadCase.mName, ggSTR7LoadCase.mAbrev, "Load " + ggSTR7LoadCase.mName, GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Nodes", "N", "Loaded Nodes", GH_ParamAccess.item);
            pManager.AddNumberParameter("Mass", "M", "Plate Non Structural Mass", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dyn Factor", "F", "Mass Dynamic Factor", GH_ParamAccess.item, 0.25);
            // The offset is optional; when it is absent, the zero vector is passed on unscaled.
            pManager.AddVectorParameter("Offset", "O", "Offset Vector Offset dimensions in the X, Y and Z axis directions respectively of the global Cartesian Coordinate system", GH_ParamAccess.item); pManager[4].Optional = true;
            string[] names = Enum.GetNames(typeof(Units.Mass));
            // pManager[5] must match this Unit input's position; the input's default is Mass.NONE.
            pManager.AddIntegerParameter("Unit", "U", "Mass Unit " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Units.Mass.NONE); ggGHBasic.setIntParameterWithEnum(pManager[5] as Param_Integer, names);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Node Loads", "L", "Node Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo element = null;
            GH_LoadCase sglc = null;
            if (DA.GetData(0, ref sglc) && DA.GetData(1, ref element))
            {
                // dynFactor starts at 1, but the registered default of 0.25 reaches it whenever
                // nothing is wired.
                double mass = 0, dynFactor = 1;
                Vector3d offset = Vector3d.Zero;
                // The CAD scale is read once per solve and applied to all three offset components.
                double scaleFromCAD = GGRhino.GGRhino.mScaleFromCAD;
                if (DA.GetData(2, ref mass))
                {
                    DA.GetData(3, ref dynFactor);
                    // Each component is multiplied by the same scale. With a scale of 0.001, an
                    // offset of (500, 0, 250) becomes (0.5, 0, 0.25).
                    if (DA.GetData(4, ref offset))
                        offset = new Vector3d(offset.X * scaleFromCAD, offset.Y * scaleFromCAD, offset.Z * scaleFromCAD);
                    int ui = 0; Units.Mass um = Units.Mass.N;
                    // The success of this read is not checked; if it yields nothing, ui stays 0
                    // and that value is cast.
                    DA.GetData(5, ref ui);
                    try { um = (Units.Mass)ui; } catch (Exception) { }
                    double dFactor = 1;
                    // Unlike the pressure components, the mass is multiplied by the factor
                    // directly, and N keeps 1. A factor of 2 turns a mass of 3 into 6.
                    if (um != Units.Mass.N)
                        dFactor = Units.getMassFactor(um);

                    GH_List llgh = element as GH_List;
                    // A list input gives one load per entry; otherwise the input must be a single
                    // GH_Node.
                    if (llgh != null)
                    {
                        List<StructLoads.StructLoad> nsl = ggGHUtil.allocateLoadNodeNonStrMass(llgh.Value, sglc.Value, dFactor * mass, dynFactor, offset);
                        List<GH_StructLoad> l = new List<GH_StructLoad>(nsl.Count);
                        for (int i = 0; i < nsl.Count; i++)
                        { l.Add(new GH_StructLoad(nsl[i])); mExistData.Add(nsl[i].ID); }
                        DA.SetDataList(0, l);
                    }
                    else
                    {
                        var ghNode = element as GH_Node;
                        if (ghNode == null)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Element input must contain node or group of elements!");
                        else
                        {
                            StructLoads.StructLoad nsl = ggGHUtil.allocateLoadNodeNonStrMass(ghNode.Value, sglc.Value, dFactor * mass, dynFactor, offset);
                            List<GH_StructLoad> l = new List<GH_StructLoad>(1); l.Add(new GH_StructLoad(nsl));
                            mExistData.Add(nsl.ID);
                            DA.SetDataList(0, l);
                        }
                    }
                }
            }
        }
        public override void ClearData()
        {
            // The IDs are the only handle to the loads, so they are freed before the list is
            // cleared.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved instances to this GUID, so it must stay fixed.
            get { return new Guid("{3080E9BA-0A4C-4EFC-B9E8-7AC243CDFB02}"); }
        }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.TributoryLoad; } }
    }
}
