/*
 * Models one element of a structural analysis model: a beam (curve), a plate (area) or a brick or
 * wedge (volume), whose corners are node ids looked up in Model.Data. Element records are read
 * from and written to a field-separated text format. From nodes, end offsets (AxisVectors), point
 * overrides and InternalRotationAngle the class derives the member axis (ComputedCurve,
 * GetAxisLine) and a local frame (OrientationPlane), which most drawing and export steps build on.
 * DrawSolid and DrawCenterline put geometry into a RhinoDoc, converting from analysis units with
 * GGRhino's CAD transforms, and may merge a run of consecutive beam IDs into one solid whose ID
 * range is stored on the object attributes. ConvertToIfcMember and ConvertToIfc export analytic
 * members and built elements, and each links the two through IfcStructMember and IfcBuiltElem in
 * whichever order they are called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino;
using ZenviNia.Structure;

using ZenviNia.Ifc;
using ZenviNia.STEP;
using ZenviNia.Structure.STRAND7;
using ZenviNia.DSTV;
using ZenviNia.Geometry;
using ZenviNia.Structure.Props;
using ZenviNia.SolviFen;

namespace ZenviNia.Structure.Elements
{
    /// <summary>
    /// One class holds every element kind and switches behaviour on ElemKind. GetTypeLabel,
    /// GetElemPrefix, ComputedCurve, OrientationPlane and the drawing methods are virtual, so
    /// derived types can change them.
    /// </summary>
    [Serializable()]
    public class StructElem : StructElementBase, IStructBeam
    {
        /// <summary>
        /// Second integer field of the element record. FromStrings reads it from field 2 and
        /// ToString writes it right after ID.
        /// </summary>
        public int mStr7ID;
        public ELEMTYPE Type { get { return ElemKind; } }
        /// <summary>
        /// Set by TryApplyDefinition. While it is true, GetChainedElements returns an empty list,
        /// so the element never merges with neighbours. DrawSolid also lofts a scaled profile
        /// between the axis ends instead of taking the usual sweep or extrusion path.
        /// </summary>
        internal bool IsSectionExplicit;
        /// <summary>
        /// Profile scale factors at the start and end along the local Y and Z axes, read by
        /// TryApplyDefinition. DrawSolid tests both ends of an axis and skips scaling only when
        /// both are exactly 1.
        /// </summary>
        internal double ScaleYStart = 1;
        internal double ScaleYEnd = 1;
        internal double ScaleZStart = 1;
        internal double ScaleZEnd = 1;
        /// <summary>
        /// Sets where the scaling plane sits for each axis in DrawSolid. Top scales about the frame
        /// itself. Mid and Bottom shift the plane by plus or minus half the section depth (Z) or
        /// width (Y).
        /// </summary>
        internal Justify JustifyY = Justify.Top;
        internal Justify JustifyZ = Justify.Top;
        /// <summary>
        /// Taken from the curve attributes in setAtts. When it is not null, ToString writes it as a
        /// record of its own, using the support's ToString with the version and this ID.
        /// </summary>
        internal Strand7BeamSupport BeamSupport;
        /// <summary>
        /// Per-element stiffness and mass factors. ToString writes all seven only for versions
        /// above 7.2. ConvertToIfcMember exports, as properties, those of the six non-mass factors
        /// that differ from 1.
        /// </summary>
        internal Props.StructPropSec.Section_Analysis AnalysisSection;

        /// <summary>
        /// Extra transform for section geometry in local profile coordinates. It is applied before
        /// the profile, mesh or unit solid is moved into the member frame, and it starts as the
        /// identity. IsChainedWith and IsAlignedWith refuse to merge neighbours whose transforms
        /// differ.
        /// </summary>
        protected Transform mSectTransform = Transform.Translation(0, 0, 0);
        protected Vector3d mNorm = Vector3d.Unset;
        /// <summary>
        /// When valid, OrientationPlane orients a curve element toward the start point plus this
        /// vector, ahead of any orientation node. RotateToPoint sets it only for the span of one
        /// OrientationPlane call and then restores Unset.
        /// </summary>
        internal Vector3d LocalOffset { get { return localOffset; } set { localOffset = value; } }
        protected AXIS mOrientionAxisWhenVertical = AXIS.Z;
        protected Vector3d mVerticalDirection = Vector3d.ZAxis;
        private Vector3d localOffset = Vector3d.Unset;

        /// <summary>Id of the 3D solid drawn for this element (Guid is its centreline).</summary>
        internal Guid SolidGuid = Guid.Empty;
        /// <summary>
        /// Explicit axis end points in analysis units. When StartOverride is valid they replace the
        /// node positions in ComputedCurve and GetAxisLine, and EndOverride must then also be set
        /// or no axis is produced.
        /// </summary>
        internal Point3d StartOverride = Point3d.Unset;
        internal Point3d EndOverride = Point3d.Unset;

        /// <summary>
        /// Backing field of mAxisCurve. A non-null curve takes priority over nodes, overrides,
        /// offsets and rotation. ComputedCurve returns a copy of it, GetAxisLine returns its chord,
        /// and CreateAreaBrep uses it as a planar boundary.
        /// </summary>
        private Curve axisCurve;

        /// <summary>
        /// Element kind. The node-array constructor picks CURVE for two nodes and AREA otherwise,
        /// and setAtts forces CURVE. The id-only constructors leave the default, which is CURVE as
        /// the first enum value.
        /// </summary>
        internal ELEMTYPE ElemKind;
        /// <summary>
        /// When greater than zero, the number of node ids actually used; otherwise the full length
        /// of NodeIds is used. This lets an array with a spare slot describe a triangle in Face,
        /// GetMidPoint and DrawSolid.
        /// </summary>
        internal int NodeCount;
        internal int MaterialIndex;
        /// <summary>
        /// Plate thickness for area elements. DrawSolid falls back to the 2D property thickness
        /// when this is zero or less, and CreateSurfaceMember treats values below 1e-6 as unset.
        /// </summary>
        internal double Thickness;
        /// <summary>
        /// Cardinal point that places the section relative to the axis. The virtual
        /// CardinalPointRef returns it, and most geometry calls pass that on.
        /// </summary>
        internal IfcCardinalPointReference CardinalPoint;
        protected POS mPos = POS.CENT;
        /// <summary>
        /// Member type for IFC export when the section does not decide it. GetCurveMemberType
        /// returns this for anything but cable and truss sections.
        /// </summary>
        internal IfcStructuralCurveMemberTypeEnum CurveMemberType = IfcStructuralCurveMemberTypeEnum.RIGID_JOINED_MEMBER;
        protected double mOffset = 0;
        /// <summary>
        /// Links to exported IFC objects. A non-null IfcBuiltElem makes ConvertToIfc return it at
        /// once and keeps the element out of GetChainedElements, so an element already merged into
        /// a built element is not exported again.
        /// </summary>
        internal IfcStructuralMember IfcStructMember = null;
        internal IfcBuiltElement IfcBuiltElem = null;

        protected static string mDefaultRelese = EmbeddedStringTable.LookupString(2269);
        /// <summary>
        /// Cosine of a fixed small angle. It is passed as the parallel tolerance to
        /// MemberFrame.FromEndPoints whenever a curve frame is built from points.
        /// </summary>
        private static double ParallelCosTolerance = Math.Cos(4.992e-06);

        /// <summary>
        /// Element kinds tested by IsCurve, IsArea and IsVolume. Many geometry methods branch on
        /// these before they read NodeIds.
        /// </summary>
        public enum ELEMTYPE
        {
            CURVE,
            AREA,
            VOLUME,
            MASS
        }

        /// <summary>
        /// Mitre data for a joint between two consecutive elements, made by GetEndCut. Frame has
        /// its origin at the shared point, X along the bisector of the two directions and Y along
        /// their cross product. Angle is half the supplement of the angle between them, in radians.
        /// Extrusions use Frame.ZAxis as the mitre normal, and trimming splits the solid with
        /// Frame.
        /// </summary>
        internal class EndCut
        {
            internal Plane Frame;
            internal double Angle;
            internal EndCut(Plane frame, double angle)
            {
                Frame = frame;
                Angle = angle;
            }
        }

        /// <summary>
        /// Splits one record line into fields with FieldCleaner.SplitFields and hands them to
        /// FromStrings, which returns null for records of any other type.
        /// </summary>
        internal static StructElem Parse(string strDef, StructureAnalysisModel m) { return FromStrings(FieldCleaner.SplitFields(strDef), m); }

        /// <summary>
        /// Replaces an orientation node with an equivalent rotation angle. Two bare elements are
        /// built on the same two nodes, one oriented by default and one by the orientation node.
        /// The angle between their frames' Y axes is added to InternalRotationAngle in degrees, and
        /// OrientNodeIndex is then cleared. Nothing happens without an orientation node or while
        /// the rotation angle is exactly zero.
        /// </summary>
        internal void AlignRotation()
        {
            if (OrientNodeIndex <= 0)
                return;
            if (InternalRotationAngle == 0)
                return;
            // The temporary elements share Model so their nodes resolve. They carry no offsets,
            // overrides or rotation, so the two planes differ only in how they are oriented.
            StructElem se1 = new StructElem(0, 0, NodeIds[0], NodeIds[1]) { Model = Model };
            StructElem se2 = new StructElem(0, 0, NodeIds[0], NodeIds[1]) { Model = Model }; se2.OrientNodeIndex = OrientNodeIndex;
            Plane p1 = se1.OrientationPlane();
            Plane p2 = se2.OrientationPlane();
            // The helper takes p2.XAxis as its first argument, followed by the two Y axes. Its
            // result is in radians, as the RADIANS_TO_DEGREES conversion below shows.
            double angle = BasicOpenNurbs.calcAngleBetweenVectors(p2.XAxis, p1.YAxis, p2.YAxis);
            InternalRotationAngle += angle * ggBasic.RADIANS_TO_DEGREES;
            OrientNodeIndex = 0;
        }
        /// <summary>
        /// Builds an element from record fields. The lowercased first field must start with a
        /// four-character label that matches a table string case-insensitively, and any fifth
        /// character must be a digit, so a bare four-character label also passes. Fields 1 to 6 are
        /// ID, mStr7ID, group, property and the two node ids. For example, fields (label, 12, 3, 1,
        /// 5, 20, 21) give element 12 on nodes 20 and 21. Missing or non-numeric fields throw from
        /// the list indexer or int.Parse.
        /// </summary>
        internal static StructElem FromStrings(List<string> data, StructureAnalysisModel str7Model)
        {
            if (data.Count < 1)
                return null;
            string str = data[0].ToLower();
            if (string.IsNullOrEmpty(str))
                return null;
            // Only the first four characters are compared, case-insensitively. A longer label
            // carries a suffix whose first character is checked next.
            if (str.Length < 4 || string.Compare(str.Substring(0, 4), EmbeddedStringTable.LookupString(13187), true) != 0)
                return null;
            if (str.Length >= 5 && !char.IsDigit(str[4]))
                return null;
            int id = int.Parse(data[1]);
            // The id-only constructor leaves ElemKind at CURVE, so parsed records start as beams.
            StructElem elem = new StructElem(id);
            elem.mStr7ID = int.Parse(data[2]);
            elem.mGroupID = int.Parse(data[3]);
            elem.PropertyNumber = int.Parse(data[4]);
            elem.NodeIds = new int[] { int.Parse(data[5]), int.Parse(data[6]) };
            // Only a label with this ending reads field 7, so the shorter record form keeps
            // OrientNodeIndex at 0.
            if (str.EndsWith(EmbeddedStringTable.LookupString(13203)))
                elem.OrientNodeIndex = int.Parse(data[7]);
            return elem;
        }
        /// <summary>
        /// Applies a section-scaling record to a beam already in str7Model.Data.Beams, found by
        /// field 1, and marks it IsSectionExplicit. Field 4 chooses the axis: one table string
        /// means Z and anything else Y. Fields 2 and 3 are the start and end factors, parsed with
        /// ggBasic.niDOT. Field 5 picks Mid or Top by two table strings, and any other text gives
        /// Bottom. Factors 0.5 and 1 on Z set ScaleZStart 0.5 and ScaleZEnd 1. Returns false for
        /// empty data or a label that does not match.
        /// </summary>
        internal static bool TryApplyDefinition(StructureAnalysisModel str7Model, List<string> data)
        {
            if (data.Count < 1)
                return false;
            if (string.Compare(data[0], EmbeddedStringTable.LookupString(13221), true) != 0)
                return false;
            int id = int.Parse(data[1]);
            StructElem elem = str7Model.Data.Beams[id];
            elem.IsSectionExplicit = true;
            if (data[4] == EmbeddedStringTable.LookupString(13131))
            {
                elem.ScaleZStart = double.Parse(data[2], ggBasic.niDOT);
                elem.ScaleZEnd = double.Parse(data[3], ggBasic.niDOT);
                elem.JustifyZ = data[5] == EmbeddedStringTable.LookupString(13129) ? Justify.Mid : (data[5] == EmbeddedStringTable.LookupString(13133) ? Justify.Top : Justify.Bottom);
            }
            else
            {
                elem.ScaleYStart = double.Parse(data[2], ggBasic.niDOT);
                elem.ScaleYEnd = double.Parse(data[3], ggBasic.niDOT);
                elem.JustifyY = data[5] == EmbeddedStringTable.LookupString(13129) ? Justify.Mid : (data[5] == EmbeddedStringTable.LookupString(13133) ? Justify.Top : Justify.Bottom);
            }
            return true;
        }
        /// <summary>
        /// Writes the element record and its follow-on records as one string. The main record is
        /// the label plus a suffix that chooses the form with or without an orientation node, then
        /// ID, mStr7ID, group, property and both node ids, plus the orientation node when one is
        /// set. Rotation, start offset, release, support and analysis-factor records are appended
        /// only when they carry non-default data. Versions above 7.2 change the separator before
        /// the rotation value, insert an extra piece in release records and add the analysis-factor
        /// record.
        /// </summary>
        public override string ToString(double version)
        {
            string str = EmbeddedStringTable.LookupString(13121);
            // This suffix must agree with the ending that FromStrings checks when it decides
            // whether to read field 7.
            if (OrientNodeIndex != 0)
                str += EmbeddedStringTable.LookupString(13146);
            else
                str += EmbeddedStringTable.LookupString(13145);
            str += ID + EmbeddedStringTable.LookupString(13145) + mStr7ID + EmbeddedStringTable.LookupString(13145) + mGroupID + EmbeddedStringTable.LookupString(13145) + PropertyNumber + EmbeddedStringTable.LookupString(13145) + NodeIds[0] + EmbeddedStringTable.LookupString(13145) + NodeIds[1];
            if (OrientNodeIndex != 0)
                str += EmbeddedStringTable.LookupString(13145) + OrientNodeIndex;

            double tol = 0.001;
            // Rotation is written when it is not within 0.001 degree of 0 or 360, rounded to three
            // decimals. So 359.9995 is skipped and 90.12345 is written as 90.123.
            if (Math.Abs(InternalRotationAngle) > tol && Math.Abs(InternalRotationAngle - 360) > tol)
                str += EmbeddedStringTable.LookupString(13151) + ID + (version > 7.2 ? EmbeddedStringTable.LookupString(13161) : EmbeddedStringTable.LookupString(13145)) + Math.Round(InternalRotationAngle, 3).ToString(ggBasic.niDOT);
            // Only the start offset is written. It is expressed in the frame of a bare element on
            // the same nodes, with no offsets or rotation, and only its local Y and Z parts are
            // kept, so any component along the member axis is dropped.
            if (AxisVectors != null)
            {
                if (AxisVectors[0] != Vector3d.Unset)
                {
                    if (AxisVectors[0].Length != 0)
                    {
                        Vector3d vect = AxisVectors[0];
                        Point3d n1 = Model.Data.Nodes[NodeIds[0]].Point;
                        Point3d n2 = Model.Data.Nodes[NodeIds[1]].Point;
                        StructElem se = new StructElem(-1, 0, NodeIds[0], NodeIds[1]) { Model = Model };
                        Plane p = se.OrientationPlane();
                        // Zeroing the origin makes the change of basis a pure rotation, which is
                        // what a direction vector needs.
                        p.Origin = new Point3d();
                        // ChangeBasis(WorldXY, p) re-expresses world coordinates in the axes of p,
                        // so vect.Y and vect.Z become components along the member's local Y and Z.
                        Transform t = Transform.ChangeBasis(Plane.WorldXY, p);
                        vect.Transform(t);

                        str += EmbeddedStringTable.LookupString(13165) + ID + EmbeddedStringTable.LookupString(13145) + vect.Y.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + vect.Z.ToString(ggBasic.niDOT);
                    }
                }
            }
            // Releases[0] is the start and Releases[1] the end. Each end gives up to two records,
            // one for translations (x, y, z) and one for rotations (xx, yy, zz), and a record is
            // written only when at least one flag in its group is set. Flags are appended in the
            // order y, z, x, the same 1, 2, 3 axis order that setAtts uses.
            if (Releases != null)
            {
                if (Releases[0].y || Releases[0].z || Releases[0].x)
                {
                    str += EmbeddedStringTable.LookupString(13180) + ID + (version > 7.2 ? EmbeddedStringTable.LookupString(13056) : "") + EmbeddedStringTable.LookupString(13063);
                    if (Releases[0].y)
                        str += EmbeddedStringTable.LookupString(13083);
                    if (Releases[0].z)
                        str += EmbeddedStringTable.LookupString(13087);
                    if (Releases[0].x)
                        str += EmbeddedStringTable.LookupString(13075);
                    str += EmbeddedStringTable.LookupString(13078);
                }
                if (Releases[0].yy || Releases[0].zz || Releases[0].xx)
                {
                    str += EmbeddedStringTable.LookupString(13077) + ID + (version > 7.2 ? EmbeddedStringTable.LookupString(13056) : "") + EmbeddedStringTable.LookupString(13063);
                    if (Releases[0].yy)
                        str += EmbeddedStringTable.LookupString(13113);
                    if (Releases[0].zz)
                        str += EmbeddedStringTable.LookupString(13117);
                    if (Releases[0].xx)
                        str += EmbeddedStringTable.LookupString(13105);
                    str += EmbeddedStringTable.LookupString(13078);
                }

                if (Releases[1].y || Releases[1].z || Releases[1].x)
                {
                    str += EmbeddedStringTable.LookupString(13180) + ID + (version > 7.2 ? EmbeddedStringTable.LookupString(13056) : "") + EmbeddedStringTable.LookupString(13108);
                    if (Releases[1].y)
                        str += EmbeddedStringTable.LookupString(13083);
                    if (Releases[1].z)
                        str += EmbeddedStringTable.LookupString(13087);
                    if (Releases[1].x)
                        str += EmbeddedStringTable.LookupString(13075);
                    str += EmbeddedStringTable.LookupString(13078);
                }
                if (Releases[1].yy || Releases[1].zz || Releases[1].xx)
                {
                    str += EmbeddedStringTable.LookupString(13512) + ID + (version > 7.2 ? EmbeddedStringTable.LookupString(13056) : "") + EmbeddedStringTable.LookupString(13108);
                    if (Releases[1].yy)
                        str += EmbeddedStringTable.LookupString(13113);
                    if (Releases[1].zz)
                        str += EmbeddedStringTable.LookupString(13117);
                    if (Releases[1].xx)
                        str += EmbeddedStringTable.LookupString(13105);
                    str += EmbeddedStringTable.LookupString(13078);
                }
            }
            if (BeamSupport != null)
                str += EmbeddedStringTable.LookupString(13532) + BeamSupport.ToString(version, ID) + EmbeddedStringTable.LookupString(13078);
            StructPropSec.Section_Analysis sa = AnalysisSection;
            // The factors are written in the order shear 1, shear 2, area, bending 1, bending 2,
            // torsion, mass, and a reader must take them in this order.
            if (sa != null && version > 7.2)
                str += EmbeddedStringTable.LookupString(13454) + ID + EmbeddedStringTable.LookupString(13161) + sa.Shear1Factor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + sa.Shear2Factor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + sa.AreaFactor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + sa.Bending1Factor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + sa.Bending2Factor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + sa.TorsionFactor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13145) + sa.MassFactor.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13078);

            return str;
        }

        internal DSTV.ElementTypeEnum GetDstvType() { return DSTV.ElementTypeEnum.BEAM; }

        public StructElem(int id) : base(id) { }
        /// <summary>
        /// Copies the base fields from elem, which must be a StructElementBase for the cast, then
        /// takes its two end nodes and its property. ElemKind stays CURVE.
        /// </summary>
        public StructElem(IStructElement elem) : base((StructElementBase)elem)
        {
            NodeIds = new int[2];
            NodeIds[0] = elem.NodeA;
            NodeIds[1] = elem.NodeB;
            PropertyNumber = elem.PropID;
        }

        /// <summary>
        /// Returns an area element as a one-face mesh in CAD units. Non-area elements, a missing
        /// node array and any missing node give null. Four ids whose last repeats the first or
        /// third make a triangle: ids (4, 7, 9, 9) give vertices 4, 7, 9 and face (0, 1, 2).
        /// </summary>
        public Mesh Face
        {
            get
            {
                if (!IsArea())
                    return null;
                if (NodeIds == null)
                    return null;
                int count = NodeIds.GetUpperBound(0) + 1;
                // A positive NodeCount overrides the array length, so a four-slot array can still
                // hold a triangle.
                if (NodeCount > 0)
                    count = NodeCount;
                if (count == 4)
                {
                    if (NodeIds[3] == NodeIds[0] || NodeIds[3] == NodeIds[2])
                        count = 3;
                }
                Mesh m = new Mesh();
                for (int c = 0; c < count; c++)
                {
                    StructNode node = Model.Data.Nodes[NodeIds[c]];
                    if (node == null)
                        return null;
                    m.Vertices.Add(node.Point);
                }
                if (count == 3)
                    m.Faces.AddFace(0, 1, 2);
                else
                    m.Faces.AddFace(0, 1, 2, 3);
                // Node points are in analysis units, and mXformToCAD converts them to document
                // units.
                m.Transform(GGRhino.GGRhino.mXformToCAD);
                return m;
            }
        }

        /// <summary>
        /// The getter returns the axis in CAD units. ComputedCurve always hands back a new curve or
        /// a copy of mAxisCurve, so transforming it here leaves the stored axis unchanged.
        /// </summary>
        public Curve Curve
        {
            get
            {
                Curve curve = ComputedCurve;
                if (curve == null)
                    return null;
                curve.Transform(GGRhino.GGRhino.mXformToCAD);
                return curve;
            }
            set
            {
                // The stored axis is kept in analysis units, as ComputedCurve returns it, and it is
                // duplicated so the caller's curve is left untouched.
                if (value == null)
                    mAxisCurve = null;
                else
                {
                    mAxisCurve = value.DuplicateCurve();
                    mAxisCurve.Transform(GGRhino.GGRhino.mXformFromCAD);
                }
            }
        }
        /// <summary>
        /// Section mesh in CAD units. CreateSectionMesh builds it in analysis units, and it is then
        /// scaled about the world origin by mScaleToCAD.
        /// </summary>
        public Mesh MeshRep
        {
            get 
            {
                Mesh m = CreateSectionMesh();
                if (m != null)
                    m.Scale(GGRhino.GGRhino.mScaleToCAD);                         
                return m;
            }
        }

        public StructElem() { }
        internal StructElem(int id, int propId, int node1, int node2) : this(id, propId, new int[] { node1, node2 }) { }
        /// <summary>
        /// Node-array constructor: two ids make a CURVE element and any other count an AREA
        /// element. VOLUME is never chosen here.
        /// </summary>
        internal StructElem(int id, int propId, int[] nodeIds) : base(id)
        {
            PropertyNumber = propId;
            NodeIds = nodeIds;
            ElemKind = (nodeIds.Length == 2 ? ELEMTYPE.CURVE : ELEMTYPE.AREA);
        }

        /// <summary>
        /// Placeholder beam on property 1 with node ids -1 and -2. The two ids differ, so the
        /// equal-node checks in the axis methods do not reject it.
        /// </summary>
        internal static StructElem CreateDummy(int id) { return new StructElem(id, 1, -1, -2); }

        public Curve mAxisCurve { get { return axisCurve; } set { axisCurve = value; } }

        internal bool IsCurve() { return ElemKind == ELEMTYPE.CURVE; }
        internal bool IsArea() { return ElemKind == ELEMTYPE.AREA; }
        internal bool IsVolume() { return ElemKind == ELEMTYPE.VOLUME; }

        /// <summary>
        /// Copy constructor. mAxisCurve is duplicated so that editing one element's axis leaves the
        /// other alone. The base constructor handles the fields that StructElementBase holds.
        /// </summary>
        internal StructElem(StructElem el)
            : base(el)
        {
            ElemKind = el.ElemKind;
            CardinalPoint = el.CardinalPoint;
            StartOverride = el.StartOverride;
            EndOverride = el.EndOverride;
            if (el.mAxisCurve != null)
                mAxisCurve = el.mAxisCurve.DuplicateCurve();
            MaterialIndex = el.MaterialIndex;
            mOrientionAxisWhenVertical = el.mOrientionAxisWhenVertical;
            mVerticalDirection = el.mVerticalDirection;
            localOffset = el.localOffset;
            Thickness = el.Thickness;
            mOffset = el.mOffset;
            NodeCount = el.NodeCount;
            mSectTransform = el.mSectTransform;
            Thickness = el.Thickness;
            mNorm = el.mNorm;
            mPos = el.mPos;
        }
        /// <summary>
        /// DrawSolid skips quadratic elements, and derived types can override this.
        /// </summary>
        internal virtual bool IsQuadratic { get { return false; } }

        internal bool ContainsNode(int eNodeID)
        {
            for (int i = 0; i < NodeIds.Length; i++)
            {
                if (NodeIds[i] == eNodeID)
                    return true;
            }
            return false;
        }

        internal virtual string[] GetSectionNames() { return null; }
        
        /// <summary>
        /// Returns the neighbours of nodeID around the element ring, previous node first, then
        /// next. An area counts as a triangle when it has three ids or its third and fourth ids
        /// match. The GetUpperBound test comes first, so a three-id array never reads index 3. Quad
        /// (10, 11, 12, 13) with node 12 gives (11, 13), and triangle (10, 11, 12) with node 10
        /// gives (12, 11). A curve gives the other end. Volumes, missing arrays and nodes not on
        /// the element give null.
        /// </summary>
        internal List<int> GetAdjacentNodes(int nodeID)
        {
            if (IsVolume())
                return null;
            if (IsArea())
            {
                if (NodeIds == null)
                    return null;
                if (NodeIds.GetUpperBound(0) == 2 || NodeIds[2] == NodeIds[3])
                {
                    if (NodeIds[0] == nodeID)
                        return new List<int>(new int[] { NodeIds[2], NodeIds[1] });
                    if (NodeIds[1] == nodeID)
                        return new List<int>(new int[] { NodeIds[0], NodeIds[2] });
                    if (NodeIds[2] == nodeID)
                        return new List<int>(new int[] { NodeIds[1], NodeIds[0] });
                }
                else
                {
                    if (NodeIds[0] == nodeID)
                        return new List<int>(new int[] { NodeIds[3], NodeIds[1] });
                    if (NodeIds[1] == nodeID)
                        return new List<int>(new int[] { NodeIds[0], NodeIds[2] });
                    if (NodeIds[2] == nodeID)
                        return new List<int>(new int[] { NodeIds[1], NodeIds[3] });
                    if (NodeIds[3] == nodeID)
                        return new List<int>(new int[] { NodeIds[2], NodeIds[0] });
                }
                return null;
            }
            else
            {
                if (NodeIds != null)
                {
                    if (NodeIds[0] == nodeID)
                        return new List<int>(new int[] { NodeIds[1] });
                    if (NodeIds[1] == nodeID)
                        return new List<int>(new int[] { NodeIds[0] });
                }
            }
            return null;
        }

        /// <summary>
        /// Stores an offset vector for node slot Pos, growing AxisVectors to Pos + 1 entries and
        /// keeping the existing ones. New slots hold the default Vector3d, which is zero rather
        /// than Unset, so they count as zero offsets. For example, a two-entry array with Pos 3
        /// becomes four entries with slot 2 at zero. The return value is always false.
        /// </summary>
        public bool addOffsets(Vector3d Offset, int Pos)
        {
            if (AxisVectors == null)
            {
                AxisVectors = new Vector3d[Pos + 1];
            }
            else if (AxisVectors.GetUpperBound(0) < Pos)
            {
                Vector3d[] tmp = new Vector3d[Pos + 1];
                AxisVectors.CopyTo(tmp, 0);
                AxisVectors = tmp;
            }
            AxisVectors[Pos] = Offset;
            return false;
        }

        /// <summary>
        /// Reverses the element's node order in place. Two ids swap, and three ids keep the first
        /// and swap the other two. Volumes are refused. Longer arrays keep the first id and reverse
        /// the rest, so (a, b, c, d) becomes (a, d, c, b), which reverses an area's winding and so
        /// its computed normal.
        /// </summary>
        public bool flipElem()
        {
            int j = NodeIds.GetUpperBound(0);
            int tmp;
            if (j == 1)
            {
                tmp = NodeIds[0];
                NodeIds[0] = NodeIds[1];
                NodeIds[1] = tmp;
                return true;
            }
            if (j == 2)
            {
                tmp = NodeIds[1];
                NodeIds[1] = NodeIds[2];
                NodeIds[2] = tmp;
                return true;
            }
            if (IsVolume())
                return false;
            if (j <= 2)
                return false;
            // Swaps indices 1 to j in pairs from both ends. When an odd number of ids remains, the
            // middle one stays put: j = 3 swaps 1 with 3 and leaves 2.
            int len = j / 2;
            for (int k = 0; k < len; k++)
            {
                tmp = NodeIds[k + 1];
                NodeIds[k + 1] = NodeIds[j - k];
                NodeIds[j - k] = tmp;
            }
            return true;
        }

        /// <summary>
        /// Applies curve attributes and makes the element a CURVE, even when atts is null. End
        /// offsets are added to any existing AxisVectors, after creating a zero pair if needed, but
        /// only when either offset is longer than 0.0005. BeamSupport is replaced by atts.mSupport
        /// even when that is null. Releases for both ends are rebuilt when either end has any
        /// release flag or any spring value that is not NaN; NaN marks an unset spring.
        /// </summary>
        internal virtual void setAtts(StructCurveElemAtts atts)
        {
            ElemKind = ELEMTYPE.CURVE;
            if (atts == null)
                return;
            Color = atts.Color;
            mGroupID = atts.mGroup;
            if (!string.IsNullOrEmpty(atts.Name))
                Name = atts.Name;
            m_dummy = atts.mDummy;
            if (atts.OffsetA.Length > 0.0005 || atts.OffsetB.Length > 0.0005)
            {
                if (AxisVectors == null)
                    AxisVectors = new Vector3d[] { Vector3d.Zero, Vector3d.Zero };
                // Invalid offsets are skipped so that an Unset vector is not added into the sum.
                if (atts.OffsetA.IsValid)
                    AxisVectors[0] += atts.OffsetA;
                if (atts.OffsetB.IsValid)
                    AxisVectors[1] += atts.OffsetB;
            }
            bool hasRel = false;
            StructElementRelease rA = atts.ReleaseA;
            StructElementRelease rB = atts.ReleaseB;
            BeamSupport = atts.mSupport;
            if (rA != null)
            {
                if (rA.x || rA.y || rA.z || rA.xx || rA.yy || rA.zz || !double.IsNaN(rA.Sx) || !double.IsNaN(rA.Sy) || !double.IsNaN(rA.Sz)
                    || !double.IsNaN(rA.Sxx)|| !double.IsNaN(rA.Syy)|| !double.IsNaN(rA.Szz))
                    hasRel = true;
            }
            if (!hasRel && rB != null)
            {
                if (rB.x || rB.y || rB.z || rB.xx || rB.yy || rB.zz || !double.IsNaN(rB.Sx) || !double.IsNaN(rB.Sy) || !double.IsNaN(rB.Sz)
                    || !double.IsNaN(rB.Sxx)|| !double.IsNaN(rB.Syy)|| !double.IsNaN(rB.Szz))
                    hasRel = true;
            }
            if (hasRel)
            {
                // The release flags are passed to the constructor in its axis order 1, 2, 3 (y, z,
                // x). Changing this order swaps the axes of every release.
                StructElementRelease r1 = (atts.ReleaseA != null ? new StructElementRelease(atts.ReleaseA.y, atts.ReleaseA.z, atts.ReleaseA.x, atts.ReleaseA.yy, atts.ReleaseA.zz, atts.ReleaseA.xx) : new StructElementRelease());
                StructElementRelease r2 = (atts.ReleaseB != null ? new StructElementRelease(atts.ReleaseB.y, atts.ReleaseB.z, atts.ReleaseB.x, atts.ReleaseB.yy, atts.ReleaseB.zz, atts.ReleaseB.xx) : new StructElementRelease());
                Releases = new StructElementRelease[] { r1, r2 };
            }
        }
        internal virtual string GetTypeLabel() { return EmbeddedStringTable.LookupString(15460); }
        internal virtual string GetElemPrefix() { return EmbeddedStringTable.LookupString(15361); }

        /// <summary>
        /// Builds the transform that places geometry given in world XY coordinates into the element
        /// frame; unit meshes and solids use it. Only the frame origin is multiplied by scale, so
        /// the axes keep unit length. An invalid frame gives the identity transform, not an invalid
        /// one.
        /// </summary>
        internal Transform GetChangeBasisTransform(double scale)
        {
            Plane p = OrientationPlane();
            p.Origin = scale * p.Origin;
            if (!p.IsValid)
                return Transform.Identity;
            return Transform.ChangeBasis(p, Plane.WorldXY);
        }
        /// <summary>
        /// Sets the rotation so the local frame faces point p, plus angle degrees (NaN counts as
        /// 0), and returns it. The frame is built once with no orientation node, rotation or
        /// offset, then once with localOffset aimed at p from the axis start. The angle between the
        /// two frames' Y axes, in degrees, becomes InternalRotationAngle. The orientation node and
        /// RotationAngle are cleared. With no axis the method returns 0 and leaves that cleared
        /// state.
        /// </summary>
        internal double RotateToPoint(Point3d p, double angle)
        {
            OrientNodeIndex = 0;
            InternalRotationAngle = 0;
            localOffset = Vector3d.Unset;
            Plane pOrig = OrientationPlane();
            Curve c = ComputedCurve;
            if (c == null)
                return 0.0;
            Vector3d v = p - c.PointAtStart;
            LocalOffset = v;
            Plane pNew = OrientationPlane();
            localOffset = Vector3d.Unset;
            double offset = BasicOpenNurbs.calcAngleBetweenVectors(pNew.XAxis, pOrig.YAxis, pNew.YAxis) * 180 / Math.PI;
            RotationAngle = 0;
            InternalRotationAngle = offset + (Double.IsNaN(angle) ? 0 : angle);
            return InternalRotationAngle;
        }
        /// <summary>
        /// Insertion point in CAD units, which the area frame methods use as their plane origin.
        /// For a curve it is the point 30 percent of the chord length from the start: a 10-unit
        /// beam along X from the origin gives (3, 0, 0) under an identity CAD transform. For other
        /// kinds it averages the used node points and scales the result by mScaleToCAD. A missing
        /// node adds nothing but still counts in the divisor, and a 2 by 2 square at the origin
        /// gives (1, 1, 0) at scale 1.
        /// </summary>
        internal Point3d GetMidPoint()
        {
            if (IsCurve())
            {
                Curve curve = ComputedCurve;
                if (curve != null)
                {
                    curve.Transform(GGRhino.GGRhino.mXformToCAD);
                    Vector3d v = curve.PointAtEnd - curve.PointAtStart;
                    v.Unitize();
                    double l = curve.GetLength();
                    v *= l * 0.3;
                    return curve.PointAtStart + v;
                }
                else
                    return new Point3d();
            }
            int cnt = NodeCount;
            if (cnt <= 0)
                cnt = NodeIds.GetUpperBound(0) + 1;
            Point3d insertionPoint = new Point3d();
            for (int c = 0; c < cnt; c++)
            {
                StructNode node = Model.Data.Nodes[NodeIds[c]];
                if (node != null)
                    insertionPoint = insertionPoint + node.Point;
            }
            double scale = GGRhino.GGRhino.mScaleToCAD / cnt;
            return new Point3d(scale * insertionPoint.X, scale * insertionPoint.Y, scale * insertionPoint.Z);
        }
        /// <summary>
        /// Sets the rotation from a reference vector plus rot degrees. An invalid vector just
        /// stores rot and returns true. The frame is taken after InternalRotationAngle is set to
        /// rot, so an area frame already includes that turn; for an area the helper's angle for the
        /// frame normal, X axis and vector is then added to rot. For a curve, RotateToPoint aims
        /// the frame at the axis start plus the unit vector. Volumes return false.
        /// </summary>
        internal bool SetRotationFromVector(Vector3d zAxisRef, double rot)
        {
            InternalRotationAngle = rot;
            if (!zAxisRef.IsValid)
                return true;
            Plane p = OrientationPlane();
            Vector3d dir = zAxisRef;
            dir.Unitize();
            if (IsArea())
            {
                InternalRotationAngle = BasicOpenNurbs.calcAngleBetweenVectors(p.ZAxis, p.XAxis, dir) * 180 / Math.PI + rot;
                return true;
            }
            if (IsCurve())
            {
                Curve curve = ComputedCurve;
                RotateToPoint(curve.PointAtStart + dir, rot);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an area frame from the offset corner points, with its origin at GetMidPoint and
        /// without InternalRotationAngle. The normal is the cross product of the unit diagonals p3
        /// - p and p4 - p2, and a triangle reuses p as p4. Corners (0,0,0), (1,0,0), (0,1,0) give
        /// diagonals (0,1,0) and (-1,0,0) and normal (0,0,1), so counter-clockwise nodes face +Z.
        /// The unit square gives diagonals along (1,1,0) and (-1,1,0) and the same normal.
        /// </summary>
        internal Plane GetNodePlane(bool face)
        {
            Plane unset = Plane.Unset;
            if (!IsArea())
                return unset;
            Struct2DProp prop = Model.Data.Props2d[PropertyNumber];
            StructNode n1 = Model.Data.Nodes[NodeIds[0]];
            if (n1 == null)
                return unset;
            Point3d p = n1.Point;
            n1 = Model.Data.Nodes[NodeIds[1]];
            if (n1 == null)
                return unset;
            Point3d p2 = n1.Point;
            n1 = Model.Data.Nodes[NodeIds[2]];
            if (n1 == null)
                return unset;
            Point3d p3 = n1.Point;

            Point3d p4 = p;
            // A quad needs at least four ids and a NodeCount of 0 or more than 3, so NodeCount 3
            // forces a triangle even when a fourth id is present.
            bool quad = (NodeIds.GetUpperBound(0) > 2 && ((NodeCount == 0) || NodeCount > 3));
            if (quad)
            {
                n1 = Model.Data.Nodes[NodeIds[3]];
                if (n1 != null)
                    p4 = n1.Point;
            }

            // Each AxisVectors slot offsets the corner with the same index. Unset entries and
            // missing slots leave a corner where it is, and the fourth slot applies only to quads.
            if (AxisVectors != null)
            {
                int uBound = AxisVectors.GetUpperBound(0);
                if (uBound >= 0)
                {
                    Vector3d v = AxisVectors[0];
                    if (v != Vector3d.Unset)
                        p = p + v;
                    if (uBound > 0)
                    {
                        v = AxisVectors[1];
                        if (v != Vector3d.Unset)
                            p2 = p2 + v;
                        if (uBound > 1)
                        {
                            v = AxisVectors[2];
                            if (v != Vector3d.Unset)
                                p3 = p3 + v;
                            if (quad && uBound > 2)
                            {
                                v = AxisVectors[3];
                                if (v != Vector3d.Unset)
                                    p4 = p4 + v;
                            }
                        }
                    }
                }
            }
            Vector3d v1 = p3 - p, v2 = p4 - p2;
            v1.Unitize();
            v2.Unitize();
            Vector3d zAxis = Vector3d.CrossProduct(v1, v2);
            zAxis.Unitize();
            Point3d insertionPoint = GetMidPoint();
            if (prop.mGlobalAxes)
            {
                // The test uses the threshold from Model.CosOneDegree, so a plate whose normal
                // nearly lines up with global X takes its in-plane X from Z × normal.
                if (Math.Abs(Math.Cos(BasicOpenNurbs.calcAngleBetweenVectors(zAxis, Vector3d.XAxis))) > Model.CosOneDegree)
                {
                    Vector3d xAxis = Vector3d.CrossProduct(zAxis, Vector3d.ZAxis);
                    Vector3d yAxis = Vector3d.CrossProduct(xAxis, zAxis);
                    // This branch builds the plane from -xAxis and yAxis, while the other takes
                    // yAxis and xAxis, so the two cases give in-plane X different directions.
                    return new Plane(insertionPoint, -xAxis, yAxis);
                }
                else
                {
                    Vector3d xAxis = Vector3d.CrossProduct(zAxis, Vector3d.XAxis);
                    Vector3d yAxis = Vector3d.CrossProduct(xAxis, zAxis);
                    return new Plane(insertionPoint, yAxis, xAxis);
                }
            }
            else
            {
                // With local axes, X runs along the offset first edge and Y = normal × X, so the
                // frame is right-handed about the computed normal.
                Vector3d xAxis = p2 - p;
                Vector3d yAxis = Vector3d.CrossProduct(zAxis, xAxis);
                return new Plane(insertionPoint, xAxis, yAxis);                        
            }
        }
        /// <summary>
        /// Builds an area frame that always uses the global-axis rule and then turns both in-plane
        /// axes by InternalRotationAngle degrees about world Z through the origin, not about the
        /// normal. The test against Model.CosOneDegree uses the signed cosine, so only normals
        /// pointing toward +X take the first branch. Corners, offsets and origin come from the same
        /// steps as GetNodePlane, but the normal is not unitized before the cross products.
        /// </summary>
        internal Plane GetBasePlane()
        {
            Plane unset = Plane.Unset;
            if (!IsArea())
                return unset;
            StructNode n1 = Model.Data.Nodes[NodeIds[0]];
            if (n1 == null)
                return unset;
            Point3d p = n1.Point;
            n1 = Model.Data.Nodes[NodeIds[1]];
            if (n1 == null)
                return unset;
            Point3d p2 = n1.Point;
            n1 = Model.Data.Nodes[NodeIds[2]];
            if (n1 == null)
                return unset;
            Point3d p3 = n1.Point;
            Point3d p4 = p;
            bool isQuad = (NodeIds.GetUpperBound(0) > 2 && ((NodeCount == 0) || NodeCount > 3));
            if (isQuad)
            {
                n1 = Model.Data.Nodes[NodeIds[3]];
                if (n1 != null)
                    p4 = n1.Point;
            }
            if (AxisVectors != null)
            {
                int uBound = AxisVectors.GetUpperBound(0);
                if (uBound >= 0)
                {
                    Vector3d v = AxisVectors[0];
                    if (v != Vector3d.Unset)
                        p = p + v;
                    if (uBound > 0)
                    {
                        v = AxisVectors[1];
                        if (v != Vector3d.Unset)
                            p2 = p2 + v;
                        if (uBound > 1)
                        {
                            v = AxisVectors[2];
                            if (v != Vector3d.Unset)
                                p3 = p3 + v;
                            if (isQuad && uBound > 2)
                            {
                                v = AxisVectors[3];
                                if (v != Vector3d.Unset)
                                    p4 = p4 + v;
                            }
                        }
                    }
                }
            }
            Vector3d v1 = p3 - p, v2 = p4 - p2;
            v1.Unitize();
            v2.Unitize();
            Vector3d zAxis = Vector3d.CrossProduct(v1, v2);
            Point3d insertionPoint = GetMidPoint();
            if (Math.Cos(BasicOpenNurbs.calcAngleBetweenVectors(Vector3d.XAxis, zAxis)) > Model.CosOneDegree)
            {
                Vector3d xAxis = Vector3d.CrossProduct(zAxis, Vector3d.ZAxis);
                xAxis.Unitize();
                Vector3d yAxis = Vector3d.CrossProduct(xAxis, zAxis);
                if (Math.Abs(InternalRotationAngle) > 1e-06)
                {
                    Transform rot = Transform.Rotation(InternalRotationAngle * Math.PI / 180.0, Vector3d.ZAxis, Point3d.Origin);
                    yAxis.Transform(rot);
                    xAxis.Transform(rot);
                }
                return new Plane(insertionPoint, yAxis, xAxis);
            }
            else
            {
                Vector3d xAxis = Vector3d.CrossProduct(zAxis, Vector3d.XAxis);
                xAxis.Unitize();
                Vector3d yAxis = Vector3d.CrossProduct(xAxis, zAxis);
                if (Math.Abs(InternalRotationAngle) > 1e-06)
                {
                    Transform rot = Transform.Rotation(InternalRotationAngle * Math.PI / 180.0, Vector3d.ZAxis, Point3d.Origin);
                    yAxis.Transform(rot);
                    xAxis.Transform(rot);
                }
                return new Plane(insertionPoint, yAxis, xAxis);
            }
        }

        /// <summary>
        /// Builds the frame at parameter t on the curve, with the tangent there as the member
        /// direction and orient as the orientation point. It reads this element's localOffset and
        /// InternalRotationAngle, so AddSweptChain sets InternalRotationAngle to each element's
        /// value before calling it.
        /// </summary>
        internal Plane GetPlaneAtCurve(double t, Point3d orient, Curve curve)
        {
            Vector3d tan = curve.TangentAt(t);
            Point3d p1 = curve.PointAt(t);
            return GetPlaneFromPoints(p1, p1 + tan, orient);
        }

        /// <summary>
        /// Every curve frame goes through MemberFrame.FromEndPoints with this element's
        /// localOffset, rotation and parallel tolerance.
        /// </summary>
        internal Plane GetPlaneFromPoints(Point3d start, Point3d end, Point3d orient)
        {
            return MemberFrame.FromEndPoints(start, end, orient, localOffset, InternalRotationAngle, ParallelCosTolerance);
        }
        /// <summary>
        /// Local frame of the element. Areas use GetNodePlane's corners and normal. They take local
        /// axes when the 2D property is missing or not set to global axes, and they turn both
        /// in-plane axes about the normal by InternalRotationAngle degrees when that exceeds 1e-6.
        /// Curves use the start of ComputedCurve, its start tangent and an orientation point: the
        /// orientation node when OrientNodeIndex is positive, replaced by start plus localOffset
        /// when that is valid. A missing orientation node or a missing axis gives Plane.Unset.
        /// </summary>
        public virtual Plane OrientationPlane()
        {
            if (IsArea())
            {
                Plane unset = Plane.Unset;
                Struct2DProp prop = Model.Data.Props2d[PropertyNumber];
                StructNode n1 = Model.Data.Nodes[NodeIds[0]];
                if (n1 == null)
                    return unset;
                Point3d p = n1.Point;
                n1 = Model.Data.Nodes[NodeIds[1]];
                if (n1 == null)
                    return unset;
                Point3d p2 = n1.Point;
                n1 = Model.Data.Nodes[NodeIds[2]];
                if (n1 == null)
                    return unset;
                Point3d p3 = n1.Point;

                Point3d p4 = p;
                bool isQuad = (NodeIds.GetUpperBound(0) > 2 && ((NodeCount == 0) || NodeCount > 3));
                if (isQuad)
                {
                    n1 = Model.Data.Nodes[NodeIds[3]];
                    if (n1 != null)
                        p4 = n1.Point;
                }

                if (AxisVectors != null)
                {
                    int uBound = AxisVectors.GetUpperBound(0);
                    if (uBound >= 0)
                    {
                        Vector3d v = AxisVectors[0];
                        if (v != Vector3d.Unset)
                            p = p + v;
                        if (uBound > 0)
                        {
                            v = AxisVectors[1];
                            if (v != Vector3d.Unset)
                                p2 = p2 + v;
                            if (uBound > 1)
                            {
                                v = AxisVectors[2];
                                if (v != Vector3d.Unset)
                                    p3 = p3 + v;
                                if (isQuad && uBound > 2)
                                {
                                    v = AxisVectors[3];
                                    if (v != Vector3d.Unset)
                                        p4 = p4 + v;
                                }
                            }
                        }
                    }
                }   
                Vector3d v1 = p3 - p, v2 = p4 - p2;
                v1.Unitize();
                v2.Unitize();
                Vector3d zAxis = Vector3d.CrossProduct(v1, v2);
                zAxis.Unitize();
                Point3d insertionPoint = GetMidPoint();
                if (prop == null || !prop.mGlobalAxes)
                {
                    Vector3d xAxis = p2 - p;
                    xAxis.Unitize();
                    Vector3d yAxis = Vector3d.CrossProduct(zAxis, xAxis);
                    if (Math.Abs(InternalRotationAngle) > 1e-06)
                    {
                        Transform rot = Transform.Rotation(InternalRotationAngle * Math.PI / 180.0, zAxis, Point3d.Origin);
                        xAxis.Transform(rot);
                        yAxis.Transform(rot);
                    }
                    return new Plane(insertionPoint, xAxis, yAxis);
                }
                // The cosine here is signed, unlike GetNodePlane's absolute value, so a normal
                // near -X takes the other branch.
                if (Math.Cos(BasicOpenNurbs.calcAngleBetweenVectors(Vector3d.XAxis, zAxis)) > Model.CosOneDegree)
                {
                    Vector3d xAxis = Vector3d.CrossProduct(zAxis, Vector3d.ZAxis);
                    xAxis.Unitize();
                    Vector3d yAxis = Vector3d.CrossProduct(xAxis, zAxis);
                    if (Math.Abs(InternalRotationAngle) > 1e-06)
                    {
                        Transform rot = Transform.Rotation(InternalRotationAngle * Math.PI / 180.0, zAxis, Point3d.Origin);
                        yAxis.Transform(rot);
                        xAxis.Transform(rot);
                    }
                    return new Plane(insertionPoint, yAxis, xAxis);
                }
                else
                {
                    Vector3d xAxis = Vector3d.CrossProduct(zAxis, Vector3d.XAxis);
                    xAxis.Unitize();
                    Vector3d yAxis = Vector3d.CrossProduct(xAxis, zAxis);
                    if (Math.Abs(InternalRotationAngle) > 1e-06)
                    {
                        Transform rot = Transform.Rotation(InternalRotationAngle * Math.PI / 180.0, zAxis, Point3d.Origin);
                        yAxis.Transform(rot);
                        xAxis.Transform(rot);
                    }
                    return new Plane(insertionPoint, yAxis, xAxis);
                }
            }
            // ComputedCurve already includes end offsets and rotation, so the frame follows the
            // drawn axis.
            Curve curve = ComputedCurve;
            if (curve == null)
                return Plane.Unset;
            Point3d p1 = curve.PointAtStart;
            Point3d pt2 = p1 + curve.TangentAt(curve.Domain.Min);
            Point3d pt3 = Point3d.Unset;
            if (OrientNodeIndex > 0)
            {
                StructNode n = Model.Data.Nodes[OrientNodeIndex];
                if (n == null)
                    return Plane.Unset;
                pt3 = n.Point;
            }
            if (localOffset.IsValid)
                pt3 = p1 + localOffset;
            return GetPlaneFromPoints(p1, pt2, pt3);
        }

        /// <summary>
        /// Straight axis in analysis units. Offsets are added in world axes when GlobalOffsets is set,
        /// and in the element's local axes otherwise. The result is then turned by
        /// InternalRotationAngle.
        /// </summary>
        internal Line GetAxisLine()
        {
            // A stored axis curve gives its chord, and offsets and rotation are then ignored.
            if (mAxisCurve != null)
                return new Line(mAxisCurve.PointAtStart, mAxisCurve.PointAtEnd);
            if (IsArea() || IsVolume())
                return Line.Unset;
            Point3d sP, eP;
            if (StartOverride.IsValid)
            {
                sP = StartOverride;
                if (!EndOverride.IsValid)
                    return Line.Unset;
                eP = EndOverride;
            }
            else
            {
                // Equal node ids would give a zero-length line, so no axis is returned.
                if (NodeIds[0] == NodeIds[1])
                    return Line.Unset;
                StructNode node = Model.Data.Nodes[NodeIds[0]];
                if (node == null)
                    return Line.Unset;
                sP = node.Point;
                node = Model.Data.Nodes[NodeIds[1]];
                if (node == null)
                    return Line.Unset;
                eP = node.Point;
            }
            Point3d sP2 = sP, eP2 = eP;
            if (AxisVectors != null)
            {
                if (GlobalOffsets)//Global
                {
                    Vector3d vect = AxisVectors[0];
                    if (vect != Vector3d.Unset)
                        sP2 = sP + vect;
                    if (AxisVectors.GetUpperBound(0) > 0)
                    {
                        vect = AxisVectors[1];
                        if (vect != Vector3d.Unset)
                            eP2 = eP + vect;
                    }
                }
                else//local - evaluate transform of element
                {
                    // Local offsets take their X, Y and Z along the element frame's axes.
                    // OrientationPlane builds that frame from ComputedCurve, which adds the
                    // offsets in world axes.
                    Plane p = OrientationPlane();
                    Vector3d vect = AxisVectors[0];
                    if (vect != Vector3d.Unset)
                        sP2 = sP + vect.X * p.XAxis + vect.Y * p.YAxis + vect.Z * p.ZAxis;
                    if (AxisVectors.GetUpperBound(0) > 0)
                    {
                        vect = AxisVectors[1];
                        if (vect != Vector3d.Unset)
                            eP2 = eP + vect.X * p.XAxis + vect.Y * p.YAxis + vect.Z * p.ZAxis;
                    }
                }
            }
            // The rotation turns the offset end points about the node-to-node chord through the
            // start node, so an end with no offset stays put. A beam from (0,0,0) to (5,0,0) with
            // world offset (0,0,0.2) at both ends and 90 degrees of rotation ends up on y = -0.2,
            // z = 0.
            if (InternalRotationAngle != 0)
            {
                Transform tr = Transform.Rotation(InternalRotationAngle * ggBasic.DEGREES_TO_RADIANS, eP - sP, sP);
                sP2.Transform(tr);
                eP2.Transform(tr);
            }
            return new Line(sP2, eP2);
        }

        internal virtual IfcCardinalPointReference CardinalPointRef { get { return CardinalPoint; } }

        
        /// <summary>
        /// Returns the section's start profile in CAD units, placed on ComputedCurve with the frame
        /// origin plus its Z axis as the orientation point and with the element rotation. Returns
        /// null without a section or an axis.
        /// </summary>
        internal Curve GetSectionCurve()
        {
            Transform tr = GetChangeBasisTransform(1);
            if (tr.IsValid)
            {
                StructPropSec sec = Model.Data.Sections[PropertyNumber];
                if (sec != null)
                {
                    Plane frame = OrientationPlane();
                    Curve axis = ComputedCurve;
                    if (axis != null)
                    {
                        Curve c = sec.GetStartProfile(axis, frame.Origin + frame.ZAxis, InternalRotationAngle);
                        if (c != null)
                            c.Transform(GGRhino.GGRhino.mXformToCAD);
                        return c;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Copies the worker's brep before moving it to CAD units, so the worker's result is left
        /// in analysis units.
        /// </summary>
        public Brep GetBrep(bool accurate)
        {
            Brep b = getBrepWorker(accurate);
            if (b != null)
                b = b.DuplicateBrep();
            else
                return null;
            b.Transform(GGRhino.GGRhino.mXformToCAD);
            return b;
        }
        /// <summary>
        /// Sweeps the section along the axis in analysis units. A non-accurate request turns off
        /// Cap and Fillets on the shared section object during the sweep and restores both
        /// afterwards. The tolerance is the document tolerance converted to analysis units, or 1e-5
        /// without an active document. The rotation argument is 0 here, where CreateSectionMesh
        /// passes InternalRotationAngle, and a solid whose faces point inward is flipped.
        /// </summary>
        protected virtual Brep getBrepWorker(bool accurate)
        {
            StructPropSec sec = Model.Data.Sections[PropertyNumber];
            if (sec == null)
                return null;
            Curve axis = ComputedCurve;
            Plane frame = OrientationPlane();
            bool prevCap = sec.Cap;
            bool prevFill = sec.Fillets;
            if (!accurate)
            {
                sec.Cap = false;
                sec.Fillets = false;
            }
            double tol = 0.00001;
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            if (doc != null)
                tol = doc.ModelAbsoluteTolerance * GGRhino.GGRhino.mScaleFromCAD;
            GeometryBase gb = sec.CreateSweep(axis, frame.Origin + frame.ZAxis, 0, tol, accurate, CardinalPointRef);
            sec.Cap = prevCap;
            sec.Fillets = prevFill;
            if (gb == null)
                return null;
            if (mSectTransform.IsValid)
                gb.Transform(mSectTransform);
            Brep b = gb as Brep;
            if (b != null && b.SolidOrientation == BrepSolidOrientation.Inward)
                b.Flip();
            return b;
        }

        /// <summary>
        /// Builds a mesh of the member in analysis units, or returns null on any failure, including
        /// exceptions, which are caught. A curved axis is swept without caps or fillets, with both
        /// flags restored afterwards, and meshed coarsely at relative tolerance 0.2, the face
        /// meshes appended into one. A straight axis uses the section's unit mesh, stretched along
        /// world X to the axis length and placed by GetChangeBasisTransform: a 4.5-unit beam scales
        /// X by 4.5.
        /// </summary>
        internal virtual Mesh CreateSectionMesh()
        {
            try
            {
                Transform toFrame = GetChangeBasisTransform(1);
                if (!toFrame.IsValid)
                    return null;
                Curve c = ComputedCurve;
                StructPropSec sec = Model.Data.Sections[PropertyNumber];
                if (sec == null)
                    return null;
                Plane frame = OrientationPlane();
                double tol = 0.0001;
                RhinoDoc doc = RhinoDoc.ActiveDoc;
                if (doc != null)
                    tol = doc.ModelAbsoluteTolerance * GGRhino.GGRhino.mScaleFromCAD;

                // Linearity is tested with the document tolerance in analysis units, or 0.0001
                // without a document.
                if (!c.IsLinear(tol))
                {
                    var prevCap = sec.Cap;
                    var prevFill = sec.Fillets;
                    sec.Cap = false;
                    sec.Fillets = false;
                    var gb = sec.CreateSweep(c, frame.Origin + frame.ZAxis, InternalRotationAngle, tol, false, CardinalPointRef);
                    sec.Cap = prevCap;
                    sec.Fillets = prevFill;
                    if (gb == null)
                        return null;
                    if (mSectTransform.IsValid)
                        gb.Transform(mSectTransform);
                    if (gb is Mesh)
                        return (Mesh)gb;
                    Brep br = gb as Brep;
                    if (br != null)
                    {
                        MeshingParameters mp = MeshingParameters.Coarse;
                        mp.RelativeTolerance = 0.2;
                        Mesh[] m = Mesh.CreateFromBrep(br, mp);
                        if (m != null && m.Length > 0)
                        {
                            Mesh merged = m[0];
                            for (int i = 1; i < m.Length; i++)
                                merged.Append(m[i]);
                            return merged;
                        }
                    }
                    return null;
                }
                else
                {
                    Mesh m = sec.GetUnitMesh(CardinalPointRef);
                    if (m == null)
                        return null;
                    if (mSectTransform.IsValid)
                        m.Transform(mSectTransform);
                    double length = c.GetLength();
                    Transform stretch = Transform.Scale(Plane.WorldXY, length, 1, 1);
                    m.Transform(stretch);
                    m.Transform(toFrame);
                    return m;
                }
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Returns all node points in array order, or null as soon as one node is missing.
        /// </summary>
        internal List<Point3d> GetNodePoints()
        {
            List<Point3d> p = new List<Point3d>();
            int uBound = NodeIds.GetUpperBound(0);
            for (int i = 0; i <= uBound; i++)
            {
                StructNode node = Model.Data.Nodes[NodeIds[i]];
                if (node == null)
                    return null;
                p.Add(node.Point);
            }
            return p;
        }
        /// <summary>
        /// Returns the point of one node slot, or Unset past the end of NodeIds.
        /// </summary>
        internal Point3d GetNodePoint(int index)
        {
            if (index > NodeIds.GetUpperBound(0))
                return Point3d.Unset;
            return Model.Data.Nodes[NodeIds[index]].Point;
        }
        /// <summary>
        /// Returns the collinear run that contains this element, ordered along the member, for
        /// merging into one IFC beam.
        /// </summary>
        internal List<StructElem> GetMergedElements()
        {
            return GetChainedElements(NodeSide.Both, true);
        }
        internal enum NodeSide { Start, End, Both }
        /// <summary>
        /// Walks collinear neighbours that share the property. Each step goes out through the far
        /// end only, and stops at any end that is released. side says which ends to search; fwd
        /// decides whether finds are prepended or appended, so the list stays ordered along the
        /// member.
        /// </summary>
        private List<StructElem> GetChainedElements(NodeSide side, bool fwd)
        {
            // Areas, volumes and explicit sections never chain and return an empty list.
            if (IsArea() || IsVolume())
                return new List<StructElem>();
            if (IsSectionExplicit)
                return new List<StructElem>();
            // Curved axes are not LineCurves, so they also give an empty list.
            LineCurve start = ComputedCurve as LineCurve;
            if (start == null)
                return new List<StructElem>();
            List<StructElem> ret = new List<StructElem>();
            StructNode nodeA = Model.Data.Nodes[NodeIds[0]];
            StructNode nodeB = Model.Data.Nodes[NodeIds[1]];
            Plane p = OrientationPlane();
            // Only the top-level call adds itself, and recursive calls return neighbours only, so
            // the element is not listed twice.
            if (side == NodeSide.Both)
                ret.Add(this);
            if (side != NodeSide.Start)
            {
                bool hasRel = false;
                // Any release flag at this end stops the walk here; spring values are not checked.
                if (Releases != null)
                {
                    StructElementRelease r = Releases[1];
                    hasRel = r.x || r.y || r.z || r.xx || r.yy || r.zz;
                }
                if (!hasRel && nodeB != null)
                {
                    foreach (int id in nodeB.m_connectedBeams)
                    {
                        if (id != ID)
                        {
                            StructElem el = Model.Data.Beams[id];
                            // A candidate must share the property number, not already belong to an
                            // IFC built element, and be neither a dummy nor an explicit section.
                            if (el != null && el.PropertyNumber == PropertyNumber && el.IfcBuiltElem == null)
                            {
                                if (el.m_dummy == false)
                                {
                                    if (el.IsSectionExplicit == false)
                                    {
                                        LineCurve lc = el.ComputedCurve as LineCurve;
                                        if (lc != null)
                                        {
                                            // matchStart is true when the neighbour's start is the
                                            // point farther from the joint, so the line runs from
                                            // this element's start to the neighbour's far end.
                                            bool matchStart = (lc.PointAtStart.DistanceTo(start.PointAtEnd) > lc.PointAtEnd.DistanceTo(start.PointAtEnd));
                                            Line l = new Line(start.PointAtStart, matchStart ? lc.PointAtStart : lc.PointAtEnd);
                                            Point3d pt = l.ClosestPoint(start.PointAtEnd, true);
                                            // The joint must lie within 0.001 of that line, which
                                            // makes the two segments collinear within that
                                            // distance.
                                            if (pt.DistanceTo(start.PointAtEnd) <= 0.001)
                                            {
                                                Plane p2 = el.OrientationPlane();
                                                Vector3d v = p.ZAxis;
                                                // The frames must agree: Z axes parallel within a
                                                // tenth of a degree and pointing the same way, since
                                                // IsParallelTo returns 1 only for same-direction
                                                // vectors.
                                                if (v.IsParallelTo(p2.ZAxis, Math.PI / 1800.0) == 1)
                                                {
                                                    // From the end side, results go after this element
                                                    // in a full search or a backward walk, and in front
                                                    // of it in a forward walk, which keeps the list in
                                                    // member order.
                                                    if (side == NodeSide.Both || !fwd)
                                                    {
                                                        ret.Add(el);
                                                        // The neighbour carries on from its far side: if its
                                                        // NodeA is this element's NodeB the walk continues
                                                        // from its end, otherwise from its start.
                                                        ret.AddRange(el.GetChainedElements((el.NodeA == NodeB ? NodeSide.End : NodeSide.Start), false));
                                                    }
                                                    else
                                                    {
                                                        ret.Insert(0, el);
                                                        ret.InsertRange(0, el.GetChainedElements((el.NodeA == NodeB ? NodeSide.End : NodeSide.Start), true));
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (side != NodeSide.End)
            {
                bool hasRel = false;
                if (Releases != null)
                {
                    StructElementRelease r = Releases[0];
                    hasRel = r.x || r.y || r.z || r.xx || r.yy || r.zz;
                }
                if (!hasRel && nodeA != null)
                {
                    foreach (int id in nodeA.m_connectedBeams)
                    {
                        if (id != ID)
                        {
                            StructElem el = Model.Data.Beams[id];
                            if (el != null && el.PropertyNumber == PropertyNumber && el.IfcBuiltElem == null)
                            {
                                if (el.m_dummy == false)
                                {
                                    if (el.IsSectionExplicit == false)
                                    {
                                        LineCurve lc = el.ComputedCurve as LineCurve;
                                        if (lc != null)
                                        {
                                            bool matchStart = lc.PointAtStart.DistanceTo(start.PointAtStart) < lc.PointAtEnd.DistanceTo(start.PointAtStart);
                                            Line l = new Line((matchStart ? lc.PointAtEnd : lc.PointAtStart), start.PointAtEnd);
                                            Point3d pt = l.ClosestPoint(start.PointAtStart, true);
                                            if (pt.DistanceTo(start.PointAtStart) <= 0.001)
                                            {
                                                Plane p2 = el.OrientationPlane();
                                                Vector3d v = p.ZAxis;
                                                if (v.IsParallelTo(p2.ZAxis, Math.PI / 1800.0) == 1)
                                                {
                                                    // From the start side a forward walk inserts at the
                                                    // front and a backward walk appends, the mirror of
                                                    // the end side. For A (n0 to n1), B (n1 to n2) and C
                                                    // (n2 to n3) searched from B, the end side appends C
                                                    // and the start side inserts A, giving A, B, C.
                                                    if (fwd)
                                                    {
                                                        ret.Insert(0, el);
                                                        ret.InsertRange(0, el.GetChainedElements((el.NodeA == NodeA ? NodeSide.End : NodeSide.Start), fwd));
                                                    }
                                                    else
                                                    {
                                                        ret.Add(el);
                                                        ret.AddRange(el.GetChainedElements((el.NodeA == NodeA ? NodeSide.End : NodeSide.Start), fwd));
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the axis as a new LineCurve in analysis units, or a copy of mAxisCurve when one
        /// is stored. Areas, volumes, equal end nodes, missing nodes and a StartOverride without
        /// EndOverride give null. Unlike in GetAxisLine, both end offsets are always added in world
        /// axes, whatever GlobalOffsets says. A non-zero InternalRotationAngle then turns both ends
        /// about the node chord through the start node.
        /// </summary>
        internal virtual Curve ComputedCurve
        {
            get
            {
                if (mAxisCurve != null)
                    return mAxisCurve.DuplicateCurve();
                if (IsArea() || IsVolume())
                    return null;
                Point3d sP, eP;
                if (StartOverride.IsValid)
                {
                    sP = StartOverride;
                    if (EndOverride == Point3d.Unset)
                        return null;
                    eP = EndOverride;
                }
                else
                {
                    if (NodeIds[0] == NodeIds[1])
                        return null;
                    StructNode node = Model.Data.Nodes[NodeIds[0]];
                    if (node == null)
                        return null;
                    sP = node.Point;
                    node = Model.Data.Nodes[NodeIds[1]];
                    if (node == null)
                        return null;
                    eP = node.Point;
                }
                Point3d sP2 = sP, eP2 = eP;
                if (AxisVectors != null)
                {
                    Vector3d v1 = Vector3d.Unset, v2 = Vector3d.Unset;
                    v1 = AxisVectors[0];
                    if (AxisVectors.GetUpperBound(0) > 0)
                        v2 = AxisVectors[1];
                    if (v1 != Vector3d.Unset)
                        sP2 = sP + v1;
                    if (v2 != Vector3d.Unset)
                        eP2 = eP + v2;
                }
                if (InternalRotationAngle != 0)
                {
                    Transform tr = Transform.Rotation(InternalRotationAngle * ggBasic.DEGREES_TO_RADIANS, eP - sP, sP);
                    sP2.Transform(tr);
                    eP2.Transform(tr);
                }
                return new LineCurve(new Line(sP2, eP2));
            }
        }
        /// <summary>
        /// Builds a planar face through the nodes in list. Every id except the last is used. The
        /// last is added only when it is non-zero and differs from the one before, so (3, 4, 5, 5)
        /// or (3, 4, 5, 0) gives a triangle. After closing, five points means a quad built from its
        /// corners, and any other count goes through a planar boundary. A missing node or a failed
        /// face gives null.
        /// </summary>
        private Brep CreateFaceBrep(List<int> list)
        {
            int cnt = list.Count;
            List<Point3d> p = new List<Point3d>(cnt);
            double tol = 0.0001;
            for (int a = 0; a < cnt - 1; a++)
            {
                StructNode node = Model.Data.Nodes[list[a]];
                if (node == null)
                    return null;
                p.Add(node.Point);
            }
            int last = list[cnt - 1];
            if (last != 0 && last != list[cnt - 2])
            {
                StructNode node = Model.Data.Nodes[last];
                if (node == null)
                    return null;
                p.Add(node.Point);
            }
            p.Add(p[0]);//Close polyline            
            if (p.Count == 5)
                return Brep.CreateFromCornerPoints(p[0], p[1], p[2], p[3], tol);
            Brep[] bs = Brep.CreatePlanarBreps(new PolylineCurve(p), tol);
            if (bs == null || bs.Length == 0)
                return null;
            return bs[0];
        }
        /// <summary>
        /// Builds a closed solid from node faces, or returns null unless the faces join into
        /// exactly one brep. A fourth id of 0 selects four triangles on ids 0, 1, 2 and apex 4.
        /// Otherwise six quads form a brick, with bottom 0-3, top 4-7 and four sides, each pairing
        /// a bottom edge with the top edge above it.
        /// </summary>
        private Brep CreateVolumeBrep()
        {
            double tol = 0.0001;
            if (NodeIds[3] == 0)//WEDGE
            {
                Brep b = null;
                Brep[] bs = new Brep[4];
                List<int> list = new List<int>() { NodeIds[0], NodeIds[1], NodeIds[2] };
                bs[0] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[0], NodeIds[1], NodeIds[4] };
                bs[1] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[1], NodeIds[2], NodeIds[4] };
                bs[2] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[2], NodeIds[0], NodeIds[4] };
                bs[3] = CreateFaceBrep(list);
                Brep[] bsRet = Brep.JoinBreps(bs, tol);
                if (bsRet != null)
                {
                    if (bsRet.Length == 1)
                        b = bsRet[0];
                }
                return b;
            }
            else//BRICK
            {
                Brep b = null;
                Brep[] bs = new Brep[6];
                List<int> list = new List<int>() { NodeIds[0], NodeIds[1], NodeIds[2], NodeIds[3] };
                bs[0] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[4], NodeIds[5], NodeIds[6], NodeIds[7] };
                bs[1] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[0], NodeIds[1], NodeIds[5], NodeIds[4] };
                bs[2] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[1], NodeIds[2], NodeIds[6], NodeIds[5] };
                bs[3] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[2], NodeIds[3], NodeIds[7], NodeIds[6] };
                bs[4] = CreateFaceBrep(list);
                list = new List<int>() { NodeIds[3], NodeIds[0], NodeIds[4], NodeIds[7] };
                bs[5] = CreateFaceBrep(list);
                Brep[] bsRet = Brep.JoinBreps(bs, tol);
                if (bsRet != null)
                {
                    if (bsRet.Length == 1)
                        b = bsRet[0];
                }
                return b;
            }
        }

        /// <summary>
        /// A stored mAxisCurve is taken as the plate boundary; otherwise the face is built from all
        /// node ids.
        /// </summary>
        private Brep CreateAreaBrep()
        {
            if (mAxisCurve != null)
                return Brep.CreatePlanarBreps(new Rhino.Collections.CurveList(new Curve[] { mAxisCurve }))[0];
            return CreateFaceBrep(NodeIds.ToList());
        }
        /// <summary>
        /// True when the object carries a non-empty ID range, which marks it as a solid drawn for
        /// one or more elements.
        /// </summary>
        internal static bool HasUserString(ObjectAttributes oa)
        {
            string str = oa.GetUserString(RhinoKeys.GroupRangeKey);
            if (str != null && str != "")
                return true;
            return false;
        }
        /// <summary>
        /// Attributes for drawn geometry. The user string records the range from this element to
        /// lastID, and FindRhinoObjectIds reads it back to find every element one object stands for.
        /// </summary>
        internal ObjectAttributes CreateAttributes(RhinoDoc doc, int lastID)
        {
            ObjectAttributes oa = doc.CreateDefaultAttributes();
            string name = genName();
            oa.Name = name;
            oa.SetUserString(RhinoKeys.GroupRangeKey, EmbeddedStringTable.LookupString(15829) + this.ID + EmbeddedStringTable.LookupString(15849) + lastID);
            // For a range, the object name also gets the last element's name, or its bare ID when
            // that element is missing.
            if (lastID != this.ID)
            {
                StructElem se = Model.Data.Beams[lastID];
                if (se != null)
                    oa.Name = oa.Name + EmbeddedStringTable.LookupString(15855) + se.genName();
                else
                    oa.Name = oa.Name + EmbeddedStringTable.LookupString(15855) + lastID;
            }
            // Curves take their layer and colour from the section, and areas take only their layer
            // from the 2D property. The element's own colour, when set, overrides both below.
            if (IsCurve())
            {
                StructPropSec sect = Model.Data.Sections[PropertyNumber];
                if (sect != null)
                {
                    oa.LayerIndex = sect.get3DLayer(doc);
                    if (sect.Color != Color.Empty)
                    {
                        oa.ObjectColor = sect.Color;
                        oa.ColorSource = ObjectColorSource.ColorFromObject;
                    }
                }
                oa.SetUserString(EmbeddedStringTable.LookupString(15864), sect.Def);
            }
            else
            {
                Struct2DProp sect = Model.Data.Props2d.getByID(PropertyNumber);
                if (sect != null)
                    oa.LayerIndex = sect.get3DLayer(doc);
            }
            if (Color != Color.Empty)
            {
                oa.ObjectColor = Color;
                oa.ColorSource = ObjectColorSource.ColorFromObject;
            }
            return oa;
        }
        /// <summary>
        /// Returns Name when it is set. Otherwise it builds the model's layer prefix, a separator,
        /// the type label, another separator and ID.
        /// </summary>
        public override string genName() { return !string.IsNullOrEmpty(Name) ? Name : (StructureAnalysisModel.LayerPrefix + EmbeddedStringTable.LookupString(5) + GetTypeLabel() + EmbeddedStringTable.LookupString(5) + ID); }
        public override string genNamePref() { return StructureAnalysisModel.LayerPrefix + EmbeddedStringTable.LookupString(47) + GetTypeLabel(); }

        private StructNode GetNode(int nodeId) { return Model.Data.Nodes[nodeId]; }
        /// <summary>
        /// Returns every element ID that shares this element's solid, except ID itself. The range
        /// is read back from the solid's user string, which must split into at least three parts;
        /// parts 1 and 2 are the first and last IDs. A range 12 to 15 seen from element 12 gives
        /// 13, 14, 15. A missing solid or too few parts gives null, and a missing range string
        /// gives an empty list.
        /// </summary>
        internal List<int> FindRhinoObjectIds(RhinoDoc doc)
        {
            List<int> IDs = new List<int>();
            RhinoObject ro = doc.Objects.Find(SolidGuid);
            if (ro == null)
                return null;
            string str = ro.Attributes.GetUserString(RhinoKeys.GroupRangeKey);
            if (str != null && str != "")
            {
                string[] elems = str.Split(EmbeddedStringTable.LookupString(15749).ToCharArray());
                if (elems.Length < 3)
                    return null;
                int firstID = int.Parse(elems[1]);
                int lastID = int.Parse(elems[2]);
                for (int b = firstID; b <= lastID; b++)
                {
                    if (b == ID)
                        continue;
                    IDs.Add(b);
                }
            }
            return IDs;
        }

        /// <summary>
        /// Draws this element's solid and returns the highest beam ID it covers, so a caller
        /// walking IDs can skip elements merged into the same solid. Explicit sections loft a
        /// scaled profile and areas are thickened. Straight beams may merge a tapered chain or an
        /// aligned run of consecutive IDs into one solid, and other cases are swept or extruded
        /// alone. The solid's id is written into the centreline attributes under ElementKey.
        /// </summary>
        internal virtual int DrawSolid(RhinoDoc doc)
        {
            if (IsQuadratic)
                return ID;
            StructPropSec sec = Model.Data.Sections[PropertyNumber];
            if (sec == null)
                return ID;
            if (IsSectionExplicit)//Force Finite Element as STRAND7 does strange things
            {
                // The axis comes from GetAxisLine, so it includes offsets and rotation, and is
                // moved to CAD units.
                LineCurve axis = new LineCurve(GetAxisLine());
                axis.Transform(GGRhino.GGRhino.mXformToCAD);
                Plane p = OrientationPlane();
                if (!sec.IsInitialised)
                    sec.initSection(true);
                if (sec.StructProperty == null)
                    return ID;

                // The profile is placed at the axis start with the MID cardinal point. The end
                // profile is the same curve moved by the axis vector, so both ends share one
                // orientation before scaling.
                Curve startProfile = Props.StructPropSec.PlaceProfile(sec.StructProperty, axis, axis.Domain.Min, p.Origin + p.ZAxis, 0, IfcCardinalPointReference.MID, true, true) as Curve;
                Curve endProfile = startProfile.DuplicateCurve();
                endProfile.Transform(Transform.Translation(axis.PointAtEnd - axis.PointAtStart));
                // A scale s along Z keeps the scaling plane fixed and multiplies distances from it
                // by s. With Mid and a depth of 400 the plane sits 200 along +Z, so with s = 0.5 a
                // point on the axis, 200 below the plane, moves to 100 along Z. Top scales about
                // the frame itself and Bottom about a plane 200 below it.
                if (ScaleZStart != 1 || ScaleZEnd != 1)
                {
                    if (JustifyZ == Justify.Top)
                    {
                        startProfile.Transform(Transform.Scale(p, 1, 1, ScaleZStart));
                        endProfile.Transform(Transform.Scale(new Plane(axis.PointAtEnd, p.XAxis, p.YAxis), 1, 1, ScaleZEnd));
                    }
                    else
                    {
                        Vector3d v = p.ZAxis;
                        v.Unitize();
                        v = v * (sec.StructProperty.getDepth() / 2);
                        if (JustifyZ == Justify.Mid)
                        {
                            startProfile.Transform(Transform.Scale(new Plane(p.Origin + v, p.XAxis, p.YAxis), 1, 1, ScaleZStart));
                            endProfile.Transform(Transform.Scale(new Plane(axis.PointAtEnd + v, p.XAxis, p.YAxis), 1, 1, ScaleZEnd));

                        }
                        else
                        {
                            startProfile.Transform(Transform.Scale(new Plane(p.Origin - v, p.XAxis, p.YAxis), 1, 1, ScaleZStart));
                            endProfile.Transform(Transform.Scale(new Plane(axis.PointAtEnd - v, p.XAxis, p.YAxis), 1, 1, ScaleZEnd));
                        }
                    }
                }
                // The same rule applies along local Y, with the plane shifted by half the section
                // width.
                if (ScaleYStart != 1 || ScaleYEnd != 1)
                {
                    if (JustifyY == Justify.Top)
                    {
                        startProfile.Transform(Transform.Scale(p, 1, ScaleYStart, 1));
                        endProfile.Transform(Transform.Scale(new Plane(axis.PointAtEnd, p.XAxis, p.YAxis), 1, ScaleYEnd, 1));
                    }
                    else
                    {
                        Vector3d v = p.YAxis;
                        v.Unitize();
                        v = v * (sec.StructProperty.getWidth() / 2);
                        if (JustifyY == Justify.Mid)
                        {
                            startProfile.Transform(Transform.Scale(new Plane(p.Origin + v, p.XAxis, p.YAxis), 1, ScaleYStart, 1));
                            endProfile.Transform(Transform.Scale(new Plane(axis.PointAtEnd + v, p.XAxis, p.YAxis), 1, ScaleYEnd, 1));

                        }
                        else
                        {
                            startProfile.Transform(Transform.Scale(new Plane(p.Origin - v, p.XAxis, p.YAxis), 1, ScaleYStart, 1));
                            endProfile.Transform(Transform.Scale(new Plane(axis.PointAtEnd - v, p.XAxis, p.YAxis), 1, ScaleYEnd, 1));
                        }
                    }
                }
                // Lofts straight between the two profiles and caps the result with the document
                // tolerance. If capping fails, the open loft is added.
                Brep[] bReps = Brep.CreateFromLoft(new Curve[] { startProfile, endProfile },Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
                if (bReps != null)
                {
                    if (bReps.Length > 0)
                    {
                        var b = bReps[0].CapPlanarHoles(doc.ModelAbsoluteTolerance);
                        if (b == null)
                            b = bReps[0];
                        ObjectAttributes oa = CreateAttributes(doc, ID);
                        oa.LayerIndex = sec.get3DLayer(doc);
                        SolidGuid = doc.Objects.AddBrep(b, oa);
                        // The centreline object records under ElementKey which solid belongs to
                        // it.
                        RhinoObject ro = doc.Objects.Find(Guid);
                        if (ro != null)
                        {
                            ObjectAttributes oaN = ro.Attributes.Duplicate();
                            oaN.SetUserString(RhinoKeys.ElementKey, SolidGuid.ToString());
                            oaN.LayerIndex = oaN.LayerIndex;
                            doc.Objects.ModifyAttributes(ro, oaN, true);
                        }
                    }
                }
                return ID;
            }
            // Dummy elements get past here only when optDrawDummy is set. They then lose their old
            // solid below and still return without a new one being drawn.
            if (m_dummy && !StructureModel.DocOptions.optDrawDummy)
                return ID;
            EndCut startCut = null, endCut = null;
            int lastID = ID;
            bool singleMatch = false;
            // The old solid is removed before any redraw, so a repeated call does not leave
            // duplicates.
            DeleteRhinoObject(doc);
            if (m_dummy)
                return ID;
            if (IsVolume())
                return ID;
            // The document tolerance is converted to analysis units, because geometry is built
            // before being moved to CAD units.
            double tol = doc.ModelAbsoluteTolerance * GGRhino.GGRhino.mScaleFromCAD;
            if (IsArea())
            {
                // Plate thickness is the element's own value, or else the 2D property's, which
                // then also sets the layer. No solid is drawn when both are zero or less.
                double thickness = Thickness;
                ObjectAttributes oa = CreateAttributes(doc, ID);
                oa.LayerIndex = StructureModel.Layers.AreaSolidLayer.LayerIndex;
                if (thickness <= 0)
                {
                    Struct2DProp sect = Model.Data.Props2d.getByID(PropertyNumber);
                    if (sect == null)
                        return ID;
                    thickness = sect.mThickness;
                    oa.LayerIndex = sect.get3DLayer(doc);
                }

                if (thickness <= 0)
                    return ID;
                List<Point3d> p = new List<Point3d>();
                int count;
                if (NodeCount > 0)
                    count = NodeCount;
                else
                    count = NodeIds.GetUpperBound(0) + 1;
                for (int c = 0; c < count; c++)
                {
                    Point3d node = Model.Data.Nodes[NodeIds[c]].Point;
                    p.Add(node);
                }
                p.Add(p[0]);//Close polyline
                // The node outline becomes a planar face, which is thickened by PlateSolid.Thicken
                // and moved to CAD units.
                Brep b = Brep.CreatePlanarBreps(new PolylineCurve(p), tol)[0];
                if (b != null)
                {
                    if (thickness > 0)
                        b = PlateSolid.Thicken(b, thickness, tol);
                    b.Transform(GGRhino.GGRhino.mXformToCAD);
                    SolidGuid = doc.Objects.AddBrep(b, oa);
                    RhinoObject ro = doc.Objects.Find(Guid);
                    if (ro != null)
                    {
                        ObjectAttributes oaNew = ro.Attributes;
                        oaNew.SetUserString(RhinoKeys.ElementKey, SolidGuid.ToString());
                        oaNew.LayerIndex = oaNew.LayerIndex;
                        doc.Objects.ModifyAttributes(ro, oaNew, true);
                    }
                    return ID;
                }
                ggBasic.printMessage(EmbeddedStringTable.LookupString(15785) + ID + EmbeddedStringTable.LookupString(15702));
                return ID;
            }
            if (!IsCurve())
                return ID;
            if (!sec.Settings.DrawSolid)
                return ID;
            Curve curve = ComputedCurve;
            if (curve == null)
                return ID;
            // A curved axis is swept as a single element, and singleMatch makes the tagging loop
            // below cover only this element.
            if (!curve.IsLinear())
            {
                AddSectionGeometry(doc, curve, tol);
                singleMatch = true;
            }
            else if (sec.GetOuterProfile() != null)
            {
                // Merging walks consecutive beam IDs up to the highest one, not the node
                // connectivity.
                int lastElem = Model.Data.Beams.Last;
                if (!sec.Settings.FixedToRigid)//dyFixedToRigid
                {
                    // A tapered chain needs the tapered setting, no mesh drawing, and the next ID
                    // chaining with this one. After the loop, lastID is the last element of the
                    // chain. If 10 chains to 11 and 11 to 12, but 12 does not chain to 13, the old
                    // solids of 11 and 12 are removed and lastID stops at 12.
                    if (sec.Settings.Tapered && !StructureModel.DocOptions.optDrawMeshElements && IsChainedWith(this))//Tapered Beams
                    {
                        StructElem se = Model.Data.Beams[++lastID];
                        while (lastID < lastElem && IsChainedWith(se))
                        {
                            se.DeleteRhinoObject(doc);
                            se = Model.Data.Beams[++lastID];
                        }
                        se.DeleteRhinoObject(doc);
                        // The start cut depends on this element's section and the end cut on the
                        // last element's section. Each mitres against the element numbered one
                        // below or one above.
                        if (sec.Settings.TaperStart)//dyTaperStart
                            startCut = GetEndCut(true, tol);
                        if (Model.Data.Sections[Model.Data.Beams[lastID].PropertyNumber].Settings.TaperEnd)
                            endCut = Model.Data.Beams[lastID].GetEndCut(false, tol);
                        AddSweptChain(doc, lastID, startCut, endCut);
                        singleMatch = true;
                    }
                    if (!singleMatch)
                    {
                        Curve axis = ComputedCurve;
                        if (axis == null)
                            return ID;
                        Vector3d elemVect = axis.PointAtEnd - axis.PointAtStart;
                        elemVect.Unitize();
                        Point3d startP = axis.PointAtStart;
                        double tLength = axis.GetLength();
                        // In an aligned run, each next ID must end where the straight line from
                        // this start reaches after the summed lengths. With lengths 2 and 3 along
                        // X from the origin, the next element must end within pointTol of (5, 0,
                        // 0), and tLength then holds 5 for the following test.
                        if (IsAlignedWith(this, startP, elemVect, tLength))
                        {
                            StructElem next = Model.Data.Beams[++lastID];
                            Curve c = next.ComputedCurve;
                            tLength += c.GetLength();
                            while (lastID < lastElem && IsAlignedWith(next, startP, elemVect, tLength))
                            {
                                next.DeleteRhinoObject(doc);
                                next = Model.Data.Beams[++lastID];
                                c = next.ComputedCurve;
                                tLength += c.GetLength();
                            }
                            next.DeleteRhinoObject(doc);//del last
                            if (sec.Settings.TaperStart)//dyTaperStart
                                startCut = GetEndCut(true, tol);
                            if (Model.Data.Sections[Model.Data.Beams[lastID].PropertyNumber].Settings.TaperEnd)//dyTaperEnd
                                endCut = Model.Data.Beams[lastID].GetEndCut(false, tol);
                            AddSweptCurve(doc, lastID, startCut, endCut);
                            singleMatch = true;
                        }
                    }
                }
            }
            if (!singleMatch)
                AddSectionGeometry(doc, curve, tol);
            else
            {
                // Every element in the run, this one included, shares SolidGuid, and each
                // centreline gets an ElementKey that points at it.
                for (int b = ID; b <= lastID; b++)
                {
                    StructElem se = Model.Data.Beams[b];
                    se.SolidGuid = SolidGuid;
                    RhinoObject ro = doc.Objects.Find(se.Guid);
                    if (ro != null)
                    {
                        ObjectAttributes oaNew = ro.Attributes;
                        oaNew.SetUserString(RhinoKeys.ElementKey, SolidGuid.ToString());
                        oaNew.LayerIndex = oaNew.LayerIndex;
                        doc.Objects.ModifyAttributes(ro, oaNew, true);
                    }
                }
            }
            // lastID equals ID unless a run was merged.
            return lastID;
        }
        /// <summary>
        /// Sweeps a given curve with this element's section, frame orientation point and rotation,
        /// in the units of cl. Returns null without a section.
        /// </summary>
        protected Brep getSweptBrep(Curve cl, double tol)
        {
            StructPropSec sec = Model.Data.Sections[PropertyNumber];
            if (sec == null)
                return null;
            Plane frame = OrientationPlane();
            return sec.GetSweptBrep(cl, frame.Origin + frame.ZAxis, InternalRotationAngle, tol);
        }
                
        /// <summary>
        /// Draws the solid for one element. Curved axes are swept, with simple profiles when
        /// optSimpleProfiles is set, and added as a mesh or brep. Straight axes become a mesh from
        /// CreateSectionMesh when optDrawMeshElements is set. Otherwise they become an extrusion,
        /// mitred through GetEndCut at each end where the section asks for taper. Returns false
        /// when nothing could be added.
        /// </summary>
        private bool AddSectionGeometry(RhinoDoc doc, Curve c, double tol)
        {
            double scale = GGRhino.GGRhino.mScaleToCAD;
            StructPropSec prop = Model.Data.Sections[PropertyNumber];
            if (prop == null)
                return false;
            StructPropSec.Parameters settings = prop.Settings;
            ObjectAttributes oa = CreateAttributes(doc, ID);
            oa.LayerIndex = prop.get3DLayer(doc);
            if (!c.IsLinear())
            {
                Plane frame = OrientationPlane();
                Point3d pt = frame.Origin + frame.ZAxis;
                GeometryBase obj = prop.CreateSweep(c, pt, InternalRotationAngle, tol, StructureModel.DocOptions.optSimpleProfiles, CardinalPointRef);
                if (obj == null)
                    return false;
                obj.Transform(GGRhino.GGRhino.mXformToCAD);
                if (obj is Mesh)
                    SolidGuid = doc.Objects.AddMesh((Mesh)obj, oa);
                else if (obj is Brep)
                    SolidGuid = doc.Objects.AddBrep((Brep)obj, oa);
                if (doc.Objects.Find(SolidGuid) != null)
                {
                    RhinoObject ro = doc.Objects.Find(Guid);
                    if (ro != null)
                    {
                        ObjectAttributes oaNew = ro.Attributes.Duplicate();
                        oaNew.SetUserString(RhinoKeys.ElementKey, SolidGuid.ToString());
                        oaNew.LayerIndex = oaNew.LayerIndex;
                        doc.Objects.ModifyAttributes(ro, oaNew, true);
                    }
                }
                return true;
            }
            GetChangeBasisTransform(GGRhino.GGRhino.mScaleToCAD);//Just to allow taper calculation                                                                   
            double length = c.GetLength();
            // The extension lengths are scaled by mScaleToCAD before they are added, and a total
            // length of zero gives up.
            length += (settings.StartExtension + settings.EndExtension) * scale;//For fixed end/rigid end offsets
            if (length == 0)
                return false;
            if (StructureModel.DocOptions.optDrawMeshElements)
            {
                Mesh m = CreateSectionMesh();
                if (m == null)
                    return false;
                m.Transform(GGRhino.GGRhino.mXformToCAD);
                SolidGuid = doc.Objects.AddMesh(m, oa);
                if (doc.Objects.Find(SolidGuid) == null)
                    return false;
                RhinoObject ro = doc.Objects.Find(Guid);
                ObjectAttributes oaNew = ro.Attributes.Duplicate();
                oaNew.SetUserString(RhinoKeys.ElementKey, SolidGuid.ToString());
                oaNew.LayerIndex = oaNew.LayerIndex;
                doc.Objects.ModifyAttributes(ro, oaNew, true);
            }
            else
            {
                EndCut startCut = null, endCut = null;
                if (prop.Settings.TaperStart)//dyTapStart                                                   
                    startCut = GetEndCut(true, tol);
                if (prop.Settings.TaperEnd)//dyTaperEnd                    
                    endCut = GetEndCut(false, tol);
                SolidGuid = AddExtrusion(doc, length, startCut, endCut, oa, CardinalPointRef);
                if (doc.Objects.Find(SolidGuid) == null)
                    return false;
                RhinoObject ro = doc.Objects.Find(Guid);
                if (ro != null)
                {
                    ObjectAttributes oaNew = ro.Attributes.Duplicate();
                    oaNew.SetUserString(RhinoKeys.ElementKey, SolidGuid.ToString());
                    oaNew.LayerIndex = oaNew.LayerIndex;
                    doc.Objects.ModifyAttributes(ro, oaNew, true);
                }
            }
            return true;
        }
        /// <summary>
        /// Lofts one solid through the sections of elements ID to lastID. The rail is a degree-3
        /// curve through the offset node positions. Each element's section is placed at the rail
        /// point nearest the midpoint of its segment.
        /// </summary>
        internal bool AddSweptChain(RhinoDoc doc, int lastID, EndCut startCut, EndCut endCut)
        {
            double tol = doc.ModelAbsoluteTolerance * GGRhino.GGRhino.mScaleFromCAD;
            List<Point3d> railPoints = new List<Point3d>();
            int nodeId = NodeIds[0];
            StructNode node = Model.Data.Nodes[nodeId];
            if (node == null)
                return false;
            Point3d pt = node.Point;
            // The rail starts at the first node plus this element's start offset. It then passes
            // each element's end node plus its end offset, one point per element.
            if (AxisVectors != null)
                pt += AxisVectors[0];
            railPoints.Add(pt);
            int id = ID;
            StructElem se;
            for (; id < lastID; id++)
            {
                se = Model.Data.Beams[id];
                nodeId = se.NodeIds[1];
                pt = Model.Data.Nodes[nodeId].Point;
                if (se.AxisVectors != null)
                    pt += se.AxisVectors[1];
                railPoints.Add(pt);
            }
            se = Model.Data.Beams[id];
            nodeId = se.NodeIds[1];
            node = Model.Data.Nodes[nodeId];
            if (node == null)
                return false;
            pt = node.Point;
            if (se.AxisVectors != null)
                pt += se.AxisVectors[1];
            railPoints.Add(pt);
            NurbsCurve rail = NurbsCurve.Create(false, 3, railPoints);
            List<Curve> sections = new List<Curve>();
            Curve section;
            StructPropSec otherSect;
            StructPropSec sect = Model.Data.Sections[PropertyNumber];
            double startExtension = sect.Settings.StartExtension;
            // A start mitre lengthens the path by max(width, depth) / atan(Angle). With width 200,
            // depth 300 and a right-angle joint (Angle = pi/4), atan gives about 0.666 and the
            // extension is about 450.6.
            if (startCut != null)
                startExtension += Math.Max(sect.StructProperty.getWidth(), sect.StructProperty.getDepth()) / Math.Atan(startCut.Angle);
            Curve path = rail.DuplicateCurve();
            path.Extend(CurveEnd.Start, startExtension, CurveExtensionStyle.Smooth);
            Curve thisCurve = ComputedCurve;
            // DrawSolid calls this only after lastID has moved past ID, and the code reads
            // Beams[ID + 1] and Beams[lastID - 1], so the run holds at least two elements.
            Curve nextCurve = Model.Data.Beams[ID + 1].ComputedCurve;
            Point3d midPoint = nextCurve.PointAt(nextCurve.Domain.Mid);
            double span = thisCurve.PointAt(thisCurve.Domain.Mid).DistanceTo(midPoint);
            Point3d pathStart = path.PointAtStart;
            midPoint = nextCurve.PointAt(nextCurve.Domain.Mid);
            // The first section is interpolated between this property and the next element's at
            // the ratio dist / span. Span is the midpoint-to-midpoint distance of the two
            // elements, and dist runs from the extended path start to the next element's midpoint.
            // Two 2-unit elements with no extension give span 2, dist 3 and a ratio of 1.5.
            double dist = pathStart.DistanceTo(midPoint);
            StructBaseProperties otherProps;
            StructBaseProperties props = sect.StructProperty;
            se = Model.Data.Beams[ID + 1];
            if (se.PropertyNumber == sect.ID)
                section = sect.GetOuterProfile();
            else
            {
                otherSect = Model.Data.Sections[se.PropertyNumber];
                otherProps = otherSect.StructProperty;
                section = ProfileInterpolation.Interpolate(props, otherProps, dist / span, false, tol).getOuterProfileCurveSI(sect.IP, true);
            }
            if (se.mSectTransform.IsValid)
                section.Transform(se.mSectTransform);
            Point3d orientPoint = Point3d.Unset;
            StructNode orientNode = Model.Data.Nodes[OrientNodeIndex];
            if (orientNode != null)
                orientPoint = orientNode.Point;
            Transform toSection = Transform.ChangeBasis(GetPlaneAtCurve(path.Domain.Min, orientPoint, path), Plane.WorldXY);
            section.Transform(toSection);
            sections.Add(section);
            Point3d previous = Model.Data.Nodes[NodeIds[0]].Point;
            double rotation = InternalRotationAngle;
            // Places one section per element at the path point nearest the midpoint of its node
            // span. InternalRotationAngle is set to each element's value so GetPlaneAtCurve uses
            // that element's rotation. The original value is restored after the end plane is
            // built.
            for (id = ID; id <= lastID; id++)
            {
                se = Model.Data.Beams[id];
                InternalRotationAngle = se.InternalRotationAngle;
                Point3d next = Model.Data.Nodes[se.NodeIds[1]].Point;
                if (se.AxisVectors != null)
                    next += se.AxisVectors[1];
                Point3d mid = BasicOpenNurbs.calcMidPoint(previous, next);
                sect = Model.Data.Sections[se.PropertyNumber];
                section = sect.GetOuterProfile();
                if (se.mSectTransform.IsValid)
                    section.Transform(se.mSectTransform);
                orientPoint = Point3d.Unset;
                orientNode = Model.Data.Nodes[se.OrientNodeIndex];
                if (orientNode != null)
                    orientPoint = orientNode.Point;
                double t = 0;
                path.ClosestPoint(mid, out t);
                toSection = Transform.ChangeBasis(GetPlaneAtCurve(t, orientPoint, path), Plane.WorldXY);
                section.Transform(toSection);
                sections.Add(section);
                previous = next;
            }
            StructElem lastElem = Model.Data.Beams[lastID];
            sect = Model.Data.Sections[lastElem.PropertyNumber];
            double endExtension = sect.Settings.EndExtension;
            // The end mitre uses the width only, giving EndExtension plus width / atan(Angle).
            if (endCut != null)
                endExtension += sect.StructProperty.getWidth() / Math.Atan(endCut.Angle);
            path.Extend(CurveEnd.End, endExtension, CurveExtensionStyle.Smooth);
            orientPoint = Point3d.Unset;
            orientNode = Model.Data.Nodes[lastElem.OrientNodeIndex];
            if (orientNode != null)
                orientPoint = orientNode.Point;
            InternalRotationAngle = lastElem.InternalRotationAngle;
            // The end plane is taken on the rail at the extended path's last parameter, with the
            // last element's rotation in place.
            Plane endPlane = GetPlaneAtCurve(path.Domain.Max, orientPoint, rail);
            InternalRotationAngle = rotation;
            toSection = Transform.ChangeBasis(endPlane, Plane.WorldXY);
            Point3d pathEnd = path.PointAtEnd;
            midPoint = lastElem.ComputedCurve.PointAt(lastElem.ComputedCurve.Domain.Mid);
            StructElem previousElem = Model.Data.Beams[lastID - 1];
            Point3d previousMid = previousElem.ComputedCurve.PointAt(previousElem.ComputedCurve.Domain.Mid);
            // The end section is interpolated the same way between the last element and the one
            // before it. The ratio is the distance from the path end to the previous midpoint over
            // the distance between the two midpoints.
            span = midPoint.DistanceTo(previousMid);
            dist = pathEnd.DistanceTo(previousMid);
            props = sect.StructProperty;
            otherSect = Model.Data.Sections[previousElem.PropertyNumber];
            if (sect.ID == otherSect.ID)
                section = sect.GetOuterProfile().DuplicateCurve();
            else
            {
                otherProps = otherSect.StructProperty;
                section = ProfileInterpolation.Interpolate(props, otherProps, dist / span, false, tol).getOuterProfileCurveSI(sect.IP, true);
            }
            if (lastElem.mSectTransform.IsValid)
                section.Transform(lastElem.mSectTransform);
            section.Transform(toSection);
            sections.Add(section);
            // Lofts and caps through all sections in order: start, one per element, end.
            Brep brep = GGRhino.GGRhino.LoftCapped(sections, tol);
            if (brep != null)
            {
                if (startCut != null || endCut != null)
                {
                    // The cut planes are trimmed to a box well beyond the solid, so each one cuts
                    // right through it. The start cut keeps piece 0 of its split and the end cut
                    // keeps piece 1.
                    BoundingBox bb = GetPaddedBoundingBox(brep);
                    PlaneSurface ps;
                    if (startCut != null)
                    {
                        ps = PlaneSurface.CreateThroughBox(startCut.Frame, bb);
                        brep = brep.Split(ps.ToBrep(), tol)[0];
                    }
                    if (endCut != null)
                    {
                        ps = PlaneSurface.CreateThroughBox(endCut.Frame, bb);
                        brep = brep.Split(ps.ToBrep(), tol)[1];
                    }
                }
                brep.Transform(GGRhino.GGRhino.mXformToCAD);
                // The attributes record the range ID to lastID, so FindRhinoObjectIds can recover
                // every element of the chain.
                ObjectAttributes oa = CreateAttributes(doc, lastID);
                SolidGuid = doc.Objects.AddBrep(brep, oa);
                return true;
            }
            ggBasic.printMessage(EmbeddedStringTable.LookupString(16198) + ID + EmbeddedStringTable.LookupString(16237));
            return false;
        }
        /// <summary>
        /// Extrudes one straight solid from this element's start to the last element's end, with
        /// the straight distance between those points as its length. With optDrawMeshElements, the
        /// section's unit mesh is placed in this element's frame instead and the cuts are not
        /// applied.
        /// </summary>
        internal bool AddSweptCurve(RhinoDoc doc, int lastID, EndCut startCut, EndCut endCut)
        {
            Curve c = ComputedCurve;
            Point3d p = Model.Data.Beams[lastID].ComputedCurve.PointAtEnd;
            double currentLength = p.DistanceTo(c.PointAtStart);
            ObjectAttributes oa = CreateAttributes(doc, lastID);
            if (StructureModel.DocOptions.optDrawMeshElements)//Temporary - taper not supported
            {
                Transform toFrame = GetChangeBasisTransform(1);
                Mesh m = Model.Data.Sections[PropertyNumber].GetUnitMesh(CardinalPoint);
                if (m == null)
                    return false;
                if (mSectTransform.IsValid)
                    m.Transform(mSectTransform);
                m.Transform(toFrame);
                m.Transform(GGRhino.GGRhino.mXformToCAD);
                SolidGuid = doc.Objects.AddMesh(m, oa);
                return true;
            }
            SolidGuid = AddExtrusion(doc, currentLength, startCut, endCut, oa, CardinalPointRef);
            return true;
        }

        /// <summary>
        /// Builds a tapered solid for one element. The start profile is the section scaled by
        /// TaperRatio and the end profile the section scaled by its inverse, so a ratio of 1.2
        /// gives 1.2 and about 0.833. The end profile is shifted along X by the axis length before
        /// both go into the frame, because Rhino applies the right-hand factor of toFrame * shift
        /// first.
        /// </summary>
        internal Brep CreateProfileBrep(RhinoDoc doc)
        {
            double tol = doc.ModelAbsoluteTolerance * GGRhino.GGRhino.mScaleFromCAD;
            StructPropSec prop = Model.Data.Sections[PropertyNumber];
            List<Curve> profiles = new List<Curve>(2);
            Transform toFrame = GetChangeBasisTransform(1);
            if (!toFrame.IsValid)
                return null;            
            prop.StructProperty.extrapSect2d(prop.Settings.TaperRatio);
            profiles.Add(prop.StructProperty.extrapSect2d(prop.Settings.TaperRatio).getOuterProfileCurveSI(prop.IP, true));
            profiles.Add(prop.StructProperty.extrapSect2d(1 / prop.Settings.TaperRatio).getOuterProfileCurveSI(prop.IP, true));
            profiles[0].Transform(toFrame);
            Transform shift = Transform.Translation(new Vector3d(ComputedCurve.GetLength(), 0, 0));
            profiles[1].Transform(toFrame * shift);
            Brep brep = GGRhino.GGRhino.LoftCapped(profiles, tol);
            if (brep != null)
                brep.Transform(GGRhino.GGRhino.mXformToCAD);
            return brep;
        }

        /// <summary>
        /// Extrudes the section along the local X axis. It starts rigid-end length StartExtension before the
        /// origin and runs length plus EndExtension beyond it. Mitres are set from the end-cut frames. It
        /// returns Guid.Empty on failure.
        /// </summary>
        internal Guid AddExtrusion(RhinoDoc doc, double length, EndCut startCut, EndCut endCut, ObjectAttributes attributes, IfcCardinalPointReference cardinalPoint)
        {
            StructPropSec sec = Model.Data.Sections[PropertyNumber];
            // Set up Parameters
            double startOffset = sec.Settings.StartExtension * GGRhino.GGRhino.mScaleToCAD;
            double endOffset = sec.Settings.EndExtension * GGRhino.GGRhino.mScaleToCAD;
            // The first profile is the outer boundary and the rest become holes.
            List<Curve> profiles = sec.GetProfileCurves(cardinalPoint);
            if (profiles == null)
                return Guid.Empty;
            Plane frame = OrientationPlane();
            // The path runs in CAD units along the frame's X axis, and the frame's Z axis is the
            // extrusion's up direction.
            Point3d sP = (frame.Origin - (frame.XAxis * startOffset));
            Point3d eP = (frame.Origin + (frame.XAxis * (length + endOffset)));
            sP.Transform(GGRhino.GGRhino.mXformToCAD);
            eP.Transform(GGRhino.GGRhino.mXformToCAD);
            Extrusion ext = new Extrusion();
            ext.SetPathAndUp(sP, eP, frame.ZAxis);
            Curve profile = profiles[0];
            // Profiles are drawn in the YZ plane, at right angles to the extrusion path, and are
            // re-based onto XY, where the extrusion takes them.
            Transform toXY = GGRhino.GGRhino.mXformToCAD * Transform.ChangeBasis(Plane.WorldXY, Plane.WorldYZ);
            if (mSectTransform.IsValid)
                profile.Transform(mSectTransform);
            profile.Transform(toXY);
            // sec.Cap decides whether the outer profile is capped.
            ext.SetOuterProfile(profile, sec.Cap);
            for (int i = 1; i < profiles.Count; i++)
            {
                profile = profiles[i];
                if (mSectTransform.IsValid)
                    profile.Transform(mSectTransform);
                profile.Transform(toXY);
                ext.AddInnerProfile(profile);
            }
            if (startCut != null)
                ext.MiterPlaneNormalAtStart = startCut.Frame.ZAxis;
            if (endCut != null)
                ext.MiterPlaneNormalAtEnd = endCut.Frame.ZAxis;
            if (!ext.IsValid)
                return Guid.Empty;
            return doc.Objects.AddExtrusion(ext, attributes);
        }

        /// <summary>
        /// Builds a solid from the section's unit solid, stretched along X to the member length
        /// plus the end extensions and trimmed by the end cuts. Each mitred end adds width /
        /// atan(Angle), so the cut plane has material to remove. Rhino applies the rightmost factor
        /// first, so toFrame * stretch * shift shifts, then stretches, then places the solid.
        /// </summary>
        internal Brep CreateTrimmedBrep(double length, EndCut startCut, EndCut endCut, bool elongate, double tol)
        {
            StructPropSec sec = Model.Data.Sections[PropertyNumber];
            // Set up Parameters
            double startOffset = sec.Settings.StartExtension * GGRhino.GGRhino.mScaleToCAD;
            double endOffset = sec.Settings.EndExtension * GGRhino.GGRhino.mScaleToCAD;
            if (startCut != null)
                startOffset += sec.StructProperty.getWidth() / Math.Atan(startCut.Angle) * GGRhino.GGRhino.mScaleToCAD; //Leave Section Transform until after calcs
            if (endCut != null)
                endOffset += sec.StructProperty.getWidth() / Math.Atan(endCut.Angle) * GGRhino.GGRhino.mScaleToCAD;
            Transform stretch = Transform.Scale(Plane.WorldXY, length * GGRhino.GGRhino.mScaleToCAD + startOffset + endOffset, 1, 1);
            Transform shift = Transform.Translation(-startOffset, 0, 0);
            Transform toFrame = GetChangeBasisTransform(GGRhino.GGRhino.mScaleToCAD);
            if (!toFrame.IsValid)
                return null;
            Brep b = sec.GetUnitSolid(CardinalPoint);
            if (b == null)
                return null;
            if (mSectTransform.IsValid)
                b.Transform(mSectTransform);
            b.Transform(toFrame * stretch * shift);
            if (startCut == null && endCut == null)
                return b;
            BoundingBox bb = GetPaddedBoundingBox(b);
            Curve c = ComputedCurve;
            // After the split by the start plane, the piece whose area centroid lies nearest the
            // axis end is kept, which is the body of the member rather than the cut-off tip.
            if (startCut != null)
            {
                PlaneSurface ps = PlaneSurface.CreateThroughBox(startCut.Frame, bb);
                Brep[] bsSplit = b.Split(ps.ToBrep(), tol);
                Point3d cp = AreaMassProperties.Compute(bsSplit[0]).Centroid;
                double cDist = cp.DistanceTo(c.PointAtEnd);
                int minID = 0;
                for (int i = 1; i < bsSplit.Length; i++)
                {
                    cp = AreaMassProperties.Compute(bsSplit[i]).Centroid;
                    double cDist2 = cp.DistanceTo(c.PointAtEnd);
                    if (cDist2 < cDist)
                    {
                        cDist = cDist2;
                        minID = i;
                    }
                }
                b = bsSplit[minID];
            }
            // For the end cut, the piece nearest the axis start is kept, and the result is then
            // capped where the splits opened it.
            if (endCut == null)
                return b;
            {
                PlaneSurface ps = PlaneSurface.CreateThroughBox(endCut.Frame, bb);
                Brep[] bsSplit = b.Split(ps.ToBrep(), tol);
                Point3d cp = AreaMassProperties.Compute(bsSplit[0]).Centroid;
                double cDist = cp.DistanceTo(c.PointAtStart);
                int minID = 0;
                for (int i = 1; i < bsSplit.Length; i++)
                {
                    cp = AreaMassProperties.Compute(bsSplit[i]).Centroid;
                    double cDist2 = cp.DistanceTo(c.PointAtStart);
                    if (cDist2 < cDist)
                    {
                        cDist = cDist2;
                        minID = i;
                    }
                }
                b = bsSplit[minID];
            }
            b = b.CapPlanarHoles(tol);
            return b;
        }
        /// <summary>
        /// Tests whether the beam numbered se.ID + 1 continues se as part of a tapered chain. The
        /// loop body returns on its first pass, so only that neighbour is checked, and the result
        /// is false when se has the highest ID. The neighbour must be a non-dummy curve whose
        /// tapered section has an outer profile and is neither FixedToRigid nor NonStructuralMass.
        /// It must start on se's end node, have a property number within
        /// MaxPropertyNumberDifference of se's (4 and 6 pass with a limit of 2), and share
        /// mSectTransform.
        /// </summary>
        internal static bool IsChainedWith(StructElem se)
        {
            int first = se.ID;
            int last = se.Model.Data.Beams.Last;
            while (first++ < last)
            {
                StructElem seMatch = se.Model.Data.Beams[se.ID + 1];
                if (seMatch == null)
                    return false;
                if (seMatch.m_dummy)
                    return false;
                if (!seMatch.IsCurve())
                    return false;
                StructPropSec sec = se.Model.Data.Sections[seMatch.PropertyNumber];
                if (sec == null)
                    return false;
                if (sec.GetOuterProfile() == null)
                    return false;
                if (sec.Settings.FixedToRigid)//dyFixedToRigid
                    return false;
                if (sec.Settings.NonStructuralMass)//dyNSM
                    return false;
                if (sec.Settings.Tapered == false)//dyTaper
                    return false;
                if (se.NodeIds[1] != seMatch.NodeIds[0])
                    return false;
                if (Math.Abs(se.PropertyNumber - seMatch.PropertyNumber) > se.Model.MaxPropertyNumberDifference)
                    return false;
                if (se.mSectTransform != seMatch.mSectTransform)
                    return false;

                Curve c1 = se.ComputedCurve;
                Curve c2 = seMatch.ComputedCurve;
                Point3d cPt = c1.PointAtEnd;
                if (cPt.DistanceTo(c2.PointAtStart) > StructureModel.DocOptions.dNodeTol)
                    return false;
                // For collinearity, se's end must lie within dNodeTol of the infinite line from
                // se's start to the neighbour's end.
                Line l = new Line(c1.PointAtStart, c2.PointAtEnd);
                cPt = l.ClosestPoint(c1.PointAtEnd, true);
                if (cPt.DistanceTo(c1.PointAtEnd) > StructureModel.DocOptions.dNodeTol)
                    return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tests whether beam se.ID + 1 continues the straight run that starts at startP. It must
        /// be a non-dummy curve with an outer profile, not FixedToRigid, with the same property and
        /// section transform as se. It must start within pointTol of se's end and end within
        /// pointTol of startP + elemVect * (totalLength + its own length). As in IsChainedWith,
        /// only that one neighbour is tested.
        /// </summary>
        internal static bool IsAlignedWith(StructElem se, Point3d startP, Vector3d elemVect, double totalLength)
        {
            int first = se.ID;
            int last = se.Model.Data.Beams.Last;
            while (first++ < last)
            {
                StructElem seMatch = se.Model.Data.Beams[se.ID + 1];
                if (seMatch == null)
                    return false;
                if (seMatch.m_dummy)
                    return false;
                if (!seMatch.IsCurve())
                    return false;
                StructPropSec sec = se.Model.Data.Sections[seMatch.PropertyNumber];
                if (sec == null)
                    return false;
                if (sec.GetOuterProfile() == null)
                    return false;
                if (sec.Settings.FixedToRigid)//dyFixedToRigid
                    return false;
                if (se.mSectTransform != seMatch.mSectTransform)
                    return false;

                Curve c1 = se.ComputedCurve;
                Curve c2 = seMatch.ComputedCurve;
                if (c2 == null)
                    return false;
                Point3d cPt = c1.PointAtEnd;
                if (cPt.DistanceTo(c2.PointAtStart) > StructureModel.DocOptions.pointTol)
                    return false;
                if (se.PropertyNumber != seMatch.PropertyNumber)
                    return false;
                double c2Length = c2.GetLength();
                Point3d matchP = startP + (elemVect * (totalLength + c2Length));
                cPt = c2.PointAtEnd;
                if (cPt.DistanceTo(matchP) > StructureModel.DocOptions.pointTol)
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Grows the box by twice its size on every side, making each extent five times larger
        /// around the same centre: a 1 by 2 by 3 box becomes 5 by 10 by 15. A zero extent stays
        /// zero.
        /// </summary>
        internal BoundingBox GetPaddedBoundingBox(Brep b)
        {
            BoundingBox bb = b.GetBoundingBox(false);
            Vector3d d = bb.Max - bb.Min;
            double x = d.X * 2;
            double y = d.Y * 2;
            double z = d.Z * 2;

            Vector3d vec = new Vector3d(x, y, z);
            return new BoundingBox(bb.Min - vec, bb.Max + vec);
        }

        /// <summary>
        /// Redraws the element's analytic shape and stores its id in Guid. The old object is
        /// deleted first, even for a dummy that is then not drawn. Section colour applies first and
        /// the element's own colour overrides it. Volumes become a brep and report true even when
        /// none was built. Areas become the Face mesh only when optDraw2DCL is set. Curves become
        /// the axis in CAD units, unless it is shorter than the document tolerance.
        /// </summary>
        internal virtual bool DrawCenterline(RhinoDoc doc, int layer)
        {
            doc.Objects.Delete(Guid, true);
            if (m_dummy && !StructureModel.DocOptions.optDrawDummy)
                return false;
            ObjectAttributes oa = doc.CreateDefaultAttributes();
            oa.LayerIndex = layer;
            NameAttributes(oa);
            StructPropSec sec = Model.Data.Sections[PropertyNumber];
            if (sec != null)
            {
                if (sec.Color != Color.Empty)
                {
                    oa.ObjectColor = sec.Color;
                    oa.ColorSource = ObjectColorSource.ColorFromObject;
                }
            }
            if (Color != Color.Empty)
            {
                oa.ObjectColor = Color;
                oa.ColorSource = ObjectColorSource.ColorFromObject;
            }
            if (IsVolume())
            {
                Brep bRep = CreateVolumeBrep();
                if (bRep != null)
                {
                    bRep.Transform(GGRhino.GGRhino.mXformToCAD);
                    Guid = doc.Objects.AddBrep(bRep, oa);
                }
                return true;
            }
            if(IsArea())
            {
                if (!StructureModel.DocOptions.optDraw2DCL)
                    return false;
                Mesh face = Face;
                if (face != null)
                {
                    Mesh copy = face.DuplicateMesh();
                    Guid = doc.Objects.AddMesh(copy, oa);
                    return true;
                }
                ggBasic.printMessage(EmbeddedStringTable.LookupString(59) + ID + EmbeddedStringTable.LookupString(495));
                return false;
            }
            Curve curve = ComputedCurve;
            if (curve != null)
            {
                curve.Transform(GGRhino.GGRhino.mXformToCAD);
                if (curve.PointAtStart.DistanceTo(curve.PointAtEnd) < doc.ModelAbsoluteTolerance)
                {
                    ggBasic.printMessage(EmbeddedStringTable.LookupString(412) + ID + EmbeddedStringTable.LookupString(344));
                    return false;
                }
                Guid = doc.Objects.AddCurve(curve, oa);
            }
            else
            {
                ggBasic.printMessage(EmbeddedStringTable.LookupString(412) + ID + EmbeddedStringTable.LookupString(417) + NodeIds[0] + EmbeddedStringTable.LookupString(320) + NodeIds[1] + EmbeddedStringTable.LookupString(325));
                return false;
            }           
            return true;
        }

        /// <summary>
        /// For non-curve elements with an outer profile, adds a unit-section solid placed in the
        /// element frame. Curves return true without adding anything.
        /// </summary>
        internal virtual bool AddBrepToDocument(RhinoDoc doc)
        {
            if (IsCurve())
                return true;
            StructPropSec prop = Model.Data.Sections[PropertyNumber];
            if (prop != null)
            {
                if (prop.GetOuterProfile() != null)
                {
                    Transform toFrame = GetChangeBasisTransform(1);
                    if (!toFrame.IsValid)
                        return false;
                    Brep bRep = prop.GetUnitSolid(CardinalPoint);
                    if (bRep == null)
                        return false;
                    bRep.Transform(toFrame);
                    bRep.Transform(GGRhino.GGRhino.mXformToCAD);
                    ObjectAttributes oa = doc.CreateDefaultAttributes();
                    oa.Name = StructureAnalysisModel.LayerPrefix + EmbeddedStringTable.LookupString(277) + GetTypeLabel() + EmbeddedStringTable.LookupString(277) + ID;
                    SolidGuid = doc.Objects.AddBrep(bRep, oa);
                }
            }
            return true;
        }        

        /// <summary>
        /// Builds the mitre between this element and its neighbour by ID (ID - 1 for the start, ID
        /// + 1 for the end). Returns null when the neighbour is missing or the ends are farther
        /// apart than tol. v1 points back along the first element from the joint and v2 forward
        /// along the second. Angle = (pi - acos(v1 . v2)) / 2, so a right-angle joint gives pi/4
        /// and a straight joint 0. The frame's X is the bisector v1 + v2 and its Y the cross
        /// product v1 x v2.
        /// </summary>
        internal EndCut GetEndCut(bool atStart, double tol)
        {
            Curve c1 = ComputedCurve;
            StructElem seMatch;
            Point3d p;
            Vector3d v1, v2;
            if (atStart)
            {
                seMatch = Model.Data.Beams[(ID - 1)];
                if (seMatch == null)
                    return null;
                Curve c2 = seMatch.ComputedCurve;
                p = c2.PointAtEnd;
                if (p.DistanceTo(c1.PointAtStart) > tol)
                    return null;
                v1 = c2.TangentAtEnd * -1;
                v2 = c1.TangentAtStart;
            }
            else
            {
                // At the end, the highest beam ID also gives null.
                if (ID >= Model.Data.Beams.Last)
                    return null;
                seMatch = Model.Data.Beams[ID + 1];
                if (seMatch == null)
                    return null;
                p = c1.PointAtEnd;
                Curve c2 = seMatch.ComputedCurve;
                if (p.DistanceTo(c2.PointAtStart) > tol)
                    return null;
                v1 = c1.TangentAtEnd * -1;
                v2 = c2.TangentAtStart;
            }

            v1.Unitize();
            v2.Unitize();
            Vector3d v5 = v1 - v2;
            // When v1 equals v2 the second element doubles straight back along the first, so no
            // mitre is made.
            if (v5.IsTiny(tol))
                return null;
            Vector3d v3 = Vector3d.CrossProduct(v1, v2), v4 = v1 + v2;
            double angle = (Math.PI - Math.Acos(Vector3d.Multiply(v1, v2))) / 2.0;
            return new EndCut(new Plane(p, v4, v3), angle);
        }

        internal bool DeleteRhinoObject(RhinoDoc doc) { return doc.Objects.Delete(SolidGuid, true); }
        /// <summary>
        /// With removeHigher the drawn solid is deleted too, before the base class removes the
        /// element's own object.
        /// </summary>
        public override bool deleteObj(RhinoDoc rhinoDoc, bool removeHigher)
        {
            if (removeHigher)
                DeleteRhinoObject(rhinoDoc);
            return base.deleteObj(rhinoDoc);
        }
        /// <summary>
        /// Cable sections export as CABLE and truss sections as PIN_JOINED_MEMBER. Anything else,
        /// or no section, gives CurveMemberType, and type is left unchanged.
        /// </summary>
        internal virtual IfcStructuralCurveMemberTypeEnum GetCurveMemberType(ref string type)
        {
            STRAND7Sect sec = Model.Data.Sections[PropertyNumber];
            if (sec != null)
            {
                switch (sec.mPropType)
                {
                    case STRAND7Sect.PropType.CableProp:
                        return IfcStructuralCurveMemberTypeEnum.CABLE;
                    case STRAND7Sect.PropType.TrussProp:
                        return IfcStructuralCurveMemberTypeEnum.PIN_JOINED_MEMBER;
                }
            }
            return CurveMemberType;
        }
        /// <summary>
        /// Copies a non-empty Name into the exported member's Name and Description. IfcStructMember
        /// must already be set.
        /// </summary>
        protected void setIfcAnalytic()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                IfcStructMember.Description = Name;
                IfcStructMember.Name = Name;
            }
        }

        /// <summary>
        /// Exports the element as an IFC built element under host. Curves become a beam or column,
        /// possibly merged with collinear neighbours. Areas become a slab or a wall, or walls are
        /// made from an existing surface member. An earlier result is returned from IfcBuiltElem,
        /// and dummies give null. Types are cached per section or property ID in convertHelper, so
        /// each is created only once.
        /// </summary>
        internal IfcBuiltElement ConvertToIfc(IfcProduct host, StructureAnalysisModel.ConvertToIfcOptions options, StructureModel.IfcObjectCache convertHelper, List<IfcStructuralSurfaceMember.StoreyFaces> storeys)
        {
            if (IfcBuiltElem != null)
                return IfcBuiltElem;
            if (m_dummy)
                return null;
            DatabaseIfc db = host.Database;
            if (IsCurve())
            {
                StructPropSec sSect = Model.Data.Sections[PropertyNumber];
                List<StructElem> elements;
                if (sSect == null)
                {
                    ggBasic.printMessage(EmbeddedStringTable.LookupString(310) + ID + EmbeddedStringTable.LookupString(742) + Name);
                    return null;
                }
                // An uninitialised section is initialised before use. An explicit section that
                // still has no property cannot be exported.
                if(!sSect.IsInitialised)
                {
                    sSect.initSection(true);
                }
                if (sSect.mIsExplicit && sSect.StructProperty == null)
                    return null;
                Line l = GetAxisLine();
                Plane p = OrientationPlane();
                if (options.MergeAdjacentCurveElements)
                    elements = GetMergedElements();
                else
                    elements = new List<StructElem>() { this };
                // A merged run replaces the axis with the far ends of its first and last elements.
                // For A (0 to 2), B (2 to 4) and C (4 to 6) along X, exported from B, A's end
                // farther from 4 is 0 and C's end farther from 0 is 6, so the line runs from 0 to
                // 6.
                if (elements.Count > 1)
                {
                    Line l2 = elements[0].GetAxisLine();
                    l.From = (l2.From.DistanceTo(l.To) > l2.To.DistanceTo(l.To) ? l2.From : l2.To);
                    l2 = elements[elements.Count - 1].GetAxisLine();
                    l.To = (l2.To.DistanceTo(l.From) > l2.From.DistanceTo(l.From) ? l2.To : l2.From);
                }
                if (l.Length < 0.001)
                    return null;
                // When the model's load direction is Y, the line and frame are remapped so that a
                // point (x, y, z) becomes (x, -z, y). This turns the model's Y into IFC's vertical
                // Z: (1, 2, 3) goes to (1, -3, 2).
                if (Model.LoadDirection == DIRECTION.Y)
                {
                    Transform yToX = Transform.ChangeBasis(new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis), Plane.WorldXY);
                    l.Transform(yToX);
                    Point3d o = p.Origin, x = o + p.XAxis, y = o + p.YAxis;
                    o.Transform(yToX); x.Transform(yToX); y.Transform(yToX);
                    p = new Plane(o, x, y);
                }

                // The IFC element's Y axis is taken from the frame's local Z axis.
                Vector3d yAxis = p.ZAxis;
                IfcCardinalPointReference cardinalPoint = IfcCardinalPointReference.MID;
                IfcMaterial material = null;
                if (MaterialIndex > 0)
                {
                    StructMaterial mat = Model.Data.Materials[MaterialIndex];
                    if (mat != null)
                        material = mat.ToIfcMaterial(db,convertHelper);
                }
                IfcMaterialProfileSet profileSet = sSect.ToIfcMaterialProfileSet(db,Model, material,convertHelper);
                if (!profileSet.PrimaryProfile().Profile.GetType().IsSubclassOf(typeof(IfcProfileDef)))
                    return null;
                Vector3d v = l.To - l.From;
                IfcBuiltElement builtElement = null;
                // Axes within 10 degrees of vertical become columns and all others beams. When
                // HorizontalBeamsOnTop is set, horizontal beams with no rotation and no
                // orientation node sit on TOPMID.
                double tol = 10 * Math.PI / 180.0;
                if (v.IsParallelTo(Vector3d.ZAxis, tol) == 0)
                {
                    if (options.HorizontalBeamsOnTop && v.IsPerpendicularTo(Vector3d.ZAxis, tol) && Math.Abs(InternalRotationAngle) < 0.000001 && OrientNodeIndex == 0)
                        cardinalPoint = IfcCardinalPointReference.TOPMID;
                    IfcBeamType type = null;
                    if (!convertHelper.BeamTypes.TryGetValue(sSect.ID, out type))
                    {
                        if (profileSet.mTaperEnd != null)
                        {
                            type = new IfcBeamType(db, sSect.Name, IfcBeamTypeEnum.BEAM);
                            type.mTapering = profileSet;
                        }
                        else
                            type = new IfcBeamType(sSect.Name, profileSet, IfcBeamTypeEnum.BEAM);
                        db.Context.AddDeclared(type);
                        convertHelper.BeamTypes[sSect.ID] = type;
                    }
                    builtElement = new IfcBeamStandardCase(host, type, l, yAxis, cardinalPoint, null, new List<int>()) { Guid = Guid, Name = Name };
                }
                else
                {
                    IfcColumnType type = null;
                    if (!convertHelper.ColumnTypes.TryGetValue(sSect.ID, out type))
                    {
                        if (profileSet.mTaperEnd != null)
                        {
                            type = new IfcColumnType(db, sSect.Name, IfcColumnTypeEnum.COLUMN);
                            type.mTapering = profileSet;
                        }
                        else
                            type = new IfcColumnType(sSect.Name, profileSet, IfcColumnTypeEnum.COLUMN);
                        db.Context.AddDeclared(type);
                        convertHelper.ColumnTypes[sSect.ID] = type;
                    }
                    // Columns always run upward, so the line is reversed when it starts higher
                    // than it ends.
                    if (l.From.Z > l.To.Z)
                        l = new Line(l.To, l.From);
                    builtElement = new IfcColumn(host, type, l, yAxis, cardinalPoint, null, new List<int>()) { Guid = Guid, Name = Name };
                }
                // A stored IFC GUID in the key values replaces the element Guid when it parses.
                // The GUID in use is then written back, so later exports reuse it.
                string ifcGUID = FieldCleaner.GetKeyValue(mKeyValues, EmbeddedStringTable.LookupString(766));
                Guid ifcG = Guid.NewGuid();
                if (!string.IsNullOrEmpty(ifcGUID))
                {
                    if (Guid.TryParse(ifcGUID, out ifcG))
                        builtElement.Guid = ifcG;
                }
                mKeyValues = FieldCleaner.SetKeyValue(mKeyValues, EmbeddedStringTable.LookupString(766), builtElement.Guid.ToString());
                IfcStyleAssignmentSelect style;
                // A style cached for this property is attached to each representation item that
                // has no style yet and is not a curve.
                if (convertHelper.StyleAssignments.TryGetValue(PropertyNumber, out style) && builtElement.Representation != null)
                {
                    foreach (IfcRepresentationItem ri in builtElement.Representation.Representations.SelectMany(r => r.Items))
                    {
                        if (ri.mStyledByItem == null && !(ri is IfcCurve))
                            new IfcStyledItem(ri, style);
                    }
                }
                // Every element of a merged run points at the same built element, so their own
                // ConvertToIfc calls return it instead of exporting again. Each analytic member
                // already exported is attached to it.
                if (elements.Count > 1)
                {
                    foreach (StructElem se in elements)
                    {
                        if (se.IfcStructMember != null)
                            builtElement.AddMember(se.IfcStructMember);
                        se.IfcBuiltElem = builtElement;
                    }
                }
                else
                {
                    IfcBuiltElem = builtElement;
                    if (IfcStructMember != null)
                        builtElement.AddMember(IfcStructMember);
                }
                return builtElement;
            }
            else if (NodeIds.Length > 0)
            {
                IfcStructuralSurfaceMember sm = IfcStructMember as IfcStructuralSurfaceMember;
                if (sm != null)
                    return ConvertSurfaceToIfc(host, sm, convertHelper, storeys);
                List<StructNode> nodes = (from i in NodeIds select GetNode(i)).ToList();
                Brep b = CreateAreaBrep();
                if (b == null)
                    return null;
                Struct2DProp prop = Model.Data.Props2d[PropertyNumber];
                if (prop == null)
                    return null;
                // Plates thinner than the database tolerance are not exported.
                if (prop.mThickness < db.Tolerance)
                    return null;
                Plane plane = Plane.Unset;
                if (b.Faces[0].TryGetPlane(out plane, host.Database.Tolerance))
                {
                    // A normal within 30 degrees of vertical makes a slab. It gets a one-layer
                    // material set from the property thickness and material, and its body is
                    // offset by minus half the thickness.
                    if (plane.Normal.IsParallelTo(Vector3d.ZAxis, Math.PI / 6.0) != 0)
                    {
                        IfcSlabType type = null;
                        if (!convertHelper.SlabTypes.TryGetValue(prop.ID, out type))
                        {
                            type = new IfcSlabType(db, prop.Name, IfcSlabTypeEnum.FLOOR);
                            StructMaterial str7Mat = Model.Data.Materials[prop.mMatIndex];
                            IfcMaterial ifcMat = (str7Mat == null ? null : str7Mat.ToIfcMaterial(db,convertHelper));
                            IfcMaterialLayer matLayer = (ifcMat == null ? new IfcMaterialLayer(db, prop.mThickness, prop.Name) : new IfcMaterialLayer(ifcMat, prop.mThickness, prop.Name));
                            type.MaterialSelect = new IfcMaterialLayerSet(matLayer, prop.Name);
                            convertHelper.SlabTypes[prop.ID] = type;
                        }
                        IfcRepresentationItem.ConvertCurveOptions curveOptions = new IfcRepresentationItem.ConvertCurveOptions(db);
                        IfcSlab slab = new IfcSlab(host, type, b, -prop.mThickness / 2, true, new List<Plane>(), curveOptions, new List<int>()); //Need to set curve transform
                        IfcBuiltElem = slab;
                        return slab;
                    }

                    // A near-horizontal normal on a four-node plate makes a wall that stands on
                    // the plate's lowest edge. Starting from edge 3-0, each of edges 0-1, 1-2 and
                    // 2-3 whose midpoint is lower replaces it. The height is the length of an
                    // adjacent edge: edge 0-1 gives |p2 - p1|.
                    if (plane.Normal.IsPerpendicularTo(Vector3d.ZAxis, Math.PI / 6.0) && NodeIds.Length == 4)
                    {
                        IfcWallType type = null;
                        if (!convertHelper.WallTypes.TryGetValue(prop.ID, out type))
                        {
                            type = new IfcWallType(db, prop.Name, IfcWallTypeEnum.STANDARD);
                            StructMaterial str7Mat = Model.Data.Materials[prop.mMatIndex];
                            IfcMaterial ifcMat = (str7Mat == null ? null : str7Mat.ToIfcMaterial(db,convertHelper));
                            IfcMaterialLayer matLayer = (ifcMat == null ? new IfcMaterialLayer(db, prop.mThickness, prop.Name) : new IfcMaterialLayer(ifcMat, prop.mThickness, prop.Name));
                            type.MaterialSelect = new IfcMaterialLayerSet(matLayer, prop.Name);
                            convertHelper.WallTypes[prop.ID] = type;
                        }
                        List<Point3d> points = (from i in NodeIds select GetNodePosition(i)).ToList();
                        Line l = new Line(points[3], points[0]);
                        double height = points[1].DistanceTo(points[0]);
                        Point3d lowestMid = l.PointAt(0.5);

                        for (int i = 0; i < 3; i++)
                        {
                            Line l2 = new Line(points[i], points[i + 1]);
                            Point3d p = l2.PointAt(0.5);
                            if (p.Z < lowestMid.Z)
                            {
                                lowestMid = p;
                                l = l2;
                                height = (i == 2 ? points[1].DistanceTo(points[2]) : points[i + 2].DistanceTo(points[i + 1]));
                            }
                        }
                        IfcBuiltElem = new IfcWall(host, type, l, height, -prop.mThickness / 2, true, new List<Plane>(), new List<int>());
                        return IfcBuiltElem;
                    }
                }
            }
            return null;
        }
        internal virtual IfcRepresentationItem GetStyledItem(DatabaseIfc db, List<IfcStyleAssignmentSelect> assign) { return null; }
        /// <summary>
        /// Exports the element as an analytic IFC member in mod. Curves become a curve member
        /// between the nodes' IFC point connections, and areas become a shell surface member
        /// through CreateSurfaceMember. Dummies are skipped only when IgnoreDummyElements is set.
        /// </summary>
        internal virtual IfcStructuralMember ConvertToIfcMember(IfcStructuralAnalysisModel mod, StructureAnalysisModel.ConvertToIfcOptions options, StructureModel.IfcObjectCache convertHelper)
        {
            if (m_dummy && options.IgnoreDummyElements)
                return null;
            if (mod == null)
                return null;
            DatabaseIfc db = mod.Database;
            if (IsCurve())
            {
                if (NodeIds[0] == NodeIds[1])
                {
                    ggBasic.printMessage(EmbeddedStringTable.LookupString(1986) + ID + EmbeddedStringTable.LookupString(2024) + ToString());
                    return null;
                }
                StructNode s1 = Model.Data.Nodes[NodeIds[0]], s2 = Model.Data.Nodes[NodeIds[1]];
                if (s1 == null|| s2 == null)
                    return null;
                StructPropSec sSect = Model.Data.Sections[PropertyNumber];
                Line beamL = GetAxisLine();
                Plane p = OrientationPlane();
                if (Model.LoadDirection == DIRECTION.Y)
                {
                    Transform yToX = Transform.ChangeBasis(new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis), Plane.WorldXY);
                    beamL.Transform(yToX);
                    Point3d o = p.Origin, x = o + p.XAxis, y = o + p.YAxis;
                    o.Transform(yToX); x.Transform(yToX); y.Transform(yToX);
                    p = new Plane(o, x, y);
                }
                string objectType = "";
                IfcBoundaryNodeCondition beg = null;
                IfcBoundaryNodeCondition end = null;
                // The releases at each end become boundary conditions through the database
                // factory.
                if (Releases != null)
                {//Convert to IfcBoundaryNodeConditions
                    beg = db.Factory.EndCondition(Releases[0],mod.Database);
                    end = db.Factory.EndCondition(Releases[1],mod.Database);
                }
                IfcStructuralCurveMember.ExtremityAttributes ea1 = new IfcStructuralCurveMember.ExtremityAttributes() { BoundaryCondition = beg };
                IfcStructuralCurveMember.ExtremityAttributes ea2 = new IfcStructuralCurveMember.ExtremityAttributes() { BoundaryCondition = end };
                // AxisVectors[0] and [1] become the start and end eccentricities, component by
                // component.
                if (AxisVectors != null)
                {
                    Vector3d off = AxisVectors[0];
                    ea1.Eccentricity = new Tuple<double, double, double>(off.X, off.Y, off.Z);
                    off = AxisVectors[1];
                    ea2.Eccentricity = new Tuple<double, double, double>(off.X, off.Y, off.Z);
                }

                IfcMaterial material = null;
                if (MaterialIndex > 0)
                {
                    StructMaterial mat = Model.Data.Materials[MaterialIndex];
                    if (mat != null)
                        material = mat.ToIfcMaterial(db,convertHelper);
                }
                IfcMaterialProfileSet profileSet = null;
                if (sSect != null)
                    profileSet = sSect.ToIfcMaterialProfileSet(db, Model, material, convertHelper);
                IfcMaterialProfile mp = null;
                // The material profile is the first one in the section's profile set, or a single
                // profile built directly when there is no set.
                if (profileSet != null)
                    mp = profileSet.mMaterialProfiles[0];
                else if (sSect != null)
                    mp = sSect.ToIfcMaterialProfile(db, Model, material, convertHelper);                
                // The frame's Z axis is passed as the member orientation, or world Z when the
                // frame is invalid.
                Vector3d xAxis = p.IsValid ? p.ZAxis : Vector3d.ZAxis;
                IfcStructuralCurveMember cm = new IfcStructuralCurveMember(mod, s1.mIFCStructuralPointConnection, ea1, s2.mIFCStructuralPointConnection, ea2, mp, xAxis,ID);
                IfcStructMember = cm;
                cm.PredefinedType = GetCurveMemberType(ref objectType);
                if (!string.IsNullOrEmpty(objectType))
                    cm.ObjectType = objectType;
                // If the built element was exported first, the new member is attached to it here;
                // otherwise ConvertToIfc attaches it later.
                if (IfcBuiltElem != null)
                    IfcBuiltElem.AddMember(IfcStructMember);
                IfcGroup ig;
                // Each positive group ID maps to one IfcGroup, created on first use and cached in
                // convertHelper.
                if (mGroupID > 0)
                {
                    if (!convertHelper.Groups.TryGetValue(mGroupID, out ig))
                    {
                        StructGroup grp = Model.Data.Groups[mGroupID];
                        if(grp != null)
                        {
                            ig = new IfcGroup(mod.Database,grp.Name);
                            mod.AddRelated(ig);
                            convertHelper.Groups[mGroupID] = ig;
                        }
                    }
                    if (ig != null)
                        ig.AddRelated(IfcStructMember);
                }
                // Only factors that differ from 1 by more than 1e-6 become properties, and the
                // property set is created only when at least one does. The mass factor is not
                // exported.
                if (AnalysisSection != null)
                {
                    StructPropSec.Section_Analysis sa = AnalysisSection;
                    double tol = 0.000001;
                    List<IfcProperty> lp = new List<IfcProperty>();
                    if(Math.Abs(sa.AreaFactor - 1) > tol)
                        lp.Add(new IfcPropertySingleValue(db, EmbeddedStringTable.LookupString(1950), new IfcRatioMeasure(sa.AreaFactor)));
                    if(Math.Abs(sa.Shear1Factor - 1) > tol)
                        lp.Add(new IfcPropertySingleValue(db, EmbeddedStringTable.LookupString(1961), new IfcRatioMeasure(sa.Shear1Factor)));
                    if (Math.Abs(sa.Shear2Factor - 1) > tol)
                        lp.Add(new IfcPropertySingleValue(db, EmbeddedStringTable.LookupString(1883), new IfcRatioMeasure(sa.Shear2Factor)));
                    if (Math.Abs(sa.Bending1Factor - 1) > tol)
                        lp.Add(new IfcPropertySingleValue(db, EmbeddedStringTable.LookupString(1893), new IfcRatioMeasure(sa.Bending1Factor)));
                    if (Math.Abs(sa.Bending2Factor - 1) > tol)
                        lp.Add(new IfcPropertySingleValue(db, EmbeddedStringTable.LookupString(1794), new IfcRatioMeasure(sa.Bending2Factor)));
                    if (Math.Abs(sa.TorsionFactor - 1) > tol)
                        lp.Add(new IfcPropertySingleValue(db, EmbeddedStringTable.LookupString(1835), new IfcRatioMeasure(sa.TorsionFactor)));
                    if (lp.Count > 0)
                        new IfcPropertySet(cm, EmbeddedStringTable.LookupString(1846), lp);
                }
                setIfcAnalytic();
                return cm;
            }
            else
            {
                // Ids of 0 or below are left out of the face, so spare slots in a triangle's array
                // do not become vertices.
                List<IfcVertexPoint> vertices = (from a in NodeIds where a > 0 select GetNodeVertex(a)).ToList();
                return CreateSurfaceMember(mod, vertices,convertHelper);
            }
        }
        /// <summary>
        /// Builds a shell surface member from the face vertices. A plate whose property is of LOAD
        /// type gives null. The material comes from the element, or else from the property.
        /// </summary>
        internal IfcStructuralSurfaceMember CreateSurfaceMember(IfcStructuralAnalysisModel mod, List<IfcVertexPoint> vertices, StructureModel.IfcObjectCache convertHelper)
        {
            List<int> content = new List<int>();
            StructMaterial mat = null;
            if (MaterialIndex > 0)
                mat = Model.Data.Materials[MaterialIndex];
            // Thickness order: the element's own value, then prop.mBendThickness, then the property
            // thickness. Values below 1e-6 count as unset.
            double thickness = Thickness;
            double tol = 1e-06;
            IfcFace face = new IfcFace(vertices, content);
            Struct2DProp prop = Model.Data.Props2d[PropertyNumber];
            if (prop != null)
            {
                if (prop.mPlateType == Struct2DProp.PROP2DTYPE.LOAD)
                    return null;
                if (mat == null)
                    if (prop.mMatIndex > 0)
                        mat = Model.Data.Materials[prop.mMatIndex];
                if (thickness < tol)
                    thickness = prop.mBendThickness;
                if (thickness < tol)
                    thickness = prop.mThickness;
            }
            IfcMaterial material = null;
            if (mat != null)
                material = mat.ToIfcMaterial(mod.Database,convertHelper);
            IfcStructuralSurfaceMember member = new IfcStructuralSurfaceMember(mod, face, IfcStructuralSurfaceMemberTypeEnum.SHELL, thickness, material, ID, content) { Guid = Guid };
            IfcStructMember = member;
            setIfcAnalytic();
            return member;
        }
        /// <summary>
        /// Turns a surface member into building elements. Faces whose normal is within 5 degrees of
        /// Z are added to a group in storeys and give null. Faces within 5 degrees of vertical that
        /// are four-sided become walls, with the base and height found from the lowest edge.
        /// </summary>
        internal IfcBuiltElement ConvertSurfaceToIfc(IfcProduct host, IfcStructuralSurfaceMember surfaceMember, StructureModel.IfcObjectCache convertHelper, List<IfcStructuralSurfaceMember.StoreyFaces> storeys)
        {
            int pID = PropertyNumber;
            // Property numbers below 1, load properties and plates thinner than the database
            // tolerance give no elements.
            if (pID < 1)
                return null;
            Struct2DProp prop = Model.Data.Props2d[pID];
            Struct2dPropLoad loadProp = prop as Struct2dPropLoad;
            double tol = host.Database.Tolerance;
            if (loadProp != null)
                return null;
            if (prop != null && prop.mThickness < tol)
                return null;
            bool vert = false;
            List<IfcFace> faces = surfaceMember.Representation.Extract<IfcFace>();
            if (faces.Count == 0)
                return null;
            // The plane of the first face's outer bound decides the case for all faces, and the
            // height of its origin is used as the face elevation.
            Curve outline = faces[0].OuterBound.Bound.ToCurve(tol);
            Plane p = Plane.Unset;
            if (!outline.TryGetPlane(out p, 0.001 * host.Database.ScaleSI))
                return null;
            vert = p.Normal.IsParallelTo(Vector3d.ZAxis,5 * Math.PI / 180.0) != 0;
            bool horz = p.Normal.IsPerpendicularTo(Vector3d.ZAxis, 5 * Math.PI / 180.0);
            double elevation = p.Origin.Z;            
            if (vert)
            {
                foreach (IfcFace face in faces)
                {
                    IfcStructuralSurfaceMember.StoreyFaces storey = storeys[0];
                    // The first entry is taken whose successor lies more than 1 above the face
                    // elevation. This assumes storeys is non-empty and sorted by ascending elevation.
                    for (int i = 1; i < storeys.Count; i++ )
                    {
                        if (storeys[i].mStorey.Elevation > elevation + 1.0)
                            break;
                        storey = storeys[i];
                    }                                       
                    // Faces are collected per property into one connected face set per storey.
                    if (!storey.mFacesByProperty.ContainsKey(pID))
                    {
                        storey.mFacesByProperty.Add(pID, new IfcConnectedFaceSet(new List<IfcFace>() { face }));
                    }
                    else
                    {
                        storey.mFacesByProperty[pID].CfsFaces.Add(face);
                    }
                }
                return null;
            }
            else if (!horz)
                return null;
            // Only faces with a single bound of four corners (five points once closed) become
            // walls.
            foreach (IfcFace face in faces)
            {
                if (face.Bounds.Count != 1)
                    continue;
                Polyline bound = face.Bounds.First().Bound.Polyline(tol);
                if (bound.Count != 5)
                    continue;
                Point3d pt0 = bound[0];
                Point3d pt1 = bound[1];
                Point3d pt2 = bound[2];
                // The base edge is the lower pair of corners. For bound (0,0,0), (4,0,0), (4,0,3),
                // (0,0,3) the height is 3 and the base runs from the first to the second point.
                // Starting at the top corners instead, (0,0,3), (4,0,3), (4,0,0), (0,0,0), gives
                // height 3 and a base from (4,0,0) to (0,0,0).
                double height = pt2.Z - pt0.Z;
                if (pt2.Z < pt0.Z)
                {
                    height = pt0.Z - pt2.Z;
                    if (pt1.Z < bound[3].Z)
                    {
                        pt0 = pt1;
                        pt1 = pt2;
                    }
                    else
                    {
                        pt0 = pt2;
                        pt1 = bound[3];
                    }
                }
                else
                {
                    if (bound[3].Z < pt1.Z)
                    {
                        height = pt1.Z - bound[3].Z;
                        pt1 = pt0;
                        pt0 = bound[3];
                    }
                }
                IfcWallType type = null;
                if(!convertHelper.WallTypes.TryGetValue(prop.ID,out type))
                {
                    IfcMaterialLayer layer = prop.ToIfcMaterialLayer(host.Database,convertHelper);
                    if (layer == null)
                        return null;
                    type = new IfcWallType(prop.Name, new IfcMaterialLayerSet(layer, ""), IfcWallTypeEnum.STANDARD);
                    convertHelper.WallTypes[prop.ID] = type;
                }
                IfcWall wall = new IfcWall(host, type, new Line(pt0, pt1), height, -prop.mThickness / 2, true, null, new List<int>());
                // Each wall holds the surface member, and the method itself returns null.
                wall.AddMember(surfaceMember);
            }
            return null;
        }
        private Point3d GetNodePosition(int nodeRef) { return Model.Data.Nodes[nodeRef].Point; }

        /// <summary>
        /// The vertex comes from the node's IFC point connection, so nodes must be exported before
        /// surface members.
        /// </summary>
        private IfcVertexPoint GetNodeVertex(int nodeRef)
        {
            return Model.Data.Nodes[nodeRef].mIFCStructuralPointConnection.Vertex;
        }

        /// <summary>
        /// Attributes that setAtts applies to curve elements: end releases, end offsets, support
        /// and a coincidence tolerance.
        /// </summary>
        public class StructCurveElemAtts : StructObj.StructAtts
        {
            /// <summary>
            /// Defaults to true.
            /// </summary>
            public bool GlobalOffset
            {
                get { return globalOffset; }
                set { globalOffset = value; }
            }
            internal StructElementRelease ReleaseA = new StructElementRelease();
            internal StructElementRelease ReleaseB = new StructElementRelease();
            internal Vector3d OffsetA = Vector3d.Zero, OffsetB = Vector3d.Zero;
            internal double CoincTol;
            private bool globalOffset = true;
            public Strand7BeamSupport mSupport;

            public int mLowNodeID = 1;
            public StructCurveElemAtts(StructElem.StructCurveElemAtts atts):base(atts)
            {
                ReleaseA = atts.ReleaseA;
                ReleaseB = atts.ReleaseB;
                OffsetA = atts.OffsetA;
                OffsetB = atts.OffsetB;
                GlobalOffset = atts.GlobalOffset;
                mLowNodeID = atts.mLowNodeID;
                CoincTol = atts.CoincTol;
            }
            public StructCurveElemAtts() { }
            public StructCurveElemAtts(int lowID, string name, Color col, bool dummy, int lowNodeID, StructElementRelease rA, StructElementRelease rB, Vector3d offA, Vector3d offB, double coincTol)
                : base(lowID, name, 0, col, dummy)
            {
                mLowNodeID = lowNodeID;
                ReleaseA = rA;
                ReleaseB = rB;
                OffsetA = offA;
                OffsetB = offB;
                CoincTol = coincTol;
            }
        }

        /// <summary>
        /// Attributes for area and volume elements, applied through ApplyTo.
        /// </summary>
        public class StructFiniteElemAtts : StructObj.StructAtts
        {
            internal StructElementRelease[] Releases;
            internal Vector3d[] Offsets;
            public double mCoincTol;
            public double mAngle;
            internal bool IsQuadratic;
            public int mLowNodeID = 1;
            private ZenviNia.Structure.STRAND7.Strand7FaceSupport faceSupport;
            public ZenviNia.Structure.STRAND7.Strand7FaceSupport FaceSupport
            {
                get { return faceSupport; }
                set { faceSupport = value; }
            }

            public StructFiniteElemAtts() { }
            public StructFiniteElemAtts(int lowID, string name, int group, Color col, bool dummy, int lowNodeID, StructElementRelease[] releases, Vector3d[] offsets, double coincTol, double angle)
                : base(lowID, name, group, col, dummy)
            {
                mLowNodeID = lowNodeID;
                Releases = releases;
                Offsets = offsets;
                mCoincTol = coincTol;
                mAngle = angle;
            }
            public StructFiniteElemAtts(int lowID, string name, int group, Color col, bool dummy, int lowNodeID, StructElementRelease[] releases, Vector3d[] offsets, double coincTol, double angle, bool quadraticElems)
                : base(lowID, name, group, col, dummy)
            {
                mLowNodeID = lowNodeID;
                Releases = releases;
                Offsets = offsets;
                mCoincTol = coincTol;
                mAngle = angle;
                IsQuadratic = quadraticElems;
            }
            /// <summary>
            /// Offsets become one AxisVectors entry per NodeCount slot, zero where Offsets runs
            /// short: NodeCount 4 with two offsets gives (o0, o1, 0, 0). The Releases array
            /// reference is shared with the element, not copied, and Name is set even when it is
            /// empty.
            /// </summary>
            internal void ApplyTo(StructElem se)
            {
                if (Offsets != null)
                {
                    se.AxisVectors = new Vector3d[se.NodeCount];
                    for (int k = 0; k < se.NodeCount; k++)
                        se.AxisVectors[k] = (k >= Offsets.Length ? Vector3d.Zero : Offsets[k]);
                }
                if (Releases != null)
                    se.Releases = Releases;
                se.Color = Color;
                se.Name = Name;
            }
        }

        /// <summary>
        /// Axis choice parsed from text. Each table string is compared case-insensitively in turn,
        /// a later match wins, and no match leaves NA. ToString maps each axis to its own output
        /// string and NA to a default one.
        /// </summary>
        internal class OrientationAxis
        {
            public enum AXIS { X, Y, Z, NEGX, NEGY, NEGZ, NA }
            internal AXIS mAxis = AXIS.NA;
            internal OrientationAxis(string str)
            {
                if (string.Compare(EmbeddedStringTable.LookupString(13357), str, true) == 0)
                    mAxis = OrientationAxis.AXIS.X;
                if (string.Compare(EmbeddedStringTable.LookupString(13345), str, true) == 0)
                    mAxis = OrientationAxis.AXIS.Y;
                if (string.Compare(EmbeddedStringTable.LookupString(13351), str, true) == 0)
                    mAxis = OrientationAxis.AXIS.Z;
                if (string.Compare(EmbeddedStringTable.LookupString(13763), str, true) == 0)
                    mAxis = OrientationAxis.AXIS.NEGX;
                if (string.Compare(EmbeddedStringTable.LookupString(13766), str, true) == 0)
                    mAxis = OrientationAxis.AXIS.NEGY;
                if (string.Compare(EmbeddedStringTable.LookupString(13779), str, true) == 0)
                    mAxis = OrientationAxis.AXIS.NEGZ;
            }
            public override string ToString()
            {
                switch (mAxis)
                {
                    case OrientationAxis.AXIS.X:
                        return EmbeddedStringTable.LookupString(13714);
                    case OrientationAxis.AXIS.Y:
                        return EmbeddedStringTable.LookupString(13655);
                    case OrientationAxis.AXIS.Z:
                        return EmbeddedStringTable.LookupString(13675);
                    case OrientationAxis.AXIS.NEGX:
                        return EmbeddedStringTable.LookupString(13679);
                    case OrientationAxis.AXIS.NEGY:
                        return EmbeddedStringTable.LookupString(13666);
                    case OrientationAxis.AXIS.NEGZ:
                        return EmbeddedStringTable.LookupString(13665);
                }
                return EmbeddedStringTable.LookupString(13668);
            }
        }
        /// <summary>
        /// Reference line for profile scaling in DrawSolid, set by TryApplyDefinition.
        /// </summary>
        internal enum Justify { Mid, Top, Bottom }
        internal class ElemRecord
        {
            internal string Label;
            internal List<string> FirstList, SecondList;
            internal ElemRecord(string label) { Label = label; }
        }

        internal class ParamSet
        {
            internal int Ordinal;
            internal List<double> Starts = new List<double>();
            internal List<double> Ends = new List<double>();
            internal ParamSet(int ordinal) { Ordinal = ordinal; }
        }
        protected enum POS { CENT, ABOV, BELO }
    }
}
