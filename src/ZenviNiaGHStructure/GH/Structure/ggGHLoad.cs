/*
 * Defines three components that create loads within a load case: point loads on area element
 * faces, axial prestress on beams, and strain on beams. Each reads the load case and then either
 * an ELEMENT group or a single element, and rejects other group types with an error. A group goes
 * to the matching ggGHUtil allocate method, which creates loads for the elements it handles; a
 * single element gets loads for itself alone. Each created load ID goes into mExistData, and
 * ClearData passes those IDs to ggGHUtil.clearLoads.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using System.Windows;
using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLists;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Parameters;
using System.Linq;
using StructLoads = ZenviNia.Structure.StructLoads;
namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Creates point loads at a (u, v) position on area elements, converting the load vector from
    /// the chosen pressure unit.
    /// </summary>
    public class ggLoadFacePoint : ggGHComp
    {
        public ggLoadFacePoint()
          : base(ggGH.mPref + "LoadFacePoint", "ggLFT", "Create Point Load for Area Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.TributoryLoad; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);
            pManager.AddVectorParameter("Load Direction and Magnitude", "V", "Load Direction and Magnitude", GH_ParamAccess.item);
            string[] names = Enum.GetNames(typeof(Units.Stress));
            // The unit input holds the integer value of a Units.Stress member and defaults to kPa;
            // the enum names are summarised in the description and attached to the parameter.
            pManager.AddIntegerParameter("Unit", "U", "Pressure Unit " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Units.Stress.kPa);
            ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, names);
            pManager.AddNumberParameter("u", "u", "u position -1 < u < 1", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("v", "v", "v position -1 < v < 1", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FacePointLoads", "L", "Face Point Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Load case, elements and vector are all required; if any is missing, the solve ends
            // with no output.
            IGH_Goo goo = null;
            GH_LoadCase ghlc = null;
            if (!DA.GetData(0, ref ghlc))
                return;
            if (!DA.GetData(1, ref goo))
                return;
            GH_Vector d = null;
            if (!DA.GetData(2, ref d))
                return;
            // If the unit input yields nothing, kPa is assumed.
            Units.Stress unitInput = Units.Stress.kPa;
            int eunit = 0;
            if (DA.GetData(3, ref eunit))
            {
                try
                {
                    unitInput = (Units.Stress)eunit;
                }
                catch (Exception)
                {
                }
            }
            // The vector is rescaled to Pa only when the unit is not Pa: factor is pascals in one
            // unit, the reciprocal of the unit factor.
            Vector3d v = d.Value;
            double factor = 1;
            if (unitInput != Units.Stress.Pa)
            {
                // Example: if GetPressureUnitFactor returned 0.001 for a unit, a vector (0, 0, -2)
                // would become (0, 0, -2000).
                factor = 1.0f / Units.GetPressureUnitFactor(unitInput);
                v = new Vector3d(v.X * factor, v.Y * factor, v.Z * factor);
            }
            // u and v default to 0 and are passed to allocateLoad2dPoint as given.
            double u = 0;
            double w = 0;
            DA.GetData(4, ref u);
            DA.GetData(5, ref w);
            // A group is tried first; only when the input is not a group holding a list is it
            // treated as a single area element.
            GH_List pl = goo as GH_List;
            StructList list;
            if (pl != null && (list = pl.Value) != null)
            {
                // Only ELEMENT lists are accepted here, even though the loads go on area
                // elements.
                if (list.Type != StructListType.ELEMENT)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
                    return;
                }
                // One call creates the loads for the whole group.
                List<StructLoads.StructLoad> faceloads = ggGHUtil.allocateLoad2dPoint(list, ghlc.Value, v, u, w);
                // IDs are recorded so ClearData can remove these loads before the next solution.
                mExistData.AddRange(faceloads.ConvertAll(x => x.ID));
                DA.SetDataList(0, faceloads.ConvertAll(x => new GH_StructLoad(x)));
                return;
            }
            GH_FiniteElem pe = goo as GH_FiniteElem;
            // An invalid element gets the same error as an input of the wrong type.
            if (pe != null && pe.IsValid)
            {
                List<StructLoads.StructLoad> faceloads = ggGHUtil.allocateLoad2dPoint(pe.Value, ghlc.Value, v, u, w);
                mExistData.AddRange(faceloads.ConvertAll(x => x.ID));
                DA.SetDataList(0, faceloads.ConvertAll(x => new GH_StructLoad(x)));
            }
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
        }
        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid { get { return new Guid("{1BDA8401-E9EF-463F-BAD0-EBE8187FD12C}"); } }
    }
    /// <summary>
    /// Component that applies one axial prestress force to a beam or to every beam in an ELEMENT
    /// group.
    /// </summary>
    public class ggLoadBeamPrestress : ggGHComp
    {
        public ggLoadBeamPrestress()
          : base(ggGH.mPref + "LoadCrvPrestress", "ggCP", "Create Prestress Load for Curve Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.TributoryLoad; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prestress Force", "P", "Prestress Force", GH_ParamAccess.item);
            // A custom force-unit parameter carries kN as persistent data, so the unit input
            // normally yields a value.
            ParameterForceUnit parameter = new ParameterForceUnit();
            parameter.SetPersistentData(new GH_Integer((int)Units.Force.KiloNewton));
            ggGHBasic.setIntParameterWithEnum(parameter, Enum.GetNames(typeof(Units.Force)));
            pManager.AddParameter(parameter, "Load Units", "U", "Load Unit", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Curve Element Prestress Loads", "L", "Curve Element Prestress Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            GH_LoadCase ghlc = null;
            if (!DA.GetData(0, ref ghlc))
                return;
            if (!DA.GetData(1, ref goo))
                return;
            GH_Number ghn = null;
            if (!DA.GetData(2, ref ghn))
                return;
            Units.Force unitInput = Units.Force.KiloNewton;
            int eunit = 0;
            double factor = 1;
            // factor stays 1 when the unit input yields nothing, so the force is then passed on
            // unchanged rather than converted from kN.
            if (DA.GetData(3, ref eunit))
            {
                try
                {
                    unitInput = (Units.Force)eunit;
                }
                catch (Exception)
                {
                }
                if (unitInput != Units.Force.Newton)
                {
                    // Converts to newtons using the reciprocal of the unit factor. Example: if
                    // getForceUnitFactor returned 0.001 for kilonewtons, a force of 12 would be
                    // passed on as 12000.
                    factor = 1.0f / Units.getForceUnitFactor(unitInput);
                }
            }
            GH_List pl = goo as GH_List;
            StructList list;
            if (pl != null && (list = pl.Value) != null)
            {
                if (list.Type != StructListType.ELEMENT)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
                    return;
                }
                // Every load in the group receives the same scaled force.
                List<StructLoads.StructLoadBeamPrestress> loads = ggGHUtil.allocateLoadBeamPrestress(list, ghlc.Value, factor * ghn.Value);
                mExistData.AddRange(loads.Select(x => x.ID));
                DA.SetDataList(0, loads.ConvertAll(x => new GH_StructPrestressLoad(x)));
                return;
            }
            GH_Beam ghBeam = goo as GH_Beam;
            if (ghBeam != null && ghBeam.IsValid)
            {
                // A single beam yields one load, which is written with SetData to the list output.
                StructLoads.StructLoad load = ggGHUtil.allocateLoadBeamPrestress(ghBeam.Value, ghlc.Value, factor * ghn.Value);
                GH_StructLoad ghLoad = new GH_StructLoad(load);
                // Tracked so ClearData can remove this load.
                mExistData.Add(load.ID);
                DA.SetData(0, ghLoad);
            }
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
        }
        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid { get { return new Guid("{3bf91055-b777-44a7-b730-8ec935789c91}"); } }
    }
    /// <summary>
    /// Creates axial strain loads on a beam or an ELEMENT group. The strain has no unit input and
    /// is passed on exactly as entered.
    /// </summary>
    public class ggLoadBeamStrain : ggGHComp
    {
        public ggLoadBeamStrain()
          : base(ggGH.mPref + "LoadCrvStrain", "ggCS", "Create Strain Load for Curve Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.TributoryLoad; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strain", "P", "Strain", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Curve Element Strain Loads", "L", "Curve Element Strain Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            GH_LoadCase ghlc = null;
            // Load case, elements and strain are all required; if any is missing, the solve ends
            // with no output.
            if (!DA.GetData(0, ref ghlc))
                return;
            if (!DA.GetData(1, ref goo))
                return;
            GH_Number ghn = null;
            if (!DA.GetData(2, ref ghn))
                return;
            // As in the other load components, a group is tried before a single beam, and only
            // ELEMENT groups are accepted.
            GH_List pl = goo as GH_List;
            StructList list;
            if (pl != null && (list = pl.Value) != null)
            {
                if (list.Type != StructListType.ELEMENT)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
                    return;
                }
                List<StructLoads.StructLoad> loads = ggGHUtil.allocateLoadBeamStrain(list, ghlc.Value, ghn.Value);
                // The IDs of every load created for the group are recorded for removal in
                // ClearData.
                mExistData.AddRange(loads.Select(x => x.ID));
                DA.SetDataList(0, loads.ConvertAll(x => new GH_StructLoad(x)));
                return;
            }
            GH_Beam ghBeam = goo as GH_Beam;
            // An invalid beam or any other input type ends in the error below.
            if (ghBeam != null && ghBeam.IsValid)
            {
                StructLoads.StructLoad load = ggGHUtil.allocateLoadBeamStrain(ghBeam.Value, ghlc.Value, ghn.Value);
                GH_StructLoad ghLoad = new GH_StructLoad(load);
                mExistData.Add(load.ID);
                DA.SetData(0, ghLoad);
            }
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
        }
        /// <summary>
        /// Removes the loads created in earlier solves before the list of their IDs is emptied.
        /// </summary>
        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid { get { return new Guid("{30a46d90-7301-45e2-b546-0c633062caac}"); } }
    }
}
