/*
 * Holds per-model state for a structural model drawn into a Rhino document: tolerances, scale
 * factors, the ModelData element tables and cached result strings. Static document options, layers
 * and a lazily created section catalogue are shared by every model. DrawSelectedElements grows the
 * caller's beam, plate, line and area ID lists from the selected nodes, property numbers and group
 * ranges stored on Rhino objects. It then redraws those elements with Rhino redraw held off.
 * IfcObjectCache collects IFC entities by key so each is made once, and RhinoKeys names the user
 * strings read from object attributes.
 */
using ZenviNia.Ifc;
using ZenviNia.SectionCatalogue;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZenviNia.Structure
{
   public class StructureModel
   {
      /// <summary>
      /// Static counter; each new model takes its current value as InstanceId and then increments
      /// it, so IDs start at 0.
      /// </summary>
      private static ulong mUID = 0;
      /// <summary>
      /// Static, so these options and layers are shared by every StructureModel instance.
      /// </summary>
      internal static StructDocOptions DocOptions = new StructDocOptions();
      internal static LayerSet Layers = new LayerSet();
      /// <summary>
      /// Swaps in a new empty collection, which every model sees at once.
      /// </summary>
      public static void resetCatalogue() { mCatalog = new StructCatalogueCollection(); }
      private static StructCatalogueCollection mCatalog = null;

      /// <summary>
      /// Creates the shared catalogue on first access so callers never receive null.
      /// </summary>
      public static StructCatalogueCollection mCatalogue
      {
         get
         {
            if (mCatalog == null)
               mCatalog = new SectionCatalogue.StructCatalogueCollection();
            return mCatalog;
         }
      }
      /// <summary>
      /// cos 1°, about 0.99985.
      /// </summary>
      internal double CosOneDegree = Math.Cos(1.0 * Math.PI/180.0);
      internal double LengthTolerance = 0.001;
      /// <summary>
      /// 5 degrees in radians, about 0.0873.
      /// </summary>
      internal double AngleTolerance = 5.0 * Math.PI / 180.0;
      internal ulong InstanceId;
      internal ScaleFactors Scales;
      internal ModelData Data;
      internal bool IsActive = true;
      internal double ScaleFactor = 1;
      /// <summary>
      /// Each model gets its own analysis and design string caches.
      /// </summary>
      internal StructureAnalysisModel.StringCache AnalysisResults = new StructureAnalysisModel.StringCache();
      internal StructureAnalysisModel.StringCache DesignResults = new StructureAnalysisModel.StringCache();

      /// <summary>
      /// Gives the model the next instance ID and fresh scales, then builds ModelData. The model is
      /// cast with as, which yields null when the instance is not a StructureAnalysisModel.
      /// Tolerance is assigned only after reset(false).
      /// </summary>
      protected StructureModel(double collapseTol)
      {
         InstanceId = mUID++;
         Scales = new ScaleFactors();
         Data = new ModelData(this as StructureAnalysisModel);
         Data.reset(false);
         Data.Tolerance = collapseTol;
      }
      /// <summary>
      /// Expands the selection and draws it, modifying the passed ID lists in place so callers see
      /// the grown sets afterwards. It always returns true.
      /// </summary>
      internal bool DrawSelectedElements(RhinoDoc doc, List<StructNode> nodes, List<int> elementIds, List<int> slabIds, List<int> lineIds, List<int> areaIds, List<int> extraIds, List<int> propertyNumbers)
      {
         // Remembers whether redraw was on so it can be restored at the end.
         bool redraw = GGRhinoUtil.Instance.Redraw.IsEnabled;
         GGRhinoUtil.Instance.Redraw.Disable();
         // A null propertyNumbers becomes an empty filter, which matches no beam in the property
         // pass.
         List<int> propertyFilter = new List<int>();
         if (propertyNumbers != null)
            propertyFilter = propertyNumbers;
         RhinoObject ro;
         // Selected node IDs, used later to pick lines by their nodes.
         List<int> nodeIds = new List<int>(nodes.Count);
         string str = "";
         int count = nodes.Count;
         for(int c = 0; c < count; c++)
            nodeIds.Add(nodes[c].ID);
         // For each selected node found in Data.Nodes, adds its connected and oriented beams to
         // elementIds and its connected plates to slabIds. IDs already present are skipped.
         for (int c = 0; c < count; c++)
         {
            StrandNode node = Data.Nodes[nodes[c].ID];
            if (node != null)
            {
               int j2 = node.m_connectedBeams.Count;
               for (int j1 = 0; j1 < j2; j1++)
               {
                  if (!elementIds.Contains(node.m_connectedBeams[j1]))
                     elementIds.Add(node.m_connectedBeams[j1]);
               }
               j2 = node.m_orientedBeams.Count;
               for (int j1 = 0; j1 < j2; j1++)
               {
                  if (!elementIds.Contains(node.m_orientedBeams[j1]))
                     elementIds.Add(node.m_orientedBeams[j1]);
               }
               j2 = node.m_connectedPlates.Count;
               for (int j1 = 0; j1 < j2; j1++)
               {
                  if (!slabIds.Contains(node.m_connectedPlates[j1]))
                     slabIds.Add(node.m_connectedPlates[j1]);
               }
            }
         }
         // Data.Beams.Last is treated as the highest index, so this loop runs inclusively from 0.
         count = Data.Beams.Last;
         // Adds each curved beam whose property number is in the filter and is not yet listed.
         for (int c = 0; c <= count; c++)
         {
            ZenviNia.Structure.Elements.StructElem el = Data.Beams[c];
            if (el != null && el.IsCurve() && propertyFilter.Contains(el.PropertyNumber) && !elementIds.Contains(el.ID))
               elementIds.Add(el.ID);
         }

         count = elementIds.Count;
         // Starts capturing Rhino add and delete events only if capture is not already running;
         // each later drawing block repeats this guard.
         if (count > 0)
         {
           if (!Layers._bIsCapturingAddDelete)
                Layers.CaptureAddDeleteObject(doc, this, true, false);
            int layerindex = Layers.FrameLayer.LayerIndex;
            // count is fixed before the loop, so IDs appended from group ranges are not visited
            // here. They are drawn later only in the 3D pass.
            for (int c = 0; c < count; c++)
            {
               ZenviNia.Structure.Elements.StructElem el = Data.Beams[elementIds[c]];
               if (el != null)
               {
                  // The old Guid is read before DrawCenterline so the earlier object can be
                  // deleted once a new centreline is drawn.
                  if (DocOptions.optDrawCL)
                  {
                     Guid guid = el.Guid;
                     if (el.DrawCenterline(doc, layerindex))
                        doc.Objects.Delete(guid, true);
                  }
                  ro = doc.Objects.Find(el.SolidGuid);
                  if (ro != null)
                  {
                     // The group-range user string is split on the characters of a table string,
                     // and fields 1 and 2 give an inclusive range. For example 5 and 8 add
                     // elements 5, 6, 7 and 8, and non-numeric fields throw from int.Parse.
                     str = ro.Attributes.GetUserString(RhinoKeys.GroupRangeKey);
                     if (str != null)
                     {
                        string[] strs = str.Split(EmbeddedStringTable.LookupString(19972).ToCharArray());
                        if (strs.Length >= 3)
                        {
                           int start = int.Parse(strs[1]);
                           int end = int.Parse(strs[2]);
                           for (int j1 = start; j1 <= end; j1++)
                           {
                              if (!elementIds.Contains(j1))
                                 elementIds.Add(j1);
                           }
                        }
                     }
                  }
               }
            }
         }
         count = slabIds.Count;
         if (count > 0)
         {
            if (!Layers._bIsCapturingAddDelete)
               Layers.CaptureAddDeleteObject(doc, this, true, false);
            int layerindex = Layers.FrameLayer.LayerIndex;
            for (int c = 0; c < count; c++)
            {
               // Plates follow the same replace-the-centreline pattern as beams.
               Strand7AreaElement slab = Data.Plates[slabIds[c]];
               if (slab != null && DocOptions.optDrawCL)
               {
                  Guid guid = slab.Guid;
                  if (slab.DrawCenterline(doc, layerindex))
                     doc.Objects.Delete(guid, true);

               }
            }
         }
         // Line IDs run from 1 to Data.Lines.Last. A line is baked when it is already in lineIds
         // or when any of its node IDs was selected.
         if (DocOptions.optDrawLines)
         {
            count = Data.Lines.Last;
            if (count > 0)
            {
               if (!Layers._bIsCapturingAddDelete)
                  Layers.CaptureAddDeleteObject(doc, this, true, false);
               int layerindex = Layers.LineLayer.LayerIndex;
               for (int c = 1; c <= count; c++)
               {
                  StructLine line = Data.Lines[c];
                  if (line != null)
                  {
                     if (lineIds.Contains(c))
                     {
                        line.BakeElements(doc);
                        lineIds.Add(c);
                     }
                     else if (line.m_nodeIDs != null)
                     {
                        for (int j2 = line.m_nodeIDs.Length, j1 = 0; j1 < j2; j1++)
                        {
                           if (nodeIds.Contains(line.m_nodeIDs[j1]))
                           {
                              line.BakeElements(doc);
                              lineIds.Add(c);
                           }
                        }
                     }
                  }
               }
            }
         }
         if (DocOptions.optDrawArea || DocOptions.optExtrudeArea)
         {
            count = Data.Areas.Last;
            if (count > 0)
            {
               if (!Layers._bIsCapturingAddDelete)
                  Layers.CaptureAddDeleteObject(doc, this, true, false);
               int layerindex = Layers.AreaLayer.LayerIndex;
               layerindex = Layers.AreaSolidLayer.LayerIndex;
               // Area IDs run from 1 to Data.Areas.Last, and boundaries and solids are drawn
               // according to the two area options.
               for (int c = 1; c <= count; c++)
               {
                  StructArea area = Data.Areas[c];
                  if (area != null)
                  {
                     if (areaIds.Contains(c))
                     {
                        area.DrawBoundary(doc);
                        areaIds.Add(c);
                     }
                     else if (area.NodeLoops != null)
                     {
                        for (int j2 = area.NodeLoops.Count, j1 = 0; j1 < j2; j1++)
                        {
                           List<int> loop = area.NodeLoops[j1];
                           if (area.HasAnyNode(areaIds))
                           {
                              if (DocOptions.optDrawArea)
                                 area.DrawBoundary(doc);
                              if (DocOptions.optExtrudeArea)
                                 area.DrawSolid(doc);
                              areaIds.Add(c);
                           }
                        }
                     }
                  }
               }
            }
         }
         // Draws solids for the beams in elementIds and, when optExtrude2d is also on, for every
         // plate in slabIds.
         if (DocOptions.optDraw3D)
         {
            count = Data.Beams.Last;
            for (int c = 0; c <= count; c++)
            {
               ZenviNia.Structure.Elements.StructElem el = Data.Beams[c];
               if (el != null && elementIds.Contains(c))
                  c = el.DrawSolid(doc);
            }
            if (DocOptions.optExtrude2d)
            {
               count = slabIds.Count;
               for (int c = 0; c < count; c++)
               {
                  Strand7AreaElement slab = Data.Plates[slabIds[c]];
                  if (slab != null)
                     slab.DrawSolid(doc);
               }
            }
         }
         // Re-enables redraw only if it was on at entry, so a disable made by a caller stays in
         // force.
         if (redraw)
            GGRhinoUtil.Instance.Redraw.Enable(true);
         return true;
      }
      /// <summary>
      /// Lookup tables for one IFC export, so shared entities are created once. Materials is keyed
      /// by resolved material name and the others by integer keys.
      /// </summary>
      internal class IfcObjectCache
      {
         internal Dictionary<string, ZenviNia.Ifc.IfcMaterial> Materials = new Dictionary<string, ZenviNia.Ifc.IfcMaterial>();
         internal Dictionary<int, ZenviNia.Ifc.IfcMaterialProfileSet> MaterialProfileSets = new Dictionary<int, ZenviNia.Ifc.IfcMaterialProfileSet>();
         internal Dictionary<int, ZenviNia.Ifc.IfcMaterialProfile> MaterialProfiles = new Dictionary<int, ZenviNia.Ifc.IfcMaterialProfile>();
         internal Dictionary<int, ZenviNia.Ifc.IfcSlabType> SlabTypes = new Dictionary<int, ZenviNia.Ifc.IfcSlabType>();
         internal Dictionary<int, ZenviNia.Ifc.IfcWallType> WallTypes = new Dictionary<int, ZenviNia.Ifc.IfcWallType>();
         internal Dictionary<int, ZenviNia.Ifc.IfcColumnType> ColumnTypes = new Dictionary<int, ZenviNia.Ifc.IfcColumnType>();
         internal Dictionary<int, ZenviNia.Ifc.IfcBeamType> BeamTypes = new Dictionary<int, ZenviNia.Ifc.IfcBeamType>();
         internal Dictionary<int, ZenviNia.Ifc.IfcMemberType> MemberTypes = new Dictionary<int, ZenviNia.Ifc.IfcMemberType>();
         internal Dictionary<int, ZenviNia.Ifc.IfcStyleAssignmentSelect> StyleAssignments = new Dictionary<int, ZenviNia.Ifc.IfcStyleAssignmentSelect>();
         internal Dictionary<int, ZenviNia.Ifc.IfcGroup> Groups = new Dictionary<int, ZenviNia.Ifc.IfcGroup>();
      }

      /// <summary>
      /// Unit multipliers for force, length, stress, moment and mass, each starting at 1 so values
      /// pass through unchanged.
      /// </summary>
      public class ScaleFactors
      {
         internal double ForceScale 
         { 
            set { mForceScale = value; } 
            get { return mForceScale; }
         }
         internal double LengthScale 
         { 
            set { mLengthScale = value; } 
            get { return mLengthScale; }
         }
         internal double StressScale 
         { 
            set { mStressScale = value; } 
            get { return mStressScale; }
         }
         internal double MomentScale 
         { 
            set { mMomentScale = value; } 
            get { return mMomentScale; }
         }
         internal double MassScale 
         { 
            set { mMassScale = value; } 
            get { return mMassScale; }
         }
         private double mForceScale = 1;
         private double mLengthScale = 1;
         private double mStressScale = 1;
         private double mMomentScale = 1;
         private double mMassScale = 1;
      }
   }
}
/// <summary>
/// Names of user strings on Rhino object attributes; DrawSelectedElements reads GroupRangeKey to
/// find a group's element ID range.
/// </summary>
internal class RhinoKeys
{
   internal static string ElementKey = EmbeddedStringTable.LookupString(19994);
   internal static string GroupRangeKey = EmbeddedStringTable.LookupString(19989);
}
namespace ZenviNia.Structure
{
   /// <summary>
   /// Has no members beyond its empty public constructor.
   /// </summary>
   public class SolveOptions
   {
      public SolveOptions()
      { }
   }
}
