/*
 * Reads and writes Strand7 beam records as tab-separated text, and builds tapered Rhino solids for
 * pinned beams. Parse turns a token list into a Strand7Beam with its index, IDs, property and end
 * nodes. mParseSignature then changes a beam that is already stored in the model at the given
 * index: it marks the beam pinned and sets its end-scaling ratios. ToString writes the beam back
 * with orientation, release and support records. When OrientNode or RotationAngle is set, a
 * positive orientation node is folded into the rotation angle, and mAddIfc uses the section and
 * the ratios to loft the solid.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

using ZenviNia.Ifc;
using ZenviNia.Geometry;
using ZenviNia.Structure.STRAND7.Grasshopper;
using ZenviNia.Structure.STRAND7;
using System.Linq;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;

namespace ZenviNia.Structure.STRAND7
{
    public class Strand7Elem : StructElem
    {
        /// <summary>
        /// Written as the second numeric field by ToString and read from token 2 by Parse, separate
        /// from the element index.
        /// </summary>
        public int mStr7ID;
        public Strand7Elem() : base()
        {
        }

        internal Strand7Elem(IStructElement el) : base(el)
        {
        }

        internal Strand7Elem(int index) : base(index, 0, 0, 0)
        {
        }

        internal Strand7Elem(int index, int loc, int region, int group) :base(index, loc, region, group)
        {
        }


        internal Strand7Elem(int index,int prop, int[] conn) : base(index, prop, conn)
        {
        }


        
        /// <summary>
        /// Hands the result of ee.cbd to the token-list overload.
        /// </summary>
        internal static new Strand7Elem Parse(string strDef, StructureAnalysisModel m)
        {
            return Parse(ee.cbd(strDef), m);
        }

        /// <summary>
        /// An empty list gives null; anything else is passed to the beam parser, so this only ever
        /// returns a Strand7Beam or null.
        /// </summary>
        internal static new Strand7Elem Parse(List<string> strs, StructureAnalysisModel mod)
        {
            if (strs.Count < 1)
                return null;

            
            return Strand7Beam.Parse(strs, mod);
        }
    }

    public class Strand7Beam : Strand7Elem, IStructBeam
    {
        internal bool mbPinned = false;
        internal Strand7BeamSupport mSupport;
        internal StructPropSec.Section_Analysis mSectionAnalysis;

        /// <summary>
        /// Both setters store the value first and then re-run _analyzeOrientation, so setting an
        /// orientation node with a non-zero angle converts the node into an extra angle and clears
        /// it.
        /// </summary>
        public override int OrientNode
        {
            set
            {
                base.OrientNode = value;
                _analyzeOrientation();
            }
        }
        public override double RotationAngle
        {
            set
            {
                base.RotationAngle = value;
                _analyzeOrientation();
            }
        }

        public Strand7Beam() { 
            _analyzeOrientation();
        }
        internal Strand7Beam(IStructBeam b) : base(b)
        {
        }

        internal Strand7Beam (IStructElement el) : base(el) { }
        internal Strand7Beam (int index) : base(index)
        {
        }

        internal Strand7Beam(int index, int loc, int region, int group) : base(index, loc, region, group)
        {
        }


        /// <summary>
        /// Only acts when both the orientation node is positive and the angle is non-zero; with a
        /// zero angle the node is kept as it is. It builds two temporary beams over the same nodes,
        /// one without and one with the orientation node, and measures the angle between their
        /// orientation planes. That angle, converted with ggBasic.RADIANS_TO_DEGREES, is added to
        /// the stored angle. Writing through base avoids re-entering these setters, and resetting
        /// the node to 0 stops the angle from being added twice.
        /// </summary>
        private void _analyzeOrientation()
        {
            //Strand7 orientation never 'local' change to new axis
            int iOrientNode = OrientNode;
            if (iOrientNode > 0)
            {
                if (RotationAngle == 0)
                    return;
                Strand7Beam b1 = new Strand7Beam(0, 0, ConnectedNodes[0], ConnectedNodes[1]);
                Strand7Beam b2 = new Strand7Beam(0, 0, ConnectedNodes[0], ConnectedNodes[1]);
                // Setting OrientNode on b2 runs _analyzeOrientation on b2, but its angle is still
                // zero there, so it returns at once and b2 keeps the node.
                b2.OrientNode = OrientNode;
                Plane p1 = b1.OrientationPlane();
                Plane p2 = b2.OrientationPlane();
                double angle = BasicOpenNurbs.calcAngleBetweenVectors(p2.XAxis, p1.YAxis, p2.YAxis);
                base.RotationAngle = RotationAngle + angle * ggBasic.RADIANS_TO_DEGREES;
                base.OrientNode = 0;
            }
        }

        internal static Strand7Beam mCreate(int index)
        {
            return new Strand7Beam(index);
        }

        internal static new Strand7Beam Parse(string strDef, StructureAnalysisModel m)
        {
            return Parse(ee.cbd(strDef), m);
        }

        /// <summary>
        /// Token 0 must start with "beam", checked without regard to case. If it has a fifth
        /// character, that character must be a digit, otherwise the result is null. The remaining
        /// tokens are read by position: 1 index, 2 mStr7ID, 3 Entity, 4 Prop, 5 and 6 end nodes,
        /// and 7 the orientation node when token 0 ends in "releases". For example, tokens Beam 3
        /// 12 1 2 10 11 give index 3, mStr7ID 12, Entity 1, Prop 2 and nodes 10 and 11. Too few
        /// tokens or non-integer text throws.
        /// </summary>
        internal static new Strand7Beam Parse(List<string> strs, StructureAnalysisModel mod)
        {
            const string beamStartStr = "Beam";
            int numTokens = strs.Count;
            if (numTokens >= 1)
            {
                string type = strs[0].ToLower();
                string str = type;
                if (string.IsNullOrEmpty(str))
                    return null;
                if (str.Length < 4 || string.Compare(str.Substring(0, 4), beamStartStr, true) != 0)
                {
                    return null;
                }

                if (str.Length >= 5 && (!Char.IsDigit(str[4])))
                    return null;
                Strand7Beam b = new Strand7Beam(int.Parse(strs[1]));
                b.mStr7ID = int.Parse(strs[2]);
                b.Entity = int.Parse(strs[3]);
                b.Prop = int.Parse(strs[4]);
                b.ConnectedNodes = new int[]
                {
                    int.Parse( strs[5]),
                    int.Parse( strs[6])
                };
                if (type.EndsWith("releases"))
                    b.OrientNode = int.Parse(strs[7]);
                return b;
            }

            return null;
        }

        /// <summary>
        /// Token 0 must equal "Signature" without regard to case. Token 1 indexes m.mModel.mBeams,
        /// so that beam must already be there. Token 4 equal to exactly "yes" selects the width
        /// ratios; any other value selects the depth ratios. Tokens 2 and 3 are the start and end
        /// ratios, and token 5 is the location.
        /// </summary>
        internal static bool mParseSignature(StructureAnalysisModel m,  List<string> strs)
        {
            const string sigStr = "Signature";
            int numTokens = strs.Count;
            if (numTokens >= 1)
            {
                if (string.Compare(strs[0], sigStr, true) != 0)
                    return false;

                int index = int.Parse(strs[1]);
                Strand7Beam b = m.mModel.mBeams[index];
                // The beam is flagged pinned before either branch runs, so every accepted
                // Signature line makes mAddIfc build the lofted solid.
                b.mbPinned = true;

                if (strs[4] == "yes")
                {
                    b.widthRatio = double.Parse(strs[2], ggBasic.niDOT);
                    b.widthRatio2 = double.Parse(strs[3], ggBasic.niDOT);
                    // "Top" gives 0 and "Middle" gives 1; any other text, including wrong case,
                    // gives 2, matching the gnLocation values.
                    b.widthLocation2 = (gnLocation)(strs[5] == "Top" ? 0 : (strs[5] == "Middle" ? 1 : 2));
                    return true;
                }
                else
                {
                    b.depthRatio = double.Parse(strs[2], ggBasic.niDOT);
                }
                // The width branch has already returned, so these end settings are reached only on
                // the depth path.
                b.depthRatio2 = double.Parse(strs[3], ggBasic.niDOT);
                b.depthLocation2 = (gnLocation)(strs[5] == "Top" ? 0 : (strs[5] == "Middle" ? 1 : 2));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The header becomes "Beam RELEASES" when an orientation node is set, and that node is
        /// then appended after the two end nodes.
        /// </summary>
        public override string ToString(double version)
        {
            string str = "Beam";

            if (OrientNode != 0)
                str += " RELEASES\t";
            else
                str += "\t";

            str += Group.ToString() + "\t" + mStr7ID.ToString() + "\t" + Entity.ToString() + "\t" + Prop.ToString() + "\t" + ConnectedNodes[0].ToString() + "\t" + ConnectedNodes[1].ToString();
            if (OrientNode != 0)
            {
                str += "\t" + OrientNode.ToString();
            }
            double tol = 0.001;
            // Angles within 0.001 of 0 or 360 count as no rotation; for example 359.9995 writes
            // nothing, and 45.12345 writes 45.123.
            if (Math.Abs(RotationAngle) > tol && Math.Abs(RotationAngle - 360) > tol)
            {
                str += "\tOrient\t" + Group.ToString() + (version > 7.2 ? "\t" : "\t");
                str += Math.Round(RotationAngle, 3).ToString(ggBasic.niDOT);
            }
            // Only the first local Y vector is used, and only when it is set and non-zero.
            if (localYVector != null && localYVector[0] != Vector3d.Unset && localYVector[0].Length != 0)
            {
                Vector3d v = localYVector[0];

                Vector3d v2 = new Vector3d(v.X, v.Y, v.Z);
                Node n1 = gm.mModel.mNodes[ConnectedNodes[0]];
                Node n2 = gm.mModel.mNodes[ConnectedNodes[1]];
                Plane p1 = new Strand7Beam(-1,0, ConnectedNodes[0], ConnectedNodes[1]).OrientationPlane();
                // The origin is moved to zero so the change of basis only rotates the vector into
                // the beam's plane axes. The plane's Y and Z components are then written as the
                // orientation.
                p1.Origin = new Point3d();
                Transform t = Transform.ChangeBasis(Plane.WorldXY, p1);
                v2.Transform(t);

                str += "\tOrient\t" + Group.ToString() +  "\t" + v2.Y.ToString(ggBasic.niDOT) + "\t" + v2.Z.ToString(ggBasic.niDOT);
            }

            // Index 0 is the start end and index 1 the end. Translational flags y, z and x are
            // written as Fx, Fy and Fz, and rotational flags yy, zz and xx as Mxx, Myy and Mzz.
            // Each group of flags gets its own Release record only when at least one flag in that
            // group is set.
            if (released != null)
            {
                if (released[0].y || released[0].z || released[0].x)
                {
                    str += "\tRelease\t" + Group.ToString() + (version > 7.2 ? "\t" : "") + "\"Start\"\t\"P\"" ;
                    if (released[0].y)
                        str += "\t\"Fx\"";
                    if (released[0].z)
                        str += "\t\"Fy\"";
                    if (released[0].x)
                        str += "\t\"Fz\"";

                    str += "\t\"End\"";
                }
                if (released[0].yy || released[0].zz || released[0].xx)
                {
                    str += "\tRelease\t" + Group.ToString() + (version > 7.2 ? "\t" : "") + "\"Start\"\t\"P\"" ;
                    if (released[0].yy)
                        str += "\t\"Mxx\"";
                    if (released[0].zz)
                        str += "\t\"Myy\"";
                    if (released[0].xx)
                        str += "\t\"Mzz\"";
                    str += "\t\"End\"";
                }
                if (released[1].y || released[1].z || released[1].x)
                {
                    str += "\tRelease\t" + Group.ToString() + (version > 7.2 ? "\t" : "") + "\"End\"\t\"P\"" ;
                    if (released[1].y)
                        str += "\t\"Fx\"";
                    if (released[1].z)
                        str += "\t\"Fy\"";
                    if (released[1].x)
                        str += "\t\"Fz\"";
                    str += "\t\"End\"";
                }
                if (released[1].yy || released[1].zz || released[1].xx)
                {
                    str += "\tRelease\t" + Group.ToString() + (version > 7.2 ? "\t" : "") + "\"End\"\t\"P\"" ;
                    if (released[1].yy)
                        str += "\t\"Mxx\"";
                    if (released[1].zz)
                        str += "\t\"Myy\"";
                    if (released[1].xx)
                        str += "\t\"Mzz\"";
                    str += "\t\"End\"";
                }
            }
            // The support goes on a new line, with the beam's Group passed as the support record's
            // id.
            if (mSupport != null)
                str += "\nNodeSupport\t" + mSupport.ToString(version, Group) + "\t\"End\"" ;

            
            return str;
        }

        /// <summary>
        /// A cable section maps to CABLE and a truss section to PIN_JOINED_MEMBER; all other
        /// sections use the base mapping.
        /// </summary>
        internal override IfcStructuralCurveMemberTypeEnum mGetIfcStructuralCurveMemberTypeEnum(ref string name)
        {
            STRAND7Sect prop = gm.mModel.mSectsDict[Prop];
            if (prop is STRAND7Sect s && s.mPropType == STRAND7Sect.PropType.CableProp)
                return IfcStructuralCurveMemberTypeEnum.CABLE;
            if (prop is STRAND7Sect t && t.mPropType == STRAND7Sect.PropType.TrussProp)
                return IfcStructuralCurveMemberTypeEnum.PIN_JOINED_MEMBER;
            return base.mGetIfcStructuralCurveMemberTypeEnum(ref name);
        }

        internal enum gnLocation
        {
            Top = 0,
            Middle = 1,
            Bottom = 2
        }

        /// <summary>
        /// All ratios default to 1.0, so mAddIfc skips scaling until a Signature line changes them.
        /// The suffix-less ratios apply at the start and the "2" ratios at the end.
        /// </summary>
        internal double widthRatio = 1.0;
        internal double depthRatio = 1.0;
        internal double widthRatio2 = 1.0;
        internal double depthRatio2 = 1.0;
        internal gnLocation depthLocation2 = gnLocation.Middle;
        internal gnLocation widthLocation2 = gnLocation.Middle;

        /// <summary>
        /// Beams that are not pinned use the base geometry. Every exit from this method returns
        /// Group, including when the section or its profile is missing.
        /// </summary>
        internal override int mAddIfc(RhinoDoc doc)
        {
            if (!mbPinned)
                return base.mAddIfc(doc);

            STRAND7Sect prop = gm.mModel.mSectsDict[Prop];
            if (prop == null)
                return Group;
            LineCurve crv = new LineCurve(mPointAtEnd(0), mPointAtEnd(1));
            crv.Transform(GGRhino.GGRhino.mXformToCAD);
            Plane p = OrientationPlane();

            if (!prop.mbInited)
                prop.initSection(true);

            if (prop.mSect == null)
                return Group;
            // The section profile is placed at the start of the line and then copied to the end by
            // the line's full length, giving the two loft sections.
            Curve c1 = (prop.mSect.mRepresentCurve(crv, crv.Domain.Min, p.Origin + p.ZAxis, 0, IfcCardinalPointReference.MID, true, true)) as Curve;
            Curve c2 = c1.DuplicateCurve();
            c2.Transform(Transform.Translation(crv.PointAtEnd - crv.PointAtStart));
            // Each end is scaled with its own ratio along the plane's Z axis. Middle keeps the
            // plane through the beam axis fixed. Top and Bottom instead fix a plane shifted by
            // plus or minus half of getDepth().
            if (widthRatio != 1 || widthRatio2 != 1)
            {
                if (widthLocation2 == gnLocation.Middle) {
                    c1.Transform(Transform.Scale(p, 1.0, 1.0, widthRatio));
                    c2.Transform(Transform.Scale(new Plane(crv.PointAtEnd, p.XAxis, p.YAxis), 1.0, 1.0, widthRatio2));
                }
                else
                {
                    Vector3d disp = p.ZAxis;
                    disp.Unitize();
                    disp = disp * prop.mSect.getDepth() / 2;
                    if (widthLocation2 == gnLocation.Top)
                    {
                        c1.Transform(Transform.Scale(new Plane(p.Origin + disp, p.XAxis, p.YAxis), 1.0, 1.0, widthRatio));
                        c2.Transform(Transform.Scale(new Plane(crv.PointAtEnd + disp, p.XAxis, p.YAxis), 1.0, 1.0, widthRatio2));
                    }
                    else
                    {
                        c1.Transform(Transform.Scale(new Plane(p.Origin - disp, p.XAxis, p.YAxis), 1.0, 1.0, widthRatio));
                        c2.Transform(Transform.Scale(new Plane(crv.PointAtEnd - disp, p.XAxis, p.YAxis), 1.0, 1.0, widthRatio2));
                    }
                }
            }

            // Same scheme along the plane's Y axis, using the depth ratios. Here Top and Bottom
            // shift by half of getWidth().
            if (depthRatio != 1 || depthRatio2 != 1)
            {
                if (depthLocation2 == gnLocation.Middle)
                {
                    c1.Transform(Transform.Scale(p, 1.0, depthRatio, 1.0));
                    c2.Transform(Transform.Scale(new Plane(crv.PointAtEnd, p.XAxis, p.YAxis), 1.0, depthRatio2, 1.0));
                }
                else
                {
                    Vector3d disp = p.YAxis;
                    disp.Unitize();
                    disp = disp * prop.mSect.getWidth() / 2;
                    if (depthLocation2 == gnLocation.Top)
                    {
                        c1.Transform(Transform.Scale(new Plane(p.Origin + disp, p.XAxis, p.YAxis), 1.0, depthRatio, 1.0));
                        c2.Transform(Transform.Scale(new Plane(crv.PointAtEnd + disp, p.XAxis, p.YAxis), 1.0, depthRatio2, 1.0));
                    }
                    else
                    {
                        c1.Transform(Transform.Scale(new Plane(p.Origin - disp, p.XAxis, p.YAxis), 1.0, depthRatio, 1.0));
                        c2.Transform(Transform.Scale(new Plane(crv.PointAtEnd - disp, p.XAxis, p.YAxis), 1.0, depthRatio2, 1.0));
                    }
                }
            }
            // If the loft fails, nothing is added. If capping the ends fails, the open loft is
            // added instead.
            Brep[] b = Brep.CreateFromLoft(new Curve[] { c1, c2 }, Point3d.Unset, Point3d.Unset, Rhino.Geometry.LoftType.Normal, false);
            if (b != null && b.Length > 0)
            {
                Brep bb = b[0].CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (bb == null)
                    bb = b[0];
                ObjectAttributes ro = mGetAttributes(doc, Group);
                ro.LayerIndex = prop.get3DLayer(doc);
                RhinoDoc.ActiveDoc.Objects.AddBrep(bb, ro);

                // The added object is looked up by the element's Guid, and the element's Id is
                // stored on it as the default-style user string.
                var obj = RhinoDoc.ActiveDoc.Objects.Find(Guid);
                if (obj != null)
                {
                    var obj2 = obj.Attributes.Duplicate();
                    obj2.SetUserString(ConstantsGH.DEFAULTSTYLE, Id.ToString());
                    obj2.LayerIndex = obj2.LayerIndex;
                    RhinoDoc.ActiveDoc.Objects.ModifyAttributes(obj, obj2, true);
                }
            }
            return Group;
        }

        /// <summary>
        /// Besides the base attributes, this also copies the support, which ToString later writes.
        /// </summary>
        internal override void setAtts(StructCurveElemAtts a)
        {
            base.setAtts(a);
            mSupport = a.mSupport;
        }
    }
}
