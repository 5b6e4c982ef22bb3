/*
 * Reads the IFC structural analysis data of a database into a Strand7 structure model.
 * extractStructureAnalysis builds one IfcModelReader and passes it each analysis model. For each
 * one the reader adds point connections as nodes, indexing them by vertex and by location. It then
 * adds curve members as beams and surface members as plates, attached to those nodes. Load cases
 * follow, each action adding its own loads through AddLoadsToCase, and then combinations that
 * refer to the case ids recorded earlier. The reader's dictionaries make each material, section,
 * plate property and load group once across all models read. Lengths are converted by ScaleSI,
 * loads by LoadScaleFactors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Ifc
{
   public partial class IfcStructuralAnalysisModel
   {
      /// <summary>How an IFC file is read into a model.</summary>
      public class ConvertFromIfcOptions
      {
         /// <summary>Metres per length unit of the file (DatabaseIfc.ScaleSI).</summary>
         public double ScaleSI { get; set; } = 1;
         /// <summary>Read only the analysis models; otherwise beams and columns no member analyses become members too.</summary>
         public bool AnalysisMembersOnly { get; set; } = true;
         /// <summary>Write the model read through the Strand7 API instead of as a text file.</summary>
         public bool SaveUsingAPI { get; set; } = false;
         /// <summary>
         /// Only ScaleSI comes from the caller; AnalysisMembersOnly stays true and SaveUsingAPI
         /// false. extractStructureAnalysis uses the database's ScaleSI here when it is given no
         /// options.
         /// </summary>
         public ConvertFromIfcOptions(double scaleSI) { ScaleSI = scaleSI; }
      }
   }

   public abstract partial class IfcStructuralAction
   {
      /// <summary>Factors from the file's units to SI for each kind of load value.</summary>
      public class LoadScaleFactors
      {
         /// <summary>
         /// The defaults of 1 are overwritten by the constructor below, which sets all six.
         /// </summary>
         internal double LengthFactor = 1, ForceFactor = 1, MomentFactor = 1, LinearForceFactor = 1, LinearMomentFactor = 1, PlanarForceFactor = 1;
         /// <summary>Moments are force times length, linear forces force per length, planar forces force per area.</summary>
         internal LoadScaleFactors(double lengthSI, double forceSI)
         {
            LengthFactor = lengthSI;
            ForceFactor = forceSI;
            // Moments are force times length; with millimetres (0.001) and kilonewtons (1000) this
            // gives 1.
            MomentFactor = forceSI * lengthSI;
            // Force per length: with millimetres and kilonewtons, 1000 / 0.001 = 1e6.
            LinearForceFactor = forceSI / lengthSI;
            // A moment per length is force times length over length, so only the force factor
            // remains.
            LinearMomentFactor = forceSI;
            // Force per area: with millimetres and kilonewtons, 1000 / 1e-6 = 1e9. materialOf also
            // uses this for moduli, which are stresses.
            PlanarForceFactor = forceSI / (lengthSI * lengthSI);
         }
      }
      /// <summary>Adds the model loads this action stands for to the load case; actions of no kind read add none.</summary>
      internal virtual void AddLoadsToCase(StructLoadCase lc, LoadScaleFactors factors) { }
   }

   public partial class IfcStructuralCurveAction
   {
      /// <summary>
      /// A constant linear force gives a uniform load per non-zero component; a configuration
      /// gives a point load per single force at its location, and a trapezoidal load between
      /// each two locations of linear forces; a temperature gives a beam temperature, a
      /// constant single force an axial prestress.
      /// </summary>
      internal override void AddLoadsToCase(StructLoadCase lc, LoadScaleFactors factors)
      {
         // Only actions on curve members give loads. readCurveMember sets a read member's ID to
         // its beam id, and a member whose ID is not positive gets no loads.
         IfcStructuralCurveMember cm = AssignedToStructuralItem == null ? null : AssignedToStructuralItem.RelatingElement as IfcStructuralCurveMember;
         if (cm == null || cm.ID <= 0)
            return;
         bool local = GlobalOrLocal == IfcGlobalOrLocalEnum.LOCAL_COORDS, projected = mProjectedOrTrue == IfcProjectedOrTrueLengthEnum.PROJECTED_LENGTH;
         List<StructLoad> loads = new List<StructLoad>();
         if (AppliedLoad is IfcStructuralLoadLinearForce lf)
         {
            // The moment is scaled with the linear moment factor, which is the force factor alone.
            Vector3d f = lf.LinearForce * factors.LinearForceFactor, m = lf.LinearMoment * factors.LinearMomentFactor;
            // The index is cast to DIRECTION below, so the order of forces X, Y, Z and then
            // moments X, Y, Z must match that enum's order.
            double[] values = new double[] { f.X, f.Y, f.Z, m.X, m.Y, m.Z };
            for (int i = 0; i < 6; i++)
            {
               // Zero components are skipped; a force of (0, 0, -5) gives a single uniform load,
               // in direction 2.
               if (Math.Abs(values[i]) > 0)
                  loads.Add(new StructLoadBeamUDL(cm.ID, lc, local, projected, (DIRECTION)i, values[i]));
            }
         }
         else if (AppliedLoad is IfcStructuralLoadConfiguration config)
         {
            // The member length turns absolute locations into the fractions Trapezoid takes.
            double length = cm.Line(mDatabase.Tolerance).Length;
            List<Tuple<double, IfcStructuralLoadOrResult>> located = new List<Tuple<double, IfcStructuralLoadOrResult>>();
            for (int i = 0; i < config.Values.Count; i++)
            {
               // A value's location is the first coordinate of the matching Locations entry,
               // scaled to SI. A value without one sits at 0, the start of the member.
               double location = i < config.Locations.Count && config.Locations[i].Count > 0 ? config.Locations[i][0] * factors.LengthFactor : 0;
               located.Add(Tuple.Create(location, config.Values[i]));
            }
            // Sorting by location makes each pair of consecutive linear forces below a segment
            // running forward along the member.
            located.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            foreach (Tuple<double, IfcStructuralLoadOrResult> t in located)
            {
               // A single force becomes a point load at its absolute distance from the start.
               if (t.Item2 is IfcStructuralLoadSingleForce sf)
                  loads.Add(new StructLoadBeamPoint(cm.ID, lc.ID, local, t.Item1, sf.Force * factors.ForceFactor));
            }
            // Linear forces are kept in location order. Their moments are not used for
            // configurations.
            List<Tuple<double, IfcStructuralLoadLinearForce>> linear = located.Where(x => x.Item2 is IfcStructuralLoadLinearForce).Select(x => Tuple.Create(x.Item1, (IfcStructuralLoadLinearForce)x.Item2)).ToList();
            // A lone linear force is paired with itself at the member end, giving a constant load
            // from its location onward. With one force at 2 on a length of 10, the pair is (2, f)
            // and (10, f), so a = 0.2 and b = 1 - 10/10 = 0.
            if (linear.Count == 1)
               linear.Add(Tuple.Create(length, linear[0].Item2));
            // A zero length gives no trapezoidal loads, which also keeps the divisions below from
            // dividing by zero.
            for (int i = 0; i + 1 < linear.Count && length > 0; i++)
            {
               // Forces at 2 and 6 on a length of 10 give a = 2/10 = 0.2 and b = 1 - 6/10 = 0.4,
               // the fraction measured back from the end.
               Vector3d f1 = linear[i].Item2.LinearForce * factors.LinearForceFactor, f2 = linear[i + 1].Item2.LinearForce * factors.LinearForceFactor;
               double[] v1 = new double[] { f1.X, f1.Y, f1.Z }, v2 = new double[] { f2.X, f2.Y, f2.Z };
               for (int j = 0; j < 3; j++)
               {
                  // A component gets a load when it is non-zero at either end of the segment, so a
                  // load ramping up from zero is kept.
                  if (Math.Abs(v1[j]) > 0 || Math.Abs(v2[j]) > 0)
                     loads.Add(Trapezoid(cm.ID, lc.ID, local, projected, (DIRECTION)j, linear[i].Item1 / length, v1[j], 1 - linear[i + 1].Item1 / length, v2[j]));
               }
            }
         }
         else if (AppliedLoad is IfcStructuralLoadTemperature temperature)
            loads.Add(new StructLoadBeamTemp(cm.ID, lc.ID, StructLoadBeamTemp.TYPE.CONS, temperature.DeltaT_Constant));
         else if (AppliedLoad is IfcStructuralLoadSingleForce axial && mPredefinedType == IfcStructuralCurveActivityTypeEnum.CONST)
            loads.Add(new StructLoadBeamPrestress(cm.ID, lc.ID, axial.ForceX * factors.ForceFactor));
         // Every load made here goes into the model of the case's load list, named after the
         // action when it has a name.
         foreach (StructLoad load in loads)
         {
            if (!string.IsNullOrEmpty(Name))
               load.Name = Name;
            lc.Model.Data.Loads.Add(load);
         }
      }
      /// <summary>
      /// A load varying linearly from v1 at the fraction a of the length from the start to v2 at
      /// the fraction b of the length from the end.
      /// </summary>
      internal static StructLoadDistributed Trapezoid(int beam, int caseId, bool local, bool projected, DIRECTION direction, double a, double v1, double b, double v2)
      {
         // Only v1 and v2 go into the constructor; its other four numeric arguments are NaN, and
         // the extent comes from the ratios set below.
         StructLoadDistributed load = new StructLoadDistributed(beam, caseId, local, projected, direction, double.NaN, double.NaN, v1, v2, double.NaN, double.NaN);
         load.ConfigurationType = 2;
         // Negative ratios are clamped to 0. A location of 12 on a length of 10 gives b = 1 - 1.2
         // = -0.2, which becomes 0.
         load.StartOffsetRatio = Math.Max(0, a);
         load.EndOffsetRatio = Math.Max(0, b);
         return load;
      }
   }

   public partial class IfcBoundaryNodeCondition
   {
      /// <summary>Rigid freedoms restrain the node, stiff ones support it with their stiffness (in global axes).</summary>
      internal void ApplyToNode(StrandNode node, IfcAxis2Placement3D coordinateSystem)
      {
         // Each of the six freedoms is rigid, and so restrained, only when its stiffness is
         // positive infinity.
         bool[] restrained = mStiffness.Select(x => double.IsPositiveInfinity(x)).ToArray();
         // Unset (NaN) and infinite stiffnesses count as 0 here, so a rigid freedom is restrained
         // but gets no spring.
         double[] stiffness = mStiffness.Select(x => double.IsNaN(x) || double.IsInfinity(x) ? 0 : x).ToArray();
         // A restraint or support is set only when some freedom needs one; otherwise the node
         // keeps what it had.
         if (restrained.Any(x => x))
            node.m_restraint = new StructNodeRestraint(restrained[0], restrained[1], restrained[2], restrained[3], restrained[4], restrained[5]);
         if (stiffness.Any(x => x > 0))
            node.m_support = new StructNodeSupport(stiffness[0], stiffness[1], stiffness[2], stiffness[3], stiffness[4], stiffness[5]);
      }
      /// <summary>The member end release this condition stands for: free and stiff freedoms are released, rigid and unset ones are not.</summary>
      internal StructElementRelease ToRelease()
      {
         StructElementRelease r = new StructElementRelease();
         // A freedom is released when its stiffness is set and finite. For example, 0 gives a free
         // release, and 5000 gives a release with a 5000 spring.
         Func<int, bool> released = i => !double.IsNaN(mStiffness[i]) && !double.IsPositiveInfinity(mStiffness[i]);
         // Only a positive stiffness becomes a spring; other released freedoms get NaN, meaning no
         // spring.
         Func<int, double> spring = i => released(i) && mStiffness[i] > 0 ? mStiffness[i] : double.NaN;
         r.x = released(0); r.y = released(1); r.z = released(2); r.xx = released(3); r.yy = released(4); r.zz = released(5);
         r.Sx = spring(0); r.Sy = spring(1); r.Sz = spring(2); r.Sxx = spring(3); r.Syy = spring(4); r.Szz = spring(5);
         return r;
      }
   }

   public partial class FactoryIfc
   {
      /// <summary>The member end condition of a release: released freedoms free (or their spring), others rigid.</summary>
      internal IfcBoundaryNodeCondition EndCondition(StructElementRelease release, DatabaseIfc db)
      {
         // A null release gives no condition.
         if (release == null)
            return null;
         // This is the inverse of ToRelease. A released freedom without a spring becomes 0, one
         // with a spring becomes that stiffness, and an unreleased one becomes positive infinity.
         // ToRelease of the result gives the same released flags back.
         Func<bool, double, double> condition = (released, spring) => released ? (double.IsNaN(spring) ? 0 : spring) : double.PositiveInfinity;
         return new IfcBoundaryNodeCondition(db, "", condition(release.x, release.Sx), condition(release.y, release.Sy), condition(release.z, release.Sz), condition(release.xx, release.Sxx), condition(release.yy, release.Syy), condition(release.zz, release.Szz));
      }
   }

   public partial class IfcProject
   {
      /// <summary>
      /// Reads every structural analysis model of the file into the model: connections become
      /// nodes with their restraints, curve members beams with their section, material, end
      /// releases, offsets and orientation, surface members plates with their thickness, load
      /// cases cases with their loads, and load combinations combinations. Unless only analysis
      /// members are asked for, beams and columns no member analyses become beams too.
      /// </summary>
      public void extractStructureAnalysis(StructureAnalysisModel model, IfcStructuralAnalysisModel.ConvertFromIfcOptions options)
      {
         if (options == null)
            options = new IfcStructuralAnalysisModel.ConvertFromIfcOptions(mDatabase.ScaleSI);
         // One reader serves all analysis models, so its caches of materials, sections, plate
         // properties, vertex nodes and load groups are shared between them.
         IfcModelReader reader = new IfcModelReader(model, options, mDatabase);
         foreach (IfcStructuralAnalysisModel sam in mDatabase.Objects.OfType<IfcStructuralAnalysisModel>().ToList())
            reader.Read(sam);
         // Elements are read after all analysis models, so their ends can snap to nodes those
         // models made.
         if (!options.AnalysisMembersOnly)
            reader.ReadElements();
      }
   }

   /// <summary>Reads IFC structural items into a model, keeping what it made for each entity.</summary>
   internal class IfcModelReader
   {
      private readonly StructureAnalysisModel mModel;
      private readonly DatabaseIfc mDatabase;
      /// <summary>
      /// mScale is metres per length unit of the file; mTolerance is the model's own merge
      /// tolerance, not the file's.
      /// </summary>
      private readonly double mScale, mTolerance;
      /// <summary>
      /// Built once in the constructor and shared with every action's AddLoadsToCase.
      /// </summary>
      private readonly IfcStructuralAction.LoadScaleFactors mFactors;
      private readonly Dictionary<IfcMaterial, int> mMaterials = new Dictionary<IfcMaterial, int>();
      private readonly Dictionary<string, int> mSections = new Dictionary<string, int>();
      private readonly Dictionary<string, int> mPlateProperties = new Dictionary<string, int>();
      /// <summary>
      /// Maps connection vertices to their node ids; unlike mConnections it is not cleared between
      /// analysis models.
      /// </summary>
      private readonly Dictionary<IfcVertexPoint, int> mVertexNodes = new Dictionary<IfcVertexPoint, int>();
      /// <summary>
      /// Maps each group to its case or combination id. A 0 marks a combination still being read.
      /// </summary>
      private readonly Dictionary<IfcStructuralLoadGroup, int> mGroupIds = new Dictionary<IfcStructuralLoadGroup, int>();
      /// <summary>
      /// Passed by ref to each connection's TryAddToModel, so its value carries across connections
      /// and models.
      /// </summary>
      private int mMaxNode = 0;
      /// <summary>Nodes of the connections of the analysis model read, by location.</summary>
      private PointOctree mConnections = new PointOctree();

      internal IfcModelReader(StructureAnalysisModel model, IfcStructuralAnalysisModel.ConvertFromIfcOptions options, DatabaseIfc db)
      {
         mModel = model;
         mDatabase = db;
         mScale = options.ScaleSI;
         mTolerance = model.Data.Tolerance;
         // The force factor comes from the file's force unit, and is 1 when the file has no
         // context or unit assignment.
         IfcUnitAssignment units = db.Context == null ? null : db.Context.UnitsInContext;
         mFactors = new IfcStructuralAction.LoadScaleFactors(mScale, units == null ? 1 : units.ScaleSI(IfcUnitEnum.FORCEUNIT));
      }

      /// <summary>
      /// The order of steps matters. Connections come first so members can find their nodes, and
      /// members before loads so curve actions find a positive member ID. Cases come before
      /// combinations, although a combination also reads any case it needs itself.
      /// </summary>
      internal void Read(IfcStructuralAnalysisModel sam)
      {
         List<IfcObjectDefinition> related = sam.Related.ToList();
         // The location index holds only this model's connections, so members never snap to
         // connections of another analysis model by position.
         mConnections = new PointOctree();
         foreach (IfcStructuralPointConnection pc in related.OfType<IfcStructuralPointConnection>())
         {
            // The placement is applied first, then the scale to SI.
            Transform xf = Transform.Scale(Point3d.Origin, mScale) * pc.PlacementTransform;
            // Only connections that were added and have a vertex are indexed, by vertex and by
            // location.
            if (pc.TryAddToModel(mModel, xf, ref mMaxNode) && pc.Vertex != null)
            {
               mVertexNodes[pc.Vertex] = pc.ID;
               mConnections.add(pc.ID, mModel.Data.Nodes[pc.ID].Point);
            }
         }
         foreach (IfcStructuralCurveMember cm in related.OfType<IfcStructuralCurveMember>())
            readCurveMember(cm);
         foreach (IfcStructuralSurfaceMember ssm in related.OfType<IfcStructuralSurfaceMember>())
            readSurfaceMember(ssm);
         // Union removes groups that appear both as loads of the model and among its related
         // objects.
         List<IfcStructuralLoadGroup> groups = sam.LoadedBy.Union(related.OfType<IfcStructuralLoadGroup>()).ToList();
         foreach (IfcStructuralLoadGroup group in groups.Where(x => x.PredefinedType != IfcLoadGroupTypeEnum.LOAD_COMBINATION))
            readLoadCase(group);
         foreach (IfcStructuralLoadGroup group in groups.Where(x => x.PredefinedType == IfcLoadGroupTypeEnum.LOAD_COMBINATION))
            readCombination(group);
      }

      /// <summary>Id from a name or description holding a positive whole number that is still free in the array; else 0.</summary>
      private static int givenId<T>(StructureArray<T> array, params string[] texts) where T : StructObj
      {
         // Texts are tried in order. With name "12" and beam 12 free, the result is 12; if 12 is
         // taken and the description is "abc", it is 0.
         foreach (string s in texts)
         {
            int id;
            if (int.TryParse(s, out id) && id > 0 && array[id] == null)
               return id;
         }
         return 0;
      }

      /// <summary>
      /// The node at a member end: that of the connection sharing the end vertex, else of the
      /// nearest connection of the model within tolerance of the end, else a node found or made
      /// at the point.
      /// </summary>
      internal int EndNode(IfcVertexPoint vertex, Point3d point)
      {
         // A vertex match wins only while its node still exists in the model.
         int id;
         if (vertex != null && mVertexNodes.TryGetValue(vertex, out id) && mModel.Data.Nodes[id] != null)
            return id;
         // Search returns ids nearest first, so the closest connection whose node still exists is
         // taken.
         foreach (int node in mConnections.Search(point, mTolerance))
         {
            if (mModel.Data.Nodes[node] != null)
               return node;
         }
         bool isNew;
         // The search starts from 1 each time. A node within tolerance is reused, otherwise one is
         // added.
         int low = 1;
         return mModel.Data.NodeSearch(point, ref low, mTolerance, out isNew).ID;
      }

      private void readCurveMember(IfcStructuralCurveMember cm)
      {
         // The member line is built with the database's tolerance, while the end nodes use the
         // model's.
         Line line = cm.Line(mDatabase.Tolerance);
         IfcVertexPoint[] vertices = cm.EndVertices;
         // A member with an invalid line or no end vertices is skipped and keeps its ID.
         if (!line.IsValid || vertices == null)
            return;
         int n1 = EndNode(vertices[0], line.From), n2 = EndNode(vertices[1], line.To);
         // Ends that resolve to the same node give no beam.
         if (n1 == n2)
            return;
         int section = sectionOf(cm.MaterialSelect, cm.PredefinedType);
         int id = givenId(mModel.Data.Beams, cm.Name, cm.Description);
         // An id given by the name or description is used when free; otherwise a new one is
         // reserved.
         StructElem elem = new StructElem(id > 0 ? id : mModel.Data.Beams.reserveID(1), section, new int[] { n1, n2 });
         int unused;
         // A name that is a whole number serves only as an id and is not kept as the beam's name.
         if (!string.IsNullOrEmpty(cm.Name) && !int.TryParse(cm.Name, out unused))
            elem.Name = cm.Name;
         StructElementRelease[] releases = new StructElementRelease[2];
         Vector3d[] offsets = new Vector3d[] { Vector3d.Zero, Vector3d.Zero };
         foreach (IfcRelConnectsStructuralMember rel in cm.ConnectedBy)
         {
            IfcStructuralPointConnection pc = rel.RelatedStructuralConnection as IfcStructuralPointConnection;
            if (pc == null || pc.Vertex == null)
               continue;
            // An end is matched by vertex identity, or by the connection's id equalling the end
            // node. A connection matching neither end is skipped.
            int end = pc.Vertex == vertices[0] || (pc.ID > 0 && pc.ID == n1) ? 0 : (pc.Vertex == vertices[1] || (pc.ID > 0 && pc.ID == n2) ? 1 : -1);
            if (end < 0)
               continue;
            // Only boundary node conditions become releases; other applied conditions are ignored.
            if (rel.AppliedCondition is IfcBoundaryNodeCondition bnc)
               releases[end] = bnc.ToRelease();
            // Eccentricities are lengths, so they are scaled to SI.
            if (rel is IfcRelConnectsWithEccentricity rwe && rwe.ConnectionConstraint != null)
               offsets[end] = new Vector3d(rwe.ConnectionConstraint.EccentricityInX, rwe.ConnectionConstraint.EccentricityInY, rwe.ConnectionConstraint.EccentricityInZ) * mScale;
         }
         // When only one end has a release, the other gets a default release so the pair is
         // complete.
         if (releases.Any(r => r != null))
            elem.Releases = new StructElementRelease[] { releases[0] ?? new StructElementRelease(), releases[1] ?? new StructElementRelease() };
         // Offsets are set only when one of them is non-zero.
         if (!offsets[0].IsZero || !offsets[1].IsZero)
            elem.AxisVectors = offsets;
         // The orientation is set after the beam is added to the model.
         mModel.Data.AddCurve(elem);
         Vector3d axis = cm.Axis;
         if (axis.IsValid && !axis.IsZero)
            elem.SetRotationFromVector(axis, 0);
         // This id is what AddLoadsToCase checks and uses to load the beam.
         cm.ID = elem.ID;
      }

      private void readSurfaceMember(IfcStructuralSurfaceMember ssm)
      {
         // The thickness is scaled to SI before the lookup, so the property cache works in SI
         // values.
         int prop = plateProperty(ssm.Thickness * mScale, ssm.Material);
         Transform xf = Transform.Scale(Point3d.Origin, mScale) * ssm.PlacementTransform;
         List<int> plates = new List<int>();
         foreach (IfcFace face in ssm.Extract<IfcFace>())
         {
            List<IfcVertexPoint> vertices = face.OuterVertices;
            List<int> nodes = new List<int>();
            foreach (IfcVertexPoint v in vertices)
            {
               // Face vertices are placed and scaled like connections, then snapped to nodes.
               // Repeated nodes are dropped, so a face can lose corners.
               int n = EndNode(v, xf * v.Location);
               if (!nodes.Contains(n))
                  nodes.Add(n);
            }
            // A face with fewer than three distinct nodes makes no plate.
            if (nodes.Count < 3)
               continue;
            // Only the first plate of the member may take the id given by its name or description.
            int given = plates.Count == 0 ? givenId(mModel.Data.Plates, ssm.Name, ssm.Description) : 0;
            // Three or four nodes make a single plate.
            if (nodes.Count <= 4)
               plates.Add(addPlate(given, prop, nodes.ToArray()));
            else
            {
               // Larger faces are split into triangles fanning from the first node; five nodes
               // give (0,1,2), (0,2,3) and (0,3,4).
               for (int i = 1; i + 1 < nodes.Count; i++)
                  plates.Add(addPlate(i == 1 ? given : 0, prop, new int[] { nodes[0], nodes[i], nodes[i + 1] }));
            }
         }
         if (plates.Count == 0)
            return;
         // The member's ID is its first plate. When it has several plates, all their ids, the
         // first included, go into Triangles.
         ssm.ID = plates[0];
         if (plates.Count > 1)
            ssm.Triangles.AddRange(plates);
      }
      private int addPlate(int id, int prop, int[] nodes)
      {
         Strand7AreaElement plate = new Strand7AreaElement(id > 0 ? id : mModel.Data.Plates.reserveID(1), prop, nodes);
         mModel.Data.AddArea(plate);
         return plate.ID;
      }

      /// <summary>The model material of an IFC material, made once, with its mechanical properties in SI.</summary>
      private int materialOf(IfcMaterial material)
      {
         // A missing material gives 0, which callers treat as no material.
         if (material == null)
            return 0;
         int id;
         if (mMaterials.TryGetValue(material, out id))
            return id;
         // Properties the material lacks (NaN) become 0. Moduli are scaled as stresses, while
         // Poisson's ratio, density and expansion are left unscaled.
         Func<string, double, double> value = (name, factor) => { double v = material.Property(name); return double.IsNaN(v) ? 0 : v * factor; };
         double stress = mFactors.PlanarForceFactor;
         StructMaterialElasticIso mat = new StructMaterialElasticIso(mModel.Data.Materials.reserveID(1), material.Name, value("YoungModulus", stress), value("PoissonRatio", 1), value("ShearModulus", stress), value("MassDensity", 1), value("ThermalExpansionCoefficient", 1), 0);
         mModel.Data.Materials.Add(mat);
         mMaterials[material] = mat.ID;
         return mat.ID;
      }

      /// <summary>
      /// The section of a member's material profile, made once per profile, material and member
      /// type: a parametric profile gives its shape, any other the section constants it carries.
      /// Cable members give cable sections, pin jointed ones truss sections.
      /// </summary>
      private int sectionOf(IfcMaterialSelect select, IfcStructuralCurveMemberTypeEnum memberType)
      {
         // The profile comes from the select itself, or else from the primary profile of its
         // profile set or of the set its usage refers to.
         IfcMaterialProfile mp = select as IfcMaterialProfile;
         if (mp == null)
         {
            IfcMaterialProfileSet set = select as IfcMaterialProfileSet ?? (select is IfcMaterialProfileSetUsage usage ? usage.ForProfileSet : null);
            mp = set == null ? null : set.PrimaryProfile();
         }
         IfcProfileDef profile = mp == null ? null : mp.Profile;
         // Without a profile, the material is the select's primary material.
         IfcMaterial material = mp != null ? mp.Material : (select == null ? null : select.PrimaryMaterial());
         // With profile step id 45, material 12 and a rigid joined member, the key is
         // "45|12|RIGID_JOINED_MEMBER". The same profile on a cable member gets a separate
         // section.
         string key = (profile == null ? 0 : profile.StepId) + "|" + (material == null ? 0 : material.StepId) + "|" + memberType;
         int id;
         if (mSections.TryGetValue(key, out id))
            return id;
         string name = profile != null && !string.IsNullOrEmpty(profile.ProfileName) ? profile.ProfileName : (mp == null ? "" : mp.Name);
         int matId = materialOf(material);
         // The section refers to the material object itself, or to none when there is no material.
         STRAND7Sect section = new STRAND7Sect(mModel.Data.Sections.reserveID(1), name, matId > 0 ? mModel.Data.Materials[matId] : null, new StructPropSec.Parameters());
         // Member types other than these two keep the section's default property type.
         if (memberType == IfcStructuralCurveMemberTypeEnum.CABLE)
            section.mPropType = STRAND7Sect.PropType.CableProp;
         else if (memberType == IfcStructuralCurveMemberTypeEnum.PIN_JOINED_MEMBER)
            section.mPropType = STRAND7Sect.PropType.TrussProp;
         // When there are no properties, as for a missing profile, the section keeps its default
         // parameters.
         StructBaseProperties properties = ToStructProperties(profile, name, mScale);
         if (properties != null)
            section.setSectionProperties(properties, name, 1);
         mModel.Data.Sections.Add(section);
         mSections[key] = section.ID;
         return section.ID;
      }
      /// <summary>The section properties of a profile, its lengths scaled to SI.</summary>
      internal static StructBaseProperties ToStructProperties(IfcProfileDef profile, string name, double scale)
      {
         // Hollow rectangles and hollow circles are subtypes of the solid ones in IFC, so they
         // must be tested before their base types.
         if (profile is IfcIShapeProfileDef i)
            return new StructIProperties(name, i.Depth * scale, i.Width * scale, i.FlangeThickness * scale, i.WebThickness * scale, i.FilletRadius * scale);
         if (profile is IfcRectangleHollowProfileDef rhs)
            return new StructRHSProperties(name, rhs.Depth * scale, rhs.Width * scale, rhs.WallThickness * scale, rhs.WallThickness * scale);
         if (profile is IfcRectangleProfileDef rect)
            return new StructRectProperties(name, rect.Depth * scale, rect.Width * scale);
         if (profile is IfcCircleHollowProfileDef chs)
            return new StructCHSProperties(name, 2 * chs.Radius * scale, chs.WallThickness * scale);
         if (profile is IfcCircleProfileDef circ)
            return new StructCircProperties(name, 2 * circ.Radius * scale);
         if (profile is IfcUShapeProfileDef u)
            return new StructChannelProperties(name, u.Depth * scale, u.Width * scale, u.WebThickness * scale, u.FlangeThickness * scale);
         if (profile is IfcLShapeProfileDef l)
            return new StructAngleProperties(name, l.Depth * scale, l.Width * scale, l.Thickness * scale, l.Thickness * scale);
         // Null is tested only after the shapes, since a null profile fails every type test above.
         if (profile == null)
            return null;
         Func<string, double, double> value = (n, factor) => { double v = profile.Property(n); return double.IsNaN(v) ? 0 : v * factor; };
         // Areas scale with the square and second moments with the fourth power: for millimetres,
         // 1e-6 and 1e-12.
         double s2 = scale * scale, s4 = s2 * s2;
         // Constants the profile lacks become 0.
         return new StructBaseProperties(name) { A = value("CrossSectionArea", s2), Iyy = value("MomentOfInertiaY", s4), Izz = value("MomentOfInertiaZ", s4), It = value("TorsionalConstantX", s4), Asy = value("ShearAreaY", s2), Asz = value("ShearAreaZ", s2), mIsExplicit = true };
      }
      /// <summary>The plate property of a thickness and material, made once per pair.</summary>
      private int plateProperty(double thickness, IfcMaterial material)
      {
         // The round-trip format keeps thicknesses that differ only in their last digits apart;
         // for example, 0.2 with material 7 gives "0.2|7".
         string key = thickness.ToString("R") + "|" + (material == null ? 0 : material.StepId);
         int id;
         if (mPlateProperties.TryGetValue(key, out id))
            return id;
         string name = material == null ? "" : material.Name;
         // The thickness is passed in two places.
         STRAND7Prop2d prop = new STRAND7Prop2d(mModel.Data.Props2d.reserveID(1), name, name, thickness, thickness, System.Drawing.Color.Empty);
         int matId = materialOf(material);
         if (matId > 0)
            prop.mMatIndex = matId;
         mModel.Data.Props2d.Add(prop);
         mPlateProperties[key] = prop.ID;
         return prop.ID;
      }

      /// <summary>
      /// A load case of the group (its id from its description when free), of the case type its
      /// action source gives and its self weight as gravity; then the loads of its actions.
      /// </summary>
      private void readLoadCase(IfcStructuralLoadGroup group)
      {
         // A case already read, for instance through a combination, is not made again.
         if (mGroupIds.ContainsKey(group))
            return;
         // For cases the description is tried before the name.
         int id = givenId(mModel.Data.LoadCases, group.Description, group.Name);
         if (id == 0)
            id = mModel.Data.LoadCases.reserveID(1);
         StructLoadCase lc;
         // Only IfcStructuralLoadCase carries a self weight vector; other groups get no gravity.
         Vector3d g = group is IfcStructuralLoadCase slc ? slc.SelfWeightVector : Vector3d.Zero;
         if (g.IsZero)
            lc = new StructLoadCase(id, group.Name, StructLoadCase.INERTIATYPE.NONE);
         else
         {
            // The axis is that of the largest component, with ties going to Z and then X. (0, 0,
            // -1) gives Z, and (1, 1, 0) gives X.
            AXIS axis = Math.Abs(g.Z) >= Math.Abs(g.X) && Math.Abs(g.Z) >= Math.Abs(g.Y) ? AXIS.Z : (Math.Abs(g.X) >= Math.Abs(g.Y) ? AXIS.X : AXIS.Y);
            // The component is taken as a multiple of standard gravity; (0, 0, -1) gives -9.80665
            // on Z.
            double magnitude = (axis == AXIS.Z ? g.Z : (axis == AXIS.X ? g.X : g.Y)) * 9.80665;
            lc = new StructLoadCase(id, group.Name, StructLoadCase.INERTIATYPE.GRAVITY, StructLoadCase.LCInclude.AllMass, axis, magnitude);
         }
         lc.mType = StructLoadCase.ConvertActionSourceType(group.ActionSource);
         mModel.Data.LoadCases.Add(lc);
         // The id is recorded before the actions are read, so a later call for the same group
         // returns early.
         mGroupIds[group] = lc.ID;
         foreach (IfcStructuralAction action in group.Related.OfType<IfcStructuralAction>())
            action.AddLoadsToCase(lc, mFactors);
      }
      /// <summary>A combination of the cases and combinations the group combines, with their factors.</summary>
      private void readCombination(IfcStructuralLoadGroup group)
      {
         if (mGroupIds.ContainsKey(group))
            return;
         // The 0 marker breaks cycles. A combination reached again while still being read returns
         // early, and its 0 id is then skipped below.
         mGroupIds[group] = 0;
         List<int> caseIds = new List<int>();
         List<double> factors = new List<double>();
         foreach (Tuple<IfcStructuralLoadGroup, double> item in group.Combined)
         {
            if (item.Item1.PredefinedType == IfcLoadGroupTypeEnum.LOAD_COMBINATION)
               readCombination(item.Item1);
            else
               readLoadCase(item.Item1);
            int id;
            // Only groups that got a positive id are combined, each with its factor.
            if (mGroupIds.TryGetValue(item.Item1, out id) && id > 0)
            {
               caseIds.Add(id);
               factors.Add(item.Item2);
            }
         }
         // For combinations only the description can give the id.
         int given = givenId(mModel.Data.Combinations, group.Description);
         StructLoadCaseCombination combination = new StructLoadCaseCombination(given > 0 ? given : mModel.Data.Combinations.reserveID(1), group.Name, caseIds, factors);
         mModel.Data.Combinations.Add(combination);
         mGroupIds[group] = combination.ID;
      }

      /// <summary>Beams and columns that no analysis member analyses become beams along their axis line.</summary>
      internal void ReadElements()
      {
         // Elements hosting any structural member count as analysed, whichever analysis model the
         // member belongs to.
         HashSet<IfcElement> analysed = new HashSet<IfcElement>();
         foreach (IfcStructuralMember member in mDatabase.Objects.OfType<IfcStructuralMember>())
         {
            IfcElement host = member.GetHostElement();
            if (host != null)
               analysed.Add(host);
         }
         foreach (IfcBuiltElement element in mDatabase.Objects.OfType<IfcBuiltElement>().Where(x => (x is IfcBeam || x is IfcColumn) && !analysed.Contains(x)))
         {
            // The first polyline of an "Axis" representation is the element's line. Elements
            // without one, or with fewer than two points, are skipped.
            IfcPolyline axis = element.Representation == null ? null : element.Representation.Representations.Where(r => r.RepresentationIdentifier == "Axis").SelectMany(r => r.Items).OfType<IfcPolyline>().FirstOrDefault();
            if (axis == null || axis.Points.Count < 2)
               continue;
            Transform xf = Transform.Scale(Point3d.Origin, mScale) * element.PlacementTransform;
            // Only the first and last points are used; inner points of the polyline are ignored.
            Point3d p1 = xf * axis.Points[0].Location, p2 = xf * axis.Points[axis.Points.Count - 1].Location;
            // Ends within tolerance of each other would give a zero length beam, so the element is
            // skipped.
            if (p1.DistanceTo(p2) <= mTolerance)
               continue;
            bool isNew;
            int low = 1;
            int n1 = mModel.Data.NodeSearch(p1, ref low, mTolerance, out isNew).ID;
            // The start value is reset before the second search.
            low = 1;
            int n2 = mModel.Data.NodeSearch(p2, ref low, mTolerance, out isNew).ID;
            IfcMaterialSelect select = element.GetMaterialSelect();
            // With no material of its own, the element uses that of its type.
            if (select == null && element.RelatingType != null)
               select = element.RelatingType.GetMaterialSelect();
            // All such elements get rigid joined member sections.
            StructElem elem = new StructElem(mModel.Data.Beams.reserveID(1), sectionOf(select, IfcStructuralCurveMemberTypeEnum.RIGID_JOINED_MEMBER), new int[] { n1, n2 }) { Name = element.Name };
            mModel.Data.AddCurve(elem);
            // The local Y axis goes through the placement and scale; Unitize fails on a zero
            // vector, and then no orientation is set.
            Vector3d y = Vector3d.YAxis;
            y.Transform(xf);
            if (y.Unitize())
               elem.SetRotationFromVector(y, 0);
         }
      }
   }
}
