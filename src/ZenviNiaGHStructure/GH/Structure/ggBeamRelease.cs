/*
 * Builds six-flag end releases for beam elements and provides a persistent parameter whose value
 * is edited through a context-menu control. ggBeamRelease reads six optional booleans and packs
 * them, in the order 1, 2, 3, 11, 22, 33, into a StructElementRelease wrapped in GH_ElemRelease.
 * The hidden variant has only three inputs, and they fill the last three flags. ggParamBeamRelease
 * snapshots its persistent data when its menu item is built. Escape restores that snapshot, and
 * Return commits the edited value.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using GH_IO.Serialization;
using Rhino.Geometry;
using ZenviNia.Structure.Elements;

namespace ZenviNia.GH.Structure
{
    public class ggBeamRelease : ggGHCompStructureAttributeCurve
    {
        public ggBeamRelease() : base(ggGH.mPref + ggGH.mLabelBeam + "Release", "R", ggGH.mLabelBeam + " Release") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Release 1", "1", "Release 1 Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release 2", "2", "Release 2 Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release 3", "3", "Release 3 Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release 11", "11", "Release 11 Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release 22", "22", "Release 22 Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release 33", "33", "Release 33 Direction", GH_ParamAccess.item, false);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Release", "R", ggGH.mLabelBeam + "Element Release", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // All six flags start false and stay false when an input yields no data; each input
            // also has a registered default of false.
            bool A = false, B = false, C = false, D = false, E = false, F = false;
            DA.GetData(0, ref A);
            DA.GetData(1, ref B);
            DA.GetData(2, ref C);
            DA.GetData(3, ref D);
            DA.GetData(4, ref E);
            DA.GetData(5, ref F);
            GH_ElemRelease rel = new GH_ElemRelease();
            // Argument order matters: inputs 0 to 2 go to slots 1, 2 and 3, and inputs 3 to 5 go
            // to slots 11, 22 and 33. For example, if only input 3 is true, the release is (false,
            // false, false, true, false, false).
            rel.Value = new StructElementRelease(A, B, C, D, E, F);
            DA.SetData(0, rel);
        }
        public override bool IsBakeCapable { get { return false; } }
        public override Guid ComponentGuid { get { return new Guid("{EF10822A-5724-4D35-A10D-64E48E46FD85}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamRel; } }
    }
    /// <summary>
    /// Hidden three-input variant, derived from ggGHCompStructureAttributes rather than from the
    /// curve attribute base used above.
    /// </summary>
    public class ggBeamReleaseSS_OBSOLETE : ggGHCompStructureAttributes
    {
        public ggBeamReleaseSS_OBSOLETE() : base(ggGH.mPref + ggGH.mLabelBeam + "Release", "ggBR", ggGH.mLabelBeam + " Release") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Release xx", "xx", "Release xx Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release yy", "yy", "Release yy Direction", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Release zz", "zz", "Release zz Direction", GH_ParamAccess.item, false);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Beam Release", "BR", "Beam Release", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The first three flags are never read from inputs, so they are false in every release
            // this component produces.
            GH_Boolean beamRel1 = new GH_Boolean(false), beamRel2 = new GH_Boolean(false), beamRel3 = new GH_Boolean(false);
            GH_Boolean beamRel11 = new GH_Boolean(false), beamRel22 = new GH_Boolean(false), beamRel33 = new GH_Boolean(false);
            // Inputs xx, yy and zz fill the 11, 22 and 33 slots. With only yy true, the release is
            // (false, false, false, false, true, false).
            DA.GetData(0, ref beamRel11);
            DA.GetData(1, ref beamRel22);
            DA.GetData(2, ref beamRel33);
            GH_ElemRelease rel = new GH_ElemRelease();
            rel.Value = new StructElementRelease(beamRel1.Value, beamRel2.Value, beamRel3.Value, beamRel11.Value, beamRel22.Value, beamRel33.Value);
            DA.SetData(0, rel);
        }
        public override bool IsBakeCapable { get { return false; } }
        public override Guid ComponentGuid { get { return new Guid("{8a0d0a79-7a8a-4af3-b667-6f97bfe1b9d0}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamRel; } }
    }
    /// <summary>
    /// Persistent parameter holding GH_ElemRelease values; the beam-attributes components use it
    /// for their two release inputs.
    /// </summary>
    public class ggParamBeamRelease : GH_PersistentParam<GH_ElemRelease>
    {
        /// <summary>
        /// Snapshot of the persistent data, taken when the custom menu item is built. The Escape
        /// handler restores from it, and the dropdown-closed handler empties it.
        /// </summary>
        protected List<GH_ElemRelease> m_old_options = new List<GH_ElemRelease>();

        public ggParamBeamRelease() : base(new GH_InstanceDescription("Beam Release", "BR", "End Release for Structural Beam", ggGH.mGHCat, ggGH.mGHSubCat)) { }
        public override Guid ComponentGuid { get { return new Guid("{71fb3bd2-3609-4654-8372-872776a4c8a7}"); } }
        protected override Bitmap Icon { get { return ggGH.mBeamRel; } }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem top_item = new ToolStripMenuItem("Beam Release");

            BeamReleaseUI releaseUI = new BeamReleaseUI();
            // The editor shows the stored value only when there is exactly one. With none or
            // several, it starts from a default release.
            if (PersistentData.DataCount == 1)
                releaseUI.setArgs(PersistentData.get_FirstItem(true));
            else
                releaseUI.setArgs(new GH_ElemRelease());

            // A new list is built each time the menu item is created, holding the
            // DuplicateElemRelease result for each stored item rather than the items themselves.
            m_old_options = new List<GH_ElemRelease>();
            foreach (GH_ElemRelease item in PersistentData)
                m_old_options.Add(item.DuplicateElemRelease());

            // Key presses in the embedded control are routed to Menu_BeamReleaseKeyDown.
            Menu_AppendCustomItem(top_item.DropDown, releaseUI, Menu_BeamReleaseKeyDown);

            // Because the snapshot is emptied on close, a restore only has something to put back
            // while the dropdown is open.
            top_item.DropDownClosed += Menu_BeamReleaseClosed;
            return top_item;
        }

        protected void Menu_BeamReleaseClosed(object sender, EventArgs e)
        {
            m_old_options.Clear();
        }

        /// <summary>
        /// Returning cancel makes the Set Multiple prompt do nothing.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ElemRelease> values)
        {
            return GH_GetterResult.cancel;
        }

        /// <summary>
        /// Set One needs no user input: it stores a default release and reports success.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_ElemRelease value)
        {
            value = new GH_ElemRelease();
            return GH_GetterResult.success;
        }

        protected void Menu_BeamReleaseKeyDown(GH_MenuCustomControl sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Return replaces all persistent data with the single value read from the editor,
                // then expires the solution so downstream components recompute.
                case Keys.Return:
                    PersistentData.Clear();
                    PersistentData.Append(((BeamReleaseUI)sender.Control).getArgs());
                    ExpireSolution(true);
                    break;

                // Escape or Cancel drops the current data and appends the snapshot taken when the
                // menu item was built, then also expires the solution.
                case Keys.Escape:
                case Keys.Cancel:
                    PersistentData.Clear();
                    if (m_old_options != null) PersistentData.AppendRange(m_old_options);
                    ExpireSolution(true);
                    break;
            }
        }
    }
}
