// Stand-in for Grasshopper: the document that holds the objects of a definition and solves them,
// each object after the objects wired into it.
using System.Collections.Generic;
using System.Linq;

namespace Grasshopper.Kernel
{
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> mObjects = new List<IGH_DocumentObject>();
        private readonly List<KeyValuePair<GH_DocumentObject, bool>> mExpireLater = new List<KeyValuePair<GH_DocumentObject, bool>>();

        /// <summary>The file the definition was read from.</summary>
        public string FilePath { get; set; }
        public bool SolutionRunning { get; private set; }

        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            if (obj == null || mObjects.Contains(obj)) return false;
            if (obj is GH_DocumentObject d) d.m_document = this;
            if (obj.Attributes == null) obj.CreateAttributes();
            mObjects.Add(obj);
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>Solves every object that is not solved yet (all of them with expireAllObjects);
        /// expiries asked for during the solution are done after it, and solve again if asked.</summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (SolutionRunning) return;
            if (expireAllObjects)
                foreach (GH_DocumentObject o in mObjects.OfType<GH_DocumentObject>()) o.ExpireNow();
            bool again = true;
            while (again)
            {
                SolutionRunning = true;
                try
                {
                    HashSet<IGH_DocumentObject> visiting = new HashSet<IGH_DocumentObject>();
                    foreach (IGH_DocumentObject o in mObjects.ToList()) Solve(o, visiting);
                }
                finally { SolutionRunning = false; }
                var later = mExpireLater.ToList();
                mExpireLater.Clear();
                again = later.Any(x => x.Value);
                foreach (var x in later) x.Key.ExpireNow();
            }
        }

        internal void ExpireAfterSolution(GH_DocumentObject obj, bool recompute) =>
            mExpireLater.Add(new KeyValuePair<GH_DocumentObject, bool>(obj, recompute));

        private void Solve(IGH_DocumentObject obj, HashSet<IGH_DocumentObject> visiting)
        {
            if (!(obj is IGH_ActiveObject a) || a.Phase == GH_SolutionPhase.Computed || !visiting.Add(obj)) return;
            IEnumerable<IGH_Param> inputs = obj is IGH_Component c ? c.Params.Input : obj is IGH_Param p ? new[] { p } : Enumerable.Empty<IGH_Param>();
            foreach (IGH_Param input in inputs)
                foreach (IGH_Param source in input.Sources)
                    Solve(OwnerOf(source), visiting);
            a.ComputeData();
        }

        /// <summary>The component a parameter belongs to, or the parameter when it stands alone.</summary>
        internal static IGH_DocumentObject OwnerOf(IGH_Param param) =>
            (param as IGH_OwnedParam)?.Owner ?? (IGH_DocumentObject)param;
    }
}
