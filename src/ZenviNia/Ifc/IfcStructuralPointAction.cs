/*
 * Point action for force or displacement loads that adds its load to an analysis load case. It
 * becomes a node load when it sits on a point connection with a positive ID, or a point load along
 * a curve member.
 */
using Rhino.Geometry;
using System;

namespace ZenviNia.Ifc
{
   /// <summary>Class definition for IfcStructuralPointAction.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>IfcStructuralPointAction designate any action that occurs at a point in 3D space.</para></remarks>
   [Serializable]
   public class IfcStructuralPointAction  :  IfcStructuralAction
   {

      internal IfcStructuralPointAction() : base() { }
      internal IfcStructuralPointAction(DatabaseIfc m, IfcStructuralPointAction p, DuplicateOptions options) : base(m, p, options) { }
      /// <summary>Constructor for force load.</summary>
      public IfcStructuralPointAction(IfcStructuralLoadCase lc, IfcStructuralPointConnection point, IfcStructuralLoadSingleForce l, bool global) : base(lc, point, l, null, global) { }
      /// <summary>Constructor for displacement load.</summary>
      public IfcStructuralPointAction(IfcStructuralLoadCase lc, IfcStructuralPointConnection point, IfcStructuralLoadSingleDisplacement l, bool global) : base(lc, point, l, null, global) { }

      internal override void AddLoadsToCase(ZenviNia.Structure.StructLoads.StructLoadCase lc, IfcStructuralAction.LoadScaleFactors factors)
      {
         IfcUnitAssignment ua = mDatabase.Context.UnitsInContext;
         // A force on a point connection whose ID is zero or negative falls through to the curve
         // member check; if neither branch matches, nothing is added.
         if (AppliedLoad is IfcStructuralLoadSingleForce force && AssignedToStructuralItem is IfcRelConnectsStructuralActivity rcsa && rcsa.RelatingElement is IfcStructuralPointConnection spc && spc.ID > 0)   
         {
            // Force and moment are scaled separately, and the load name falls back to the
            // connection ID when the action has no name.
            ZenviNia.Structure.StructLoads.StructLoadNode load = new ZenviNia.Structure.StructLoads.StructLoadNode(spc.ID, lc.ID, 0, force.Force * factors.ForceFactor, force.Moment * factors.MomentFactor) { Name = !string.IsNullOrEmpty(Name) ? Name : spc.ID.ToString() };
            load.ID = lc.Model.Data.Loads.NextId(1);
            lc.Model.Data.Loads.Add(load);
         }
         else if(AssignedToStructuralItem is IfcRelConnectsStructuralActivity rcsa2 && rcsa2.RelatingElement is IfcStructuralCurveMember cm && AppliedLoad is IfcStructuralLoadSingleForce force2)
         {
            // The position stays 0, the start of the member, when its line is invalid or the
            // action has no vertex point.
            double param = 0.0;
            Line line = cm.Line(mDatabase.Tolerance);
            if (line.IsValid)
            {
               foreach (IfcRepresentationItem i in Extract<IfcRepresentationItem>())
               {
                  if( i is IfcVertexPoint vp)
                  {
                     Point3d pt = vp.Location * mDatabase.ScaleSI;
                     // The vertex is projected onto the member line, and the normalized parameter
                     // is clamped to 0..1 and turned into a distance. On a line of length 4, a
                     // parameter of 1.3 gives 4 and -0.2 gives 0.
                     param = Math.Min(Math.Max(0, line.ClosestParameter(pt)), 1) * line.Length;
                     break;
                  }
               }
            }
            Vector3d loadVector = new Vector3d(force2.ForceX * factors.ForceFactor, force2.ForceY * factors.ForceFactor, force2.ForceZ * factors.ForceFactor);
            // Local components are reordered to (Z, -Y, X), so a local force of (1, 2, 3) becomes
            // (3, -2, 1).
            if (GlobalOrLocal == IfcGlobalOrLocalEnum.LOCAL_COORDS)
               loadVector = new Vector3d(force2.ForceZ * factors.ForceFactor, -force2.ForceY * factors.ForceFactor, force2.ForceX * factors.ForceFactor);
            ZenviNia.Structure.StructLoads.StructLoadBeamPoint l = new ZenviNia.Structure.StructLoads.StructLoadBeamPoint(cm.ID, lc.ID, GlobalOrLocal == IfcGlobalOrLocalEnum.LOCAL_COORDS, param, loadVector);
            l.ID = lc.Model.Data.Loads.NextId(1);
            lc.Model.Data.Loads.Add(l);
         }
      }
   }


}
