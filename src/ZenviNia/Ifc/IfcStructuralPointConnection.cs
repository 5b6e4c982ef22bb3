using ZenviNia.Geometry;
using ZenviNia.STEP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenviNia.Ifc
{
   /// <summary>Class definition for IfcStructuralPointConnection.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>An IfcStructuralPointConnection describes a point support. It points to an IfcVertexPoint describing the location, and an IfcBoundaryNodeCondition, which describes the restraints in the up to 6 freedom of motion directions in three global coordinate axes. If no IfcBoundaryNodeCondition is provided, the connection is assumed to be free. IfcStructuralPointConnection is used as:</para><para> - a support of a foundation, </para><para>- the support of a structural curve member,</para><para> - the support of a planar structural surface member.</para>
   /// <para>ConditionCoordinateSystem:  Optional local coordinate system used for the final (possibly modified) definition of the support condition. If not given, global coordinates are assumed.</para></remarks>
   [Serializable]
   public class IfcStructuralPointConnection  :  IfcStructuralConnection 
   {
      /// <summary>
      /// Written only for IFC4 and later.
      /// </summary>
      private  IfcAxis2Placement3D mConditionCoordinateSystem = null;
      /// <summary>
      /// Set only by the constructor that takes id. Other construction paths leave it
      /// null.
      /// </summary>
      private TreeNode<int, ZenviNia.Geometry.PointLocation> mDataPoint = null;
      /// <summary>Construct of ConditionCoordinateSystem.</summary>
      public IfcAxis2Placement3D ConditionCoordinateSystem { get { return mConditionCoordinateSystem; } set { mConditionCoordinateSystem = value; } }
      /// <summary>Boundary node condition applied to the connection.</summary>
      public new IfcBoundaryNodeCondition AppliedCondition { get { return mAppliedCondition as IfcBoundaryNodeCondition; } set { base.AppliedCondition = value; } }

      public IfcStructuralPointConnection() : base() { }
      internal IfcStructuralPointConnection(DatabaseIfc m, IfcStructuralPointConnection p, DuplicateOptions options) : base(m, p, options) { }
      /// <summary>Constructor for an StructuralPointConnection.</summary>
      public IfcStructuralPointConnection(IfcStructuralAnalysisModel sm, IfcVertexPoint point) : base(sm)
      {
         // Topology representation in the Axis subcontext holding the single vertex.
         Representation = new IfcProductDefinitionShape(new IfcTopologyRepresentation(mDatabase.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), point));
      }

      /// <summary>Vertex point held by the topology representation.</summary>
      public IfcVertexPoint Vertex { get { return Representation?.Representations.OfType<IfcTopologyRepresentation>().SelectMany(x => x.Items).OfType<IfcVertexPoint>().First(); } }

      internal override void ParseJSON(JObject jo)
      {
         base.ParseJSON(jo);
         if (jo["ConditionCoordinateSystem"] is JObject jcoo1)
            ConditionCoordinateSystem = mDatabase.ParseJsonObject<IfcAxis2Placement3D>(jcoo1);
      }

      protected override void setJSON(JObject obj, BaseClassIfc host, BaseClassIfc.SetJsonOptions options)
      {
         base.setJSON(obj, host, options);
         if (mConditionCoordinateSystem != null)
            obj["ConditionCoordinateSystem"] = mConditionCoordinateSystem.getJson(this, options);
      }

      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // Releases before IFC4 have no such attribute, so nothing is appended. Later releases
         // write $ when it is unset.
         return base.BuildStringSTEP(release) + (release < ReleaseVersion.IFC4 ? "" : (mConditionCoordinateSystem == null ? ",$" : ",#" + mConditionCoordinateSystem.StepId.ToString()));
      }

      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, System.Collections.Concurrent.ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Mirrors BuildStringSTEP. The link is read only for schemas after IFC2x3.
         if (schema > ReleaseVersion.IFC2x3)
            mConditionCoordinateSystem = dictionary[ParserSTEP.StripLink(value, ref pos, job)] as IfcAxis2Placement3D;
      }

      protected override bool DisposeWorker(bool children)
      {
         // The octree entry is removed only when base disposal reports removal.
         bool remove = base.DisposeWorker(children);
         if(remove)
         {
            IfcStructuralAnalysisModel sam = FindStructAnalysisModel(false);
            if(sam != null )
               sam.mOcTree.Remove(mDataPoint);
         }
         return remove;
      }

      /// <summary>
      /// Returns false when there is no vertex or any step throws. maxId may already have advanced
      /// by then.
      /// </summary>
      internal bool TryAddToModel(ZenviNia.Structure.StructureAnalysisModel model, Transform xf, ref int maxId)
      {
         try
         {
            IfcVertexPoint vp = Vertex;
            if (vp == null)
               return false;
            Point3d pt = vp.Location;
            pt.Transform(xf);
            // maxId advances even when the name or description supplies the node id.
            maxId = model.Data.Nodes.NextId(maxId);
            int nodeId = maxId;
            // A positive integer Name wins if that node is free, then Description. For example,
            // Name "Support" with Description "7" gives node 7 when node 7 is free.
            if (int.TryParse(Name, out int id) && id > 0 && model.Data.Nodes[id] == null)
               nodeId = id;
            else if (int.TryParse(Description, out id) && id > 0 && model.Data.Nodes[id] == null)
               nodeId = id;

            StrandNode node = new StrandNode(nodeId, pt);
            // Records the node id so point actions can address this node.
            ID = nodeId;
            model.Data.AddNode(node);
            IfcBoundaryNodeCondition n = AppliedCondition;
            // Without a boundary condition, no restraint is applied to the node.
            if(n != null)
               n.ApplyToNode(node, ConditionCoordinateSystem);
            return true;
         }
         catch (Exception) { return false; }
      }
      /// <summary>Constructor for an StructuralPointConnection.</summary>
      public IfcStructuralPointConnection(IfcStructuralAnalysisModel sm, string name, IfcVertexPoint pt, int id) : this(sm, pt, id, new List<int>()) { Name = name; }
      /// <summary>
      /// Step ids of the new representation objects are added to content for the caller.
      /// </summary>
      internal IfcStructuralPointConnection(IfcStructuralAnalysisModel m, IfcVertexPoint point, int id, List<int> content) : base(m, id)
      {
         IfcTopologyRepresentation tr = IfcTopologyRepresentation.construct(mDatabase.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), point);
         content.Add(tr.StepId);
         Representation = new IfcProductDefinitionShape(tr);
         content.Add(Representation.StepId);
         // Registers the point in the model's point list and octree, keeping mDataPoint for
         // removal on dispose.
         m.mPoints.Add(this);
         mDataPoint = m.mOcTree.add(StepId, point.Location);
      }
      public Point3d Coordinates { get { return Vertex.Location; } }
   }
}
