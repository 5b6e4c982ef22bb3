/*
 * Surface action with a constant distribution, built from planar force or temperature loads, which
 * turns planar forces into face loads of an analysis load case.
 */
using ZenviNia.STEP;
using System;

namespace ZenviNia.Ifc
{
   /// <summary>Class definition for IfcStructuralPlanarAction.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>Any action that occurs onto curves (2D) in 3D space.</para></remarks>
   [Serializable]
   public class IfcStructuralPlanarAction  :  IfcStructuralSurfaceAction
   {

      internal IfcStructuralPlanarAction() : base() { }
      internal IfcStructuralPlanarAction(DatabaseIfc m, IfcStructuralPlanarAction p, DuplicateOptions options) : base(m, p, options) { }
      /// <summary>Constructor for Connection action.</summary>
      public IfcStructuralPlanarAction(IfcStructuralLoadCase lc, IfcStructuralActivityAssignmentSelect item, IfcStructuralLoadPlanarForce load, bool global, bool projected) : base(lc, item, load, global, projected, IfcStructuralSurfaceActivityTypeEnum.CONST) { }
      /// <summary>Constructor for Temperature load.</summary>
      public IfcStructuralPlanarAction(IfcStructuralLoadCase lc, IfcStructuralActivityAssignmentSelect item, IfcStructuralLoadTemperature load, bool global, bool projected) : base(lc, item, load, global, projected, IfcStructuralSurfaceActivityTypeEnum.CONST) { }
      /// <summary>Constructor.</summary>
      public IfcStructuralPlanarAction(IfcStructuralLoadCase lc, IfcStructuralLoadPlanarForce load, IfcFaceSurface extent, bool global, bool projected) : base(lc, load, extent, global, projected, IfcStructuralSurfaceActivityTypeEnum.CONST) { }
      /// <summary>Constructor for Connection action.</summary>
      public IfcStructuralPlanarAction(IfcStructuralLoadCase lc, IfcStructuralActivityAssignmentSelect item, IfcStructuralLoadPlanarForce load, IfcFaceSurface extent, bool global, bool projected) : base(lc, item, load, extent, global, projected, IfcStructuralSurfaceActivityTypeEnum.CONST) { }

      internal override void AddLoadsToCase(ZenviNia.Structure.StructLoads.StructLoadCase lc, IfcStructuralAction.LoadScaleFactors factors)
      {
         // Only a planar force assigned through a relationship to a surface member becomes face
         // loads here; every other combination goes to the base implementation.
         if (AssignedToStructuralItem is IfcRelConnectsStructuralActivity rcsa && rcsa.RelatingElement is IfcStructuralSurfaceMember ssm && AppliedLoad is IfcStructuralLoadPlanarForce force)
         {
            // The projected-length flag is passed only with global forces; local loads carry no
            // projection flag.
            bool proj = mProjectedOrTrue == IfcProjectedOrTrueLengthEnum.PROJECTED_LENGTH;
            // When the member is split into triangles, each triangle gets its own load; otherwise
            // a single load is applied to the whole member by its ID.
            if (ssm.Triangles.Count > 0)
            {
               int sid = lc.Model.Data.Loads.NextId(1);
               foreach (int i in ssm.Triangles)
               {
                  // Global coordinates keep the full PlanarForce vector, while local coordinates
                  // keep only PlanarForceZ; both are scaled by PlanarForceFactor. For example, a
                  // local force with a Z of 2 and a factor of 1.5 gives 3.
                  ZenviNia.Structure.StructLoads.StructLoad2DFace load = GlobalOrLocal == IfcGlobalOrLocalEnum.GLOBAL_COORDS ? new ZenviNia.Structure.StructLoads.StructLoad2DFace(lc.ID, i, proj, force.PlanarForce * factors.PlanarForceFactor) : new ZenviNia.Structure.StructLoads.StructLoad2DFace(lc.ID, i, force.PlanarForceZ * factors.PlanarForceFactor);
                  load.ID = sid;
                  // The next id is requested starting from the one just assigned, rather than from
                  // 1 as for the first triangle.
                  sid = lc.Model.Data.Loads.NextId(sid);
                  lc.Model.Data.Loads.Add(load);
               }
            }
            else
            {
               ZenviNia.Structure.StructLoads.StructLoad2DFace load = GlobalOrLocal == IfcGlobalOrLocalEnum.GLOBAL_COORDS ? new ZenviNia.Structure.StructLoads.StructLoad2DFace(lc.ID, ssm.ID, proj, force.PlanarForce * factors.PlanarForceFactor) : new ZenviNia.Structure.StructLoads.StructLoad2DFace(lc.ID, ssm.ID, force.PlanarForceZ * factors.PlanarForceFactor);
               // A single whole-member load takes its id from NextId(1), as the first triangle
               // load does.
               load.ID = lc.Model.Data.Loads.NextId(1);
               lc.Model.Data.Loads.Add(load);
            }
         }
         else
            base.AddLoadsToCase(lc, factors);
      }
   }
}
