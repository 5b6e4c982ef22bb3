/*
 * Two abstract bases, one for plain components and one for button-driven ones, give the Strand7
 * components a shared category, an API subcategory and an icon. Both carry the same CheckAPI,
 * which derived SolveInstance methods call before any Strand7 work.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using ZenviNia.GH.Structure;

namespace zenleTor
{
    public abstract class Strand7API_Component : GH_Component
    {
        protected Strand7API_Component(string name, string nickname, string description) : base(name, nickname, description, ZenviNia.GH.ggGH.mGHCat, ZenviNia.GH.ggGH.mGHSubCat + "API") { }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.ggIcon24x24; } }
        /// <summary>
        /// Adds an error when plugin load did not find the API assembly, but carries on. It then
        /// starts the API if needed and throws the init message on failure, which ends the caller's
        /// solve.
        /// </summary>
        internal void CheckAPI()
        {
            if (!ggGrasshopperAssembly.Instance.Active)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error establishing Strand7 API, check Strand7 is installed or contact support@plugin-vendor.example!");
            }
            string message = "";
            if (!Strand7API.mIsInitialized && !Strand7API.Strand7Init(ref message))
            {
                throw new Exception(message);
            }
        }
    }
    public abstract class Strand7API_ComponentButton : ZenviNia.GH.ggGHButtonComponentSolveBase
    {
        protected Strand7API_ComponentButton(string name, string nickname, string description) : base(name, nickname, description, ZenviNia.GH.ggGH.mGHCat, ZenviNia.GH.ggGH.mGHSubCat + "API") { }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.ggIcon24x24; } }
        /// <summary>
        /// Same check as the plain component's, for components driven by a button.
        /// </summary>
        internal void CheckAPI()
        {
            if (!ggGrasshopperAssembly.Instance.Active)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error establishing Strand7 API, check Strand7 is installed or contact support@plugin-vendor.example!");
            }
            string message = "";
            if (!Strand7API.mIsInitialized && !Strand7API.Strand7Init(ref message))
            {
                throw new Exception(message);
            }
        }
    }
}
