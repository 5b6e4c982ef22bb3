/*
 * Defines the base load types. StructLoad ties one value to one element id and one load case, and
 * StructLoadDist adds a load vector, an axis reference and a projected flag. StructLoad2DFace is a
 * surface load that parses from either of two record layouts, writes itself back as text and
 * exports a planar force on its plate's IFC member. Every lookup of a case, node, beam, plate or
 * axis goes through NameResolver.Data using a stored id. BlankStructLoad2DFace is a face load
 * whose plain ToString returns an empty string.
 */
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ZenviNia.Ifc;

namespace ZenviNia.Structure.StructLoads
{
    /// <summary>
    /// mAppliedTo is a single id whose meaning depends on the caller: GetPointConnections reads it
    /// as a node id, GetCurveMembers as a beam id and GetSurfaceMembers as a plate id.
    /// </summary>
    public class StructLoad : StructObj
    {
        public int mAppliedTo;
        internal int LoadCaseId;
        internal double LoadValue;
        public int CaseId { get { return LoadCaseId; } }

        public void SetLoad(double loadValue) { LoadValue = loadValue; }

        public StructLoad() { }
        protected StructLoad(int appliedToId, int caseID, double load)
        {
            mAppliedTo = appliedToId;
            LoadCaseId = caseID;
            LoadValue = load;
        }

