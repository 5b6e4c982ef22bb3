using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Ifc;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Structure
{
   /// <summary>The model written as an IFC database.</summary>
   public partial class StructureAnalysisModel
   {
      public class ConvertToIfcOptions
      {
         /// <summary>Write the structural analysis model (nodes, members, plates, load cases and loads).</summary>
         public bool GenerateStructureAnalysis { get; set; } = true;
         /// <summary>Make one beam or column of members that continue each other.</summary>
         public bool MergeAdjacentCurveElements { get; set; } = false;
         /// <summary>Leave dummy elements out of the analysis model.</summary>
         public bool IgnoreDummyElements { get; set; } = true;
         /// <summary>Set horizontal beams on their top (cardinal point top middle) instead of their centre.</summary>
         public bool HorizontalBeamsOnTop { get; set; } = false;
         public ConvertToIfcOptions() { }
      }

      /// <summary>
      /// The model as IFC: a project with site, building and storeys (one per level of horizontal
      /// plates, at least one at the lowest node); the analysis model servicing the building
      /// with a point connection per node, a member per beam and plate, a load case per case with
      /// its loads, and a load combination per combination; and the beams, columns, walls and
      /// slabs they stand for. Lengths are in metres as the model holds them.
      /// </summary>
      public DatabaseIfc ConvertToIfc(ModelView modelView, ConvertToIfcOptions options)
      {
         if (options == null)
            options = new ConvertToIfcOptions();
         using (NameResolver.Using(Data))
         {
            DatabaseIfc db = new DatabaseIfc(modelView);
            IfcProject project = new IfcProject(db, ModelInfo.Title) { LongName = ModelInfo.SubTitle };
            IfcSite site = new IfcSite(project, "Site");
            IfcBuilding building = new IfcBuilding(site, "Building");
            StructureModel.IfcObjectCache cache = new StructureModel.IfcObjectCache();
            Transform toZUp = LoadDirection == DIRECTION.Y ? Transform.ChangeBasis(new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis), Plane.WorldXY) : Transform.Identity;
            List<IfcStructuralSurfaceMember.StoreyFaces> storeys = storeysOf(building, toZUp);

            if (options.GenerateStructureAnalysis)
            {
               IfcStructuralAnalysisModel sam = new IfcStructuralAnalysisModel(building, ModelInfo.Title, IfcAnalysisModelTypeEnum.LOADING_3D);
               foreach (StrandNode node in Data.Nodes)
               {
                  if (node != null)
                     node.mIFCStructuralPointConnection = pointConnection(sam, node, toZUp);
               }
               foreach (StructElem elem in Data.Beams)
               {
                  if (elem != null)
                     elem.ConvertToIfcMember(sam, options, cache);
               }
               foreach (Strand7AreaElement plate in Data.Plates)
               {
                  if (plate != null)
                     plate.ConvertToIfcMember(sam, options, cache);
               }
               List<int> caseIds = new List<int>();
               foreach (StructLoadCase lc in Data.LoadCases)
               {
                  if (lc == null)
                     continue;
                  caseIds.Add(lc.ID);
                  IfcStructuralLoadCase ilc = lc.ToIfcStructuralLoadCase(sam);
                  foreach (StructLoad load in Data.Loads)
                  {
                     if (load != null && load.LoadCaseId == lc.ID)
                        load.AddToIfcModel(sam, ilc);
                  }
               }
               foreach (StructLoadCaseCombination combination in Data.Combinations)
               {
                  if (combination != null)
                     combination.ResolveLoadGroup(sam, caseIds);
               }
            }

            foreach (StructElem elem in Data.Beams)
            {
               if (elem != null)
                  elem.ConvertToIfc(hostOf(storeys, elem, toZUp), options, cache, storeys);
            }
            foreach (Strand7AreaElement plate in Data.Plates)
            {
               if (plate != null)
                  plate.ConvertToIfc(hostOf(storeys, plate, toZUp), options, cache, storeys);
            }
            slabsOf(storeys, cache);
            return db;
         }
      }

      /// <summary>The connection of a node, with its restraints and supports as a boundary condition.</summary>
      private IfcStructuralPointConnection pointConnection(IfcStructuralAnalysisModel sam, StrandNode node, Transform toZUp)
      {
         DatabaseIfc db = sam.Database;
         Point3d p = node.Point;
         p.Transform(toZUp);
         string name = string.IsNullOrEmpty(node.Name) ? node.ID.ToString() : node.Name;
         IfcStructuralPointConnection pc = new IfcStructuralPointConnection(sam, name, new IfcVertexPoint(db, p), node.ID) { Description = node.ID.ToString() };
         StructNodeRestraint r = node.m_restraint;
         StructNodeSupport s = node.m_support;
         Func<bool, double, double> condition = (fixedDof, stiffness) => fixedDof ? double.PositiveInfinity : (stiffness > 0 ? stiffness : 0);
         bool restrained = r != null && (r.X || r.Y || r.Z || r.XX || r.YY || r.ZZ);
         bool supported = s != null && (s.X > 0 || s.Y > 0 || s.Z > 0 || s.XX > 0 || s.YY > 0 || s.ZZ > 0);
         if (restrained || supported)
         {
            if (r == null)
               r = new StructNodeRestraint();
            if (s == null)
               s = new StructNodeSupport();
            pc.AppliedCondition = new IfcBoundaryNodeCondition(db, name, condition(r.X, s.X), condition(r.Y, s.Y), condition(r.Z, s.Z), condition(r.XX, s.XX), condition(r.YY, s.YY), condition(r.ZZ, s.ZZ));
         }
         return pc;
      }

      /// <summary>
      /// One storey at the lowest node and one per level of horizontal plates, lowest first;
      /// levels within 1 above a storey join it.
      /// </summary>
      private List<IfcStructuralSurfaceMember.StoreyFaces> storeysOf(IfcBuilding building, Transform toZUp)
      {
         List<double> levels = new List<double>();
         foreach (Strand7AreaElement plate in Data.Plates)
         {
            List<Point3d> pts = plateCorners(plate, toZUp);
            if (pts.Count < 3)
               continue;
            Vector3d normal = Vector3d.CrossProduct(pts[1] - pts[0], pts[2] - pts[0]);
            if (normal.IsParallelTo(Vector3d.ZAxis, 5 * Math.PI / 180.0) != 0)
               levels.Add(pts.Average(x => x.Z));
         }
         List<double> z = new List<double>();
         foreach (StrandNode node in Data.Nodes)
         {
            if (node != null)
            {
               Point3d p = node.Point;
               p.Transform(toZUp);
               z.Add(p.Z);
            }
         }
         levels.Add(z.Count == 0 ? 0 : z.Min());
         levels.Sort();
         List<IfcStructuralSurfaceMember.StoreyFaces> storeys = new List<IfcStructuralSurfaceMember.StoreyFaces>();
         foreach (double level in levels)
         {
            if (storeys.Count == 0 || level > storeys[storeys.Count - 1].mStorey.Elevation + 1.0)
               storeys.Add(new IfcStructuralSurfaceMember.StoreyFaces(new IfcBuildingStorey(building, "Level " + (storeys.Count + 1), level)));
         }
         return storeys;
      }
      private List<Point3d> plateCorners(StructElem plate, Transform toZUp)
      {
         List<Point3d> pts = new List<Point3d>();
         if (plate == null || plate.NodeIds == null)
            return pts;
         foreach (int id in plate.NodeIds)
         {
            StrandNode node = Data.Nodes[id];
            if (node != null)
            {
               Point3d p = node.Point;
               p.Transform(toZUp);
               pts.Add(p);
            }
         }
         return pts;
      }
      /// <summary>The highest storey at or below the lowest point of the element.</summary>
      private IfcProduct hostOf(List<IfcStructuralSurfaceMember.StoreyFaces> storeys, StructElem elem, Transform toZUp)
      {
         List<Point3d> pts = plateCorners(elem, toZUp);
         double z = pts.Count == 0 ? double.MaxValue : pts.Min(x => x.Z);
         IfcBuildingStorey host = storeys[0].mStorey;
         foreach (IfcStructuralSurfaceMember.StoreyFaces storey in storeys)
         {
            if (storey.mStorey.Elevation <= z + 0.001)
               host = storey.mStorey;
         }
         return host;
      }
      /// <summary>A slab for each plate property of each storey, of the faces gathered there, assigned the members those faces belong to.</summary>
      private void slabsOf(List<IfcStructuralSurfaceMember.StoreyFaces> storeys, StructureModel.IfcObjectCache cache)
      {
         foreach (IfcStructuralSurfaceMember.StoreyFaces storey in storeys)
         {
            foreach (KeyValuePair<int, IfcConnectedFaceSet> pair in storey.mFacesByProperty)
            {
               Struct2DProp prop = Data.Props2d[pair.Key];
               IfcSlabType type = null;
               if (prop != null && !cache.SlabTypes.TryGetValue(prop.ID, out type))
               {
                  IfcMaterialLayer layer = prop.ToIfcMaterialLayer(storey.mStorey.Database, cache);
                  type = new IfcSlabType(storey.mStorey.Database, prop.Name, IfcSlabTypeEnum.FLOOR);
                  if (layer != null)
                     type.MaterialSelect = new IfcMaterialLayerSet(layer, prop.Name);
                  cache.SlabTypes[prop.ID] = type;
               }
               IfcSlab slab = new IfcSlab(storey.mStorey, type, pair.Value);
               HashSet<IfcFace> faces = new HashSet<IfcFace>(pair.Value.CfsFaces);
               foreach (Strand7AreaElement plate in Data.Plates)
               {
                  IfcStructuralSurfaceMember ssm = plate == null ? null : plate.IfcStructMember as IfcStructuralSurfaceMember;
                  if (ssm != null && ssm.Extract<IfcFace>().Any(faces.Contains))
                     slab.AddMember(ssm);
               }
            }
         }
      }
   }
}
