/*
 * Abstract base for structural members that keeps the member's inverse set of member-to-connection
 * relationships and carries it through duplication, JSON reading and writing, and disposal.
 * Relationships found on duplication or JSON parsing are re-pointed at this member through
 * RelatingStructuralMember, while writing JSON skips the relationship that leads back to the host
 * connection. The Material property reduces the material select to a single material. For IFC2x3
 * models the host element comes from ElementConnection before falling back to the base lookup.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenviNia.Ifc
{

   /// <summary>Class definition for IfcStructuralMember. An abstract class.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>IfcStructuralMember designates  a basic structural element.</para>
   /// <para>MaterialSelect:  Material that composes the member.</para></remarks>
   [Serializable]
   public abstract class IfcStructuralMember  :  IfcStructuralItem 
   {
      /// <summary>
      /// Read only for IFC2x3 models in GetHostElement, and disposed along with the member.
      /// </summary>
      internal IfcRelConnectsStructuralElement ElementConnection;
      internal ZenviNia.STEP.SET<IfcRelConnectsStructuralMember> connectionSet = new ZenviNia.STEP.SET<IfcRelConnectsStructuralMember>();
      /// <summary>Inverse construct of ConnectedBy.</summary>
      public ZenviNia.STEP.SET<IfcRelConnectsStructuralMember> ConnectedBy { get { return connectionSet; } }
      protected IfcStructuralMember() : base() { }
      /// <summary>
      /// Each relationship of the source is duplicated into db and re-pointed at this new member,
      /// so the copy gets its own connections.
      /// </summary>
      protected IfcStructuralMember(DatabaseIfc db, IfcStructuralMember m, DuplicateOptions options) : base(db, m, options) { foreach (IfcRelConnectsStructuralMember i in m.connectionSet) db.Factory.Duplicate<IfcRelConnectsStructuralMember>(i).RelatingStructuralMember = this; }
      protected IfcStructuralMember(IfcStructuralAnalysisModel sm, IfcMaterialSelect ms, int id) : base(sm, id) { MaterialSelect = ms; }
      /// <summary>Construct of MaterialSelect.</summary>
      public IfcMaterialSelect MaterialSelect { get { return GetMaterialSelect(); } set { SetMaterialSelect(value); } }

      internal override void ParseJSON(JObject jo)
      {
         base.ParseJSON(jo);
         foreach (IfcRelConnectsStructuralMember rcsm in mDatabase.ExtractJArray<IfcRelConnectsStructuralMember>(jo["ConnectedBy"] as JArray))
            rcsm.RelatingStructuralMember = this;
      }

      protected override void setJSON(JObject obj, BaseClassIfc host, BaseClassIfc.SetJsonOptions options)
      {
         base.setJSON(obj, host, options);
         JArray ja = new JArray();
         foreach (IfcRelConnectsStructuralMember rcssce in connectionSet)
         {
            IfcStructuralConnection sc = rcssce.RelatedStructuralConnection;
            // A relationship whose connection is the host being written is skipped, so the host is
            // not written again nested inside this member.
            if (host != null && sc != null && sc.StepId == host.StepId)
               continue;
            ja.Add(rcssce.getJson(this, options));
         }
         // An empty set leaves ConnectedBy out of the output.
         if (ja.Count > 0)
            obj["ConnectedBy"] = ja;
      }

      /// <summary>Insight into material corresponding to MaterialSelect</summary>
      public IfcMaterial Material
      {
         get
         {
            IfcMaterialSelect m = MaterialSelect;
            // A material select that is not itself an IfcMaterial is reduced through
            // PrimaryMaterial; a null select yields null.
            if (!(m is IfcMaterial im))
               return m?.PrimaryMaterial();
            return im;
         }
      }
      protected override bool DisposeWorker(bool children)
      {
         // Disposes a copied list rather than the live set, so the loop does not rely on
         // connectionSet staying unchanged while each relationship is disposed.
         foreach (IfcRelConnectsStructuralMember i in connectionSet.ToList())
            i.Dispose(true);
         if (ElementConnection != null)
            ElementConnection.Dispose(children);
         return base.DisposeWorker(children);
      }

      internal override IfcElement GetHostElement()
      {
         if (mDatabase.mRelease == ReleaseVersion.IFC2x3 && ElementConnection != null)
            return ElementConnection.RelatingElement;
         return base.GetHostElement();
      }

      internal class BuildingElementData
      {
         internal IfcBuiltElement Element;
         internal Curve Curve;
         internal Line Line = Line.Unset;
         internal HashSet<IfcBuildingStorey> Storeys = new HashSet<IfcBuildingStorey>();
         internal bool Processed = true;
         internal BuildingElementData(IfcBuiltElement element) { Element = element; }
      }
   }
}
