/*
 * Creates an elastic isotropic structural material from a name and numeric properties, registers
 * it through ggGHUtil.allocateMaterial and outputs it wrapped in GH_StructMaterial. The result of
 * each allocation is recorded in mExistData. ClearData passes every recorded entry to
 * ggGHUtil.releaseMaterial before the base clearing runs, so each solution starts with an empty
 * record.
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
using ZenviNia.Structure;

namespace ZenviNia.GH.Structure
{
    public class ggCreateEIMaterial : ggGHCompStructureAttributes
    {
        public ggCreateEIMaterial() : base(ggGH.mPref + "Create Elastic Isotropic Material", "ggEIM", "Create Elastic Isotropic Material") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.secondary | GH_Exposure.obscure; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            // The defaults are 205000e6 Pa for E, 0.3 for ν, 7850 kg/m3 for density and 1.2e-5 per
            // degree for α; both damping values default to 0.
            pManager.AddNumberParameter("Elastic Modulus Pa", "E", "Elastic Modulus Pascal", GH_ParamAccess.item, 205000e6);
            pManager.AddNumberParameter("Poisson's Ratio", "ν", "Poisson's Ratio", GH_ParamAccess.item,0.3);
            pManager.AddBooleanParameter("Use Poisson", "P", "Use Poisson", GH_ParamAccess.item,true);
            pManager.AddNumberParameter("Shear Modulus Pa", "G", "Shear Modulus Pascal, 0 autocalc G = E /(2*1+ν)", GH_ParamAccess.item,0);
            pManager.AddNumberParameter("Density", "ρ", "Density kg/m3", GH_ParamAccess.item, 7850);
            pManager.AddNumberParameter("Coefficient of Thermal expansion", "α", "Coefficient of Thermal expansion / degree celsius", GH_ParamAccess.item, 1.2e-5);
            pManager.AddNumberParameter("Damping", "D", "Damping", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Damping Ratio", "%", "Damping Ratio", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Material", "M", "Structural Material", GH_ParamAccess.item);
        }
        public override void ClearData()
        {
            // Releases every recorded material before emptying the list; clearing first would
            // leave nothing to release.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseMaterial(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = null;
            double modulus = 0, nu = 0, G = 0, density = 0, alpha = 0, damp = 0, dampRatio = 0;
            // Without a name nothing else is read, no material is allocated and the output stays
            // empty.
            if (DA.GetData(0, ref name))
            {
                GH_Boolean use_nu = null;
                DA.GetData(1, ref modulus);
                DA.GetData(2, ref nu);
                DA.GetData(3, ref use_nu);
                // G is first computed from E and ν, then overwritten by input 4. Any zero result,
                // including the default 0, is recomputed the same way. With E = 205000e6 and ν =
                // 0.3, G = 205000e6 / 2.6 ≈ 78.85e9 Pa. A negative G is kept as given.
                G = modulus / (2 * (1 + nu));
                DA.GetData(4, ref G);
                if (G == 0)
                    G = modulus / (2 * (1 + nu));
                DA.GetData(5, ref density);
                DA.GetData(6, ref alpha);
                DA.GetData(7, ref damp);
                DA.GetData(8, ref dampRatio);
                StructMaterial mat = new StructMaterial(0, name, modulus, nu, G, density, alpha, damp);
                // The Poisson flag and the damping ratio are set after construction because they
                // are not among the constructor arguments used here.
                mat.mUsePoisson = use_nu.Value;
                mat.DampingRatio = dampRatio;
                // Recorded so that ClearData can release the allocation later.
                mExistData.Add(ggGHUtil.allocateMaterial(mat, false));
                GH_StructMaterial material = new GH_StructMaterial(mat);
                DA.SetData(0, material);
            }
        }
        public override bool Write(GH_IWriter writer) { return base.Write(writer); }
        public override Guid ComponentGuid { get { return new Guid("{5a54a42e-6662-45ec-a169-04701c04373d}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.rhMaterial; } }
    }
}
