/*
 * Builds structure groups from a mixed list of structure objects, and declares an enum parameter
 * for area element types. ggCreateList sorts its grafted input into sets of node, beam and area
 * element IDs. It then creates one named GH_List per non-empty set: nodes become a NODE list and
 * the others become ELEMENT lists, all sharing one lowest ID and an empty colour. The suffix
 * counter mSuffix carries over between the per-item solves, so each new group gets the next
 * number. Each created list ID is recorded in mExistData, and ClearData releases them and resets
 * the counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLists;
namespace ZenviNia.GH.Structure
{
    public class ggCreateList : ggGHCompStructureElement
    {
        /// <summary>
        /// Next suffix to append; -1 means it has not yet been read from input 3. Once set it
        /// persists across the per-item solves of one solution and is reset only in ClearData.
        /// </summary>
        protected int mSuffix = -1;
        public ggCreateList(string sName, string sAbbreviation, string sDescription)
          : base(sName, sAbbreviation, sDescription) { }
        public ggCreateList()
           : base(ggGH.mPref + "CreateGroup", "ggGroup", "Create Group")
        {
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Group", "G", "Structure Group", GH_ParamAccess.list);
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while files that already hold it
        /// can still load it by its GUID.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("StructObj", "S", "Structure Objects", GH_ParamAccess.list);
            // Grafting puts each incoming object on its own branch, so SolveInstance runs once per
            // object and mSuffix numbers the resulting groups in sequence.
            pManager[0].DataMapping = GH_DataMapping.Graft;
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddIntegerParameter("List ID", "I", "List lowest acceptable ID", GH_ParamAccess.item);
            pManager[2].Optional = true;
            // The default of -1 means no suffix unless a non-negative start is supplied.
            pManager.AddIntegerParameter("Increment Suffix Start", "S", "Append list incremental number to list name, ignored if negative", GH_ParamAccess.item, -1);
            pManager[3].Optional = true;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Collects the node IDs seen so far, so they can be shown in the error message if
            // anything below throws.
            string str = "";
            try
            {
                GH_String ghName = new GH_String("");
                List<IGH_Goo> items = new List<IGH_Goo>();
                DA.GetDataList(0, items);
                DA.GetData(1, ref ghName);

                // Hash sets drop duplicate IDs, so a node or element passed twice appears once in
                // its group.
                HashSet<int> Nodes = new HashSet<int>();
                HashSet<int> Beams = new HashSet<int>();
                HashSet<int> Areas = new HashSet<int>();
                HashSet<int> Solids = new HashSet<int>();
                List<string> posBeams = new List<string>();
                for (int i = 0; i < items.Count; i++)
                {
                    IGH_Goo item = items[i];
                    GH_Node ghn = item as GH_Node;
                    if (ghn != null)
                    {
                        Nodes.Add(ghn.Value.ID);
                        str += ghn.Value.ID.ToString() + " ";
                    }
                    else
                    {
                        GH_Beam pc = item as GH_Beam;
                        if (pc != null)
                        {
                            // Only valid beams are added; nodes and area elements are added
                            // without a validity check.
                            if (pc.IsValid)
                                Beams.Add(pc.Value.ID);
                        }
                        else
                        {
                            GH_FiniteElem pe = item as GH_FiniteElem;
                            if (pe != null)
                                Areas.Add(pe.Value.ID);
                        }
                    }
                }

                // Stays 1 when the optional lowest-ID input is not connected, because GetData then
                // leaves iStart unchanged.
                int iStart = 1;
                DA.GetData(2, ref iStart);
                GH_Colour col = new GH_Colour(System.Drawing.Color.Empty);
                bool suffixed = true;
                // The suffix input is read only while mSuffix is negative. Example: input 3 is 5
                // and the first object gives a node group named "Name 5"; mSuffix is now 6, so the
                // next object's group is "Name 6". A negative or missing input leaves suffixed
                // false and every group keeps the plain name.
                if (mSuffix<0)
                {
                    int suffix = -1;
                    if (DA.GetData(3, ref suffix) && suffix>=0)
                        mSuffix = suffix;
                    else
                        suffixed = false;
                }
                List<GH_List> ghLists = new List<GH_List>();
                // Without a suffix, all groups created in one call share this name.
                string name = ghName.Value;
                if (Nodes.Count > 0)
                {
                    str = str + "\r\n";
                    GH_List ghList = new GH_List(StructListType.NODE);
                    if (suffixed)
                    {
                        name = ghName.Value + " " + mSuffix.ToString();
                        mSuffix++;
                    }
                    // Node IDs are sorted ascending before being turned into strings for setList.
                    List<int> _theList = Nodes.OrderBy(x => x).ToList();
                    ghList.setList(name, iStart, _theList.ConvertAll<string>(x => x.ToString()), col.Value);
                    ghLists.Add(ghList);
                    // The created list is tracked so ClearData can release it.
                    mExistData.Add(ghList.Value.ID);
                }
                if (posBeams.Count > 0 || Beams.Count>0)
                {
                    GH_List ghList = new GH_List(StructListType.ELEMENT);
                    if (suffixed)
                    {
                        name = ghName.Value + " " + mSuffix.ToString();
                        mSuffix++;
                    }
                    List<int> _theList = Beams.OrderBy(x => x).ToList();
                    // Sorted beam IDs are appended after whatever posBeams already holds.
                    posBeams.AddRange(_theList.ConvertAll<string>(x => x.ToString()));
                    ghList.setList(name, iStart, posBeams, col.Value);
                    mExistData.Add(ghList.Value.ID);
                    ghLists.Add(ghList);
                }
                    if (Areas.Count > 0)
                {
                    GH_List ghList = new GH_List(StructListType.ELEMENT);
                    if (suffixed)
                    {
                        name = ghName.Value + " " + mSuffix.ToString();
                        mSuffix++;
                    }
                    // Area element IDs go in set enumeration order, unsorted, and form an ELEMENT
                    // list separate from the beams.
                    ghList.setList(name, iStart, Areas.Select(x => x.ToString()).ToList(), col.Value);
                    mExistData.Add(ghList.Value.ID);
                    ghLists.Add(ghList);
                }
                if (Solids.Count > 0)
                {
                    GH_List ghList = new GH_List(StructListType.ELEMENT);
                    if (suffixed)
                    {
                        name = ghName.Value + " " + mSuffix.ToString();
                        mSuffix++;
                    }
                    ghList.setList(name, iStart, Solids.Select(x => x.ToString()).ToList(), col.Value);
                    mExistData.Add(ghList.Value.ID);
                    ghLists.Add(ghList);
                }
                // No output is set when the input held no recognised objects.
                if (ghLists.Count > 0)
                    DA.SetDataList(0, ghLists);
           }
            catch (Exception ex)
            {
                // Reports the node IDs collected so far, then the exception text and stack trace.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, str);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.StackTrace);
            }
        }
        /// <summary>
        /// Releases every list created in earlier solves, empties the tracking list and resets
        /// mSuffix to -1, so numbering restarts from input 3 on the next solution.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseList(mExistData[i]);
            mExistData.Clear();
            this.mSuffix = -1;
            base.ClearData();
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid
        { get { return new Guid("{4605900d-4750-41f0-8a44-0338f939ba47}"); } }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ggGH.mCreateList;
            }
        }
    }
    /// <summary>
    /// Parameter built on ggEnumParam for Struct2DProp.PROP2DTYPE values; it supplies only its base
    /// arguments, GUID and icon.
    /// </summary>
    public class ggAreaType : ggEnumParam<ZenviNia.Structure.Props.Struct2DProp.PROP2DTYPE>
    {
        public ggAreaType() : base("ReferenceData", "AreaElemType") { }
        public override Guid ComponentGuid
        { get { return new Guid("{38c5f947-f412-4d7e-982f-2cf07e4e8c47}"); } }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.NodeRestraint;
            }
        }
    }
}
