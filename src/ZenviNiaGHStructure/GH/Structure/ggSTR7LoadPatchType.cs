/*
 * Attaches a plate patch type, an edge selection and optional edge factors to plate elements, with
 * no load case involved. SolveInstance reads the two enum inputs as integers, collects the edge
 * factors into an array, and calls ggGHUtil.allocatePatchType for a GH_List or for a single
 * GH_FiniteElem. The resulting StructLoad objects are put out as a list and their IDs kept in
 * mExistData. ClearData frees them through ggGHUtil.clearLoads, as the load components do.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Structure;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using StructLoads = ZenviNia.Structure.StructLoads;
using StructLists = ZenviNia.Structure.StructLists;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7LoadPatchType : ggGHComp
    {
        public ggSTR7LoadPatchType() : base(ggGH.mPref + "LoadPlatePatchType", "ggPP", "Create Plate Patch Type for Plate Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.senary; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Plates", "E", "Loaded Elements", GH_ParamAccess.item);
            string[] names = Enum.GetNames(typeof(StructLoads.STRAND7PlatePatchType.PATCHTYPE));
            // pManager[1] here and pManager[2] two lines on must track the order of the integer
            // inputs.
            pManager.AddIntegerParameter("Patch Type", "L", "PatchType: " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)StructLoads.STRAND7PlatePatchType.PATCHTYPE.A); ggGHBasic.setIntParameterWithEnum(pManager[1] as Param_Integer, names);
            names = Enum.GetNames(typeof(StructLoads.STRAND7PlatePatchType.EDGESELECT));
            pManager.AddIntegerParameter("Edge Select", "E", "Edge Select: " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)StructLoads.STRAND7PlatePatchType.EDGESELECT.ONE); ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, names);
            // The description asks for 3 factors for triangles and 4 for quads, but no count is
            // checked here; the array goes on as given.
            pManager.AddNumberParameter("Edge Factors", "F", "Edge Factors. List of Edge Factors 3 for Tri elements and 4 for Quad Elements", GH_ParamAccess.list); pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Plate Patch", "P", "Plate Patch Type", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo element = null;
            // Only the plate input is required; without it nothing is put out.
            if (DA.GetData(0, ref element))
            {
                int pti = 0;
                // The A and ONE defaults are overwritten by the cast results, since the
                // integer inputs always carry a value.
                StructLoads.STRAND7PlatePatchType.PATCHTYPE pt = StructLoads.STRAND7PlatePatchType.PATCHTYPE.A;
                DA.GetData(1, ref pti);
                try { pt = (StructLoads.STRAND7PlatePatchType.PATCHTYPE)pti; } catch (Exception) { }
                int esi = 0;
                StructLoads.STRAND7PlatePatchType.EDGESELECT es = StructLoads.STRAND7PlatePatchType.EDGESELECT.ONE;
                DA.GetData(2, ref esi);
                try { es = (StructLoads.STRAND7PlatePatchType.EDGESELECT)esi; } catch (Exception) { }

                // If the optional factors input is not wired, ed stays empty and an empty array is
                // passed.
                List<double> ed = new List<double>();
                DA.GetDataList(3, ed);

                GH_List llgh = element as GH_List;
                // A GH_List gives one patch type per entry from the list overload; otherwise a
                // single finite element gives exactly one.
                if (llgh != null)
                {
                    List<StructLoads.StructLoad> nsl = ggGHUtil.allocatePatchType(llgh.Value, pt, es, ed.ToArray());
                    List<GH_StructLoad> l = new List<GH_StructLoad>(nsl.Count);
                    for (int i = 0; i < nsl.Count; i++)
                    { l.Add(new GH_StructLoad(nsl[i])); mExistData.Add(nsl[i].ID); }
                    DA.SetDataList(0, l);
                }
                else
                {
                    var gfe = element as GH_FiniteElem;
                    if (gfe == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Element input must contain elements or group of elements!");
                    else
                    {
                        StructLoads.StructLoad nsl = ggGHUtil.allocatePatchType(gfe.Value, pt, es, ed.ToArray());
                        List<GH_StructLoad> l = new List<GH_StructLoad>(1); l.Add(new GH_StructLoad(nsl));
                        mExistData.Add(nsl.ID);
                        DA.SetDataList(0, l);
                    }
                }
            }
        }
        public override void ClearData()
        {
            // The IDs are released before Clear, since afterwards the component no longer knows
            // which entries it made.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid
        {
            // This GUID ties saved definitions to the component type, so it must stay fixed.
            get { return new Guid("{0BCB5234-CB4B-41D1-B89A-4221AA2E1786}"); }
        }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.TributoryLoad; } }
    }
}
