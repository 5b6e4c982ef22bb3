// Stand-in for Grasshopper: the data access a component's SolveInstance reads its inputs from and
// writes its outputs to, and the iteration that runs SolveInstance once per matched set of items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Only access by parameter index is offered here; Grasshopper's interface also has overloads
    /// that find a parameter by name, plus members such as the current iteration counter.
    /// </summary>
    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataTree(int index, IGH_Structure tree);
    }

    /// <summary>
    /// Matches the inputs like Grasshopper: branches of item and list inputs pair up by longest
    /// list (the last branch repeats), and within a branch the items of item inputs pair up by
    /// longest list (the last item repeats). SolveInstance runs once per item set; list inputs
    /// get their whole branch, tree inputs the whole tree. Item outputs collect each run in the
    /// branch of the input with most branches; list outputs get a branch per run when a branch
    /// runs more than once.
    /// </summary>
    internal class GH_ComponentDataAccess : IGH_DataAccess
    {
        private readonly GH_Component mComponent;
        private readonly List<IGH_Param> mIn, mOut;
        private readonly IList[] mBranch;
        private int mItem;
        private readonly object[] mResult;

        public GH_ComponentDataAccess(GH_Component component)
        {
            mComponent = component;
            mIn = component.Params.Input;
            mOut = component.Params.Output;
            mBranch = new IList[mIn.Count];
            mResult = new object[mOut.Count];
        }

        internal void Solve(Action<IGH_DataAccess> solveInstance)
        {
            List<IGH_Param> matched = mIn.Where(p => p.Access != GH_ParamAccess.tree).ToList();
            IGH_Param master = matched.OrderByDescending(p => p.VolatileData.PathCount).FirstOrDefault();
            int branches = Math.Max(1, master?.VolatileData.PathCount ?? 0);
            for (int b = 0; b < branches; b++)
            {
                for (int i = 0; i < mIn.Count; i++)
                {
                    IGH_Structure tree = mIn[i].VolatileData;
                    mBranch[i] = tree.PathCount == 0 ? new List<IGH_Goo>() : tree.get_Branch(tree.Paths[Math.Min(b, tree.PathCount - 1)]);
                }
                GH_Path path = master != null && master.VolatileData.PathCount > 0 ? master.VolatileData.Paths[b] : new GH_Path(0);
                int items = 1;
                for (int i = 0; i < mIn.Count; i++)
                    if (mIn[i].Access == GH_ParamAccess.item) items = Math.Max(items, mBranch[i].Count);
                for (mItem = 0; mItem < items; mItem++)
                {
                    Array.Clear(mResult, 0, mResult.Length);
                    try { solveInstance(this); }
                    catch (Exception ex) { mComponent.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception: " + ex.Message); }
                    finally { Commit(path, items > 1); }
                }
            }
        }

        /// <summary>Moves what this run set into the output parameters.</summary>
        private void Commit(GH_Path path, bool severalRuns)
        {
            for (int k = 0; k < mOut.Count; k++)
            {
                IGH_Param p = mOut[k];
                switch (mResult[k])
                {
                    case null: break;
                    case IGH_Structure tree:
                        foreach (GH_Path tp in tree.Paths) p.AddVolatileDataList(tp, tree.get_Branch(tp));
                        break;
                    case IList list:
                        p.AddVolatileDataList(p.Access == GH_ParamAccess.list && severalRuns ? path.AppendElement(mItem) : path, list);
                        break;
                }
            }
        }

        private bool CheckInput(int index, GH_ParamAccess access)
        {
            if (index < 0 || index >= mIn.Count)
            {
                mComponent.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Input parameter index [{index}] too high or too low for Component.");
                return false;
            }
            if (mIn[index].Access != access)
            {
                mComponent.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Input parameter {mIn[index].NickName} has {mIn[index].Access} access, not {access} access.");
                return false;
            }
            return true;
        }

        private bool CheckOutput(int index)
        {
            if (index >= 0 && index < mOut.Count) return true;
            mComponent.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Output parameter index [{index}] too high or too low for Component.");
            return false;
        }

        /// <summary>Casts goo to what the component asks for: the goo itself, its CastTo, or a new
        /// goo of the asked type made with CastFrom.</summary>
        private bool Cast<T>(object item, out T result)
        {
            result = default(T);
            if (item is T direct) { result = direct; return true; }
            if (!(item is IGH_Goo goo)) return false;
            if (goo.CastTo(out result)) return true;
            IGH_Goo target = GH_Convert.NewGoo(typeof(T));
            if (target != null && (target.CastFrom(goo) || target.CastFrom(goo.ScriptVariable()))) { result = (T)target; return true; }
            if (goo.ScriptVariable() is T value) { result = value; return true; }
            return false;
        }

        private void CastFailed<T>(int index, object item) =>
            mComponent.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Invalid cast: {(item as IGH_Goo)?.TypeName ?? item.GetType().Name} » {typeof(T).Name} ({mIn[index].NickName})");

        public bool GetData<T>(int index, ref T destination)
        {
            if (!CheckInput(index, GH_ParamAccess.item)) return false;
            IList branch = mBranch[index];
            if (branch.Count == 0) return false;
            object item = branch[Math.Min(mItem, branch.Count - 1)];
            if (item == null) return false;
            if (!Cast(item, out T value)) { CastFailed<T>(index, item); return false; }
            destination = value;
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            if (!CheckInput(index, GH_ParamAccess.list)) return false;
            IList branch = mBranch[index];
            if (branch.Count == 0) return false;
            list.Clear();
            foreach (object item in branch)
            {
                if (item == null) { list.Add(default(T)); continue; }
                if (Cast(item, out T value)) list.Add(value);
                else CastFailed<T>(index, item);
            }
            return true;
        }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = new GH_Structure<T>();
            if (!CheckInput(index, GH_ParamAccess.tree)) return false;
            IGH_Structure data = mIn[index].VolatileData;
            foreach (GH_Path p in data.Paths)
            {
                List<T> branch = tree.EnsurePath(p);
                foreach (object item in data.get_Branch(p))
                {
                    if (item == null) branch.Add(default(T));
                    else if (Cast(item, out T value)) branch.Add(value);
                    else CastFailed<T>(index, item);
                }
            }
            return true;
        }

        public bool SetData(int index, object data)
        {
            if (!CheckOutput(index)) return false;
            mResult[index] = new List<object> { data };
            return true;
        }

        public bool SetDataList(int index, IEnumerable data)
        {
            if (!CheckOutput(index)) return false;
            mResult[index] = data == null ? new List<object>() : data.Cast<object>().ToList();
            return true;
        }

        public bool SetDataTree(int index, IGH_Structure tree)
        {
            if (!CheckOutput(index)) return false;
            mResult[index] = tree;
            return true;
        }
    }
}
