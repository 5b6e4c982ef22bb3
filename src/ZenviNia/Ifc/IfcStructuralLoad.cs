using ZenviNia.STEP;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;

namespace ZenviNia.Ifc
{
   /// <summary>Class definition for IfcStructuralLoadSingleForceWarping.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>The IfcStructuralLoadSingleForceWarping defines single loading effect acting on a structural member, including loads on axes and/or loads of warping type. This entity extends the IfcStructuralLoadSingleForce by adding the warping moment. The load resultant is constant over the extent of the loaded structural member.</para>
   /// <para>WarpingMoment:  Warping moment.  The unit is the warping moment unit.</para></remarks>
   [Serializable]
   public class IfcStructuralLoadSingleForceWarping  :  IfcStructuralLoadSingleForce
   {
      /// <summary>
      /// Serialized after the inherited force and moment fields. A reader that stops after those
      /// fields will not see it.
      /// </summary>
      internal double mWarpingMoment;
      
      /// <summary>Warping Moment.</summary>
      public double WarpingMoment { get { return mWarpingMoment; } set { mWarpingMoment = value; } }

      internal IfcStructuralLoadSingleForceWarping() : base() { }
      /// <summary>
      /// Copy constructor used when duplicating into database m. The base copies the force and
      /// moment, and this line adds the warping moment.
      /// </summary>
      internal IfcStructuralLoadSingleForceWarping(DatabaseIfc m, IfcStructuralLoadSingleForceWarping l) : base(m, l) { mWarpingMoment = l.mWarpingMoment; }
      
      /// <summary>Constructor.</summary>
      public IfcStructuralLoadSingleForceWarping(DatabaseIfc db) : base(db) { }

      /// <summary>
      /// Appends one field to the base record. The position must match the read order in
      /// ParseStepFields, or every later field shifts.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) {
         return base.BuildStringSTEP(release) +  ","+ParserSTEP.DoubleOptionalToString(mWarpingMoment) ;
      }
      
      /// <summary>
      /// Reads the base fields first, then the warping moment. This mirrors BuildStringSTEP
      /// exactly.
      /// </summary>
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary) {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mWarpingMoment = ParserSTEP.StripDouble(value, ref pos, job);
      }
   }

   /// <summary>Class definition for IfcStructuralLoadStatic.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>The IfcStructuralLoadStatic.</para></remarks>
   [Serializable]
   public abstract class IfcStructuralLoadStatic : IfcStructuralLoadOrResult
   {
      /// <summary>
      /// Abstract layer with no fields of its own. All three constructors only forward to
      /// IfcStructuralLoadOrResult.
      /// </summary>
      protected IfcStructuralLoadStatic() : base() { }
      protected IfcStructuralLoadStatic(DatabaseIfc db) : base(db) { }
      protected IfcStructuralLoadStatic(DatabaseIfc db, IfcStructuralLoadStatic l) : base(db, l) { }
   }

   /// <summary>Class definition for IfcStructuralLoadTemperature.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>The IfcStructuralLoadTemperature defines temperature loading effects either uniform or linear over the structural element. The structural element can either be a point, a curve, a surface, or an set of elements.</para>
   /// <para>DeltaTConstant:  Uniform temperature change. The unit is the temperature difference unit, which is degree Celsius in the SI unit.</para><para>DeltaTY:  Linear temperature difference change over Y axis. The unit is the temperature difference unit, which is degree Celsius in the SI unit.</para><para>DeltaTZ:  Linear temperature difference change over Z axis. The unit is the temperature difference unit, which is degree Celsius in the SI unit.</para></remarks>
   [Serializable]
   public class IfcStructuralLoadTemperature  :  IfcStructuralLoadStatic
   {
      /// <summary>
      /// Defaults to NaN rather than zero, so an unset temperature change stays distinct from an
      /// explicit change of 0.
      /// </summary>
      internal double mDeltaT_Constant = double.NaN, mDeltaT_Y = double.NaN, mDeltaT_Z = double.NaN;
      /// <summary>Uniform temperature change.</summary>
      public double DeltaT_Constant { get { return mDeltaT_Constant; } set { mDeltaT_Constant = value; } }
      /// <summary>Linear temperature difference change over Y axis.</summary>
      public double DeltaT_Y { get { return mDeltaT_Y; } set { mDeltaT_Y = value; } }
      /// <summary>Linear temperature difference change over Z axis.</summary>
      public double DeltaT_Z { get { return mDeltaT_Z; } set { mDeltaT_Z = value; } }

      internal IfcStructuralLoadTemperature() : base() { }
      internal IfcStructuralLoadTemperature(DatabaseIfc m, IfcStructuralLoadTemperature l) : base(m, l) { mDeltaT_Constant = l.mDeltaT_Constant; mDeltaT_Y = l.mDeltaT_Y; mDeltaT_Z = l.mDeltaT_Z; }
      
      /// <summary>Simple Constructor.</summary>
      public IfcStructuralLoadTemperature(DatabaseIfc db) : base(db) { }
      /// <summary>Constructor.</summary>
      public IfcStructuralLoadTemperature(DatabaseIfc db, double T, double TY, double TZ) : base(db) { mDeltaT_Constant = T; mDeltaT_Y = TY; mDeltaT_Z = TZ; }

      /// <summary>
      /// Writes in the order constant, Y, Z. ParseStepFields reads them back in the same order, so
      /// the two must change together.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) {
         return base.BuildStringSTEP(release) +  ","+ParserSTEP.DoubleOptionalToString(mDeltaT_Constant) +  ","+ParserSTEP.DoubleOptionalToString(mDeltaT_Y) +  ","+ParserSTEP.DoubleOptionalToString(mDeltaT_Z) ;
      }
      
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary) {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Keep this order in step with BuildStringSTEP. A swap would silently exchange the Y and
         // Z gradients.
         mDeltaT_Constant = ParserSTEP.StripDouble(value, ref pos, job);
         mDeltaT_Y = ParserSTEP.StripDouble(value, ref pos, job);
         mDeltaT_Z = ParserSTEP.StripDouble(value, ref pos, job);
      }
   }

}
