/*
 * Grasshopper components that build structural section properties: truss, cut-off, cable,
 * spring-damper and explicit sections. The truss and cut-off components extend
 * ggCreateSectionProperty_OBSOLETE. They take the STRAND7Sect returned by its Solve, set its
 * property type, and then apply optional overrides. The cable, spring-damper and explicit
 * components allocate a StructPropSec through ggGHUtil and output it wrapped in GH_StructPropSec.
 * They record its ID in mExistData so that ClearData can release every recorded ID before the base
 * clears. Lengths given in document or chosen units are rescaled: linearly for lengths, squared
 * for areas and to the fourth power for inertia and torsion constants.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

using ZenviNia.Structure;
using ZenviNia.Structure.Props;
using ZenviNia.SolviFen;
using ZenviNia.GH;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Truss variant of the obsolete section component: it reuses the base inputs and Solve, then
    /// marks the result as a truss property and optionally overrides area and torsion constant.
    /// </summary>
    public class ggCreateTrussProperty : ggCreateSectionProperty_OBSOLETE
    {
        public ggCreateTrussProperty() : base(ggGH.mPref + "CreateTrussProp", "ggTP", "Create Truss Property") { }
        public override Guid ComponentGuid { get { return new Guid("b1dc3a93-aef6-4c04-9033-331926fd4afa"); } }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// The two added inputs are read back at indices 5 and 6, so they depend on the base
        /// registering its inputs first; any change to the base's input count shifts these
        /// positions.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
            pManager.AddNumberParameter("Area", "A", "Area override in Rhino document units", GH_ParamAccess.item);
            pManager.AddNumberParameter("J", "J", "J in Rhino document units", GH_ParamAccess.item);
            pManager[5].Optional = pManager[6].Optional = true;
        }
        /// <summary>
        /// Runs the base Solve, then mutates the returned section in place; overrides apply only to
        /// inputs that actually received data.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ZenviNia.Structure.STRAND7.STRAND7Sect prop = Solve(DA, false);
            // A null result from the base stops the component, so no property type or override is
            // applied.
            if (prop == null)
                return;
            prop.mPropType = ZenviNia.Structure.STRAND7.STRAND7Sect.PropType.TrussProp;
            double area = 0;
            double j = 0;
            if (DA.GetData(5, ref area))
            {
                // Area scales by the square of the CAD-to-model factor; for a factor of 0.001, an
                // area of 100 becomes 100 × 0.000001 = 0.0001.
                double scale = GGRhino.GGRhino.mScaleFromCAD;
                // Overrides are written into StructProperty, so a section without one reports an
                // error and leaves the value unchanged.
                if (prop.StructProperty == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No structural property found on property " + prop.Name);
                else
                    prop.StructProperty.A = area * scale * scale;
            }
            if (DA.GetData(6, ref j))
            {
                // J is a fourth-power length quantity; with a factor of 0.001, J = 1000000 becomes
                // 1000000 × 10^-12 = 0.000001.
                double scale = GGRhino.GGRhino.mScaleFromCAD;
                if (prop.StructProperty == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No structural property found on property " + prop.Name);
                else
                    prop.StructProperty.It = j * scale * scale * scale * scale;
            }
        }
    }
    /// <summary>
    /// Cut-off variant of the obsolete section component: it marks the base result as a cut-off
    /// property and sets the cut-off type, mass flag, tension and compression limits and an
    /// optional area override.
    /// </summary>
    public class ggCreateCutOffProperty : ggCreateSectionProperty_OBSOLETE
    {
        public ggCreateCutOffProperty() : base(ggGH.mPref + "CreateCutOffProp", "ggCOP", "Create CutOff Property") { }
        public override Guid ComponentGuid { get { return new Guid("452f0f00-2a2f-4d23-8daa-55a7483cd4d2"); } }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// The enum names are listed in the Type input's description and attached to the integer
        /// parameter, with Brittle as the default. Type and Mass have defaults, so only indices 7
        /// to 9 need to be marked optional.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
            String[] names = Enum.GetNames(typeof(ZenviNia.Structure.STRAND7.STRAND7Sect.CutOffType));
            pManager.AddIntegerParameter("Type", "T", "Cut Off type" + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)ZenviNia.Structure.STRAND7.STRAND7Sect.CutOffType.Brittle);
            // Index 5 is the Type input just added, so this call must come directly after it and
            // after base registration.
            ggGHBasic.setIntParameterWithEnum(pManager[5] as Param_Integer, names);
            pManager.AddBooleanParameter("Mass", "M", "KeepMass", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("MaxTension", "T", "Max Tension", GH_ParamAccess.item);
            pManager.AddNumberParameter("MaxCompression", "C", "Max Compression", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area override in Rhino document units", GH_ParamAccess.item);
            pManager[7].Optional = pManager[8].Optional = pManager[9].Optional = true;
        }
        /// <summary>
        /// Each setting is written only when its input supplied data; otherwise the value left by
        /// the base Solve remains.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ZenviNia.Structure.STRAND7.STRAND7Sect prop = Solve(DA, false);
            if (prop == null)
                return;
            prop.mPropType = ZenviNia.Structure.STRAND7.STRAND7Sect.PropType.CutOffProp;
            int cutOff = 0;
            if (DA.GetData(5, ref cutOff))
            {
                // The integer input is cast directly to CutOffType, matching the enum's integer
                // values that were attached to the parameter.
                try { prop.CutOff = (ZenviNia.Structure.STRAND7.STRAND7Sect.CutOffType)cutOff; }
                catch (Exception) { }
            }
            bool keepMass = true;
            if (DA.GetData(6, ref keepMass))
                prop.CutOffKeepMass = keepMass;
            // dVal is shared by the tension and compression limits; each is assigned only when its
            // own GetData call succeeds. Neither limit is rescaled, unlike the area.
            double dVal = 0;
            if (DA.GetData(7, ref dVal))
                prop.CutoffMaxTension = dVal;
            if (DA.GetData(8, ref dVal))
                prop.CutoffMaxComp = dVal;
            double area = 0;
            // Same squared scaling and StructProperty check as the truss area override.
            if (DA.GetData(9, ref area))
            {
                double scale = GGRhino.GGRhino.mScaleFromCAD;
                if (prop.StructProperty == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No structural property found on property " + prop.Name);
                else
                    prop.StructProperty.A = area * scale * scale;
            }
        }
    }

    /// <summary>
    /// Creates a cable section property from a diameter and material, tracking each allocated ID so
    /// that it is released on the next ClearData.
    /// </summary>
    public class ggCreateCableProperty : ggGHCompStructureAttributes
    {
        public ggCreateCableProperty() : base(ggGH.mPref + "CreateCableProp", "ggCP", "Create Cable Property") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// Releases every section allocated by earlier solutions before the base clears, so
        /// recomputation does not keep stale properties allocated.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseSectionProperty(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        /// <summary>
        /// Name, Diameter, Material and Low Prop ID are required (Low Prop ID defaults to 1), while
        /// Color and PrestrainMass are optional.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "D", "Cable Diameter", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);
            pManager.AddBooleanParameter("PrestrainMass", "M", "Cable PreStrain Changes Mass when true", GH_ParamAccess.item, false);
            pManager[4].Optional = pManager[5].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section Property ", "P", "Section Property", GH_ParamAccess.item);
        }

        /// <summary>
        /// Nothing is produced unless both a diameter and a material arrive; all remaining inputs
        /// are read only inside the material branch.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double diameter = 0;
            int lowID = 1;
            if (DA.GetData(1, ref diameter))
            {
                String name = "";
                DA.GetData(0, ref name);
                IGH_Goo x = null;
                GH_StructMaterial mat = null;
                String sMat = "";
                StructMaterial smat = null;
                if (DA.GetData(2, ref x))
                {
                    mat = x as GH_StructMaterial;
                    // A GH_StructMaterial supplies the material object itself. Any other value is
                    // read as a material name.
                    if (mat != null)
                    {
                        smat = mat.Value;
                        sMat = smat.Name;
                    }
                    else
                    {
                        // A non-material input, such as a text name, is converted to a string; an
                        // empty conversion ends the solve with an error.
                        GH_Convert.ToString(x, out sMat, GH_Conversion.Both);
                        if (sMat == "")
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material");
                            return;
                        }
                        // A named material not found by findMaterial is created as a new
                        // StructMaterial with the given name and 0 as its first argument.
                        smat = ggGHUtil.findMaterial(sMat) ?? new StructMaterial(0, sMat);
                    }
                    DA.GetData(3, ref lowID);
                    // Color stays Color.Empty when no colour is connected.
                    Color co = Color.Empty;
                    GH_Colour gh = new GH_Colour();
                    if (DA.GetData(4, ref gh)) co = gh.Value;
                    bool keepMass = false;
                    DA.GetData(5, ref keepMass); 
                    // lowID becomes the lowest generated property ID; the remaining Parameters
                    // arguments are fixed values for every cable.
                    StructPropSec.Parameters param = new StructPropSec.Parameters(lowID, StructPropSec.TYPE.Generic, null, true, 0, 0, co, StructPropSec.PlateType.Membrane, false);
                    double scale = GGRhino.GGRhino.mScaleFromCAD;
                    // The diameter is rescaled linearly by the CAD factor; with a factor of 0.001,
                    // a diameter of 20 becomes 0.02.
                    StructPropSec prop = ggGHUtil.allocatePropCable(name, smat, diameter*scale, keepMass, param);
                    GH_StructPropSec gh_prop = new GH_StructPropSec(prop);
                    // The ID is recorded before output so that ClearData can release this
                    // allocation.
                    mExistData.Add(prop.ID);
                    DA.SetData(0, gh_prop);
                }
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("6f534d71-61a0-4d21-9fc2-864156b776b6"); }
        }
        protected override Bitmap Icon
        {
            get { return Properties.Resources.props; }
        }
    }

    /// <summary>
    /// Creates a spring-damper section property from axial, lateral and torsional stiffness, with
    /// optional damping, material, low ID and colour.
    /// </summary>
    public class ggCreateSpringDamperProperty : ggGHCompStructureAttributes
    {
        public ggCreateSpringDamperProperty() : base(ggGH.mPref + "CreateSpringDamperProp", "ggSDP", "Create Spring Damper Property") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// Releases each recorded section ID before the base clears, as in the cable component.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseSectionProperty(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        /// <summary>
        /// Stiffness and damping inputs are passed to the allocator without unit scaling, so they
        /// are taken in the units shown in their descriptions.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddNumberParameter("AxialStiffness", "A", "Axial Stiffness N/m", GH_ParamAccess.item);
            pManager.AddNumberParameter("LateralStiffness", "L", "Lateral Stiffness N/m", GH_ParamAccess.item);
            pManager.AddNumberParameter("TorsionStiffness", "T", "Torsion Stiffness N-m/rad", GH_ParamAccess.item);

            pManager.AddNumberParameter("AxialDamp", "A", "Axial Stiffness N-s/m", GH_ParamAccess.item);
            pManager.AddNumberParameter("LateralDamp", "L", "Lateral Stiffness N-s/m", GH_ParamAccess.item);
            pManager.AddNumberParameter("TorsionDamp", "T", "Torsion Damper N-m-s/rad", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);

            pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = pManager[9].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section Property ", "P", "Section Property", GH_ParamAccess.item);
        }

        /// <summary>
        /// All three stiffness inputs are required; because &amp;&amp; short-circuits, a missing
        /// axial stiffness stops the reads before lateral and torsion.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double axialStiff = 0, lateralStiff = 0, torsionStiff = 0;
            int lowID = 1;
            if (DA.GetData(1, ref axialStiff) && DA.GetData(2, ref lateralStiff) && DA.GetData(3, ref torsionStiff))
            {
                // Dampers left unconnected stay NaN and are passed to allocatePropSpring as NaN.
                double axialDamper = double.NaN, lateralDamper = double.NaN, torsionDamper = double.NaN;
                DA.GetData(4, ref axialDamper); DA.GetData(5, ref lateralDamper); DA.GetData(6, ref torsionDamper);
                String name = "";
                DA.GetData(0, ref name);
                IGH_Goo x = null;
                GH_StructMaterial mat = null;
                String sMat = "";
                StructMaterial smat = null;
                // When the material is absent, smat stays null, and allocation still proceeds.
                if (DA.GetData(7, ref x))
                {
                    mat = x as GH_StructMaterial;
                    if (mat != null)
                    {
                        smat = mat.Value;
                        sMat = smat.Name;
                    }
                    else
                    {
                        // An unconvertible material only reports an error; unlike the cable
                        // component, allocation continues with smat still null.
                        GH_Convert.ToString(x, out sMat, GH_Conversion.Both);
                        if (sMat == "")
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material");
                        else
                            smat = ggGHUtil.findMaterial(sMat) ?? new StructMaterial(0, sMat);
                    }
                }
                DA.GetData(8, ref lowID);
                Color co = Color.Empty;
                GH_Colour gh = new GH_Colour();
                if (DA.GetData(9, ref gh)) co = gh.Value;
                // Parameters are built the same way as for cables, with the supplied low ID and
                // colour.
                StructPropSec.Parameters param = new StructPropSec.Parameters(lowID, StructPropSec.TYPE.Generic, null, true, 0, 0, co, StructPropSec.PlateType.Membrane, false);
                StructPropSec prop = ggGHUtil.allocatePropSpring(name, smat, axialStiff, lateralStiff, torsionStiff, axialDamper, lateralDamper, torsionDamper, param);
                GH_StructPropSec gh_prop = new GH_StructPropSec(prop);
                // The allocated ID is tracked so that the next ClearData releases it.
                mExistData.Add(prop.ID);
                DA.SetData(0, gh_prop);
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("7c4a9714-b4d7-4502-af8e-8b6fff370d1d"); }
        }
        protected override Bitmap Icon
        {
            get { return Properties.Resources.props; }
        }
    }

    /// <summary>
    /// Builds a section property from a parsed profile string and explicit section constants in a
    /// selectable length unit, and flags it as explicit.
    /// </summary>
    public class ggCreateSectionPropertyExplicit : ggGHCompStructureAttributes
    {
        public ggCreateSectionPropertyExplicit() : base(ggGH.mPref + "CreateSectionPropExplicit", "ggESP", "Create explicit section property") { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Sect Prop", "P", "Section Property", GH_ParamAccess.item);
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        /// <summary>
        /// Releases each tracked section ID before the base clears, matching the other allocating
        /// components.
        /// </summary>
        public override void ClearData()
        {
            foreach (int id in mExistData)
                ggGHUtil.releaseSectionProperty(id);
            mExistData.Clear();
            base.ClearData();
        }
        /// <summary>
        /// Only Name, Material and Units are required; Units has a default, and every section
        /// constant and the profile are optional.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Profile", "P", "String, planar curve or surface defining property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Section property material", GH_ParamAccess.item);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("I11", "I11", "Y Principle moment of Inertia", GH_ParamAccess.item);
            pManager.AddNumberParameter("I22", "I22", "Z Principle moment of Inertia", GH_ParamAccess.item);
            pManager.AddNumberParameter("J", "J", "Section torsion constant", GH_ParamAccess.item);
            pManager.AddNumberParameter("L1", "L1", "Shear Length Axis 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("L2", "L2", "Shear Length Axis 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("A1", "Ay", "Shear Area Axis 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("A2", "Az", "Shear Area Axis 2", GH_ParamAccess.item);
            // The default unit is feet when the active Rhino document uses feet or inches, and
            // metres otherwise, including when no document is open. It is fixed when the inputs
            // are registered.
            String[] names = Enum.GetNames(typeof(Units.Length));
            Units.Length defaultUnit = Units.Length.m;
            Rhino.UnitSystem unit = Rhino.UnitSystem.Meters;
            Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
            if (doc != null)
                unit = doc.ModelUnitSystem;
            if (unit == Rhino.UnitSystem.Feet || unit == Rhino.UnitSystem.Inches)
                defaultUnit = Units.Length.ft;
            pManager.AddIntegerParameter("Units", "U", "Base Units " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)defaultUnit);
            // Index 12 is the Units input just added, so the enum names attach to it.
            ggGHBasic.setIntParameterWithEnum(pManager[12] as Param_Integer, names);
            pManager[1].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = pManager[8].Optional = pManager[9].Optional = pManager[10].Optional = pManager[11].Optional = true;
        }

        /// <summary>
        /// Inputs are given in the chosen unit and rescaled by the reciprocal of its length factor
        /// f: lengths × 1/f, areas × 1/f² and inertias or torsion × 1/f⁴.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructPropSec.Parameters param = new StructPropSec.Parameters();
            
            string name = "";
            double area = 0, i11 = 0, i22 = 0, jj = 0, shearLength1 = 0, shearLength2 = 0, shearArea1 = 0, shearArea2 = 0;

            int u = 0;
            DA.GetData(12, ref u);
            Units.Length units = Units.Length.m;
            // The integer input is cast to Units.Length, with metres kept if the cast throws.
            try { units = (Units.Length)u; }
            catch (Exception) { }
            double scale = 1 / Units.getLengthUnitFactor(units);
            double scale2 = scale * scale;
            double scale4 = scale2 * scale2;
            StructBaseProperties bp = null;
            if (bp == null) bp = new StructBaseProperties();

            IGH_Goo obj = null;
            // The profile is optional; when present, its ToString text is parsed into the base
            // properties, and an empty string reports an error but solving continues with default
            // properties.
            DA.GetData(1, ref obj);
            if (obj != null)
            {
                String str = obj.ToString();
                if (!string.IsNullOrEmpty(str))
                    bp = StructBaseProperties.Parse(str);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Profile, please review or contact support@structtools.example");
            }

            // Explicit constants are applied after parsing, so any supplied value replaces the one
            // derived from the profile.
            if (DA.GetData(4, ref area))
                bp.A = area * scale2;
            if (DA.GetData(5, ref i11))
                bp.Iyy = i11 * scale4;
            if (DA.GetData(6, ref i22))
                bp.Izz = i22 * scale4;
            if (DA.GetData(7, ref jj))
                bp.It = jj * scale4;
            if (DA.GetData(8, ref shearLength1))
                bp.ShearLength_y = shearLength1 * scale;
            if (DA.GetData(9, ref shearLength2))
                bp.ShearLength_z = shearLength2 * scale;
            if (DA.GetData(10, ref shearArea1))
                bp.Asy = shearArea1 * scale2;
            if (DA.GetData(11, ref shearArea2))
                bp.Asz = shearArea2 * scale2;

            // The base properties are marked explicit before allocation, and the allocated section
            // is marked again below.
            bp.mIsExplicit = true;
            DA.GetData(0, ref name);

            IGH_Goo m = null;
            GH_StructMaterial gm = null;
            StructMaterial mat = null;
            // Only a GH_StructMaterial is accepted here; a name string gives an "Invalid
            // Material!" error, and a missing material gives a warning.
            if (DA.GetData(2, ref m))
            {
                gm = m as GH_StructMaterial;
                if (gm != null)
                {
                    mat = gm.Value;
                    StructPropSec prop = ggGHUtil.allocateSection(bp, name, mat, param);
                    // A null result from allocateSection produces no output and no message.
                    if (prop != null)
                    {
                        GH_Colour co = new GH_Colour();
                        if (DA.GetData(3, ref co))
                            prop.Color = co.Value;
                        // Sections whose definition text is empty are labelled "EXP".
                        if (string.IsNullOrEmpty(prop.Def))
                            prop.Def = "EXP";
                        prop.mIsExplicit = true;
                        GH_StructPropSec gh_prop = new GH_StructPropSec(prop);
                        // The ID is tracked so that ClearData releases this section on the next
                        // solution.
                        mExistData.Add(prop.ID);
                        DA.SetData(0, gh_prop);
                    }
                }
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material!");
            }
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input Valid Material");
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("17294acf-3ff7-473b-bea6-a2463201e841"); }
        }
        protected override Bitmap Icon
        {
            get { return Properties.Resources.props; }
        }
    }
}
