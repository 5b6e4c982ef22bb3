using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Ifc;

namespace ZenviNia.Structure.Props
{
   /// <summary>The section as an IFC material profile.</summary>
   public partial class StructPropSec
   {
      /// <summary>The profile set of the section (its one material profile), made once per section.</summary>
      internal IfcMaterialProfileSet ToIfcMaterialProfileSet(DatabaseIfc db, StructureAnalysisModel model, IfcMaterial material, StructureModel.IfcObjectCache cache)
      {
         IfcMaterialProfileSet mps;
         if (cache.MaterialProfileSets.TryGetValue(ID, out mps))
            return mps;
         IfcMaterialProfile mp = ToIfcMaterialProfile(db, model, material, cache);
         mps = new IfcMaterialProfileSet(Name, mp);
         cache.MaterialProfileSets[ID] = mps;
         return mps;
      }
      /// <summary>
      /// The material profile of the section, made once per section: its shape as a profile with
      /// its section constants (IFC4), of the given material or else of the section's own.
      /// </summary>
      internal IfcMaterialProfile ToIfcMaterialProfile(DatabaseIfc db, StructureAnalysisModel model, IfcMaterial material, StructureModel.IfcObjectCache cache)
      {
         IfcMaterialProfile mp;
         if (cache.MaterialProfiles.TryGetValue(ID, out mp))
            return mp;
         IfcProfileDef profile = ToIfcProfile(db, StructProperty, Name);
         if (material == null && mMatIndex > 0 && model != null)
         {
            StructMaterial mat = model.Data.Materials[mMatIndex];
            if (mat != null)
               material = mat.ToIfcMaterial(db, cache);
         }
         mp = new IfcMaterialProfile(Name, material, profile);
         cache.MaterialProfiles[ID] = mp;
         return mp;
      }
      /// <summary>
      /// I, rectangular, circular, hollow, channel and equal-thickness angle sections give their
      /// parametric profile, any other shape its outline, and a section without shape a plain
      /// profile (which makes no building element).
      /// </summary>
      internal static IfcProfileDef ToIfcProfile(DatabaseIfc db, StructBaseProperties p, string name)
      {
         if (p == null)
            return new IfcProfileDef(db, name);
         IfcProfileDef profile = null;
         if (p is StructIProperties i)
            profile = new IfcIShapeProfileDef(db, name, i.h, i.b, i.tw, i.tf, i.r);
         else if (p is StructRHSProperties rhs && rhs.tw == rhs.tf)
            profile = new IfcRectangleHollowProfileDef(db, name, rhs.h, rhs.b, rhs.tw);
         else if (p is StructRectProperties rect)
            profile = new IfcRectangleProfileDef(db, name, rect.h, rect.b);
         else if (p is StructCHSProperties chs)
            profile = new IfcCircleHollowProfileDef(db, name, chs.d / 2, chs.t);
         else if (p is StructCircProperties circ)
            profile = new IfcCircleProfileDef(db, name, circ.d / 2);
         else if (p is StructChannelProperties ch)
            profile = new IfcUShapeProfileDef(db, name, ch.h, ch.b, ch.tw, ch.tf);
         else if (p is StructAngleProperties ang && ang.tw == ang.tf)
            profile = new IfcLShapeProfileDef(db, name, ang.h, ang.b, ang.tw);
         else
         {
            List<List<Point2d>> loops = p.GetLoops();
            if (loops != null && loops.Count > 0 && loops[0].Count > 2)
               profile = new IfcArbitraryClosedProfileDef(db, name, loops[0]);
            else
               profile = new IfcProfileDef(db, name);
         }
         if (db.mRelease >= ReleaseVersion.IFC4)
         {
            List<IfcProperty> constants = new List<IfcProperty>()
            {
               new IfcPropertySingleValue(db, "CrossSectionArea", new IfcMeasureValue("IFCAREAMEASURE", p.A)),
               new IfcPropertySingleValue(db, "MomentOfInertiaY", new IfcMeasureValue("IFCMOMENTOFINERTIAMEASURE", p.Iyy)),
               new IfcPropertySingleValue(db, "MomentOfInertiaZ", new IfcMeasureValue("IFCMOMENTOFINERTIAMEASURE", p.Izz)),
               new IfcPropertySingleValue(db, "TorsionalConstantX", new IfcMeasureValue("IFCMOMENTOFINERTIAMEASURE", p.It)),
               new IfcPropertySingleValue(db, "ShearAreaY", new IfcMeasureValue("IFCAREAMEASURE", p.Asy)),
               new IfcPropertySingleValue(db, "ShearAreaZ", new IfcMeasureValue("IFCAREAMEASURE", p.Asz))
            };
            new IfcProfileProperties("Pset_ProfileMechanical", constants, profile);
         }
         return profile;
      }
   }

   /// <summary>The plate property as an IFC material layer.</summary>
   public partial class Struct2DProp
   {
      /// <summary>A layer of the property's material (none when it has none) as thick as the membrane, else the bending, thickness.</summary>
      internal IfcMaterialLayer ToIfcMaterialLayer(DatabaseIfc db, StructureModel.IfcObjectCache cache)
      {
         StructMaterial mat = Model == null || mMatIndex <= 0 ? null : Model.Data.Materials[mMatIndex];
         IfcMaterial material = mat == null ? null : mat.ToIfcMaterial(db, cache);
         double thickness = mThickness > 0 ? mThickness : mBendThickness;
         return material == null ? new IfcMaterialLayer(db, thickness, Name) : new IfcMaterialLayer(material, thickness, Name);
      }
   }
}
