/*
 * Grasshopper component, hidden from the toolbar, that builds a section property from explicitly
 * entered section constants. SolveInstance starts from a profile parsed from the text of the
 * Profile input, or from a default one. It then overwrites each supplied constant, scaled by
 * powers of the reciprocal of Units.getLengthUnitFactor for the chosen length unit. The profile,
 * name and material go to ggGHUtil.allocateSection, and the resulting property is marked explicit,
 * output, and its ID stored in mExistData. ClearData releases every stored section property before
 * clearing the list.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters;
using ZenviNia.Structure;
using ZenviNia.SolviFen;
using ZenviNia.Structure.Props;
namespace ZenviNia.GH.Structure
{
    public class ggSTR7CreateSectionPropertyExplicit_OBSOLETE : ggGHCompStructureAttributes
    {
        public ggSTR7CreateSectionPropertyExplicit_OBSOLETE() : base(ggGH.mPref + "CreateSectionPropExplicit", "ggESP", "Create explicit section property")
        { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Sect Prop", "P", "Section Property", GH_ParamAccess.item);
        }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; ++i)
                ggGHUtil.releaseSectionProperty(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Profile", "P", "String, planar curve or surface defining property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Section property material", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("I11", "I11", "Y Principle moment of Inertia", GH_ParamAccess.item);
            pManager.AddNumberParameter("I22", "I22", "Z Principle moment of Inertia", GH_ParamAccess.item);
            pManager.AddNumberParameter("J", "J", "Section torsion constant", GH_ParamAccess.item);
            pManager.AddNumberParameter("L1", "L1", "Shear Length Axis 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("L2", "L2", "Shear Length Axis 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("A1", "Ay", "Shear Area Axis 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("A2", "Az", "Shear Area Axis 2", GH_ParamAccess.item);
            // The default unit follows the active Rhino document: metres when the model is in
            // metres or kilometres, otherwise millimetres, including when no document is open.
            string[] names = Enum.GetNames(typeof(Units.Length));
            Units.Length defUnit = Units.Length.mm;
            Rhino.UnitSystem us = Rhino.UnitSystem.None;
            Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
            if(doc != null)
                us = doc.ModelUnitSystem;
            if (us == Rhino.UnitSystem.Meters || us == Rhino.UnitSystem.Kilometers)
                defUnit = Units.Length.m;
            pManager.AddIntegerParameter("Units", "U", "Base Units " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)defUnit);
            // Index 11 is the Units input just registered, and the enum names are attached to it
            // by position.
            ggGHBasic.setIntParameterWithEnum(pManager[11] as Param_Integer, names);
            // Name, Material and Units stay required, while the profile and every numeric constant
            // may be left empty.
            pManager[1].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = pManager[8].Optional = pManager[9].Optional = pManager[10].Optional = true;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructPropSec.Parameters parameters = new StructPropSec.Parameters();
            string sName = "";
            double dA = 0, dIyy = 0, dIzz = 0, dJ = 0, dShear_y = 0, dShear_z = 0, dAsy = 0, dAsz = 0;
            int iU = 0;
            // The unit is read first because every constant below is scaled by it.
            DA.GetData(11, ref iU);
            Units.Length lengthUnit = Units.Length.mm;
            try { lengthUnit = (Units.Length)iU; }
            catch (Exception) { }
            // len scales a length, l2 an area and l4 a second moment or torsion constant. For
            // example, with len = 0.001 an area of 500 becomes 0.0005 and an inertia of 1e6
            // becomes 1e-6.
            double len = 1.0 / Units.getLengthUnitFactor(lengthUnit);
            double l2 = len * len, l4 = l2 * l2;
            // Starting from a default-constructed profile lets the explicit constants be stored
            // even when no profile input is given.
            StructBaseProperties profile = null;
            if(profile == null)
                profile = new StructBaseProperties();
            IGH_Goo profileGoo = null;
            if (DA.GetData(1, ref profileGoo))
            {
                // Any input, curves and surfaces included, is reduced to its ToString text, which
                // StructBaseProperties.Parse interprets. An empty text keeps the default profile
                // and reports an error without stopping the solve.
                string profileString = profileGoo.ToString();
                if (!string.IsNullOrEmpty(profileString))
                    profile = StructBaseProperties.Parse(profileString);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Profile, please review or contact support@structsupport.example");
            }
            // Each constant replaces the parsed value only when it is supplied, so parsed values
            // remain for any inputs left empty.
            if (DA.GetData(3, ref dA))
                profile.A = dA * l2;
            if (DA.GetData(4, ref dIyy))
                profile.Iyy = dIyy * l4;
            if (DA.GetData(5, ref dIzz))
                profile.Izz = dIzz * l4;
            if (DA.GetData(6, ref dJ))
                profile.It = dJ * l4;
            if (DA.GetData(7, ref dShear_y))
                profile.ShearLength_y = dShear_y * len;
            if (DA.GetData(8, ref dShear_z))
                profile.ShearLength_z = dShear_z * len;
            if (DA.GetData(9, ref dAsy))
                profile.Asy = dAsy * l2;
            if (DA.GetData(10, ref dAsz))
                profile.Asz = dAsz * l2;
            // The profile is marked explicit whether or not any constant was entered.
            profile.mIsExplicit = true;

            DA.GetData(0, ref sName);
            IGH_Goo materialGoo = null;
            GH_StructMaterial gooStructMaterial = null;
            StructMaterial material = null;
            // Allocation happens only with a material. A missing material gives a warning and a
            // value that isn't a GH_StructMaterial gives an error; in both cases there is no
            // output.
            if (DA.GetData(2, ref materialGoo))
            {
                gooStructMaterial = materialGoo as GH_StructMaterial;
                if (gooStructMaterial != null)
                {
                    material = gooStructMaterial.Value;
                    StructPropSec sectionProperty = ggGHUtil.allocateSection(profile, sName, material, parameters);
                    // When allocateSection returns null, nothing is output or recorded for
                    // release.
                    if (sectionProperty != null)
                    {
                        // A property whose definition text is empty gets "EXP", so it always
                        // carries a definition.
                        if (string.IsNullOrEmpty(sectionProperty.Def))
                            sectionProperty.Def = "EXP";
                        sectionProperty.mIsExplicit = true;
                        GH_StructPropSec gooSec = new GH_StructPropSec(sectionProperty);
                        mExistData.Add(sectionProperty.ID);
                        DA.SetData(0, gooSec);
                    }
                }
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material!");
            }
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input Valid Material");
        }
        public override Guid ComponentGuid { get { return new Guid("{E207BAC7-8CE8-4145-9EF1-59B1005A99EF}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.props; } }
    }
}
