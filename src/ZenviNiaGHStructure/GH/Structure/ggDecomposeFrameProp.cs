/*
 * Splits a frame section property into its name, database id, profile and material. Nothing is
 * written when the input yields no GH_StructPropSec or when its Value is null, so all four outputs
 * stay empty in those cases. The material output comes from looking up the section's Material
 * through ggGHUtil.findMaterial and wrapping the result.
 */
using System;
using System.Runtime.InteropServices;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace ZenviNia.GH.Structure
{
    public class ggDecomposeFrameProp : ggGHCompStructureAttributeCurve
    {
        public ggDecomposeFrameProp() : base(ggGH.mPref + "DecomposeFrameProp", "ggDFP", "Decompose Frame Property")
        {
            // Setting Hidden turns off this component's viewport preview.
            Hidden = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ID", "ID", "ID of Property in Database", GH_ParamAccess.item);
            pManager.AddGenericParameter("Profile", "P", "String or profile for property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Frame Prop", "P", "Frame Element Property to Decompose", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_StructPropSec prop = null;
            if (DA.GetData(0, ref prop))
            {
                ZenviNia.Structure.Props.StructPropSec section = prop.Value;
                if (section != null)
                {
                    DA.SetData(0, section.Name);
                    DA.SetData(1, section.ID);
                    // The profile output wraps StructProperty in a new GH_StructProfileShape.
                    DA.SetData(2, new GH_StructProfileShape(section.StructProperty));
                    // The material output is whatever findMaterial returns for the section's
                    // Material, wrapped in a new GH_StructMaterial.
                    DA.SetData(3, new GH_StructMaterial(ggGHUtil.findMaterial(section.Material)));
                }
            }
        }
        public override Guid ComponentGuid { get { return new Guid("{0EDDC815-705C-4E8C-8388-D384023B675B}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.props; } }
    }
}
