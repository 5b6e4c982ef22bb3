// Stand-in for Grasshopper: what a plug-in assembly tells Grasshopper about itself, and the hook
// Grasshopper calls before it loads the plug-in's components.
using System.Drawing;

namespace Grasshopper.Kernel
{
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => GetType().Assembly.GetName().Name;
        public virtual string Version => GetType().Assembly.GetName().Version.ToString();
        public virtual string AssemblyVersion => Version;
        public virtual string Description => string.Empty;
        public virtual Bitmap Icon => null;
        public virtual string AuthorName => string.Empty;
        public virtual string AuthorContact => string.Empty;
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}
