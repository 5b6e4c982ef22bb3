// Stand-in for Grasshopper: the text panel, whose lines are its items (multiline data off) and
// which feeds them to the inputs it is wired into.
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    public class GH_Panel : GH_Param<GH_String>
    {
        public GH_Panel() : base(new GH_InstanceDescription("Panel", "Panel", "A panel of text", "Params", "Input")) { }
        public override System.Guid ComponentGuid => new System.Guid("3e5b8a53-42f8-4c0b-b5c4-4c3e3b1a7d61");
        public string UserText { get; set; } = string.Empty;

        protected override void CollectVolatileData_Custom()
        {
            foreach (string line in UserText.Replace("\r\n", "\n").Split('\n'))
                m_data.Append(new GH_String(line), new GH_Path(0));
        }
    }
}
