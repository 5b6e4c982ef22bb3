using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Ifc;

namespace ZenviNia.Structure.Props
{
    /// <summary>
    /// Beam section property: the section constants and profile shape (StructProperty), how the
    /// profile sits on the member axis (IP) and how members of this section are drawn (Settings).
    /// Profile geometry is built in model units: a profile lies in the plane across the member,
    /// local y across and z up, and members run along local x.
    /// </summary>
    [Serializable]
    public partial class StructPropSec : StructProp
    {
        /// <summary>Kind of section.</summary>
        public enum TYPE { Generic }
        /// <summary>How a section property that stands for a plate strip carries load.</summary>
        public enum PlateType { Membrane }

        /// <summary>
        /// Settings a section is allocated with: the id wanted, the tolerance for reading a profile
        /// from geometry, and how members of the section are drawn (as solids, fixed to rigid,
        /// tapered at the start and/or end by the taper ratio, as non-structural mass only,
        /// extended before the start and after the end).
        /// </summary>
        [Serializable]
        public class Parameters
        {
            public int UserProID;
            public double UserTolerance;
            public TYPE Type = TYPE.Generic;
            public string Catalogue;
            public Color Color = Color.Empty;
            public PlateType Plate = PlateType.Membrane;
            internal bool DrawSolid = true, FixedToRigid, Tapered, TaperStart, TaperEnd, NonStructuralMass;
            internal double StartExtension, EndExtension, TaperRatio = 1;
            public Parameters() { }
            public Parameters(int userProID, TYPE type, string catalogue, bool drawSolid, double startExtension, double endExtension, Color color, PlateType plate, bool fixedToRigid)
            {
                UserProID = userProID;
                Type = type;
                Catalogue = catalogue;
                DrawSolid = drawSolid;
                StartExtension = startExtension;
                EndExtension = endExtension;
                Color = color;
                Plate = plate;
                FixedToRigid = fixedToRigid;
            }
            internal Parameters Duplicate() { return (Parameters)MemberwiseClone(); }
        }

        /// <summary>
        /// Factors applied to the section constants of one member in the analysis (1 = as the
        /// section has it): area, second moments, torsion, shear areas and mass.
        /// </summary>
        [Serializable]
        public class Section_Analysis
        {
            internal double AreaFactor = 1, Bending1Factor = 1, Bending2Factor = 1, TorsionFactor = 1, Shear1Factor = 1, Shear2Factor = 1, MassFactor = 1;
        }

        /// <summary>Section constants and profile shape.</summary>
        public StructBaseProperties StructProperty;
        /// <summary>Profile definition text (library name or shape), "EXP" for explicit constants.</summary>
        public string Def = "";
        /// <summary>Where the member axis meets the profile.</summary>
        public InsertPoint IP = InsertPoint.DEFAULT;
        /// <summary>The constants were given explicitly.</summary>
        public bool mIsExplicit;
        /// <summary>The constants were integrated from a profile drawn in CAD.</summary>
        public bool m_integrated;
        /// <summary>Drawn solids are closed at their ends.</summary>
        public bool Cap = true;
        /// <summary>Drawn profiles keep their root fillets.</summary>
        public bool Fillets = true;
        /// <summary>Drawing settings.</summary>
        internal Parameters Settings = new Parameters();
        /// <summary>The profile has been set up from the definition (initSection ran).</summary>
        internal bool IsInitialised;
        /// <summary>The profile is to be read from the definition text rather than from dimensions.</summary>
        internal bool FromDefinition;

        public StructPropSec() { }
        internal StructPropSec(int id) : base(id) { }
        internal StructPropSec(int id, string name) : base(id, name) { }
        internal StructPropSec(int id, string name, StructMaterial mat, Parameters prms) : base(id, name, mat)
        {
            if (prms != null)
            {
                Settings = prms.Duplicate();
                if (prms.Color != Color.Empty)
                    mColor = prms.Color;
            }
        }
        internal StructPropSec(StructPropSec other) : base(other)
        {
            if (other == null)
                return;
            StructProperty = other.StructProperty?.Duplicate();
            Def = other.Def;
            IP = other.IP;
            mIsExplicit = other.mIsExplicit;
            m_integrated = other.m_integrated;
            Cap = other.Cap;
            Fillets = other.Fillets;
            Settings = other.Settings.Duplicate();
            IsInitialised = other.IsInitialised;
            FromDefinition = other.FromDefinition;
        }

        /// <summary>
        /// Sets up the profile: when it is to come from the definition text (or force is set and
        /// there is none yet) the text is read; the constants of a shape are then kept as given.
        /// </summary>
        internal void initSection(bool force)
        {
            if ((FromDefinition || (force && StructProperty == null)) && !string.IsNullOrEmpty(Def))
            {
                StructBaseProperties bp = StructBaseProperties.Parse(Def);
                if (bp != null)
                {
                    if (StructProperty != null)
                        bp.TakeConstants(StructProperty);
                    StructProperty = bp;
                }
                FromDefinition = false;
            }
            IsInitialised = true;
        }

