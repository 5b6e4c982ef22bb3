/*
 * Grasshopper components that create Strand7 loads and function tables from canvas inputs: plate
 * non-structural mass, spectral direction vectors, spectral load factors and user function tables.
 * Each SolveInstance reads and checks its inputs, allocates the object through ggGHUtil and wraps
 * it in a Goo type for output. It also records the new object's ID in the inherited mExistData
 * list. ClearData passes every recorded ID back to ggGHUtil, through clearLoads for loads and
 * releaseTable for tables. Only then does it empty the list and call the base ClearData, so the
 * IDs are released before they are forgotten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System.Drawing;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia.Structure.StructLoads2d;
using ZenviNia.Structure.StructLists;
using ZenviNia.SolviFen;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Creates plate non-structural mass loads for one element or a group of elements in a given
    /// load case, with a dynamic factor, an optional offset and a mass unit.
    /// </summary>
    public class ggSTR7LoadPlateNonStrMass : ggGHComp
    {
        public ggSTR7LoadPlateNonStrMass()
          : base(ggGH.mPref + "LoadPlateNonStrMass", "ggPLNSM", "Create Non Structural Mass for Plate Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.senary; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + ggSTR7LoadCase.mName, ggSTR7LoadCase.mAbrev, "Load " + ggSTR7LoadCase.mName, GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Elements", GH_ParamAccess.item);
            pManager.AddNumberParameter("Mass", "M", "Plate Non Structural Mass", GH_ParamAccess.item);
            // If this input is left unconnected its default, 0.25, is what SolveInstance reads as
            // the dynamic factor.
            pManager.AddNumberParameter("Dyn Factor", "F", "Mass Dynamic Factor", GH_ParamAccess.item, 0.25);
            pManager.AddVectorParameter("Offset", "O", "Offset Vector " + StructLoad2dNonStrMass.mOffsetHelp, GH_ParamAccess.item);
            string[] names = Enum.GetNames(typeof(Units.Mass));
            // The mass unit defaults to Units.Mass.NONE and is labelled with the Units.Mass enum
            // names.
            pManager.AddIntegerParameter("Unit", "U", "Mass Unit " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Units.Mass.NONE);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(5) as Param_Integer, names);
            // Only the offset is optional; without it the offset stays Vector3d.Zero.
            pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Plate Loads", "L", "Plate Loads", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo elemObj = null;
            GH_LoadCase ghLoadCase = null;
            // Both a load case and an element input are required; if either is missing the
            // component outputs nothing.
            if (DA.GetData(0, ref ghLoadCase) && DA.GetData(1, ref elemObj))
            {
                // dynFactor starts at 1, but that value is used only if reading input 3 fails,
                // since the input has its own default.
                double val = 0, dynFactor = 1;
                Vector3d offset = Vector3d.Zero;
                // The CAD-to-model scale factor applies only to the offset vector, not to the
                // mass.
                double factor = GGRhino.GGRhino.mScaleFromCAD;
                // The mass value is required; without it no load is built.
                if (DA.GetData(2, ref val))
                {
                    DA.GetData(3, ref dynFactor);
                    // Each component of the offset is multiplied by the scale factor; with factor
                    // s, an offset of (1, 0, 2) becomes (s, 0, 2s).
                    if (DA.GetData(4, ref offset))
                        offset = new Vector3d(offset.X * factor, offset.Y * factor, offset.Z * factor);

                    int iMassUnit = 0;
                    // massUnit starts at kN and is replaced by the cast input value; an exception
                    // from the cast is swallowed.
                    ZenviNia.Units.Mass massUnit = ZenviNia.Units.Mass.kN;
                    DA.GetData(5, ref iMassUnit);
                    try
                    {
                        massUnit = (ZenviNia.Units.Mass)iMassUnit;
                    }
                    catch (Exception)
                    { }
                    double massFactor = 1;
                    // kN keeps the factor at 1; any other unit takes its factor from
                    // Units.getMassFactor. For example, a mass of 3 in a unit with factor f is
                    // passed on as 3·f.
                    if (massUnit != ZenviNia.Units.Mass.kN)
                        massFactor = ZenviNia.Units.getMassFactor(massUnit);
                    // A group of elements arrives as GH_List; its contents go to the list overload
                    // of allocateLoad2dNonStrMass, which returns one or more loads.
                    GH_List objs = elemObj as GH_List;
                    if (objs != null)
                    {
                        List<StructLoad> loads = ggGHUtil.allocateLoad2dNonStrMass(objs.Value, ghLoadCase.Value, val * massFactor, dynFactor, offset);
                        List<GH_StructLoad> goos = new List<GH_StructLoad>(loads.Count);
                        for (int i = 0; i < loads.Count; i++)
                        {
                            goos.Add(new GH_StructLoad(loads[i]));
                            // Every load ID is recorded so ClearData can release it on the next
                            // recompute.
                            mExistData.Add(loads[i].ID);
                        }
                        DA.SetDataList(0, goos);
                    }
                    else
                    {
                        // A single element arrives as GH_FiniteElem and produces one load, still
                        // output as a one-item list; any other input type raises an error message
                        // and outputs nothing.
                        GH_FiniteElem fe = elemObj as GH_FiniteElem;
                        if (fe != null)
                        {
                            StructLoad load2d = ggGHUtil.allocateLoad2dNonStrMass(fe.Value, ghLoadCase.Value, val * massFactor, dynFactor, offset);
                            List<GH_StructLoad> goos = new List<GH_StructLoad>(1);
                            goos.Add(new GH_StructLoad(load2d));
                            mExistData.Add(load2d.ID);
                            DA.SetDataList(0, goos);
                        }
                        else
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Element input must contain elements or group of elements!");
                    }

                }

            }
        }


        /// <summary>
        /// The stored IDs must be passed to clearLoads before mExistData is cleared, or those loads
        /// could no longer be reached for release.
        /// </summary>
        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{B695EB32-A72E-4396-8634-766517C2FD48}"); }
        }
        protected override Bitmap Icon
        {
            get { return ZenviNia.Properties.Resources.TributoryLoad; }
        }
    }
    /// <summary>
    /// Builds one spectral direction vector load from an optional name, a direction vector and a
    /// function table.
    /// </summary>
    public class ggSTR7SpectralDirVector : ggGHComp
    {
        public ggSTR7SpectralDirVector()
          : base(ggGH.mPref + "SpectralDirectionVector", "ggSDV", "Create Spectral Direction Vector for Spectral Analysis", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.septenary; } }
        protected override Bitmap Icon
        {
            get { return ZenviNia.Properties.Resources.TributoryLoad; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Optional Name of the LoadFactor. Default will be provided", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddGenericParameter("Vector", "C", "Load Cases to be applied to the spectral load factor", GH_ParamAccess.item);
            pManager.AddGenericParameter("Table", "T", "Table List to be matched with Load Case List", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Spectral Dirc Vector", "L", "Spectral Dirc Vector", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            // The direction starts as Unset, and the IsValid check below rejects an invalid vector
            // even when input data is present.
            Vector3d dir = Vector3d.Unset;
            DA.GetData(0, ref name);
            GH_FunctionTable table = null;
            // Vector and table are both required; the name stays "" when none is given.
            if (DA.GetData(1, ref dir) && DA.GetData(2, ref table) && dir.IsValid)
            {
                StructLoad load = ggGHUtil.allocateLoadSpectralDirectionVector(name, dir, table.Value);
                // The load ID is recorded so ClearData can release it.
                mExistData.Add(load.ID);
                DA.SetData(0, new GH_StructLoad(load));
            }
        }

        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{AAD36575-18BC-4775-8036-5C6CDCF9C575}"); }
        }
    }
    /// <summary>
    /// Builds one spectral load factor that pairs a list of load cases with a list of function
    /// tables.
    /// </summary>
    public class ggSTR7SpectralLoadFactor : ggGHComp
    {
        public ggSTR7SpectralLoadFactor()
          : base(ggGH.mPref + "SpectralLoadFactor", "ggSLF", "Create Spectral Load Factors for Spectral Analysis", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.septenary; } }
        protected override Bitmap Icon
        {
            get { return ZenviNia.Properties.Resources.TributoryLoad; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Optional Name of the LoadFactor. Default will be provided", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddGenericParameter("Case List", "C", "Load Cases to be applied to the spectral load factor", GH_ParamAccess.list);
            pManager.AddGenericParameter("Table List", "T", "Table List to be matched with Load Case List", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Spectral Load Factor", "F", "Spectral Load Factor", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            DA.GetData(0, ref name);

            List<GH_LoadCase> gcases = new List<GH_LoadCase>();
            List<GH_FunctionTable> gtables = new List<GH_FunctionTable>();
            // Both lists must deliver data or nothing is built.
            if (DA.GetDataList(1, gcases) && DA.GetDataList(2, gtables))
            {
                // Lists are paired by index, so their counts must match; for example 2 cases with
                // 3 tables gives an error and no output.
                if (gcases.Count != gtables.Count)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Cases and Tables must be equal length lists");
                else
                {
                    // Only each load case's ID is passed on, while whole table objects are passed
                    // for the tables, in input order.
                    StructLoad load = ggGHUtil.allocateLoadSpectralLoadFactor(name, gcases.Select(x=>x.Value.ID).ToList(), gtables.Select(x=>x.Value).ToList());
                    mExistData.Add(load.ID);
                    DA.SetData(0, new GH_StructLoad(load));
                }
            }
        }

        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{7C9D86D5-781C-4677-BAD6-D0797BB6A230}"); }
        }
    }
    /// <summary>
    /// Builds a user-defined Strand7 function table from paired X and Y lists, a table type, a
    /// lowest ID and optional factor and time units.
    /// </summary>
    public class ggSTR7FunctionTable : ggGHCompStructureAttributes
    {
        public ggSTR7FunctionTable()
          : base(ggGH.mPref + "FunctionTable", "ggFTU", "Create a User Defined Function Table for a given Table Type from a list of X (Item 1) and Y (Item 2) Values")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.septenary; } }
        protected override Bitmap Icon
        {
            get { return ZenviNia.Properties.Resources.TributoryLoad; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Optional Name of the Table. Default will be provided", GH_ParamAccess.item);
            pManager[0].Optional = true;
            // The lowest acceptable table ID defaults to 1.
            pManager.AddIntegerParameter("Low ID", "ID", "Lowest acceptable ID for the table", GH_ParamAccess.item, 1);
            string[] names = Enum.GetNames(typeof(STRAND7Table.STRAND7TABLETYPE));
            // Table type defaults to AccTimeTbl; factor and time units are labelled from their own
            // enums further down.
            pManager.AddIntegerParameter("Table Type", "T", "Table Type: " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)STRAND7Table.STRAND7TABLETYPE.AccTimeTbl);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(2) as Param_Integer, names);
            pManager.AddNumberParameter("Item 1 List", "L1", "List of Primary values to be represented for the Table Type Specified", GH_ParamAccess.list);
            pManager.AddNumberParameter("Item 2 List", "L2", "List of Secondary values to be represented for the Table Type Specified", GH_ParamAccess.list);
            names = Enum.GetNames(typeof(STRAND7Table.STRAND7FACTORUNIT));
            pManager.AddIntegerParameter("Factor Unit", "F", "Factor Unit: " + ggGHBasic.summarizeEnum(names) + "Used for Frequency and Period Tables", GH_ParamAccess.item, (int)STRAND7Table.STRAND7FACTORUNIT.None);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(5) as Param_Integer, names);
            names = Enum.GetNames(typeof(STRAND7Table.STRAND7TIMEUNIT));
            pManager.AddIntegerParameter("Time Unit", "T", "Table Type: " + ggGHBasic.summarizeEnum(names) + " Used for Strain Time and Time Tables", GH_ParamAccess.item, (int)STRAND7Table.STRAND7TIMEUNIT.s);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(6) as Param_Integer, names);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Function Table", "T", "Function Table", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            List<double> vals1 = new List<double>();
            List<double> vals2 = new List<double>();
            DA.GetData(0, ref name);
            int id = 1;
            DA.GetData(1, ref id);
            // Unless the Table Type input is read and cast without exception, t stays AccTimeTbl.
            STRAND7Table.STRAND7TABLETYPE t = STRAND7Table.STRAND7TABLETYPE.AccTimeTbl;
            int iT = 0;
            if (DA.GetData(2, ref iT))
            {
                try
                {
                    t = (STRAND7Table.STRAND7TABLETYPE)iT;
                }
                catch (Exception)
                { }
            }
            if (DA.GetDataList(3, vals1) && DA.GetDataList(4, vals2))
            {
                // The two lists are zipped by index, so their lengths must match or an error is
                // raised and nothing is built.
                if (vals1.Count != vals2.Count)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Periods and Values must be equal length lists");
                else
                {
                    // Each index becomes one (X, Y) pair: L1 [0.1, 0.5] with L2 [1.0, 2.0] gives
                    // (0.1, 1.0) and (0.5, 2.0).
                    List<Tuple<double, double>> data = new List<Tuple<double, double>>();
                    for (int i = 0; i < vals1.Count; i++)
                        data.Add(new Tuple<double, double>(vals1[i], vals2[i]));
                    STRAND7Table table = ggGHUtil.allocateTable(id, name, t, data);
                    int iUnit = 0;
                    // Units are set on the table after allocation; iUnit is reused for both
                    // inputs, and a failed cast leaves that unit as allocateTable set it.
                    if (DA.GetData(5, ref iUnit))
                        try { table.mFactorUnit = (STRAND7Table.STRAND7FACTORUNIT)iUnit; } catch (Exception) { }
                    if (DA.GetData(6, ref iUnit))
                        try { table.mTimeUnit = (STRAND7Table.STRAND7TIMEUNIT)iUnit; } catch (Exception) { }
                    // Table IDs are recorded here and released by releaseTable in ClearData, not
                    // by clearLoads.
                    mExistData.Add(table.ID);
                    DA.SetData(0, new GH_FunctionTable(table));
                }
            }
        }

        public override void ClearData()
        {
            // Every recorded table is released before the list is emptied and the base ClearData
            // runs.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseTable(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{5C0DDC1A-2FE3-4BD6-9F4A-2879BCC127F4}"); }
        }
    }
}
