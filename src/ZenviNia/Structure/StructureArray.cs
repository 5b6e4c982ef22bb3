using System;
using System.Collections;
using System.Collections.Generic;

namespace ZenviNia.Structure
{
    /// <summary>
    /// Objects of one kind held in slots by their id: slot i holds the object with id i, a free
    /// slot reads null. Enumeration runs over slots 1 to Last in id order and yields the free ones
    /// as null, so callers skip nulls. Objects added get the owning model.
    /// </summary>
    public class StructureArray<T> : IEnumerable<T> where T : StructObj
    {
        private readonly List<T> mSlots = new List<T>() { null };
        private readonly StructureAnalysisModel mModel;

        internal StructureArray(StructureAnalysisModel model) { mModel = model; }

        /// <summary>Object with this id, null for a free or out of range id.</summary>
        public T this[int id]
        {
            get { return id > 0 && id < mSlots.Count ? mSlots[id] : null; }
        }
        /// <summary>Highest id in use, 0 when empty.</summary>
        public int Last { get { return mSlots.Count - 1; } }
        /// <summary>Number of slots from id 1 to Last, free ones included.</summary>
        public int Count { get { return mSlots.Count - 1; } }

        /// <summary>Lowest free id at or above lowID (ids start at 1).</summary>
        public int reserveID(int lowID)
        {
            int id = Math.Max(1, lowID);
            while (id < mSlots.Count && mSlots[id] != null)
                id++;
            return id;
        }
        /// <summary>Lowest free id above the given one.</summary>
        public int NextId(int after) { return reserveID(after + 1); }
        /// <summary>Lowest free property id at or above the one the user gave; 0 or less takes the lowest free id.</summary>
        public int reserveProID(int userID) { return reserveID(userID); }

        /// <summary>Puts the object in the slot of its id, replacing what was there.</summary>
        public void Add(T item)
        {
            if (item == null)
                return;
            if (item.ID <= 0)
                item.ID = reserveID(1);
            while (mSlots.Count <= item.ID)
                mSlots.Add(null);
            mSlots[item.ID] = item;
            if (mModel != null)
                item.Model = mModel;
        }
        /// <summary>Frees the slot of this id; with deleteObj the object's CAD object is deleted too.</summary>
        public bool Remove(int id, bool deleteObj)
        {
            T item = this[id];
            if (item == null)
                return false;
            if (deleteObj)
                item.deleteObj(Rhino.RhinoDoc.ActiveDoc, true);
            mSlots[id] = null;
            trim();
            return true;
        }
        /// <summary>Removes by position: index 0 is id 1.</summary>
        public void RemoveAt(int index) { Remove(index + 1, false); }
        private void trim()
        {
            int last = mSlots.Count - 1;
            while (last > 0 && mSlots[last] == null)
                mSlots.RemoveAt(last--);
        }

        public T getByID(int id) { return this[id]; }
        /// <summary>First object with exactly this name, null when none (an empty name names nothing).</summary>
        public T getByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            for (int i = 1; i < mSlots.Count; i++)
            {
                if (mSlots[i] != null && mSlots[i].Name == name)
                    return mSlots[i];
            }
            return null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 1; i < mSlots.Count; i++)
                yield return mSlots[i];
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