        /// <summary>Takes a profile and names the section after it. False without a profile.</summary>
        internal bool setSectionProperties(StructBaseProperties profile, string name, int count)
        {
            if (profile == null)
            {
                if (string.IsNullOrEmpty(name))
                    return false;
                profile = StructBaseProperties.Parse(name);
                if (profile == null)
                    return false;
            }
            StructProperty = profile;
            if (!string.IsNullOrEmpty(name))
            {
                Def = name;
                if (string.IsNullOrEmpty(mName))
                    mName = profile.Title;
            }
            IsInitialised = true;
            return true;
        }

        /// <summary>
        /// Integrates the constants of a profile drawn in CAD: a closed planar curve, or a planar
        /// surface whose outer edges are taken. Coordinates are converted to model units. The
        /// profile is kept for drawing. False when the geometry gives no closed planar outline.
        /// </summary>
        internal bool setSectionPropertiesUsingRhino(GeometryBase geom, double tol, double angleTol)
        {
            if (geom == null)
                return false;
            List<Curve> curves = new List<Curve>();
            if (geom is Curve)
                curves.Add((Curve)geom);
            else if (geom is Brep && ((Brep)geom).Faces.Count > 0)
            {
                // The outer loop of the first face, then its holes.
                foreach (BrepLoop loop in ((Brep)geom).Faces[0].Loops)
                {
                    Curve c = loop.To3dCurve();
                    if (c != null)
                        curves.Add(c);
                }
            }
            if (curves.Count == 0)
                return false;
            Plane plane;
            if (!curves[0].IsClosed || !curves[0].TryGetPlane(out plane, tol))
                return false;
            // The profile's y axis follows world X (world Y for a profile across X), z is at
            // right angles to it in the profile's plane.
            Vector3d n = plane.Normal;
            Vector3d xdir = Vector3d.XAxis - (Vector3d.XAxis * n) * n;
            if (xdir.IsTiny(1e-9))
                xdir = Vector3d.YAxis - (Vector3d.YAxis * n) * n;
            plane = new Plane(plane.Origin, xdir, Vector3d.CrossProduct(n, xdir));
            double scale = GGRhino.GGRhino.mScaleFromCAD;
            Transform toLocal = Transform.ChangeBasis(Plane.WorldXY, plane);
            List<List<Point2d>> loops = new List<List<Point2d>>();
            foreach (Curve c in curves)
            {
                if (!c.IsClosed)
                    continue;
                List<Point2d> loop = new List<Point2d>();
                foreach (Point3d p in SamplePoints(c))
                {
                    Point3d q = p;
                    q.Transform(toLocal);
                    loop.Add(new Point2d(q.X * scale, q.Y * scale));
                }
                if (loop.Count > 2)
                    loops.Add(loop);
            }
            if (loops.Count == 0)
                return false;
            // The largest outline is the outer one, the others are holes.
            loops = loops.OrderByDescending(l => Math.Abs(StructPolygonProperties.SignedArea(l))).ToList();
            StructPolygonProperties prop = new StructPolygonProperties(mName, loops);
            if (prop.A <= 0)
                return false;
            StructProperty = prop;
            m_integrated = true;
            IsInitialised = true;
            return true;
        }
        private static List<Point3d> SamplePoints(Curve c)
        {
            Polyline pl;
            if (c.TryGetPolyline(out pl))
            {
                List<Point3d> pts = pl.ToList();
                if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) < 1e-12)
                    pts.RemoveAt(pts.Count - 1);
                return pts;
            }
            double[] ts = c.DivideByCount(64, false);
            List<Point3d> ret = new List<Point3d>();
            if (ts != null)
                foreach (double t in ts)
                    ret.Add(c.PointAt(t));
            return ret;
        }

        #region Profile geometry
        /// <summary>Insertion point a cardinal point stands for; an unset one takes the section's own.</summary>
        internal InsertPoint ToInsertPoint(IfcCardinalPointReference cardinalPoint)
        {
            InsertPoint ip;
            if (Enum.TryParse(cardinalPoint.ToString(), true, out ip) && ip != InsertPoint.DEFAULT && Enum.IsDefined(typeof(InsertPoint), ip))
                return ip;
            return IP;
        }

        /// <summary>Outer profile in the plane across the member (world YZ), null without a shape.</summary>
        internal Curve GetOuterProfile()
        {
            if (StructProperty == null)
                return null;
            return StructProperty.getOuterProfileCurveSI(IP, true);
        }

        /// <summary>Profile outlines in the plane across the member (world YZ): the outer one first, then the holes.</summary>
        internal List<Curve> GetProfileCurves(IfcCardinalPointReference cardinalPoint)
        {
            List<List<Point2d>> loops = StructProperty?.PlacedLoops(ToInsertPoint(cardinalPoint));
            if (loops == null)
                return null;
            return loops.Select(l => (Curve)StructBaseProperties.LoopCurve(l, q => new Point3d(0, q.X, q.Y), true)).ToList();
        }

        /// <summary>Mesh of the member surface over a unit length along x: side faces of every outline.</summary>
        internal Mesh GetUnitMesh(IfcCardinalPointReference cardinalPoint)
        {
            List<List<Point2d>> loops = StructProperty?.PlacedLoops(ToInsertPoint(cardinalPoint));
            if (loops == null)
                return null;
            Mesh m = new Mesh();
            foreach (List<Point2d> loop in loops)
            {
                int n = loop.Count, first = m.Vertices.Count;
                foreach (Point2d q in loop)
                {
                    m.Vertices.Add(new Point3d(0, q.X, q.Y));
                    m.Vertices.Add(new Point3d(1, q.X, q.Y));
                }
                for (int i = 0; i < n; i++)
                {
                    int a = first + 2 * i, b = first + 2 * ((i + 1) % n);
                    m.Faces.AddFace(a, b, b + 1, a + 1);
                }
            }
            m.Normals.ComputeNormals();
            return m;
        }

        /// <summary>Solid of the member over a unit length along x, closed at its ends.</summary>
        internal Brep GetUnitSolid(IfcCardinalPointReference cardinalPoint)
        {
            List<List<Point2d>> loops = StructProperty?.PlacedLoops(ToInsertPoint(cardinalPoint));
            if (loops == null)
                return null;
            Curve c0 = StructBaseProperties.LoopCurve(loops[0], q => new Point3d(0, q.X, q.Y), true);
            Curve c1 = StructBaseProperties.LoopCurve(loops[0], q => new Point3d(1, q.X, q.Y), true);
            return Loft(new List<Curve>() { c0, c1 }, Cap, 0.0001);
        }

        /// <summary>Frame of the section at parameter t: x along the tangent, z towards the orientation point, then turned by angle degrees about x.</summary>
        internal static Plane SectionFrame(Curve c, double t, Point3d orient, double angle)
        {
            Point3d o = c.PointAt(t);
            Vector3d x = c.TangentAt(t);
            x.Unitize();
            Vector3d r = orient.IsValid ? orient - o : Vector3d.ZAxis;
            Vector3d z = r - (r * x) * x;
            if (z.IsTiny(1e-9))
            {
                Vector3d alt = Math.Abs(x * Vector3d.ZAxis) > 0.999 ? Vector3d.XAxis : Vector3d.ZAxis;
                z = alt - (alt * x) * x;
            }
            z.Unitize();
            Vector3d y = Vector3d.CrossProduct(z, x);
            if (!double.IsNaN(angle) && Math.Abs(angle) > 1e-9)
            {
                Transform rot = Transform.Rotation(angle * ggBasic.DEGREES_TO_RADIANS, x, Point3d.Origin);
                y.Transform(rot);
            }
            return new Plane(o, x, y);
        }
        /// <summary>Outer profile of p placed on the curve at parameter t, as a closed polyline.</summary>
        internal static GeometryBase PlaceProfile(StructBaseProperties p, Curve c, double t, Point3d orient, double angle, IfcCardinalPointReference cardinalPoint, bool closed, bool outerOnly)
        {
            if (p == null || c == null)
                return null;
            InsertPoint ip;
            if (!Enum.TryParse(cardinalPoint.ToString(), true, out ip) || !Enum.IsDefined(typeof(InsertPoint), ip))
                ip = InsertPoint.MID;
            List<List<Point2d>> loops = p.PlacedLoops(ip);
            if (loops == null)
                return null;
            Plane f = SectionFrame(c, t, orient, angle);
            return StructBaseProperties.LoopCurve(loops[0], q => f.Origin + q.X * f.YAxis + q.Y * f.ZAxis, closed);
        }
        /// <summary>Outer profile at the start of the curve.</summary>
        internal Curve GetStartProfile(Curve c, Point3d orient, double angle)
        {
            if (c == null)
                return null;
            return PlaceProfile(StructProperty, c, c.Domain.Min, orient, angle, default(IfcCardinalPointReference), true, true) as Curve;
        }
        /// <summary>Solid swept along the curve, closed at its ends when Cap is set.</summary>
        internal Brep GetSweptBrep(Curve cl, Point3d orient, double angle, double tol)
        {
            return CreateSweep(cl, orient, angle, tol, true, default(IfcCardinalPointReference)) as Brep;
        }
        /// <summary>
        /// Solid swept along the curve: the outer profile is placed at the ends (and at 16 points
        /// between on a curved axis) and lofted through.
        /// </summary>
        internal GeometryBase CreateSweep(Curve c, Point3d orient, double angle, double tol, bool accurate, IfcCardinalPointReference cardinalPoint)
        {
            if (c == null)
                return null;
            List<List<Point2d>> loops = StructProperty?.PlacedLoops(ToInsertPoint(cardinalPoint));
            if (loops == null)
                return null;
            int n = c.IsLinear(tol) ? 1 : 16;
            List<Curve> sections = new List<Curve>();
            for (int i = 0; i <= n; i++)
            {
                double t = c.Domain.ParameterAt((double)i / n);
                Plane f = SectionFrame(c, t, orient, angle);
                sections.Add(StructBaseProperties.LoopCurve(loops[0], q => f.Origin + q.X * f.YAxis + q.Y * f.ZAxis, true));
            }
            return Loft(sections, Cap, tol);
        }
        private static Brep Loft(List<Curve> sections, bool cap, double tol)
        {
            if (cap)
                return GGRhino.GGRhino.LoftCapped(sections, tol);
            Brep[] bs = Brep.CreateFromLoft(sections, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
            return bs == null || bs.Length == 0 ? null : bs[0];
        }
        #endregion
    }

    /// <summary>Profile given by its outlines (outer first, then holes) in local (y, z), e.g. one drawn in CAD.</summary>
    [Serializable]
    internal class StructPolygonProperties : StructBaseProperties
    {
        internal List<List<Point2d>> Loops;
        private double mWidth, mDepth;
        internal StructPolygonProperties(string name, List<List<Point2d>> loops) : base(name)
        {
            // Centred on the middle of the bounding box of the outer outline.
            double y0 = loops[0].Min(p => p.X), y1 = loops[0].Max(p => p.X), z0 = loops[0].Min(p => p.Y), z1 = loops[0].Max(p => p.Y);
            double yc = (y0 + y1) / 2, zc = (z0 + z1) / 2;
            Loops = loops.Select(l => l.Select(p => new Point2d(p.X - yc, p.Y - zc)).ToList()).ToList();
            mWidth = y1 - y0;
            mDepth = z1 - z0;
            CalcProperties();
        }
        internal override StructBaseProperties Duplicate()
        {
            StructPolygonProperties p = (StructPolygonProperties)base.Duplicate();
            p.Loops = Loops.Select(l => l.ToList()).ToList();
            return p;
        }
        internal override StructBaseProperties Scaled(double r) { return new StructPolygonProperties(Title, Loops.Select(l => l.Select(p => new Point2d(p.X * r, p.Y * r)).ToList()).ToList()); }
        public override double getDepth() { return mDepth; }
        public override double getWidth() { return mWidth; }
        internal override List<List<Point2d>> GetLoops() { return Loops; }
        internal static double SignedArea(List<Point2d> l)
        {
            double a = 0;
            for (int i = 0, n = l.Count; i < n; i++)
            {
                Point2d p = l[i], q = l[(i + 1) % n];
                a += p.X * q.Y - q.X * p.Y;
            }
            return a / 2;
        }
        /// <summary>Area and second moments about the centroid by Green's theorem; holes subtract.</summary>
        internal override void CalcProperties()
        {
            double area = 0, sy = 0, sz = 0, iyy = 0, izz = 0;
            for (int k = 0; k < Loops.Count; k++)
            {
                List<Point2d> l = Loops[k];
                // The outer outline counts positive, holes negative, whatever their direction.
                double sign = (k == 0 ? 1 : -1) * Math.Sign(SignedArea(l));
                for (int i = 0, n = l.Count; i < n; i++)
                {
                    Point2d p = l[i], q = l[(i + 1) % n];
                    double cr = (p.X * q.Y - q.X * p.Y) * sign;
                    area += cr / 2;
                    sy += (p.X + q.X) * cr / 6;
                    sz += (p.Y + q.Y) * cr / 6;
                    izz += (p.X * p.X + p.X * q.X + q.X * q.X) * cr / 12;
                    iyy += (p.Y * p.Y + p.Y * q.Y + q.Y * q.Y) * cr / 12;
                }
            }
            A = area;
            if (area <= 0)
                return;
            double yc = sy / area, zc = sz / area;
            Iyy = iyy - area * zc * zc;
            Izz = izz - area * yc * yc;
            // Thin or compact, a polar estimate serves as torsion constant.
            It = A * A * A * A / (40 * (Iyy + Izz));
            Asy = Asz = A * 5 / 6;
        }
    }
}
