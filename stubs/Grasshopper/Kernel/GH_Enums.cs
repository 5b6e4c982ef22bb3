// Stand-in for Grasshopper: the kernel enumerations the plug-in and the host use.
using System;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item = 0, list = 1, tree = 2 }

    [Flags]
    public enum GH_Exposure
    {
        hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16,
        quinary = 32, senary = 64, septenary = 128, obscure = 65536
    }

    public enum GH_RuntimeMessageLevel { Blank = 0, Remark = 1, Warning = 10, Error = 20 }

    public enum GH_GetterResult { success = 0, cancel = 1 }

    public enum GH_LoadingInstruction { Proceed = 0, Abort = 1 }

    [Flags]
    public enum GH_Conversion { Primary = 1, Secondary = 2, Both = 3 }

    /// <summary>How an input reshapes the tree it collected: Flatten puts every item in one branch,
    /// Graft puts each item in a branch of its own.</summary>
    public enum GH_DataMapping { None = 0, Flatten = 1, Graft = 2 }

    public enum GH_SolutionPhase { Blank = 0, Computing = 2, Computed = 3 }
}
