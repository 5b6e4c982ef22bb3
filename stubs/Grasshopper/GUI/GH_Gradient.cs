// Stand-in for Grasshopper: the colour gradient type (the project names the namespace only).
namespace Grasshopper.GUI.Gradient
{
    public class GH_Gradient { }
}
