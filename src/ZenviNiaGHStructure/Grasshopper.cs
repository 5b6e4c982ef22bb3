/*
 * Declares a five-member KarambaReference enum, numbered 0 to 4, and three small interfaces that
 * let Grasshopper wrappers expose a result case, a material name or a combination ID.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using System.Windows.Forms;
using STR7 = ZenviNia.Structure.STRAND7;

namespace ZenviNia
{
    internal enum KarambaReference {
        Latest = 0,
        Penultimate = 1,
        Antepenultimate = 2,
        Preantepenultimate = 3,
        None = 4
    }
}

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// ggQuery1dForce accepts its result case input through this interface and reads only
    /// ResultCase from it.
    /// </summary>
    public interface IGH_ResultCaseCandidate {
        ZenviNia.Structure.StructLoads.IResultCase ResultCase { get; }
    }
    public interface IGH_StructMaterial
    {
        string Name { get; }
    }
    public interface IGH_ComboCandidate {
        int ID { get; }
    }
}
