using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Vector and polygon helpers of the element geometry.</summary>
    internal static class BasicOpenNurbs
    {
        /// <summary>Angle between two vectors in radians, 0 to pi; 0 when either is zero.</summary>
        internal static double calcAngleBetweenVectors(Vector3d a, Vector3d b)
        {
            double la = a.Length, lb = b.Length;
            if (la < 1e-12 || lb < 1e-12)
                return 0;
            double c = (a * b) / (la * lb);
            return Math.Acos(Math.Max(-1, Math.Min(1, c)));
        }
        /// <summary>
        /// Signed angle in radians that turns a into b about the axis (right hand rule), -pi to pi,
        /// measured between the parts of a and b across the axis.
        /// </summary>
        internal static double calcAngleBetweenVectors(Vector3d axis, Vector3d a, Vector3d b)
        {
            Vector3d n = axis;
            if (!n.Unitize())
                return calcAngleBetweenVectors(a, b);
            Vector3d pa = a - (a * n) * n, pb = b - (b * n) * n;
            if (pa.IsTiny(1e-12) || pb.IsTiny(1e-12))
                return 0;
            double angle = calcAngleBetweenVectors(pa, pb);
            return Vector3d.CrossProduct(pa, pb) * n < 0 ? -angle : angle;
        }
        internal static Point3d calcMidPoint(Point3d a, Point3d b) { return new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2); }
        /// <summary>Normal of a polygon by Newell's method, length = twice its area.</summary>
        internal static Vector3d newell(List<Point3d> p)
        {
            Vector3d n = Vector3d.Zero;
            for (int i = 0, c = p.Count; i < c; i++)
            {
                Point3d a = p[i], b = p[(i + 1) % c];
                n += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
            }
            return n;
        }
        /// <summary>Point in polygon by the winding of the edges around the normal n; false on a corner.</summary>
        internal static bool inside(List<Point3d> poly, Point3d q, Vector3d n)
        {
            double angle = 0;
            for (int i = 0, c = poly.Count; i < c; i++)
            {
                Vector3d a = poly[i] - q, b = poly[(i + 1) % c] - q;
                if (a.IsTiny(1e-12) || b.IsTiny(1e-12))
                    return false;
                angle += calcAngleBetweenVectors(n, a, b);
            }
            return Math.Abs(angle) > Math.PI;
        }
    }

    /// <summary>Member frame built from its end points.</summary>
    internal static class MemberFrame
    {
        /// <summary>
        /// Frame of a member from start to end: x along the member, z towards the local offset or
        /// else the orientation point or else global Z (global X for members within the parallel
        /// tolerance of Z), y = z x x; then turned by angle degrees about x. cosTol is the cosine
        /// above which two directions count as parallel.
        /// </summary>
        internal static Plane FromEndPoints(Point3d start, Point3d end, Point3d orient, Vector3d localOffset, double angle, double cosTol)
        {
            Vector3d x = end - start;
            if (!x.Unitize())
                return Plane.Unset;
            Vector3d r;
            if (localOffset.IsValid && !localOffset.IsTiny(1e-12))
                r = localOffset;
            else if (orient.IsValid)
                r = orient - start;
            else
                r = Vector3d.ZAxis;
            Vector3d rn = r;
            if (!rn.Unitize() || Math.Abs(rn * x) > cosTol)
                r = Math.Abs(x * Vector3d.ZAxis) > cosTol ? Vector3d.XAxis : Vector3d.ZAxis;
            Vector3d z = r - (r * x) * x;
            z.Unitize();
            Vector3d y = Vector3d.CrossProduct(z, x);
            if (!double.IsNaN(angle) && Math.Abs(angle) > 1e-9)
                y.Transform(Transform.Rotation(angle * ggBasic.DEGREES_TO_RADIANS, x, Point3d.Origin));
            return new Plane(start, x, y);
        }
    }

    /// <summary>Solid of a plate.</summary>
    internal static class PlateSolid
    {
        /// <summary>
        /// Thickens a planar face into a solid of the given thickness, half on either side of the
        /// face: its boundary is moved both ways along the normal and lofted, and the ends capped.
        /// Null when the face has no closed planar boundary.
        /// </summary>
        internal static Brep Thicken(Brep face, double thickness, double tol)
        {
            if (face == null || thickness <= 0)
                return null;
            if (face.Faces.Count == 0)
                return null;
            Curve outline = face.Faces[0].OuterLoop.To3dCurve();
            Plane p;
            if (outline == null)
                return null;
            if (!outline.TryGetPlane(out p, tol))
                return null;
            Vector3d half = p.ZAxis * (thickness / 2);
            Curve bottom = outline.DuplicateCurve(), top = outline.DuplicateCurve();
            bottom.Transform(Transform.Translation(-half));
            top.Transform(Transform.Translation(half));
            return GGRhino.GGRhino.LoftCapped(new List<Curve>() { bottom, top }, tol);
        }
    }
}
