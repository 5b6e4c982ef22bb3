using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Rhino;
using Rhino.DocObjects;

namespace ZenviNia.Structure
{
    /// <summary>Numbered, named object of a structural model.</summary>
    public interface IStructObj
    {
        int ID { get; }
        string Name { get; }
    }

    /// <summary>
    /// Base of every object a model holds in its id-indexed collections: id, name, colour, group,
    /// the CAD object it is drawn as, and the model it belongs to. Subclasses write themselves as
    /// Strand7 text through ToString(version).
    /// </summary>
    [Serializable]
    public abstract class StructObj : IStructObj, ISerializable, IDisposable
    {
        /// <summary>Where an object came from: read from a file, proposed by an append, or only referenced.</summary>
        public enum STATUS { INITIALIZE, PROPOSED, EXTERNAL }

        internal int mID;
        internal string mName = "";
        internal int mGroupID;
        internal Color mColor = Color.Empty;
        internal Guid mGuid = Guid.Empty;
        internal bool m_dummy;
        /// <summary>Key/value text kept with the object (see FieldCleaner.GetKeyValue and SetKeyValue).</summary>
        internal string mKeyValues = "";
        [NonSerialized]
        internal StructureAnalysisModel mModel;

        public int ID { get { return mID; } set { mID = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public Color Color { get { return mColor; } set { mColor = value; } }
        /// <summary>Id of the CAD object this object is drawn as.</summary>
        public Guid Guid { get { return mGuid; } set { mGuid = value; } }
        public STATUS Status { get; set; } = STATUS.INITIALIZE;
        /// <summary>The model whose collections hold this object; set when it is added.</summary>
        public StructureAnalysisModel Model { get { return mModel; } set { mModel = value; } }

        protected StructObj() { }
        protected StructObj(int id) { mID = id; }
        protected StructObj(int id, string name)
        {
            mID = id;
            mName = name;
        }
        protected StructObj(StructObj other)
        {
            if (other == null)
                return;
            mID = other.mID;
            mName = other.mName;
            mGroupID = other.mGroupID;
            mColor = other.mColor;
            m_dummy = other.m_dummy;
            mKeyValues = other.mKeyValues;
            mModel = other.mModel;
            Status = other.Status;
        }

        /// <summary>Takes id and name of another object, and its colour and group when it is a StructObj.</summary>
        protected void takeAtts(IStructObj other)
        {
            mID = other.ID;
            mName = other.Name;
            StructObj so = other as StructObj;
            if (so == null)
                return;
            mColor = so.mColor;
            mGroupID = so.mGroupID;
        }

        /// <summary>
        /// Strand7 text of this object for the given text file version: its ToString(), or ""
        /// for an object that has no text of its own.
        /// </summary>
        public virtual string ToString(double version)
        {
            string text = ToString();
            return text == GetType().ToString() ? "" : text;
        }

        /// <summary>Name shown for the CAD object: the object's name, else type and id.</summary>
        public virtual string genName() { return !string.IsNullOrEmpty(mName) ? mName : genNamePref() + " " + mID.ToString(); }
        public virtual string genNamePref() { return StructureAnalysisModel.LayerPrefix + " " + GetType().Name; }

        /// <summary>Colour as the packed RGB number the text file holds.</summary>
        internal string ToRGBString() { return ggBasic.ToRGB(mColor).ToString(); }

        /// <summary>Names the CAD attributes after this object and records its id in them.</summary>
        internal void NameAttributes(ObjectAttributes oa)
        {
            if (oa == null)
                return;
            oa.Name = genName();
            oa.SetUserString(RhinoKeys.ElementKey, mID.ToString());
        }

        /// <summary>Attributes to draw this object with: on the layer when there is one, named by NameAttributes, in its colour when it has one.</summary>
        internal ObjectAttributes DrawAttributes(RhinoDoc doc, ModelLayer layer)
        {
            ObjectAttributes oa = doc.CreateDefaultAttributes();
            if (layer != null)
                oa.LayerIndex = layer.LayerIndex;
            NameAttributes(oa);
            if (mColor != Color.Empty)
            {
                oa.ObjectColor = mColor;
                oa.ColorSource = ObjectColorSource.ColorFromObject;
            }
            return oa;
        }

        /// <summary>Deletes the CAD object this object is drawn as.</summary>
        public bool deleteObj(RhinoDoc rhinoDoc)
        {
            if (rhinoDoc == null || mGuid == Guid.Empty)
                return false;
            bool ans = rhinoDoc.Objects.Delete(mGuid, true);
            mGuid = Guid.Empty;
            return ans;
        }
        public virtual bool deleteObj(RhinoDoc rhinoDoc, bool removeHigher) { return deleteObj(rhinoDoc); }

        /// <summary>Splits one text line into fields (see FieldCleaner.SplitFields).</summary>
        public static List<string> getFields(string str) { return FieldCleaner.SplitFields(str); }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", mID);
            info.AddValue("Name", mName);
            info.AddValue("Group", mGroupID);
            info.AddValue("Color", mColor.ToArgb());
            info.AddValue("Dummy", m_dummy);
        }
        public virtual void Dispose() { mModel = null; }

        /// <summary>Attributes given when an object is allocated: lowest id, name, group, colour, dummy flag.</summary>
        public class StructAtts
        {
            public int mLowID = 1;
            public string Name = "";
            public int mGroup;
            public Color Color = Color.Empty;
            public bool mDummy;
            public Guid mGlobalID = Guid.Empty;
            public StructAtts() { }
            public StructAtts(StructAtts other)
            {
                if (other == null)
                    return;
                mLowID = other.mLowID;
                Name = other.Name;
                mGroup = other.mGroup;
                Color = other.Color;
                mDummy = other.mDummy;
                mGlobalID = other.mGlobalID;
            }
            public StructAtts(int lowID, string name, int group, Color col, bool dummy)
            {
                mLowID = lowID;
                Name = name;
                mGroup = group;
                Color = col;
                mDummy = dummy;
            }
        }
    }
}
