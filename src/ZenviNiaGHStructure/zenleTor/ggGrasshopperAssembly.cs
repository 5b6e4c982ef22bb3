/*
 * Runs at plugin load, keeping a static instance whose Active flag records whether the Strand7 API
 * assembly loaded; loading proceeds either way.
 */
using Grasshopper.Kernel;

namespace zenleTor
{
    public class ggGrasshopperAssembly : GH_AssemblyPriority
    {
        public static ggGrasshopperAssembly Instance { get; private set; }
        internal bool Active = false;
        public override GH_LoadingInstruction PriorityLoad()
        {
            Instance = this;
            Active = Strand7API.EnsureDlls();
            return GH_LoadingInstruction.Proceed;
        }
    }
}
