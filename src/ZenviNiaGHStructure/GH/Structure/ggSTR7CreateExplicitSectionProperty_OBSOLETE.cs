/*
 * Builds an explicit structural section property from eight numeric section values and a material.
 * The inputs are a name, a material, the section values and a length unit whose default follows
 * the active Rhino model units. SolveInstance scales each value from that unit into base units and
 * packs the results into a StructBaseProperties. It then allocates a section through ggGHUtil, but
 * only when the material input holds a GH_StructMaterial. Each allocated section's ID goes into
 * mExistData, and ClearData releases those IDs before the next solution, so every allocation is
 * paired with a release across recomputes.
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
    /// <summary>
    /// Hidden variant with no profile input; every section value comes from the numeric inputs and
    /// defaults to 0 when one is missing.
    /// </summary>
    public class ggSTR7CreateExplicitSectionProperty_OBSOLETE : ggGHCompStructureAttributes
    {
        public ggSTR7CreateExplicitSectionProperty_OBSOLETE() : base(ggGH.mPref + "CreateSectionPropExplicit", "ggESP", "Create explicit section property")
        { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Sect Prop", "P", "Section Property", GH_ParamAccess.item);
        }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        public override void ClearData()
        {
            // Each tracked section is released by ID before the list is emptied; clearing first
            // would lose the IDs and leave those sections unreleased.
            for (int i = 0; i < mExistData.Count; ++i)
                ggGHUtil.releaseSectionProperty(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Section property material", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("I11", "I11", "Y Principle moment of Inertia", GH_ParamAccess.item);
            pManager.AddNumberParameter("I22", "I22", "Z Principle moment of Inertia", GH_ParamAccess.item);
            pManager.AddNumberParameter("J", "J", "Section torsion constant", GH_ParamAccess.item);
            pManager.AddNumberParameter("L1", "L1", "Shear Length Axis 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("L2", "L2", "Shear Length Axis 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("A1", "Ay", "Shear Area Axis 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("A2", "Az", "Shear Area Axis 2", GH_ParamAccess.item);
            // The unit menu is built from the enum names, so the integer input is the enum's
            // numeric value and follows the enum's order.
            string[] names = Enum.GetNames(typeof(Units.Length));
            Units.Length defUnit = Units.Length.mm;
            Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
            Rhino.UnitSystem us = Rhino.UnitSystem.None;
            if (doc != null)
                us = doc.ModelUnitSystem;
            // The default becomes metres only when the active model is in metres or kilometres;
            // with no open document, or any other unit, it stays millimetres.
            if (us == Rhino.UnitSystem.Meters || us == Rhino.UnitSystem.Kilometers)
                defUnit = Units.Length.m;
            pManager.AddIntegerParameter("Units", "U", "Base Units " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)defUnit);
            // Index 10 is the Units input in this layout; adding or reordering inputs shifts it.
            ggGHBasic.setIntParameterWithEnum(pManager[10] as Param_Integer, names);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The section parameters are default-constructed and passed to allocateSection without
            // changes.
            StructPropSec.Parameters parameters = new StructPropSec.Parameters();
            string sName = "";
            double dA = 0, dIyy = 0, dIzz = 0, dJ = 0, dShear_y = 0, dShear_z = 0, dAsy = 0, dAsz = 0;
            // None of the inputs are marked optional, so Grasshopper will not run the solution
            // while any of them is empty.
            DA.GetData(2, ref dA);
            DA.GetData(3, ref dIyy);
            DA.GetData(4, ref dIzz);
            DA.GetData(5, ref dJ);
            DA.GetData(6, ref dShear_y);
            DA.GetData(7, ref dShear_z);
            DA.GetData(8,  ref dAsy);
            DA.GetData(9, ref dAsz);
            int iU = 0;
            DA.GetData(10, ref iU);
            Units.Length lengthUnit = Units.Length.mm;
            // A plain enum cast does not throw on an undefined integer, so an out-of-range unit
            // value passes through as it is.
            try { lengthUnit = (Units.Length)iU; }
            catch (Exception) { }
            // Scaling follows the same rule as the profile-based component. For example, a factor
            // of 1000 gives an area multiplier of 1e-6 and an inertia multiplier of 1e-12.
            double len = 1.0 / Units.getLengthUnitFactor(lengthUnit);
            // Areas scale by l2, inertias and the torsion constant by l4, and shear lengths by
            // len. For example, with a factor of 1000, an area of 5000 becomes 0.005 and a shear
            // length of 100 becomes 0.1.
            double l2 = len * len, l4 = l2 * l2;
            StructBaseProperties profile = new StructBaseProperties()
            {
                A = dA * l2,
                Iyy = dIyy * l4,
                Izz = dIzz * l4,
                It = dJ * l4,
                Asy = dAsy * l2,
                Asz = dAsz * l2,
                ShearLength_y = dShear_y * len,
                ShearLength_z = dShear_z * len
            };
            profile.mIsExplicit = true;

            // The name is read only at this point and goes to allocateSection as it is.
            DA.GetData(0, ref sName);
            IGH_Goo materialGoo = null;
            GH_StructMaterial gooStructMaterial = null;
            StructMaterial material = null;
            // A missing material gives a warning and a value that is not a GH_StructMaterial gives
            // an error. In both cases there is no output and nothing is tracked.
            if (DA.GetData(1, ref materialGoo))
            {
                gooStructMaterial = materialGoo as GH_StructMaterial;
                if (gooStructMaterial != null)
                {
                    material = gooStructMaterial.Value;
                    StructPropSec sectionProperty = ggGHUtil.allocateSection(profile, sName, material, parameters);
                    // When allocateSection returns null, the output stays empty and no ID is
                    // recorded.
                    if (sectionProperty != null)
                    {
                        // The definition is always overwritten with "EXP" here, unlike the
                        // profile-based variant.
                        sectionProperty.Def = "EXP";
                        sectionProperty.mIsExplicit = true;
                        GH_StructPropSec gooSec = new GH_StructPropSec(sectionProperty);
                        // The ID is recorded so that ClearData can release this section on the
                        // next recompute.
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
        public override Guid ComponentGuid { get { return new Guid("b8a9b2ea-8c63-4ea2-a5f3-5eba1400739f"); } }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.props; } }
    }
}
