/*
 * Profile shapes that turn a few dimensions into the section constants, outline loops and text of
 * a beam property. Each class keeps its dimensions as public double fields, and its constructor
 * stores them and then calls CalcProperties, so the inherited constants are filled as soon as the
 * object exists. Outlines are centred on the middle of the bounding box, which InsertOffset in the
 * base class relies on when it moves a profile to its insertion point. The base class's Scaled and
 * ProfileInterpolation.Interpolate find dimensions by reflection over public double fields, so a
 * dimension kept in a property or a private field would be neither scaled nor interpolated.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ZenviNia.Structure.Props
{
    /// <summary>Solid rectangle: depth h along z, width b along y.</summary>
    [Serializable]
    public class StructRectProperties : StructBaseProperties
    {
        /// <summary>
        /// With either dimension at zero the constants come out zero and GetLoops gives null.
        /// </summary>
        public double h, b;
        public StructRectProperties(string name, double depth, double width) : base(name) { h = depth; b = width; CalcProperties(); }
        public override double getDepth() { return h; }
        public override double getWidth() { return b; }
        internal override List<List<Point2d>> GetLoops() { return h > 0 && b > 0 ? new List<List<Point2d>>() { Box(b, h) } : null; }
        internal override void CalcProperties()
        {
            // Example "RECT 0.3 0.2": A = 0.06, Iyy = 0.2 × 0.027 / 12 = 0.00045 and Izz = 0.3 ×
            // 0.008 / 12 = 0.0002.
            A = b * h;
            Iyy = b * h * h * h / 12;
            Izz = h * b * b * b / 12;
            // RectJ sorts the sides itself, so the order b, h does not matter; for the 0.3 by 0.2
            // example s/l = 0.667 and It ≈ 0.0024 × 0.196 ≈ 0.00047.
            It = RectJ(b, h);
            // Both shear areas are five sixths of the area, 0.05 for the same example.
            Asy = Asz = A * 5 / 6;
        }
        internal override string ShapeText() { return Shape(11834, new[] { 11897, 11777 }, h, b); }
        /// <summary>
        /// The order h, b must stay the order ParseShape passes to the constructor for "RECT", or a
        /// written profile reads back with depth and width swapped.
        /// </summary>
        protected override string ParseText() { return ParseText("RECT", h, b); }
    }

    /// <summary>Solid circle of diameter d.</summary>
    [Serializable]
    public class StructCircProperties : StructBaseProperties
    {
        public double d;
        public StructCircProperties(string name, double diameter) : base(name) { d = diameter; CalcProperties(); }
        public override double getDepth() { return d; }
        public override double getWidth() { return d; }
        internal override List<List<Point2d>> GetLoops() { return d > 0 ? new List<List<Point2d>>() { Circle(d / 2) } : null; }
        internal override void CalcProperties()
        {
            A = Math.PI * d * d / 4;
            Iyy = Izz = Math.PI * Math.Pow(d, 4) / 64;
            // For a solid circle the torsion constant is the polar moment, twice the second moment
            // about either axis.
            It = 2 * Iyy;
            Asy = Asz = A * 0.9;
        }
        internal override string ShapeText() { return Shape(11830, new[] { 11897 }, d); }
        protected override string ParseText() { return ParseText("CIRC", d); }
    }

    /// <summary>Circular hollow section: outside diameter d, wall t.</summary>
    [Serializable]
    public class StructCHSProperties : StructCircProperties
    {
        /// <summary>
        /// Inherits d, getDepth and getWidth from the solid circle; since d is declared below
        /// StructBaseProperties, Scaled multiplies both d and t.
        /// </summary>
        public double t;
        /// <summary>
        /// The base constructor already calls CalcProperties, which dispatches to this override
        /// while t is still 0 and so yields solid-circle values; the second call, after t is set,
        /// replaces them.
        /// </summary>
        public StructCHSProperties(string name, double diameter, double thickness) : base(name, diameter) { t = thickness; CalcProperties(); }
        internal override List<List<Point2d>> GetLoops()
        {
            if (d <= 0)
                return null;
            List<List<Point2d>> ret = new List<List<Point2d>>() { Circle(d / 2) };
            // The bore is drawn only when the wall is thinner than the radius; otherwise just the
            // outer circle remains, as CalcProperties clamps the inner diameter at 0.
            if (t > 0 && t < d / 2)
                ret.Add(Circle(d / 2 - t));
            return ret;
        }
        internal override void CalcProperties()
        {
            // Example "CHS 0.1143 0.006": di = 0.1023, so A = π (0.013064 − 0.010465) / 4 ≈
            // 0.00204.
            double di = Math.Max(0, d - 2 * t);
            A = Math.PI * (d * d - di * di) / 4;
            Iyy = Izz = Math.PI * (Math.Pow(d, 4) - Math.Pow(di, 4)) / 64;
            It = 2 * Iyy;
            // Half the area counts as shear area in each direction.
            Asy = Asz = A / 2;
        }
        internal override string ShapeText() { return Shape(11801, new[] { 11897, 11797 }, d, t); }
        protected override string ParseText() { return ParseText("CHS", d, t); }
    }

    /// <summary>Rectangular hollow section: depth h, width b, web (side) wall tw, flange wall tf.</summary>
    [Serializable]
    public class StructRHSProperties : StructBaseProperties
    {
        public double h, b, tw, tf;
        public StructRHSProperties(string name, double depth, double width, double webThickness, double flangeThickness) : base(name)
        { h = depth; b = width; tw = webThickness; tf = flangeThickness; CalcProperties(); }
        public override double getDepth() { return h; }
        public override double getWidth() { return b; }
        internal override List<List<Point2d>> GetLoops()
        {
            if (h <= 0 || b <= 0)
                return null;
            List<List<Point2d>> ret = new List<List<Point2d>>() { Box(b, h) };
            // The inner box appears only when both walls leave a gap; otherwise the section is
            // drawn solid, which matches CalcProperties clamping bi and hi at 0.
            if (b > 2 * tw && h > 2 * tf)
                ret.Add(Box(b - 2 * tw, h - 2 * tf));
            return ret;
        }
        internal override void CalcProperties()
        {
            double bi = Math.Max(0, b - 2 * tw), hi = Math.Max(0, h - 2 * tf);
            A = b * h - bi * hi;
            Iyy = (b * h * h * h - bi * hi * hi * hi) / 12;
            Izz = (h * b * b * b - hi * bi * bi * bi) / 12;
            // Bredt: 4 Am^2 over the wall path divided by its thickness.
            double am = (b - tw) * (h - tf);
            // Each pair of sides adds its midline length over its thickness; a zero thickness
            // drops that pair instead of dividing by zero. Example: b = h = 0.1, tw = tf = 0.005
            // gives Am = 0.009025, path = 76 and It ≈ 4.29e-6.
            double path = (tf > 0 ? 2 * (b - tw) / tf : 0) + (tw > 0 ? 2 * (h - tf) / tw : 0);
            It = path > 0 ? 4 * am * am / path : 0;
            // Shear along z is given to the two side walls over the full depth, shear along y to
            // the two flanges over the full width.
            Asz = 2 * h * tw;
            Asy = 2 * b * tf;
        }
        internal override string ShapeText() { return Shape(11819, new[] { 11897, 11777, 11888, 11903 }, h, b, tw, tf); }
        protected override string ParseText() { return ParseText("RHS", h, b, tw, tf); }
    }

    /// <summary>Doubly symmetric I section: depth h, flange width b, flange tf, web tw, root radius r.</summary>
    [Serializable]
    public class StructIProperties : StructBaseProperties
    {
        public double h, b, tf, tw, r;
        /// <summary>
        /// The root radius r is stored, written and read back, but neither CalcProperties nor
        /// GetLoops uses it.
        /// </summary>
        public StructIProperties(string name, double depth, double width, double flangeThickness, double webThickness, double rootRadius) : base(name)
        { h = depth; b = width; tf = flangeThickness; tw = webThickness; r = rootRadius; CalcProperties(); }
        public override double getDepth() { return h; }
        public override double getWidth() { return b; }
        internal override List<List<Point2d>> GetLoops() { return h > 0 && b > 0 ? new List<List<Point2d>>() { IOutline(h, b, b, tf, tf, tw) } : null; }
        internal override void CalcProperties()
        {
            double hw = h - 2 * tf;
            A = 2 * b * tf + hw * tw;
            // Iyy is the full h by b rectangle minus the two voids beside the web, together b − tw
            // wide and hw high.
            Iyy = (b * h * h * h - (b - tw) * hw * hw * hw) / 12;
            Izz = (2 * tf * b * b * b + hw * tw * tw * tw) / 12;
            // Thin-walled open-section torsion, the sum of length × thickness³ / 3, with the web
            // length taken between flange midlines as h − tf.
            It = (2 * b * tf * tf * tf + (h - tf) * tw * tw * tw) / 3;
            Asz = h * tw;
            Asy = 2 * b * tf * 5 / 6;
        }
        internal override string ShapeText() { return Shape(11885, new[] { 11897, 11879, 11898, 11895, 11903, 11888 }, h, b, b, tf, tw, tw); }
        protected override string ParseText() { return ParseText("I", h, b, tf, tw, r); }
        /// <summary>Outline of an I with top flange b1 x t1 and bottom flange b2 x t2.</summary>
        internal static List<Point2d> IOutline(double h, double b1, double b2, double t1, double t2, double tw)
        {
            // Twelve points counter-clockwise from the bottom-left corner of the bottom flange,
            // with the web centred on y = 0; b1 and t1 shape the top flange, b2 and t2 the bottom
            // one.
            double z0 = -h / 2, z1 = h / 2;
            return new List<Point2d>()
            {
                new Point2d(-b2 / 2, z0), new Point2d(b2 / 2, z0), new Point2d(b2 / 2, z0 + t2), new Point2d(tw / 2, z0 + t2),
                new Point2d(tw / 2, z1 - t1), new Point2d(b1 / 2, z1 - t1), new Point2d(b1 / 2, z1), new Point2d(-b1 / 2, z1),
                new Point2d(-b1 / 2, z1 - t1), new Point2d(-tw / 2, z1 - t1), new Point2d(-tw / 2, z0 + t2), new Point2d(-b2 / 2, z0 + t2)
            };
        }
    }

    /// <summary>
    /// I section with flanges of their own size: depth h, top flange b1 x tf1, bottom flange
    /// b2 x tf2, web tw1 at the top running to tw2 at the bottom.
    /// </summary>
    [Serializable]
    public class StructTapIProperties : StructBaseProperties
    {
        public double h, b1, b2, tf1, tf2, tw1, tw2;
        public StructTapIProperties(string name, double depth, double topWidth, double bottomWidth, double topFlange, double bottomFlange, double topWeb, double bottomWeb) : base(name)
        { h = depth; b1 = topWidth; b2 = bottomWidth; tf1 = topFlange; tf2 = bottomFlange; tw1 = topWeb; tw2 = bottomWeb; CalcProperties(); }
        public override double getDepth() { return h; }
        /// <summary>
        /// Width is the wider flange, so insertion offsets use the outer bounding box.
        /// </summary>
        public override double getWidth() { return Math.Max(b1, b2); }
        /// <summary>
        /// The outline uses a web of constant mean thickness rather than drawing the taper.
        /// </summary>
        internal override List<List<Point2d>> GetLoops() { return h > 0 ? new List<List<Point2d>>() { StructIProperties.IOutline(h, b1, b2, tf1, tf2, (tw1 + tw2) / 2) } : null; }
        internal override void CalcProperties()
        {
            // The tapered web counts in every constant as a uniform web of the mean of tw1 and
            // tw2.
            double tw = (tw1 + tw2) / 2, hw = h - tf1 - tf2;
            double a1 = b1 * tf1, a2 = b2 * tf2, aw = hw * tw;
            A = a1 + a2 + aw;
            // Stops before the centroid division when the areas sum to zero.
            if (A <= 0)
                return;
            // Centroid from the bottom, then parallel axis terms.
            double zc = (a2 * tf2 / 2 + aw * (tf2 + hw / 2) + a1 * (h - tf1 / 2)) / A;
            // Each part's own second moment plus its area times its squared lever arm about zc;
            // the flange centres sit at h − tf1/2 and tf2/2, the web centre at tf2 + hw/2, all
            // measured from the bottom.
            Iyy = b1 * tf1 * tf1 * tf1 / 12 + a1 * Math.Pow(h - tf1 / 2 - zc, 2) + b2 * tf2 * tf2 * tf2 / 12 + a2 * Math.Pow(tf2 / 2 - zc, 2) + tw * hw * hw * hw / 12 + aw * Math.Pow(tf2 + hw / 2 - zc, 2);
            // No shift terms here, because every part is centred on y = 0.
            Izz = (tf1 * b1 * b1 * b1 + tf2 * b2 * b2 * b2 + hw * tw * tw * tw) / 12;
            It = (b1 * tf1 * tf1 * tf1 + b2 * tf2 * tf2 * tf2 + hw * tw * tw * tw) / 3;
            Asz = h * tw;
            Asy = (a1 + a2) * 5 / 6;
        }
        internal override string ShapeText() { return Shape(11885, new[] { 11897, 11879, 11898, 11895, 11903, 11888 }, h, b1, b2, tw1, tf1, tf2); }
        /// <summary>
        /// Written in the order the seven-value "TAPI" branch of ParseShape hands them to the
        /// constructor.
        /// </summary>
        protected override string ParseText() { return ParseText("TAPI", h, b1, b2, tf1, tf2, tw1, tw2); }
    }

    /// <summary>Channel: depth h, flange width b, web tw (on the left side), flanges tf.</summary>
    [Serializable]
    public class StructChannelProperties : StructBaseProperties
    {
        public double h, b, tw, tf;
        public StructChannelProperties(string name, double depth, double width, double webThickness, double flangeThickness) : base(name)
        { h = depth; b = width; tw = webThickness; tf = flangeThickness; CalcProperties(); }
        public override double getDepth() { return h; }
        public override double getWidth() { return b; }
        internal override List<List<Point2d>> GetLoops()
        {
            if (h <= 0 || b <= 0)
                return null;
            double y0 = -b / 2, y1 = b / 2, z0 = -h / 2, z1 = h / 2;
            // Eight points counter-clockwise: the web runs along the left edge y0 and both flanges
            // reach to the right edge y1.
            return new List<List<Point2d>>() { new List<Point2d>() {
                new Point2d(y0, z0), new Point2d(y1, z0), new Point2d(y1, z0 + tf), new Point2d(y0 + tw, z0 + tf),
                new Point2d(y0 + tw, z1 - tf), new Point2d(y1, z1 - tf), new Point2d(y1, z1), new Point2d(y0, z1) } };
        }
        internal override void CalcProperties()
        {
            double hw = h - 2 * tf;
            A = 2 * b * tf + hw * tw;
            Iyy = (b * h * h * h - (b - tw) * hw * hw * hw) / 12;
            if (A > 0)
            {
                // The centroid yc is measured from the web's outer face at y0: the flanges weigh
                // in at b/2, the web at tw/2.
                double yc = (2 * b * tf * b / 2 + hw * tw * tw / 2) / A;
                // Parallel-axis sum about yc, since the section is not symmetric across y.
                Izz = 2 * (tf * b * b * b / 12 + b * tf * Math.Pow(b / 2 - yc, 2)) + hw * tw * tw * tw / 12 + hw * tw * Math.Pow(tw / 2 - yc, 2);
            }
            It = (2 * b * tf * tf * tf + (h - tf) * tw * tw * tw) / 3;
            Asz = h * tw;
            Asy = 2 * b * tf * 5 / 6;
        }
        internal override string ShapeText() { return Shape(11786, new[] { 11897, 11777, 11888, 11903 }, h, b, tw, tf); }
        protected override string ParseText() { return ParseText("C", h, b, tw, tf); }
    }

    /// <summary>Angle: leg h along z with thickness tw, leg b along y with thickness tf, heel at bottom left.</summary>
    [Serializable]
    public class StructAngleProperties : StructBaseProperties
    {
        public double h, b, tw, tf;
        public StructAngleProperties(string name, double depth, double width, double webThickness, double flangeThickness) : base(name)
        { h = depth; b = width; tw = webThickness; tf = flangeThickness; CalcProperties(); }
        public override double getDepth() { return h; }
        public override double getWidth() { return b; }
        internal override List<List<Point2d>> GetLoops()
        {
            if (h <= 0 || b <= 0)
                return null;
            double y0 = -b / 2, y1 = b / 2, z0 = -h / 2, z1 = h / 2;
            return new List<List<Point2d>>() { new List<Point2d>() {
                new Point2d(y0, z0), new Point2d(y1, z0), new Point2d(y1, z0 + tf), new Point2d(y0 + tw, z0 + tf),
                new Point2d(y0 + tw, z1), new Point2d(y0, z1) } };
        }
        internal override void CalcProperties()
        {
            // The heel square is counted once, in the vertical leg a1 = h × tw; the horizontal leg
            // covers only b − tw.
            double a1 = h * tw, a2 = (b - tw) * tf;
            A = a1 + a2;
            if (A <= 0)
                return;
            // zc is measured up from the bottom face and yc across from the left face. Example h =
            // b = 0.1, tw = tf = 0.01: a1 = 0.001, a2 = 0.0009, zc = 0.0000545 / 0.0019 ≈ 0.0287,
            // and yc the same by symmetry.
            double zc = (a1 * h / 2 + a2 * tf / 2) / A;
            double yc = (a1 * tw / 2 + a2 * (tw + (b - tw) / 2)) / A;
            // Both moments are about centroidal axes parallel to y and z; no product of inertia is
            // formed.
            Iyy = tw * h * h * h / 12 + a1 * Math.Pow(h / 2 - zc, 2) + (b - tw) * tf * tf * tf / 12 + a2 * Math.Pow(tf / 2 - zc, 2);
            Izz = h * tw * tw * tw / 12 + a1 * Math.Pow(tw / 2 - yc, 2) + tf * Math.Pow(b - tw, 3) / 12 + a2 * Math.Pow(tw + (b - tw) / 2 - yc, 2);
            It = (h * tw * tw * tw + (b - tw) * tf * tf * tf) / 3;
            Asz = h * tw;
            Asy = b * tf;
        }
        internal override string ShapeText() { return Shape(11783, new[] { 11897, 11777, 11888, 11903 }, h, b, tw, tf); }
        protected override string ParseText() { return ParseText("L", h, b, tw, tf); }
    }

    /// <summary>Tee with its flange b x tf at the top and a web tw1 under the flange running to tw2 at the toe.</summary>
    [Serializable]
    public class StructTapTeeProperties : StructBaseProperties
    {
        public double h, b, tw1, tw2, tf;
        /// <summary>
        /// For a four-value "T", ParseShape passes the same web thickness as both tw1 and tw2.
        /// </summary>
        public StructTapTeeProperties(string name, double depth, double width, double topWeb, double bottomWeb, double flangeThickness) : base(name)
        { h = depth; b = width; tw1 = topWeb; tw2 = bottomWeb; tf = flangeThickness; CalcProperties(); }
        public override double getDepth() { return h; }
        public override double getWidth() { return b; }
        internal override List<List<Point2d>> GetLoops()
        {
            if (h <= 0 || b <= 0)
                return null;
            double z0 = -h / 2, z1 = h / 2;
            return new List<List<Point2d>>() { new List<Point2d>() {
                // The web is a trapezoid from tw2 at the toe to tw1 under the flange; the flange
                // spans the full width at the top.
                new Point2d(-tw2 / 2, z0), new Point2d(tw2 / 2, z0), new Point2d(tw1 / 2, z1 - tf), new Point2d(b / 2, z1 - tf),
                new Point2d(b / 2, z1), new Point2d(-b / 2, z1), new Point2d(-b / 2, z1 - tf), new Point2d(-tw1 / 2, z1 - tf) } };
        }
        internal override void CalcProperties()
        {
            double tw = (tw1 + tw2) / 2, hw = h - tf;
            double af = b * tf, aw = hw * tw;
            A = af + aw;
            if (A <= 0)
                return;
            // Centroid measured up from the toe, with the flange centre at h − tf/2 and the web
            // centre at hw/2.
            double zc = (aw * hw / 2 + af * (h - tf / 2)) / A;
            Iyy = b * tf * tf * tf / 12 + af * Math.Pow(h - tf / 2 - zc, 2) + tw * hw * hw * hw / 12 + aw * Math.Pow(hw / 2 - zc, 2);
            Izz = (tf * b * b * b + hw * tw * tw * tw) / 12;
            It = (b * tf * tf * tf + hw * tw * tw * tw) / 3;
            Asz = h * tw;
            Asy = af * 5 / 6;
        }
        internal override string ShapeText() { return Shape(12252, new[] { 11897, 11777, 11888, 11903 }, h, b, tw1, tf); }
        /// <summary>
        /// All five values are written, so a tapered web survives reading back through the
        /// five-value "T" branch.
        /// </summary>
        protected override string ParseText() { return ParseText("T", h, b, tw1, tw2, tf); }
    }

    /// <summary>Interpolation between two profiles along a taper.</summary>
    internal static class ProfileInterpolation
    {
        /// <summary>
        /// Profile with weight t of a and 1 - t of b (t = 1 gives a, t = 0 gives b): a shape of the
        /// same kind with every dimension interpolated. Profiles of different kinds switch at the middle.
        /// </summary>
        internal static StructBaseProperties Interpolate(StructBaseProperties a, StructBaseProperties b, double t, bool keepConstants, double tol)
        {
            // A missing end returns the other profile object itself, not a copy.
            if (a == null)
                return b;
            // A t within tol of 1 or 0 snaps to that end and returns it without duplicating.
            if (b == null || t >= 1 - tol)
                return a;
            if (t <= tol)
                return b;
            // Profiles of different classes cannot be blended field by field, so t above 0.5 takes
            // a and anything else takes b.
            if (a.GetType() != b.GetType())
                return t > 0.5 ? a : b;
            // Starting from a copy of a means the title and every non-double field come from a.
            StructBaseProperties ret = a.Duplicate();
            // GetFields lists public fields including inherited ones, so the base constants appear
            // here too: they are blended when keepConstants is set and otherwise skipped and then
            // worked out afresh.
            foreach (System.Reflection.FieldInfo fi in a.GetType().GetFields())
            {
                if (fi.FieldType != typeof(double))
                    continue;
                if (!keepConstants && fi.DeclaringType == typeof(StructBaseProperties))
                    continue;
                double va = (double)fi.GetValue(a), vb = (double)fi.GetValue(b);
                // Example: a.h = 0.4, b.h = 0.2, t = 0.25 gives 0.2 + 0.2 × 0.25 = 0.25.
                fi.SetValue(ret, vb + (va - vb) * t);
            }
            // Only blended dimensions need new constants; with keepConstants the blended constants
            // stand as they are.
            if (!keepConstants)
                ret.CalcProperties();
            return ret;
        }
    }
}
