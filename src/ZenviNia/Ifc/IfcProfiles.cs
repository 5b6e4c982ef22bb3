/*
 * Describes cross sections and the section-constant property sets attached to them, and writes and
 * reads each one as a STEP record body. Parameterized profiles hand their sizes to the base class
 * as a Dimensions array in schema order. The base writes that array after the position and, when
 * parsing, fills an array of the same length value by value and passes it back to the setter. The
 * array length follows the database's release, so the same getter decides how many values are
 * written and read. Width and Depth give overall sizes for shaped profiles, and profile property
 * sets register themselves on their profile so that Property can look constants up by name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   /// <summary>
   /// AREA for a filled section, CURVE for an outline only.
   /// </summary>
   public enum IfcProfileTypeEnum { AREA, CURVE }
   /// <summary>
   /// A cross section, centred on its bounding box unless its position moves it. A plain profile
   /// has no shape, only a name and the section constants of its properties.
   /// </summary>
   [Serializable]
   public class IfcProfileDef : BaseClassIfc
   {
      /// <summary>
      /// Written first and read with AREA as the default.
      /// </summary>
      internal IfcProfileTypeEnum mProfileType = IfcProfileTypeEnum.AREA;
      /// <summary>
      /// Filled by IfcProfileProperties when it is built or parsed with this profile.
      /// </summary>
      internal SET<IfcProfileProperties> mHasProperties = new SET<IfcProfileProperties>();
      /// <summary>
      /// The profile name is held in mName; null is stored as an empty string.
      /// </summary>
      public string ProfileName { get { return mName; } set { mName = value ?? ""; } }
      internal IfcProfileDef() : base() { }
      /// <summary>A plain profile is abstract in IFC2x3.</summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4 || GetType() != typeof(IfcProfileDef); }
      /// <summary>
      /// A null name becomes an empty string.
      /// </summary>
      internal IfcProfileDef(DatabaseIfc db, string name) : base(db) { mName = name ?? ""; }
      /// <summary>Overall width (along profile x) and depth (along profile y); 0 without a shape.</summary>
      internal virtual double Width { get { return 0; } }
      /// <summary>
      /// Overridden by shaped profiles; a plain profile reports 0.
      /// </summary>
      internal virtual double Depth { get { return 0; } }
      /// <summary>A section constant from the profile's property sets; NaN when not given.</summary>
      internal double Property(string name) { return IfcExtendedProperties.Property(mHasProperties, name); }
      /// <summary>
      /// Profile type, then name; subclasses append their own fields.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return E(mProfileType) + "," + S(mName); }
      /// <summary>
      /// Subclasses call this first and then read their shape fields.
      /// </summary>
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mProfileType = ParserSTEP.StripEnum(value, ref pos, IfcProfileTypeEnum.AREA);
         mName = str(value, ref pos);
      }
   }
   /// <summary>Section constants of a profile (IFC4 Pset_ProfileMechanical).</summary>
   [Serializable]
   public class IfcProfileProperties : IfcExtendedProperties
   {
      /// <summary>
      /// Written last, after the name, description and properties.
      /// </summary>
      internal IfcProfileDef mProfileDefinition = null;
      internal IfcProfileProperties() : base() { }
      /// <summary>
      /// profile.Database is read first, so profile must not be null here; setProfile itself also
      /// accepts null for a parsed record.
      /// </summary>
      public IfcProfileProperties(string name, List<IfcProperty> properties, IfcProfileDef profile) : base(profile.Database, name, properties) { setProfile(profile); }
      private void setProfile(IfcProfileDef profile)
      {
         mProfileDefinition = profile;
         // Only a non-null profile gets the back-link that Property searches.
         if (profile != null)
            profile.mHasProperties.Add(this);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mProfileDefinition); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         setProfile(link<IfcProfileDef>(value, ref pos, dictionary));
      }
   }
   /// <summary>A closed outline given as a 2D polyline.</summary>
   [Serializable]
   public class IfcArbitraryClosedProfileDef : IfcProfileDef
   {
      /// <summary>
      /// Any curve may be read here, but only a polyline yields an outline.
      /// </summary>
      internal IfcCurve mOuterCurve = null;
      internal IfcArbitraryClosedProfileDef() : base() { }
      /// <summary>The outline through the 2D points, closed back to the first.</summary>
      public IfcArbitraryClosedProfileDef(DatabaseIfc db, string name, List<Point2d> points) : base(db, name)
      {
         // Each 2D point becomes one Cartesian point in the profile's database.
         List<IfcCartesianPoint> pts = points.Select(p => new IfcCartesianPoint(db, p.X, p.Y)).ToList();
         // The first point is appended again to close the outline, so three points give a
         // four-point polyline. An empty list fails here at pts[0].
         pts.Add(pts[0]);
         mOuterCurve = new IfcPolyline(pts);
      }
      /// <summary>
      /// An empty list when the outer curve is not a polyline, which makes Width and Depth 0.
      /// </summary>
      internal List<Point3d> Outline { get { return mOuterCurve is IfcPolyline pl ? pl.Points.Select(x => x.Location).ToList() : new List<Point3d>(); } }
      /// <summary>
      /// The x extent, for example x values 0, 4 and 2 give 4. The repeated closing point does not
      /// change it.
      /// </summary>
      internal override double Width { get { List<Point3d> o = Outline; return o.Count == 0 ? 0 : o.Max(p => p.X) - o.Min(p => p.X); } }
      internal override double Depth { get { List<Point3d> o = Outline; return o.Count == 0 ? 0 : o.Max(p => p.Y) - o.Min(p => p.Y); } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mOuterCurve); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mOuterCurve = link<IfcCurve>(value, ref pos, dictionary);
      }
   }
   /// <summary>A profile given by its dimensions. The position is left out (centred) in IFC4 and written as the origin in IFC2x3, where it is required.</summary>
   [Serializable]
   public abstract class IfcParameterizedProfileDef : IfcProfileDef
   {
      /// <summary>
      /// Null in IFC4 for a centred profile; set to the origin in IFC2x3.
      /// </summary>
      internal IfcAxis2Placement2D mPosition = null;
      protected IfcParameterizedProfileDef() : base() { }
      protected IfcParameterizedProfileDef(DatabaseIfc db, string name) : base(db, name)
      {
         // IFC2x3 requires a position, so the origin is created there. The position is not added
         // in a later release.
         if (db.mRelease < ReleaseVersion.IFC4)
            mPosition = new IfcAxis2Placement2D(new IfcCartesianPoint(db, 0, 0));
      }
      /// <summary>The dimensions in schema order.</summary>
      internal abstract double[] Dimensions { get; set; }
      /// <summary>
      /// The dimensions follow the type, name and position, separated by commas, in the order the
      /// Dimensions getter returns them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mPosition) + "," + string.Join(",", Dimensions.Select(D)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPosition = link<IfcAxis2Placement2D>(value, ref pos, dictionary);
         // The getter fixes how many values are read. That count follows the database's release,
         // not the schema argument: an I-shape reads 5 values under IFC2x3 and 7 under IFC4.
         double[] dims = Dimensions;
         for (int i = 0; i < dims.Length; i++)
            dims[i] = dbl(value, ref pos);
         // The setter keeps only the indices it maps, so trailing values are dropped.
         Dimensions = dims;
      }
   }
   [Serializable]
   public class IfcRectangleProfileDef : IfcParameterizedProfileDef
   {
      /// <summary>
      /// X is the width and Y the depth.
      /// </summary>
      internal double mXDim, mYDim;
      internal IfcRectangleProfileDef() : base() { }
      /// <summary>
      /// Depth comes before width in the arguments but is stored in mYDim. For example, depth 200
      /// and width 100 give mXDim 100 and mYDim 200.
      /// </summary>
      public IfcRectangleProfileDef(DatabaseIfc db, string name, double depth, double width) : base(db, name) { mXDim = width; mYDim = depth; }
      internal override double Width { get { return mXDim; } }
      internal override double Depth { get { return mYDim; } }
      internal override double[] Dimensions { get { return new double[] { mXDim, mYDim }; } set { mXDim = value[0]; mYDim = value[1]; } }
   }
   [Serializable]
   public class IfcRectangleHollowProfileDef : IfcRectangleProfileDef
   {
      /// <summary>
      /// The fillet radii stay NaN unless a parsed record sets them.
      /// </summary>
      internal double mWallThickness, mInnerFilletRadius = double.NaN, mOuterFilletRadius = double.NaN;
      internal IfcRectangleHollowProfileDef() : base() { }
      public IfcRectangleHollowProfileDef(DatabaseIfc db, string name, double depth, double width, double wallThickness) : base(db, name, depth, width) { mWallThickness = wallThickness; }
      public double WallThickness { get { return mWallThickness; } }
      /// <summary>
      /// The rectangle's two sizes, then wall thickness, inner fillet and outer fillet.
      /// </summary>
      internal override double[] Dimensions { get { return new double[] { mXDim, mYDim, mWallThickness, mInnerFilletRadius, mOuterFilletRadius }; } set { mXDim = value[0]; mYDim = value[1]; mWallThickness = value[2]; mInnerFilletRadius = value[3]; mOuterFilletRadius = value[4]; } }
   }
   [Serializable]
   public class IfcCircleProfileDef : IfcParameterizedProfileDef
   {
      internal double mRadius;
      internal IfcCircleProfileDef() : base() { }
      public IfcCircleProfileDef(DatabaseIfc db, string name, double radius) : base(db, name) { mRadius = radius; }
      public double Radius { get { return mRadius; } }
      /// <summary>
      /// The diameter; a radius of 50 gives a width of 100.
      /// </summary>
      internal override double Width { get { return 2 * mRadius; } }
      internal override double Depth { get { return 2 * mRadius; } }
      /// <summary>
      /// A single value, the radius.
      /// </summary>
      internal override double[] Dimensions { get { return new double[] { mRadius }; } set { mRadius = value[0]; } }
   }
   [Serializable]
   public class IfcCircleHollowProfileDef : IfcCircleProfileDef
   {
      /// <summary>
      /// Wall thickness of the tube, read and written after the radius.
      /// </summary>
      internal double mWallThickness;
      internal IfcCircleHollowProfileDef() : base() { }
      public IfcCircleHollowProfileDef(DatabaseIfc db, string name, double radius, double wallThickness) : base(db, name, radius) { mWallThickness = wallThickness; }
      public double WallThickness { get { return mWallThickness; } }
      internal override double[] Dimensions { get { return new double[] { mRadius, mWallThickness }; } set { mRadius = value[0]; mWallThickness = value[1]; } }
   }
   [Serializable]
   public class IfcIShapeProfileDef : IfcParameterizedProfileDef
   {
      /// <summary>
      /// The fillet radius is NaN when the profile has none.
      /// </summary>
      internal double mOverallWidth, mOverallDepth, mWebThickness, mFlangeThickness, mFilletRadius = double.NaN;
      internal IfcIShapeProfileDef() : base() { }
      public IfcIShapeProfileDef(DatabaseIfc db, string name, double depth, double width, double webThickness, double flangeThickness, double filletRadius) : base(db, name)
      {
         mOverallDepth = depth;
         mOverallWidth = width;
         mWebThickness = webThickness;
         mFlangeThickness = flangeThickness;
         // A zero or negative radius is stored as NaN.
         mFilletRadius = filletRadius > 0 ? filletRadius : double.NaN;
      }
      internal override double Width { get { return mOverallWidth; } }
      internal override double Depth { get { return mOverallDepth; } }
      internal double WebThickness { get { return mWebThickness; } }
      internal double FlangeThickness { get { return mFlangeThickness; } }
      /// <summary>
      /// Reports an unset (NaN) fillet as 0.
      /// </summary>
      internal double FilletRadius { get { return double.IsNaN(mFilletRadius) ? 0 : mFilletRadius; } }
      /// <summary>IFC4 adds flange edge radius and flange slope, left unset.</summary>
      internal override double[] Dimensions
      {
         // Without a database the IFC4 layout of seven values is used.
         get { return mDatabase != null && mDatabase.mRelease < ReleaseVersion.IFC4 ? new double[] { mOverallWidth, mOverallDepth, mWebThickness, mFlangeThickness, mFilletRadius } : new double[] { mOverallWidth, mOverallDepth, mWebThickness, mFlangeThickness, mFilletRadius, double.NaN, double.NaN }; }
         // Only the first five values are kept; the two IFC4 extras are dropped.
         set { mOverallWidth = value[0]; mOverallDepth = value[1]; mWebThickness = value[2]; mFlangeThickness = value[3]; mFilletRadius = value[4]; }
      }
   }
   /// <summary>Angle: leg lengths Depth and Width, one thickness.</summary>
   [Serializable]
   public class IfcLShapeProfileDef : IfcParameterizedProfileDef
   {
      /// <summary>
      /// mWidth stays NaN for equal legs.
      /// </summary>
      internal double mDepth, mWidth = double.NaN, mThickness;
      internal IfcLShapeProfileDef() : base() { }
      public IfcLShapeProfileDef(DatabaseIfc db, string name, double depth, double width, double thickness) : base(db, name) { mDepth = depth; mWidth = width; mThickness = thickness; }
      /// <summary>
      /// With width unset the angle has equal legs, for example a depth of 80 gives a width of 80.
      /// </summary>
      internal override double Width { get { return double.IsNaN(mWidth) ? mDepth : mWidth; } }
      internal override double Depth { get { return mDepth; } }
      internal double Thickness { get { return mThickness; } }
      internal override double[] Dimensions
      {
         // IFC2x3 writes eight values and IFC4 six; only depth, width and thickness are ever
         // filled.
         get { return mDatabase != null && mDatabase.mRelease < ReleaseVersion.IFC4 ? new double[] { mDepth, mWidth, mThickness, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN } : new double[] { mDepth, mWidth, mThickness, double.NaN, double.NaN, double.NaN }; }
         // Only the first three values are stored; the NaN placeholders are not kept.
         set { mDepth = value[0]; mWidth = value[1]; mThickness = value[2]; }
      }
   }
   /// <summary>Channel.</summary>
   [Serializable]
   public class IfcUShapeProfileDef : IfcParameterizedProfileDef
   {
      /// <summary>
      /// The overall depth, the flange width and the two thicknesses of the channel.
      /// </summary>
      internal double mDepth, mFlangeWidth, mWebThickness, mFlangeThickness;
      internal IfcUShapeProfileDef() : base() { }
      public IfcUShapeProfileDef(DatabaseIfc db, string name, double depth, double flangeWidth, double webThickness, double flangeThickness) : base(db, name)
      {
         mDepth = depth;
         mFlangeWidth = flangeWidth;
         mWebThickness = webThickness;
         mFlangeThickness = flangeThickness;
      }
      internal override double Width { get { return mFlangeWidth; } }
      internal override double Depth { get { return mDepth; } }
      internal double WebThickness { get { return mWebThickness; } }
      internal double FlangeThickness { get { return mFlangeThickness; } }
      internal override double[] Dimensions
      {
         // IFC2x3 writes eight values and IFC4 seven; the entries after the fourth are always NaN.
         get { return mDatabase != null && mDatabase.mRelease < ReleaseVersion.IFC4 ? new double[] { mDepth, mFlangeWidth, mWebThickness, mFlangeThickness, double.NaN, double.NaN, double.NaN, double.NaN } : new double[] { mDepth, mFlangeWidth, mWebThickness, mFlangeThickness, double.NaN, double.NaN, double.NaN }; }
         // Only the first four values are stored.
         set { mDepth = value[0]; mFlangeWidth = value[1]; mWebThickness = value[2]; mFlangeThickness = value[3]; }
      }
   }
}
