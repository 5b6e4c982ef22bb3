/*
 * Grasshopper components that turn a load case and either one beam or an element list into
 * structural loads: beam non-structural mass, uniform distributed load, and patch load, plus a
 * hidden older version of the uniform load. Each component declares its inputs in
 * RegisterInputParams, and SolveInstance reads them back by the same index positions.
 * SolveInstance then applies a unit factor and dispatches to the matching ggGHUtil.allocate
 * method, taking the list path first and the single-beam path second. The IDs of created loads are
 * stored in the inherited mExistData so that ClearData can release them through
 * ggGHUtil.clearLoads before the next solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenviNia.GH.Structure
{
  /// <summary>
  /// Builds non-structural mass loads along beams with four mass values at end 1, points A and B
  /// and end 2, two relative locations, a dynamic factor, an optional offset and a mass unit.
  /// </summary>
  public class ggSTR7LoadBeamNonStrMass : ggGHComp
  {
    /// <summary>
    /// Registers under the shared ggGH prefix and category, in the Loads subcategory, as do all
    /// components here.
    /// </summary>
    public ggSTR7LoadBeamNonStrMass()
      : base(ggGH.mPref + "LoadBeamNonStrMass", "ggBNSMass", "Create Beam Non Structural Mass", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    { }

      /// <summary>
      /// Quinary exposure places the component in the fifth toolbar group of its subcategory.
      /// </summary>
      public override Grasshopper.Kernel.GH_Exposure Exposure
    {
      get { return Grasshopper.Kernel.GH_Exposure.quinary; }
    }

    /// <summary>
    /// SolveInstance reads these inputs by position, so adding or reordering one means shifting
    /// every GetData index and every pManager[n] lookup below.
    /// </summary>
    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Load Case", "C", "Load case or load case ID", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", Grasshopper.Kernel.GH_ParamAccess.item);
      string[] names = Enum.GetNames(typeof(ZenviNia.Structure.StructLoads.STRAND7BeamNonStrMass.NSMASSTYPE));
      // The default is P1_PA_PB_P2, so the mass spans the whole member when the user leaves this
      // input unset.
      pManager.AddIntegerParameter("Mass Type", "T", "Mass Type: " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item, (int)ZenviNia.Structure.StructLoads.STRAND7BeamNonStrMass.NSMASSTYPE.P1_PA_PB_P2);
      // Index 2 is the Mass Type integer just added; the enum names are attached to it so the
      // input lists them by name.
      ggGHBasic.setIntParameterWithEnum(pManager[2] as Grasshopper.Kernel.Parameters.Param_Integer, names);
      pManager.AddNumberParameter("Mass P1", "P1", "Non Structural Mass Value at End 1", Grasshopper.Kernel.GH_ParamAccess.item, 0);
      pManager.AddNumberParameter("Mass PA", "P1", "Non Structural Mass Value at Point A", Grasshopper.Kernel.GH_ParamAccess.item, 0);
      pManager.AddNumberParameter("Mass PB", "P1", "Non Structural Mass Value at Point B", Grasshopper.Kernel.GH_ParamAccess.item, 0);
      pManager.AddNumberParameter("Mass P2", "P1", "Non Structural Mass Value at End 2", Grasshopper.Kernel.GH_ParamAccess.item, 0);
      pManager.AddNumberParameter("Location A", "A", "Relative distance from end 1", Grasshopper.Kernel.GH_ParamAccess.item, 0.25);
      pManager.AddNumberParameter("Location B", "B", "Relative distance from end 2", Grasshopper.Kernel.GH_ParamAccess.item, 0.25);
      pManager.AddNumberParameter("Dyn Factor", "F", "Mass Dynamic Factor", Grasshopper.Kernel.GH_ParamAccess.item, 0.25);
      pManager.AddVectorParameter("Offset", "O", "Offset Vector Offset dimensions in the X, Y and Z axis directions respectively of the global Cartesian Coordinate system", Grasshopper.Kernel.GH_ParamAccess.item);
      // The names array is reused for the unit enum once the mass-type names have been attached.
      names = Enum.GetNames(typeof(Units.Mass));
      pManager.AddIntegerParameter("Unit", "U", "Mass Unit " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item, (int)Units.Mass.NONE);
      // Index 11 is the Unit input, counted from Load Case at 0.
      ggGHBasic.setIntParameterWithEnum(pManager[11] as Grasshopper.Kernel.Parameters.Param_Integer, names);
      // Index 10 is Offset, which has no default value and must be optional so that an unset
      // offset does not stop the solve.
      pManager[10].Optional = true;
    }

    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Beam Loads", "L", "Beam Loads", Grasshopper.Kernel.GH_ParamAccess.list);
    }

    /// <summary>
    /// Reads every input, scales masses and offset, then builds one load for a single beam or one
    /// per element of an element list.
    /// </summary>
    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      Grasshopper.Kernel.Types.IGH_Goo elemGoo = null;
      GH_LoadCase gLoadCase = null;
      // Load case and elements are both required; if either is missing the component returns with
      // no output.
      if (!DA.GetData(0, ref gLoadCase) || !DA.GetData(1, ref elemGoo))
        return;
      // The masses start at 0 and A and B at 0.25, so inputs that deliver no data keep these
      // values.
      double m1 = 0, m2 = 0, mA = 0, mB = 0;
      double A = 0.25;
      double B = 0.25;
      double dyn = 1;
      // The CAD-to-model scale is applied only to the offset vector, not to the relative locations
      // A and B.
      double scaleToSAF = GGRhino.GGRhino.mScaleFromCAD;
      ZenviNia.Structure.StructLoads.STRAND7BeamNonStrMass.NSMASSTYPE nsm = ZenviNia.Structure.StructLoads.STRAND7BeamNonStrMass.NSMASSTYPE.P1_PA_PB_P2;
      int iNSM = 0;
      // The mass type stays P1_PA_PB_P2 unless the input delivers an integer.
      if (DA.GetData(2, ref iNSM))
      {
        try { nsm = (ZenviNia.Structure.StructLoads.STRAND7BeamNonStrMass.NSMASSTYPE)iNSM; } catch (Exception) { }
      }
      Rhino.Geometry.Vector3d offset = Rhino.Geometry.Vector3d.Zero;
      DA.GetData(3, ref m1);
      DA.GetData(4, ref mA);
      DA.GetData(5, ref mB);
      DA.GetData(6, ref m2);
      DA.GetData(7, ref A);
      DA.GetData(8, ref B);
      DA.GetData(9, ref dyn);
      if (DA.GetData(10, ref offset))
        offset = new Rhino.Geometry.Vector3d(offset.X * scaleToSAF, offset.Y * scaleToSAF, offset.Z * scaleToSAF);
      // A is measured from end 1 and B from end 2, so A = 0.6 with B = 0.5 gives a sum of 1.1 and
      // raises this warning. Unlike the patch component, the solve still continues.
      if (A > 1 || B > 1 || (A + B) > 1)
        AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, "Location A, Location B or A + B > 1.0");

      int iUnit = 0;
      Units.Mass unit = Units.Mass.NONE;
      DA.GetData(11, ref iUnit);
      try { unit = (Units.Mass)iUnit; } catch (Exception) { }
      // With NONE the factor stays 1 and the masses pass through unchanged; otherwise every mass
      // is multiplied by the factor from Units.getMassFactor.
      double massUnitFactor = 1;
      if (unit != Units.Mass.NONE)
        massUnitFactor = Units.getMassFactor(unit);
      // A GH_List whose Value is null skips this branch, fails the GH_Beam cast below, and ends at
      // the final error message.
      GH_List gList = elemGoo as GH_List;
      if (gList != null)
      {
        ZenviNia.Structure.StructLists.StructList list = gList.Value;
        if (list != null)
        {
          if (list.Type != ZenviNia.Structure.StructLists.StructListType.ELEMENT)
          {
            AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "List must comprise of elements");
            return;
          }
          // The unit factor is applied to each of the four masses, while A, B, the dynamic factor
          // and the already scaled offset are passed as they are.
          List<ZenviNia.Structure.StructLoads.StructLoad> loads = ggGHUtil.allocateLoadBeamNonStrMass(list, gLoadCase.Value, nsm, m1 * massUnitFactor, mA * massUnitFactor, mB * massUnitFactor, m2 * massUnitFactor, A, B, dyn, offset);
          List<GH_StructLoad> gLoads = new List<GH_StructLoad>(loads.Count);
          for (int i = 0; i < loads.Count; i++)
          {
            // Each ID is recorded so that ClearData can remove these loads before the next solve.
            mExistData.Add(loads[i].ID);
            gLoads.Add(new GH_StructLoad(loads[i]));
          }
          DA.SetDataList(0, gLoads);
          return;
        }
      }
      GH_Beam gbeam = elemGoo as GH_Beam;
      // An invalid beam is treated like any other unsupported input and reaches the error message.
      if (gbeam != null && gbeam.IsValid)
      {
        ZenviNia.Structure.StructLoads.StructLoad load = ggGHUtil.allocateLoadBeamNonStrMass(gbeam.Value, gLoadCase.Value, nsm, m1 * massUnitFactor, mA * massUnitFactor, mB * massUnitFactor, m2 * massUnitFactor, A, B, dyn, offset);
        mExistData.Add(load.ID);
        DA.SetDataList(0, new List<GH_StructLoad> { new GH_StructLoad(load) });
        return;
      }
      AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
    }

    /// <summary>
    /// The stored IDs are released before the list is emptied; doing it the other way round would
    /// lose the IDs of loads still held by ggGHUtil.
    /// </summary>
    public override void ClearData()
    {
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();
      base.ClearData();
    }

    /// <summary>
    /// The GUID identifies the component in saved definitions, so it must not change.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("{C34354FC-9DEC-4363-8806-D995B23FA022}"); }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return ZenviNia.Properties.Resources.TributoryLoad; }
    }
  }
  /// <summary>
  /// Builds uniform distributed loads on curve elements from an intensity, a direction, an axis
  /// choice, a projected flag and a force-per-length unit.
  /// </summary>
  public class ggLoadBeamUDL : ggGHComp
  {
    public ggLoadBeamUDL()
      : base(ggGH.mPref + "LoadCrvUDL", "ggCUDL", "Create Uniform Distributed Loads for Curve Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    { }

    /// <summary>
    /// Quinary exposure places the component in the fifth toolbar group.
    /// </summary>
    public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.quinary; } }

    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", Grasshopper.Kernel.GH_ParamAccess.item);
      // Load Intensity has no default, so the solve stops until a value is connected.
      pManager.AddNumberParameter("Load Intensity", "V", "Load Intensity", Grasshopper.Kernel.GH_ParamAccess.item);
      string[] names = Enum.GetNames(typeof(ZenviNia.Structure.DIRECTION));
      pManager.AddIntegerParameter("Direction", "D", "Direction " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item, (int)ZenviNia.Structure.DIRECTION.Z);
      ggGHBasic.setIntParameterWithEnum(pManager[3] as Grasshopper.Kernel.Parameters.Param_Integer, names);
      pManager.AddBooleanParameter("Local Axis", "A", "Local Axis", Grasshopper.Kernel.GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Projected", "P", "Projected load applicable when applied with global axis", Grasshopper.Kernel.GH_ParamAccess.item,  false);
      names = Enum.GetNames(typeof(Units.ForcePerLength));
      // The default unit follows the active Rhino model: KIPPERFT when isActiveRhinoImperial is
      // true, otherwise KPERM.
      pManager.AddIntegerParameter("Load Units", "U", "Load Unit " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item, isActiveRhinoImperial() ? (int)Units.ForcePerLength.KIPPERFT : (int)Units.ForcePerLength.KPERM);
      // Index 6 is Load Units; index 3 above is Direction.
      ggGHBasic.setIntParameterWithEnum(pManager[6] as Grasshopper.Kernel.Parameters.Param_Integer, names);
    }

    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Curve Element Uniform Loads", "L", "Curve Element Uniform Loads", Grasshopper.Kernel.GH_ParamAccess.list);
    }

    /// <summary>
    /// Reads case, elements, intensity, direction, axis flags and unit, then creates one UDL per
    /// element of a list or one UDL for a beam.
    /// </summary>
    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      Grasshopper.Kernel.Types.IGH_Goo elemGoo = null;
      GH_LoadCase gLoadCase = null;
      if (!DA.GetData(0, ref gLoadCase) || !DA.GetData(1, ref elemGoo))
        return;
      double val = 0;
      // Without an intensity nothing is produced.
      if (!DA.GetData(2, ref val))
        return;
      ZenviNia.Structure.DIRECTION dir = ZenviNia.Structure.DIRECTION.Z;
      int iDir = 0;
      if (DA.GetData(3, ref iDir))
      {
        try { dir = (ZenviNia.Structure.DIRECTION)iDir; } catch (Exception) { }
      }
      bool local = false;
      bool projected = false;
      Units.ForcePerLength unit = Units.ForcePerLength.KPERM;
      DA.GetData(4, ref local);
      DA.GetData(5, ref projected);
      // Both flags are still passed on; the warning only reports that the projected flag has no
      // effect with a local axis.
      if (local & projected)
        AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, "Projected load not applicable when local axis nominated");
      // iDir is reused here as scratch storage for the unit integer read from input 6.
      DA.GetData(6, ref iDir);
      try { unit = (Units.ForcePerLength)iDir; } catch (Exception) { }
      // The factor scales the intensity once: an intensity v in a unit with factor f is passed as
      // f * v.
      double factor = 1;
      if (unit != Units.ForcePerLength.NONE)
        factor = Units.getForcePerLengthUnitFactor(unit);

      GH_List gList = elemGoo as GH_List;
      if (gList != null)
      {
        ZenviNia.Structure.StructLists.StructList list = gList.Value;
        if (list != null)
        {
          if (list.Type != ZenviNia.Structure.StructLists.StructListType.ELEMENT)
          {
            AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "List must comprise of elements");
            return;
          }
          // Local Axis selects the LOCAL axis reference, otherwise GLOBAL. The
          // intensity is converted once, here, for every element in the list.
          List<ZenviNia.Structure.StructLoads.StructLoad> loads = ggGHUtil.allocateLoadBeamUDL(list, gLoadCase.Value, local ? ZenviNia.Structure.StructLoads.AxisReference.LOCAL : ZenviNia.Structure.StructLoads.AxisReference.GLOBAL, dir, factor * val, projected);
          List<GH_StructLoad> gLoads = new List<GH_StructLoad>(loads.Count);
          for (int i = 0; i < loads.Count; i++)
          {
            mExistData.Add(loads[i].ID);
            gLoads.Add(new GH_StructLoad(loads[i]));
          }
          DA.SetDataList(0, gLoads);
          return;
        }
      }
      // A GH_List with a null Value falls through to this cast, and being no GH_Beam it ends at
      // the error below.
      GH_Beam gbeam = elemGoo as GH_Beam;
      if (gbeam != null && gbeam.IsValid)
      {
        // The single-beam overload takes an extra trailing string argument, passed here as empty.
        ZenviNia.Structure.StructLoads.StructLoad load = ggGHUtil.allocateLoadBeamUDL(gbeam.Value, gLoadCase.Value, local ? ZenviNia.Structure.StructLoads.AxisReference.LOCAL : ZenviNia.Structure.StructLoads.AxisReference.GLOBAL, dir, factor * val, projected, "");
        mExistData.Add(load.ID);
        DA.SetDataList(0, new List<GH_StructLoad> { new GH_StructLoad(load) });
        return;
      }
      AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
    }

    /// <summary>
    /// IDs are released through ggGHUtil.clearLoads before the list is cleared.
    /// </summary>
    public override void ClearData()
    {
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();
      base.ClearData();
    }

    /// <summary>
    /// Must stay constant so that saved definitions find this component.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("47e419bb-37d8-4c99-a1e5-f45d8b88b980"); }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return ZenviNia.Properties.Resources.TributoryLoad; }
    }
  }
  /// <summary>
  /// Older uniform load component with the same name and nickname as ggLoadBeamUDL, told apart only
  /// by its GUID. It uses custom direction and unit parameter types and has no Projected input.
  /// </summary>
  public class ggLoadBeamUDL_OBSOLETE : ggGHComp
  {
    public ggLoadBeamUDL_OBSOLETE()
      : base(ggGH.mPref + "LoadCrvUDL", "ggCUDL", "Create Uniform Distributed Loads for Curve Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    { }

    /// <summary>
    /// Hidden exposure keeps the component off the toolbar, while its GUID still lets definitions
    /// that already contain it load.
    /// </summary>
    public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.hidden; } }

    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddNumberParameter("Load Intensity", "V", "Load Intensity", Grasshopper.Kernel.GH_ParamAccess.item);
      // The direction input is a ParameterDirection whose persistent data is a GH_Direction set to
      // Z, not a plain integer parameter.
      ParameterDirection param = new ParameterDirection();
      param.SetPersistentData(new GH_Direction(ZenviNia.Structure.DIRECTION.Z));
      string[] names = Enum.GetNames(typeof(ZenviNia.Structure.DIRECTION));
      ggGHBasic.setIntParameterWithEnum(param, names);
      pManager.AddParameter(param, "Direction", "D", "Direction " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddBooleanParameter("Local Axis", "A", "Local Axis", Grasshopper.Kernel.GH_ParamAccess.item, false);

      // The unit parameter's persistent default is KIPPERFT for an imperial model and KPERM
      // otherwise.
      ParameterForcePerLength param2 = new ParameterForcePerLength();
      param2.SetPersistentData(isActiveRhinoImperial() ? (int)Units.ForcePerLength.KIPPERFT : (int)Units.ForcePerLength.KPERM);
      ggGHBasic.setIntParameterWithEnum(param2, Enum.GetNames(typeof(Units.ForcePerLength)));
      pManager.AddParameter(param2, "Load Units", "U", "Load Unit", Grasshopper.Kernel.GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Curve Element Uniform Loads", "L", "Curve Element Uniform Loads", Grasshopper.Kernel.GH_ParamAccess.list);
    }

    /// <summary>
    /// Reads the same values as the current UDL component, except that input 4 decides the axis and
    /// input 5 supplies the unit.
    /// </summary>
    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      Grasshopper.Kernel.Types.IGH_Goo elemGoo = null;
      GH_LoadCase gLoadCase = null;
      if (!DA.GetData(0, ref gLoadCase) || !DA.GetData(1, ref elemGoo))
        return;
      double val = 0;
      if (!DA.GetData(2, ref val))
        return;
      ZenviNia.Structure.DIRECTION dir = ZenviNia.Structure.DIRECTION.Z;
      int iDir = 0;
      if (DA.GetData(3, ref iDir))
      {
        try {  dir = (ZenviNia.Structure.DIRECTION)iDir;  } catch (Exception) { }
      }
      bool local = false;
      bool projected = false;
      // index is 1 only when the Local Axis input was read and true. A missing value gives 0, which
      // selects the GLOBAL axis reference below.
      int index = DA.GetData(4, ref local) ? (local ? 1 : 0) : 0;
      Units.ForcePerLength unit = Units.ForcePerLength.KPERM;
      // iDir is reused to carry the unit integer read from input 5.
      DA.GetData(5, ref iDir);
      try 
      {
        unit = (Units.ForcePerLength)iDir; 
      } catch (Exception) { }
      // With NONE the intensity passes through unscaled; otherwise it is multiplied by the unit
      // factor.
      double factor = 1;
      if (unit != Units.ForcePerLength.NONE)
        factor = Units.getForcePerLengthUnitFactor(unit);

      GH_List gList = elemGoo as GH_List;
      if (gList != null)
      {
        ZenviNia.Structure.StructLists.StructList list = gList.Value;
        if (list != null)
        {
          if (list.Type != ZenviNia.Structure.StructLists.StructListType.ELEMENT)
          {
            AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "List must comprise of elements");
            return;
          }
          // index 0 selects GLOBAL and 1 selects LOCAL.
          List<ZenviNia.Structure.StructLoads.StructLoad> loads = ggGHUtil.allocateLoadBeamUDL(list, gLoadCase.Value,index==0?ZenviNia.Structure.StructLoads.AxisReference.GLOBAL:ZenviNia.Structure.StructLoads.AxisReference.LOCAL, dir, factor * val, projected);
          List<GH_StructLoad> gLoads = new List<GH_StructLoad>(loads.Count);
          for (int i = 0; i < loads.Count; i++)
          {
            mExistData.Add(loads[i].ID);
            gLoads.Add(new GH_StructLoad(loads[i]));
          }
          DA.SetDataList(0, gLoads);
          return;
        }
      }
      GH_Beam gbeam = elemGoo as GH_Beam;
      if (gbeam != null && gbeam.IsValid)
      {
        ZenviNia.Structure.StructLoads.StructLoad load = ggGHUtil.allocateLoadBeamUDL(gbeam.Value, gLoadCase.Value,index==0?ZenviNia.Structure.StructLoads.AxisReference.GLOBAL:ZenviNia.Structure.StructLoads.AxisReference.LOCAL, dir, factor * val, projected, "");
        mExistData.Add(load.ID);
        DA.SetDataList(0, new List<GH_StructLoad> { new GH_StructLoad(load) });
        return;
      }
      AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
    }

    /// <summary>
    /// Same clean-up order as the other components: release the stored load IDs, then clear the
    /// list and the base data.
    /// </summary>
    public override void ClearData()
    {
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();
      base.ClearData();
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{d1125a49-1fc2-488c-b395-7c0e69f41828}"); }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return ZenviNia.Properties.Resources.TributoryLoad; }
    }
  }
  /// <summary>
  /// Builds patch loads on curve elements: forces at relative positions A (from the start) and B
  /// (from the end), optional forces at the two ends, a direction, axis flags and a unit.
  /// </summary>
  public class ggLoadBeamPatch : ggGHComp
  {
    public ggLoadBeamPatch()
      : base(ggGH.mPref + "LoadCrvPatch", "ggCP", "Create Patch Loads for Curve Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
    { }

    public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.quinary; } }
        
    protected override System.Drawing.Bitmap Icon
    {
      get { return ZenviNia.Properties.Resources.TributoryLoad; }
    }

    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", Grasshopper.Kernel.GH_ParamAccess.item);
      // PosA and PosB default to 0, so without input the patch runs from the start to the end of
      // the element.
      pManager.AddNumberParameter("PosA", "A", "Position A, element length ratio from start", Grasshopper.Kernel.GH_ParamAccess.item,0);
      pManager.AddNumberParameter("ForceA", "F", "Applied Force at Position 1", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddNumberParameter("PosB", "B", "Position B, element length ratio from end", Grasshopper.Kernel.GH_ParamAccess.item,0);
      pManager.AddNumberParameter("ForceB", "F", "Applied Force at position 2, defaults to load at 1", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddNumberParameter("Force1", "F", "Optional Force at element start", Grasshopper.Kernel.GH_ParamAccess.item);
      pManager.AddNumberParameter("Force2", "F", "Optional Force at element end", Grasshopper.Kernel.GH_ParamAccess.item);
      // Inputs 5 to 7 are optional; SolveInstance substitutes ForceA for a missing ForceB and NaN
      // for a missing Force1 or Force2.
      pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = true;
      string[] names = Enum.GetNames(typeof(ZenviNia.Structure.DIRECTION));
      pManager.AddIntegerParameter("Direction", "D", "Direction " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item, (int)ZenviNia.Structure.DIRECTION.Z);
      ggGHBasic.setIntParameterWithEnum(pManager[8] as Grasshopper.Kernel.Parameters.Param_Integer, names);
      pManager.AddBooleanParameter("Local Axis", "A", "Local Axis", Grasshopper.Kernel.GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Projected", "P", "Projected Force", Grasshopper.Kernel.GH_ParamAccess.item, false);
      names = Enum.GetNames(typeof(Units.ForcePerLength));
      // The NONE start value is always replaced: a model in feet or inches gives KIPPERFT, and any
      // other unit system, or no active document, gives KPERM.
      Units.ForcePerLength unit = Units.ForcePerLength.NONE;
      Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
      if (doc != null && (doc.ModelUnitSystem == Rhino.UnitSystem.Feet || doc.ModelUnitSystem == Rhino.UnitSystem.Inches))
        unit = Units.ForcePerLength.KIPPERFT;
      else
        unit = Units.ForcePerLength.KPERM;
      pManager.AddIntegerParameter("Units", "U", "Units " + ggGHBasic.summarizeEnum(names), Grasshopper.Kernel.GH_ParamAccess.item, (int)unit);
      // Index 11 is Units; index 8 above is Direction.
      ggGHBasic.setIntParameterWithEnum(pManager[11] as Grasshopper.Kernel.Parameters.Param_Integer, names);      
    }

    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Curve Element Patch Loads", "L", "Curve Element Patch Loads", Grasshopper.Kernel.GH_ParamAccess.list);
    }

    /// <summary>
    /// Validates the positions before reading any force, scales the forces to the chosen unit, and
    /// creates patch loads for a list or a beam.
    /// </summary>
    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      Grasshopper.Kernel.Types.IGH_Goo elemGoo = null;
      GH_LoadCase gLoadCase = null;
      if (!DA.GetData(0, ref gLoadCase) || !DA.GetData(1, ref elemGoo))
        return;
      double posA = 0;
      // posB starts at -1, so if input 4 delivers no value it stays negative and is rejected below
      // with an error.
      double posB = -1;
      DA.GetData(2, ref posA);
      DA.GetData(4, ref posB);
      if (posA < 0)
      {
        AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Position 1 is less than zero " + posA.ToString());
        return;
      }
      if (posB < 0)
      {
        AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Position 2 is less than zero " + posB.ToString());
        return;
      }
      // Because A is measured from the start and B from the end, posA = 0.7 with posB = 0.4 sums
      // to 1.1, so the patch ends would cross and the solve stops.
      if (posA + posB > 1)
      {
        AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Positions overlap, sum is greater than one " + posA.ToString() + " " + posB.ToString());
        return;
      }
      double forceA = 0;
      // ForceA is required; the solve stops without it.
      if (!DA.GetData(3, ref forceA))
        return;
      // The unit stays KPERM unless input 11 supplies an integer.
      Units.ForcePerLength unit = Units.ForcePerLength.KPERM;
      int iDir=0;
      if (DA.GetData(11, ref iDir))
      {
        try { unit = (Units.ForcePerLength)iDir; } catch (Exception) { }
      }
      double factor = 1;
      if (unit != Units.ForcePerLength.NONE)
        factor = Units.getForcePerLengthUnitFactor(unit);
      // forceA is scaled before forceB copies it, so a defaulted forceB is already in scaled units
      // and is not multiplied a second time.
      forceA *= factor;
      double forceB = forceA;
      // NaN marks an end force as not supplied; it is passed to the allocator as NaN and is not
      // scaled.
      double force1 = double.NaN;
      double force2 = double.NaN;
      // A supplied ForceB replaces the copy of forceA and is scaled on its own: with ForceA = 5
      // and no ForceB, both become 5 * factor.
      if (DA.GetData(5, ref forceB))
        forceB *= factor;
      if (DA.GetData(6, ref force1))
        force1 *= factor;
      if (DA.GetData(7, ref force2))
        force2 *= factor;
      ZenviNia.Structure.DIRECTION forceDir = ZenviNia.Structure.DIRECTION.Z;
      // iDir is reused a second time, now for the direction integer; the direction stays Z if no
      // value arrives.
      if (DA.GetData(8, ref iDir))
      {
        try { forceDir = (ZenviNia.Structure.DIRECTION)iDir; } catch (Exception) { }
      }
      bool local = false, projected = false;
      DA.GetData(9, ref projected);
      DA.GetData(10, ref local);

      GH_List gList = elemGoo as GH_List;
      if (gList != null)
      {
        ZenviNia.Structure.StructLists.StructList list = gList.Value;
        if (list != null)
        {
          if (list.Type != ZenviNia.Structure.StructLists.StructListType.ELEMENT)
          {
            AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "List must comprise of elements");
            return;
          }
          // For an element list the allocator returns one load per element, and each ID is stored
          // for ClearData.
          List<ZenviNia.Structure.StructLoads.StructLoad> loads = ggGHUtil.allocateLoadBeamPatch(list, gLoadCase.Value,projected,local, forceDir, force1, posA, forceA, posB, forceB, force2);
          // The two LINQ queries each enumerate loads separately, once to record the IDs and once
          // to wrap the loads for output.
          mExistData.AddRange(from x in loads select x.ID);
          DA.SetDataList(0, from x in loads select new GH_StructLoad(x));
          return;
        }
      }
      GH_Beam gbeam = elemGoo as GH_Beam;
      if (gbeam != null)
      {
        // A GH_Beam that is not valid produces no load and reaches the error message.
        if (gbeam.IsValid)
        {
          ZenviNia.Structure.StructLoads.StructLoad load = ggGHUtil.allocateLoadBeamPatch(gbeam.Value, gLoadCase.Value, projected, local, forceDir,force1, posA, forceA, posB, forceB, force2);
          GH_StructLoad gLoad = new GH_StructLoad(load);
          mExistData.Add(load.ID);
          DA.SetDataList(0, new List<GH_StructLoad> { new GH_StructLoad(gLoad) });
          return;
        }
      }
      AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
    }

    /// <summary>
    /// Stored load IDs are cleared in ggGHUtil before the list is emptied and the base data is
    /// reset.
    /// </summary>
    public override void ClearData()
    {
      ggGHUtil.clearLoads(mExistData);
      mExistData.Clear();
      base.ClearData();
    }

    /// <summary>
    /// The component GUID must stay fixed so that saved definitions stay linked to this class.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("{a8c42470-d938-400c-a40f-6ca1c08cbea1}"); }
    }
  }
}
