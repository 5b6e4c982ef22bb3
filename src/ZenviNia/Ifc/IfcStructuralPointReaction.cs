using System;

namespace ZenviNia.Ifc
{
   /// <summary>Class definition for IfcStructuralPointReaction.</summary>
   /// <remarks><para><b>Definition from IFC2X3</b></para>
   /// <para>An IfcStructuralPointReaction structural action entity defined at a single point. This action will normally represent a loading type along either a global coordinate direction or a local coordinate direction. The loading direction (therefore) will be defined by the given axial and possibly warping moment. The global/local loading effect is given through the inherited attribute GlobalOrLocal.</para></remarks>
   [Serializable]
   public class IfcStructuralPointReaction  :  IfcStructuralReaction
   {

      /// <summary>
      /// Parameterless form used when parsing. The other constructor copies a reaction into
      /// database m under the given duplicate options.
      /// </summary>
      internal IfcStructuralPointReaction() : base() { }
      internal IfcStructuralPointReaction(DatabaseIfc m, IfcStructuralPointReaction p, DuplicateOptions options) : base(m, p, options) { }
      /// <summary>Constructor.</summary>
      public IfcStructuralPointReaction(IfcStructuralLoad appliedLoad, IfcGlobalOrLocalEnum globalOrLocal) : base(appliedLoad, globalOrLocal) { }
   }
}
