using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;

namespace GGRhino
{
    /// <summary>
    /// Scales between the CAD document's length unit and the metres the model keeps. Without an
    /// open document the two are taken as equal.
    /// </summary>
    public static class GGRhino
    {
        /// <summary>Document units in one metre.</summary>
        public static double mScaleToCAD
        {
            get
            {
                RhinoDoc doc = RhinoDoc.ActiveDoc;
                return doc == null ? 1.0 : RhinoMath.UnitScale(UnitSystem.Meters, doc.ModelUnitSystem);
            }
        }
        /// <summary>Metres in one document unit.</summary>
        public static double mScaleFromCAD { get { return 1.0 / mScaleToCAD; } }
        public static Transform mXformToCAD { get { return Transform.Scale(Point3d.Origin, mScaleToCAD); } }
        public static Transform mXformFromCAD { get { return Transform.Scale(Point3d.Origin, mScaleFromCAD); } }
        /// <summary>Factor taking a document length to model units.</summary>
        public static double lengthScaleCAD() { return mScaleFromCAD; }

        /// <summary>Lofts the section curves in order into one solid closed at its ends; null when the loft fails.</summary>
        public static Brep LoftCapped(List<Curve> sections, double tol)
        {
            if (sections == null || sections.Count < 2)
                return null;
            Brep[] lofts = Brep.CreateFromLoft(sections, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
            if (lofts == null || lofts.Length == 0)
                return null;
            Brep loft = lofts[0];
            Brep capped = loft.CapPlanarHoles(tol);
            return capped ?? loft;
        }
    }
}
