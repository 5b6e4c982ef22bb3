using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;

namespace ZenviNia.GH.Structure
{
    public partial class ggCreateSectionProperty
    {
        /// <summary>
        /// Reads Profile (0), Name (1), Material (2), Compute (3, only when compute is true), Low
        /// Prop ID and Color, allocates the section and sets output 0. The profile may be a profile
        /// shape, text naming or describing a profile, or a planar curve or surface; the material a
        /// material or the name of one in the model. Returns null when nothing was allocated.
        /// </summary>
        internal STRAND7Sect Solve(IGH_DataAccess DA, bool compute)
        {
            IGH_Goo profile = null, matGoo = null;
            if (!DA.GetData(0, ref profile) || !DA.GetData(2, ref matGoo))
                return null;
            string name = "";
            DA.GetData(1, ref name);
            StructMaterial material = null;
            GH_StructMaterial ghMaterial = matGoo as GH_StructMaterial;
            if (ghMaterial != null)
                material = ghMaterial.Value;
            else
            {
                string sMat = "";
                GH_Convert.ToString(matGoo, out sMat, GH_Conversion.Both);
                if (string.IsNullOrEmpty(sMat))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material");
                    return null;
                }
                material = ggGHUtil.findMaterial(sMat) ?? new StructMaterial(0, sMat);
            }
            // Compute is read so that the later inputs keep their indices; the section's constants
            // come from its profile as allocateSection sets them.
            int index = 3;
            bool computeAttributes = true;
            if (compute)
                DA.GetData(index++, ref computeAttributes);
            int lowID = 1;
            DA.GetData(index++, ref lowID);
            GH_Colour colour = null;
            Color col = Color.Empty;
            if (DA.GetData(index++, ref colour))
                col = colour.Value;
            StructPropSec.Parameters prms = new StructPropSec.Parameters(lowID, StructPropSec.TYPE.Generic, null, true, 0, 0, col, StructPropSec.PlateType.Membrane, false);

            STRAND7Sect prop = null;
            GH_StructProfileShape shape = profile as GH_StructProfileShape;
            GeometryBase geometry = null;
            string text = null;
            if (shape != null)
                prop = ggGHUtil.allocateSection(shape.Value, name, material, prms);
            else if ((geometry = GH_Convert.ToGeometryBase(profile)) != null)
                prop = ggGHUtil.allocateSection(geometry, name, material, prms);
            else if (GH_Convert.ToString(profile, out text, GH_Conversion.Both))
                prop = ggGHUtil.allocateSection(text, name, material, prms);
            if (prop == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Profile " + profile.ToString());
                return null;
            }
            mExistData.Add(prop.ID);
            DA.SetData(0, new GH_StructPropSec(prop));
            return prop;
        }
    }
}
