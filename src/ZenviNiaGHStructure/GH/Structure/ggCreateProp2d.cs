/*
 * Three Grasshopper components that build 2D STRAND7 properties: a plate with separate membrane
 * and bending thicknesses, a hidden single-thickness variant, and a load patch property. Each
 * SolveInstance reads its inputs in order and builds a STRAND7Prop2d (or a STRAND7PatchProp). It
 * registers the property with ggGHUtil.allocate2dProp, keeps the returned key in mExistData and
 * outputs the property wrapped in GH_Struct2dProp. ClearData hands every recorded key back to
 * ggGHUtil.release2dProp, so properties from the previous solution are released before new ones
 * are allocated.
 */
using System;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.Props;
using ZenviNia.Ifc;
using ZenviNia.SolviFen;
using ZenviNia.Structure.STRAND7;

namespace ZenviNia.GH.Structure
{
    public class ggCreateProp2d : ggGHCompStructureAttributes
    {
        public ggCreateProp2d() : base(ggGH.mPref + "CreatePropPlate", "ggPSP", "Create Plate Shell Property")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        /// <summary>
        /// Releases every key allocated by earlier solves, then empties the list so that a second
        /// ClearData call cannot release the same keys again.
        /// </summary>
        public override void ClearData()
        {
            foreach (int key in mExistData)
                ggGHUtil.release2dProp(key);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of 2D Property", GH_ParamAccess.item);
            pManager.AddNumberParameter("MemThick", "M", "Membrane Thickness", GH_ParamAccess.item);
            pManager.AddNumberParameter("BendThick", "B", "Bending Thickness, defaults to membrane thickness", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item, Color.White);
            // Only the bending thickness is optional and Color has a default, so a missing name,
            // membrane thickness or material stops the solve silently at the matching GetData
            // check.
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("2d Prop", "P", "Structure Finite Element Property", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                // The id passed to allocate2dProp is fixed at 1 here, because this component has
                // no input for it.
                int id = 1;
                double t1 = 0;
                if (DA.GetData(1, ref t1))
                {
                    // t2 starts as t1, and GetData leaves it unchanged when the optional input is
                    // empty. For example, M = 0.2 with B empty gives 0.2 for both thicknesses.
                    double t2 = t1;
                    DA.GetData(2, ref t2);
                    IGH_Goo tmp = null;
                    if (DA.GetData(3, ref tmp))
                    {
                        string mat = "";
                        // The material can be a GH_StructMaterial, in which case its Name is used,
                        // or anything that casts to a string. Anything else raises an error and
                        // produces no output.
                        GH_StructMaterial ghm = tmp as GH_StructMaterial;
                        if (ghm != null)
                            mat = ghm.Value.Name;
                        else if (!tmp.CastTo<string>(out mat))
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Material");
                            return;
                        }
                        else
                            new StructMaterial(0, mat);
                        GH_Colour c = new GH_Colour();
                        DA.GetData(4, ref c);
                        // Both thicknesses are multiplied by mScaleFromCAD. For example, with a
                        // factor of 0.001 a thickness of 200 becomes 0.2. The colour comes from
                        // input 4, or from the registered default of white.
                        STRAND7Prop2d prop = new STRAND7Prop2d(0, name, mat, t1 * GGRhino.GGRhino.mScaleFromCAD, t2 * GGRhino.GGRhino.mScaleFromCAD, c.Value);
                        // The key is recorded so that ClearData can release this property on the
                        // next solution.
                        mExistData.Add(ggGHUtil.allocate2dProp(prop, id));
                        DA.SetData(0, new GH_Struct2dProp(prop));
                    }
                }
            }
        }
        public override Guid ComponentGuid { get { return new Guid("{84489897-01C3-4C6C-9236-14C44D04C079}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddFE; } }
    }

    /// <summary>
    /// Single-thickness plate property, kept out of the ribbon by the obscure and hidden flags. It
    /// follows the same steps as ggCreateProp2d, but with one thickness input.
    /// </summary>
    public class ggCreateProp2dSS : ggGHCompStructureAttributes
    {
        public ggCreateProp2dSS() : base(ggGH.mPref + "CreatePropPlateShell", "ggPSP", "Create Plate Shell Property")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.obscure | GH_Exposure.hidden; } }
        public override void ClearData()
        {
            // Releases each allocated property key before clearing, like ggCreateProp2d.ClearData.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.release2dProp(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of 2D Property", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "t", "Thickness of 2D Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item, Color.White);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structure Finite Element Property", "P", "Structure Finite Element Property", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                int id = 1;
                double t = 0;
                if (DA.GetData(1, ref t))
                {
                    IGH_Goo tmp = null;
                    if (DA.GetData(2, ref tmp))
                    {
                        string mat = "";
                        GH_StructMaterial ghm = tmp as GH_StructMaterial;
                        if(ghm != null)
                            mat = ghm.Value.Name;
                        else if (!tmp.CastTo<string>(out mat))
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Material");
                            return;
                        }
                        else
                            new StructMaterial(0, mat);
                        GH_Colour c = new GH_Colour();
                        DA.GetData(3, ref c);
                        // The one thickness t, scaled from CAD units, is passed as both the
                        // membrane and the bending thickness.
                        STRAND7Prop2d prop = new STRAND7Prop2d(0, name, mat, t * GGRhino.GGRhino.mScaleFromCAD, t * GGRhino.GGRhino.mScaleFromCAD, c.Value);
                        // The id is always 1 here as well, and the key is kept for ClearData to
                        // release.
                        mExistData.Add(ggGHUtil.allocate2dProp(prop, id));
                        DA.SetData(0, new GH_Struct2dProp(prop));
                    }
                }
            }
        }
        public override Guid ComponentGuid { get { return new Guid("{ad255910-1308-418a-be8f-812a87e80fa0}"); } }
        protected override System.Drawing.Bitmap Icon { get {return ggGH.mAddFE; } }
    }
    /// <summary>
    /// Builds a load patch property, which has no material or thickness. It takes a tolerance and
    /// the low id that is passed to allocate2dProp.
    /// </summary>
    public class ggCreatePropPatch : ggGHCompStructureAttributes
    {
        public ggCreatePropPatch() : base(ggGH.mPref + "CreatePropPlatePatch", "ggPSP", "Create Plate Shell Property")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        public override void ClearData()
        {
            foreach (int key in mExistData)
                ggGHUtil.release2dProp(key);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of 2D Property", GH_ParamAccess.item);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item, Color.White);
            // The tolerance defaults to 0.001 and is passed through without the mScaleFromCAD
            // factor that the plate thicknesses receive.
            pManager.AddNumberParameter("Patch Tol", "T", "Patch Tolerance [m].", GH_ParamAccess.item, 0.001);
            pManager.AddIntegerParameter("Low ID", "I", "Low ID of Patch Property Number", GH_ParamAccess.item, 1);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Patch Prop", "P", "Load Patch Prop", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                GH_Colour c = new GH_Colour();
                DA.GetData(1, ref c);
                // Unlike the plate components, the id comes from input 3 (default 1) instead of
                // being fixed. The locals keep their initial values only if a read fails.
                int id = 1;
                double tol = 0;
                DA.GetData(2, ref tol);
                DA.GetData(3, ref id);
                // STRAND7PatchProp is stored as a STRAND7Prop2d, so it goes through the same
                // allocate, track and release path as the plate properties.
                STRAND7Prop2d prop = new STRAND7PatchProp(0, name, tol, c.Value);
                mExistData.Add(ggGHUtil.allocate2dProp(prop, id));
                DA.SetData(0, new GH_Struct2dProp(prop));
            }
        }
        public override Guid ComponentGuid { get { return new Guid("{2B9CA232-7834-4974-A185-CAF7BCCA057A}"); } }
        protected override System.Drawing.Bitmap Icon { get {return ggGH.mAddFE; } }
    }
}