        /// <summary>
        /// The fields are joined by the same table string, and LoadValue is formatted with the
        /// current culture because no format provider is passed.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + EmbeddedStringTable.LookupString(10064) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(10064) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(10064) + LoadValue.ToString();
        }
        /// <summary>
        /// The base reports ELEMENT; subclasses can override it to report another list type.
        /// </summary>
        virtual internal StructLists.StructListType GetListType() { return StructLists.StructListType.ELEMENT; }
        protected StructLoad(StructLoad sl) : base(sl)
        {
            mAppliedTo = sl.mAppliedTo;
            LoadCaseId = sl.LoadCaseId;
            LoadValue = sl.LoadValue;
        }
        public StructLoadCase getLoadCase()
        {
            return NameResolver.Data.LoadCases[LoadCaseId];
        }
        /// <summary>
        /// Scales on read and leaves LoadValue unchanged: a value of 2.5 with a factor of 1000
        /// returns 2500.
        /// </summary>
        public double getLoad(double scaleFactor)
        {
            return LoadValue * scaleFactor;
        }
        /// <summary>
        /// Always a one-element list holding mAppliedTo.
        /// </summary>
        public List<int> getIDs()
        {
            return new List<int>() { mAppliedTo };
        }
        virtual internal void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase lc) { }
        internal List<IfcStructuralPointConnection> GetPointConnections()
        {
            // Only the single mAppliedTo id is looked up, and a null node is skipped, so the
            // result holds at most one connection and can be empty.
            List<int> nodes = new List<int>() { mAppliedTo };
            List<IfcStructuralPointConnection> ss = new List<IfcStructuralPointConnection>(nodes.Count);
            foreach (int id in nodes)
            {
                StructNode sn = NameResolver.Data.Nodes[id];
                if (sn != null)
                    ss.Add(sn.mIFCStructuralPointConnection);
            }
            return ss;
        }
        internal List<IfcStructuralCurveMember> GetCurveMembers()
        {
            // When the beam's IFC member is not a curve member, the cast puts a null entry in the
            // list rather than returning an empty list.
            return new List<IfcStructuralCurveMember>() { NameResolver.Data.Beams[mAppliedTo].IfcStructMember as IfcStructuralCurveMember };
        }
        internal List<IfcStructuralSurfaceMember> GetSurfaceMembers()
        {
            // As with curve members, a plate whose IFC member is not a surface member yields a
            // list holding one null.
            return new List<IfcStructuralSurfaceMember>() { NameResolver.Data.Plates[mAppliedTo].IfcStructMember as IfcStructuralSurfaceMember };
        }
    }

    public abstract class StructLoadDist : StructLoad, IStructLoadDirected, IStructDistributedLoad
    {
        public AxisReference mAxisRef;
        internal int AxisIndex;
        internal Vector3d LoadVector;
        public bool mProjected = false;
        /// <summary>
        /// Compares the text case-insensitively against three table strings for GLOBAL, LOCAL and
        /// ELEMENT. A numeric string gives AXIS and stores the number in iAxis. Anything else falls
        /// back to GLOBAL, and iAxis is then set to 0 by the failed TryParse.
        /// </summary>
        internal static AxisReference ParseAxisReference(string ipAxis, ref int iAxis)
        {
            if (string.Compare(ipAxis, EmbeddedStringTable.LookupString(10068), true) == 0)
                return AxisReference.GLOBAL;
            if (string.Compare(ipAxis, EmbeddedStringTable.LookupString(10083), true) == 0)
                return AxisReference.LOCAL;
            if (string.Compare(ipAxis, EmbeddedStringTable.LookupString(10264), true) == 0)
                return AxisReference.ELEMENT;
            if (int.TryParse(ipAxis, out iAxis))
                return AxisReference.AXIS;
            return AxisReference.GLOBAL;
        }
        public StructLoadDist() : base() { }
        /// <summary>
        /// The copy keeps LoadVector, mProjected, mAxisRef and AxisIndex.
        /// </summary>
        protected StructLoadDist(StructLoadDist ld) : base(ld)
        {
            LoadVector = ld.LoadVector;
            mProjected = ld.mProjected;
            mAxisRef = ld.mAxisRef;
            AxisIndex = ld.AxisIndex;
        }
        /// <summary>
        /// LoadValue is fixed at 0 because the load lives in LoadVector. local selects LOCAL and
        /// otherwise GLOBAL, so this constructor never sets ELEMENT or AXIS.
        /// </summary>
        protected StructLoadDist(int beam, int caseID, bool local, bool projected, Vector3d load) : base(beam, caseID, 0)
        {
            LoadVector = load;
            mAxisRef = local ? AxisReference.LOCAL : AxisReference.GLOBAL;
            mProjected = projected;
        }
        /// <summary>
        /// Only AXIS looks up the axis table by AxisIndex. Every other reference gets a new
        /// world-XY Cartesian axis.
        /// </summary>
        public StructAxis StructAxis() { return mAxisRef == AxisReference.AXIS ? NameResolver.Data.Axes[AxisIndex] : new StructAxis(0, EmbeddedStringTable.LookupString(10256), STRUCTAXISTYPE.CART, Plane.WorldXY); }
    }
    public class StructLoad2DFace : StructLoadDist
    {
        internal StructLoad2DFace() : base() { }
        internal StructLoad2DFace(int face, int caseID, bool local, bool projected, Vector3d load) : base(face, caseID, local, projected, load) { }
        /// <summary>
        /// Builds a local, non-projected face load that acts only along local Z.
        /// </summary>
        internal StructLoad2DFace(int caseID, int face, double load) : this(face, caseID, true, false, new Vector3d(0, 0, load)) { }
        /// <summary>
        /// Builds a global face load with a full three-component vector.
        /// </summary>
        internal StructLoad2DFace(int caseID, int face, bool projected, Vector3d load) : this(face, caseID, false, projected, load) { }
        internal static StructLoad2DFace Parse(string str, StructureModel.ScaleFactors scale) { return FromFields(StructObj.getFields(str), scale); }
        internal static StructLoad2DFace FromFields(List<string> fields, StructureModel.ScaleFactors scale)
        {
            if (fields == null)
                return null;
            if (fields.Count < 1)
                return null;
            string s = FieldCleaner.tidy(fields[0]);
            // First layout: fields[1] is the case id, fields[2] the face id and fields[3] a single
            // value, scaled by StressScale, that becomes a local Z load.
            if (string.Compare(s, EmbeddedStringTable.LookupString(9993), true) == 0)
                return new StructLoad2DFace(int.Parse(fields[1]), int.Parse(fields[2]), double.Parse(fields[3], ggBasic.niDOT) * scale.StressScale);
            // Second layout needs at least four fields. fields[1] goes in as the case id and
            // fields[2] as the face id. Missing Y and Z components default to 0, and a seventh
            // field marks the load as projected.
            if (string.Compare(s, EmbeddedStringTable.LookupString(13992), true) == 0 && fields.Count > 3)
            {
                double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                int nodeId = int.Parse(fields[1]), beamId = int.Parse(fields[2]);
                bool projected = fields.Count > 6;
                Vector3d load = new Vector3d(double.Parse(fields[3], ggBasic.niDOT), fields.Count > 4 ? double.Parse(fields[4], ggBasic.niDOT) : 0, fields.Count > 5 ? double.Parse(fields[5], ggBasic.niDOT) : 0) * scale.StressScale;
                // A vector shorter than the active document's absolute tolerance returns null.
                // Parse errors are not caught in this method and propagate to the caller.
                if (load.Length > tol)
                    return new StructLoad2DFace(nodeId, beamId, projected, load);
            }
            return null;
        }
        override public string ToString(double version)
        {
            // Local loads write only the Z component, matching the one-value layout. Global loads
            // write all three components and add a suffix when projected.
            if (mAxisRef == AxisReference.LOCAL)
                return EmbeddedStringTable.LookupString(13989) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(14001) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(14001) + (version < 7.3 ? "" : EmbeddedStringTable.LookupString(14007)) + LoadVector.Z.ToString(ggBasic.niDOT);
            return EmbeddedStringTable.LookupString(13898) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(14001) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(14001) + (version < 7.3 ? "" : EmbeddedStringTable.LookupString(14007)) + LoadVector.X.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14001) + LoadVector.Y.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14001) + LoadVector.Z.ToString(ggBasic.niDOT) + (mProjected ? EmbeddedStringTable.LookupString(13892) : "");
        }
        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase lc)
        {
            Vector3d v = LoadVector;
            IfcStructuralLoadPlanarForce force = new IfcStructuralLoadPlanarForce(m.mDatabase) { Name = mName, PlanarForce = v };
            // The fourth argument is true only for GLOBAL, so LOCAL, ELEMENT and AXIS loads all
            // pass false.
            lc.insertMemberLoad(mName, GetSurfaceMembers(), force, mAxisRef == AxisReference.GLOBAL, mProjected, new List<int>());
        }
    }
}

/// <summary>
/// Only the plain ToString is emptied; ToString(double) is inherited unchanged from
/// StructLoad2DFace.
/// </summary>
internal class BlankStructLoad2DFace : ZenviNia.Structure.StructLoads.StructLoad2DFace
{
    double[] mNodes = new double[4];
    internal BlankStructLoad2DFace() : base() { }
    override public string ToString()
    {
        return "";
    }
}
