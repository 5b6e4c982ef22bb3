/*
 * Grasshopper component that creates a connection section property through
 * ggGHUtil.allocateConnectionProp and outputs it as a GH_StructPropSec. The property is built from
 * a name, a material, a lowest ID, an optional colour and six stiffness values. The material input
 * may be a GH_StructMaterial or anything convertible to text. A text name is looked up with
 * ggGHUtil.findMaterial, or else becomes a new StructMaterial with ID 0. Each created property's
 * ID is stored in mExistData, and ClearData passes every stored ID to
 * ggGHUtil.releaseSectionProperty before emptying the list.
 */
using System;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Drawing;
using GH_IO.Serialization;
using ZenviNia.Structure;
using ZenviNia.Structure.STRAND7;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7CreateConnectionProperty : ggGHCompStructureAttributes
    {
        public ggSTR7CreateConnectionProperty() : base(ggGH.mPref + "CreateConnectionProp", "ggCP", "Create Structural Connection Property") { }
        /// <summary>
        /// This overload passes a caller-supplied name, nickname and description to the base class
        /// instead of the fixed ones above.
        /// </summary>
        public ggSTR7CreateConnectionProperty(string sName, string sAbbreviation, string sDescription) : base(sName, sAbbreviation, sDescription) { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        public override void ClearData()
        {
            // The IDs are released before mExistData is cleared; otherwise the properties made by
            // earlier solves could not be released.
            foreach (int id in mExistData)
                ggGHUtil.releaseSectionProperty(id);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shear1", "S", "Shear 1 Stiffness N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Shear2", "S", "Shear 2 Stiffness N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Axial", "A", "Axial Stiffness N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Moment1", "M", "Moment 1 Stiffness Nm/rad", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Moment2", "M", "Moment 2 Stiffness Nm / rad", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Torque", "T", "Torque 1 Stiffness Nm/rad", GH_ParamAccess.item, 0);
            // Only the lowest ID and the colour are declared optional. The six stiffness inputs
            // carry 0 defaults, and the lowest ID defaults to 1.
            pManager[2].Optional = pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { pManager.AddGenericParameter("Structure Section Property ", "P", "Structural Section Property", GH_ParamAccess.item); }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int id = 1;
            string sName = "";
            string sMat = "";
            DA.GetData(0, ref sName);
            IGH_Goo matObj = null;
            GH_StructMaterial ghMaterial = null;
            StructMaterial mat = null;
            // Without a material input, nothing is allocated and the output stays empty.
            if(DA.GetData(1, ref matObj))
            {
                ghMaterial = matObj as GH_StructMaterial;
                if(ghMaterial != null)
                {
                    mat = ghMaterial.Value;
                    sMat = mat.Name;
                }
                else
                {
                    // Input that is not a material object is converted to text. An empty result
                    // reports an error and stops the solve before anything is allocated.
                    GH_Convert.ToString(matObj, out sMat, GH_Conversion.Both);
                    if (sMat == "")
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material");
                        return;
                    }
                    // An existing material with that name is reused. Otherwise a new
                    // StructMaterial is created with ID 0 and that name.
                    mat = ggGHUtil.findMaterial(sMat) ?? new StructMaterial(0, sMat);
                }
                // If this input yields nothing, id keeps its initial value of 1 as the lowest
                // acceptable property ID.
                DA.GetData(2, ref id);
                double dS1 = 0, dS2 = 0, dA = 0, dM1 = 0, dM2 = 0, dT = 0;
                DA.GetData(4, ref dS1);
                DA.GetData(5, ref dS2);
                DA.GetData(6, ref dA);
                DA.GetData(7, ref dM1);
                DA.GetData(8, ref dM2);
                DA.GetData(9, ref dT);
                // The translational stiffnesses are packed as (Shear1, Shear2, Axial) and the
                // rotational ones as (Moment1, Moment2, Torque). For example, Shear1 = 1e6 and
                // Axial = 5e6 give the vector (1e6, 0, 5e6).
                STRAND7Sect sp = ggGHUtil.allocateConnectionProp(sName, mat, id, new Vector3d(dS1, dS2, dA), new Vector3d(dM1, dM2, dT));
                // A null result from allocateConnectionProp produces no output and records no ID.
                if (sp != null)
                {
                    GH_Colour gc = new GH_Colour();
                    // The colour is applied only when one is supplied; otherwise sp.Color keeps
                    // whatever value allocateConnectionProp left on it.
                    if (DA.GetData(3, ref gc))
                        sp.Color = gc.Value;
                    GH_StructPropSec gh = new GH_StructPropSec(sp);
                    // The ID is stored so that ClearData can release this property later.
                    mExistData.Add(sp.ID);
                    DA.SetData(0, gh);
                }
            }
        }
        public override Guid ComponentGuid { get { return new Guid("{7111C87E-F5A1-4243-8DE4-C204DC7DEC08}"); } }
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.props; } }
    }
}
