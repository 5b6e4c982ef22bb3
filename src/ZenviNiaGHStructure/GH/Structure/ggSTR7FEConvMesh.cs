/*
 * Turns a Rhino mesh into structural finite elements and nodes, using one or more 2D properties, a
 * group ID, optional local-axis orientation vectors and angles, and generation options. Three
 * components share this logic: the visible one also takes a face support,
 * ggSTR7FEConvMesh2_OBSOLETE has no support input, and ggSTR7FEConvMesh_OBSOLETE has neither
 * support nor group input. In each, SolveInstance reads its inputs in the order they were
 * registered. It works out a tolerance, builds element attributes and calls ggGHUtil.MeshGenFE. It
 * then outputs the non-null elements, the nodes and a mesh of faces that breach shape checks.
 * Element IDs go into mExistData so that ClearData can release them through ggGHUtil.releaseFE
 * before the next solution.
 */
using System.Collections.Generic;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using Grasshopper.Kernel;

namespace ZenviNia.GH.Structure
{
   public class ggSTR7FEConvMesh : ggGHCompStructureElement
   {
      public ggSTR7FEConvMesh() : base(ggGH.mPref + "MeshConvertFiniteElements", "ggMFE", "Create Structural Finite Elements from mesh")
      {
         // Hidden turns off this component's viewport preview by default.
         Hidden = true;
      }
      public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
      public override void ClearData()
      {
         // Each stored element ID is released before the list is emptied, so elements from the
         // previous solution do not stay allocated.
         foreach (int i in mExistData)
            ggGHUtil.releaseFE(i);
         mExistData.Clear();
         base.ClearData();
      }
      protected override void RegisterInputParams(GH_InputParamManager pManager)
      {

         pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.list);
         // Mesh will be registered at index 2 and must stay required. iCount therefore starts at 2
         // and is stepped past it after Group, so the first index it marks optional is 3
         // (Orientation). Later indices follow: Angle 4, Support 5, Options 6.
         int iCount = 2;
         pManager.AddIntegerParameter("Group", "G", "Group id of Finite Element", GH_ParamAccess.item, 1);
         pManager[1].Optional = true;
         iCount++;
         pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
         pManager.AddVectorParameter("Orientation", "O", "Orientation Vectors for local axis", GH_ParamAccess.list);
         pManager[iCount++].Optional = true;
         pManager.AddNumberParameter("Angle", "A", "Local axis rotation angle in DEGREES", GH_ParamAccess.list, 0);
         pManager[iCount++].Optional = true;
         pManager.AddGenericParameter("Support", "S", "Face Support", GH_ParamAccess.item);
         pManager[iCount++].Optional = true;
         pManager.AddGenericParameter("Options", "O", "Finite Element generation Options", GH_ParamAccess.item);
         pManager[iCount++].Optional = true;
      }
      protected override void RegisterOutputParams(GH_OutputParamManager pManager)
      {
         pManager.AddGeometryParameter("Structure Model Finite Elements", "E", "Structural Model FE", GH_ParamAccess.list);
         pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", GH_ParamAccess.list);
         pManager.Register_MeshParam("Mesh identifying faces breaching shape checks", "M", "Mesh identifying faces breaching shape checks");
      }
      protected override void SolveInstance(IGH_DataAccess DA)
      {
         Rhino.Geometry.Mesh mesh = null;
         List<GH_Struct2dProp> gprops = new List<GH_Struct2dProp>();
         if (DA.GetDataList(0, gprops))
         {
            List<int> iProps = new List<int>(gprops.Count);
            // An empty property list stops the solution before any element is made.
            if (gprops.Count < 1)
            {
               AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
               return;
            }
            for (int j = 0; j < gprops.Count; j++)
            {
               // One null property is enough to reject the whole list, so iProps only ever holds
               // IDs of valid properties.
               if (gprops[j].Value == null)
               {
                  AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
                  return;
               }
               else
                  iProps.Add(gprops[j].Value.ID);
            }
            // iNum walks the input indices in registration order (Group 1, Mesh 2, Orientation 3,
            // Angle 4, Support 5, Options 6). Adding or reordering an input means changing both
            // places.
            int iNum = 1;
            int iGroup = 1;
            // A failed read leaves iGroup unchanged; the explicit reset keeps the group at 1.
            if (!DA.GetData(iNum++, ref iGroup))
               iGroup = 1;
            // Without a mesh nothing is output, not even empty lists.
            if (DA.GetData(iNum++, ref mesh))
            {
               List<Rhino.Geometry.Vector3d> vx = new List<Rhino.Geometry.Vector3d>();
               // Orientation and Angle are optional lists, so vx and angles may be empty when
               // passed to MeshGenFE.
               DA.GetDataList(iNum++, vx);
               List<double> angles = new List<double>();
               DA.GetDataList(iNum++, angles);
               GH_FaceSupport gs = null;
               DA.GetData(iNum++, ref gs);
               FiniteElementOptions feOpts = new FiniteElementOptions();
               GH_FiniteElemOptions goo = new GH_FiniteElemOptions();
               // Unless an options object is connected, the default FiniteElementOptions supply
               // the element and node numbering and tolerance.
               if (DA.GetData(iNum++, ref goo))
                  feOpts = goo.Value;
               List<StructNode> nodes = new List<StructNode>();
               Rhino.Geometry.Mesh meshBreach = new Rhino.Geometry.Mesh();
               // Falls back to 0.001 only when no Rhino document is active; otherwise the
               // document's absolute tolerance is used.
               double dTol = 0.001;
               Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
               if (doc != null)
                  dTol = doc.ModelAbsoluteTolerance;
               // A negative mToleranceMetre selects the document tolerance. Otherwise the metre
               // value is scaled into model units, so 0.002 with a mScaleToCAD of 1000 would give
               // 2.0.
               double dTol2 = feOpts.mToleranceMetre < 0 ? dTol : feOpts.mToleranceMetre * GGRhino.GGRhino.mScaleToCAD;
               // Element and node numbering start from the options' mLowElem and mLowNode, and the
               // element group comes from the Group input.
               StructElem.StructFiniteElemAtts atts = new StructElem.StructFiniteElemAtts(feOpts.mLowElem, "", iGroup, 
                  System.Drawing.Color.Empty, false, feOpts.mLowNode, null, null, dTol2, 0);

               // The face support is applied only when one is connected; otherwise atts keeps
               // whatever its constructor set.
               if(gs!=null)
                  atts.FaceSupport = gs.Value;
               // MeshGenFE overwrites nodes and meshBreach through its out parameters, so their
               // initial values above are never used.
               List<IStructFiniteElement> elems = ggGHUtil.MeshGenFE(iProps, mesh, atts, out nodes, feOpts.mCorrection, vx, angles, null, out meshBreach);
               List<GH_FiniteElem> ghelems = new List<GH_FiniteElem>(elems.Count);
               for (int i = 0; i < elems.Count; ++i)
               {
                  IStructFiniteElement fe = elems[i];
                  // Null entries from MeshGenFE are skipped, so the element output can be shorter
                  // than elems and only created elements are recorded for release.
                  if (fe != null)
                  {
                     mExistData.Add(fe.ID);
                     ghelems.Add(new GH_FiniteElem(fe));
                  }
               }
               DA.SetDataList(0, ghelems);
               List<GH_Node> ghNodes = new List<GH_Node>(nodes.Count);
               for (int i = 0; i < nodes.Count; i++)
                  ghNodes.Add(new GH_Node(nodes[i]));
               DA.SetDataList(1, ghNodes);
               // The breach mesh is output only when MeshGenFE returns one.
               if (meshBreach != null)
                  DA.SetData(2, new Grasshopper.Kernel.Types.GH_Mesh(meshBreach));
            }
         }
      }
      /// <summary>
      /// All three classes share a name and nickname; this GUID is what identifies each one in
      /// saved definitions.
      /// </summary>
      public override System.Guid ComponentGuid { get { return new System.Guid("3f9f1638-9da5-4dc8-9db2-d0548598f67f"); } }
      protected override System.Drawing.Bitmap Icon { get { return ggGH.mGenFE; } }
   }
   /// <summary>
   /// Same as ggSTR7FEConvMesh but with no Support input, so Options sits at index 5 and atts gets
   /// no face support. Inputs are read as Grasshopper goo wrappers and unwrapped by hand.
   /// </summary>
   public class ggSTR7FEConvMesh2_OBSOLETE : ggGHCompStructureElement
   {
      public ggSTR7FEConvMesh2_OBSOLETE() : base(ggGH.mPref + "MeshConvertFiniteElements", "ggMFE", "Create Structural Finite Elements from mesh")
      {
         Hidden = true;
      }
      public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
      public override void ClearData()
      {
         foreach (int i in mExistData)
            ggGHUtil.releaseFE(i);
         mExistData.Clear();
         base.ClearData();
      }
      protected override void RegisterInputParams(GH_InputParamManager pManager)
      {

         pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.list);
         // As above, iCount skips the required Mesh at index 2, so Orientation (3), Angle (4) and
         // Options (5) are marked optional.
         int iCount = 2;
         pManager.AddIntegerParameter("Group", "G", "Group id of Finite Element", GH_ParamAccess.item, 1);
         pManager[1].Optional = true;
         iCount++;
         pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
         pManager.AddVectorParameter("Orientation", "O", "Orientation Vectors for local axis", GH_ParamAccess.list);
         pManager[iCount++].Optional = true;
         pManager.AddNumberParameter("Angle", "A", "Local axis rotation angle in DEGREES", GH_ParamAccess.list, 0);
         pManager[iCount++].Optional = true;
         pManager.AddGenericParameter("Options", "O", "Finite Element generation Options", GH_ParamAccess.item);
         pManager[iCount++].Optional = true;
      }
      protected override void RegisterOutputParams(GH_OutputParamManager pManager)
      {
         pManager.AddGeometryParameter("Structure Model Finite Elements", "E", "Structural Model FE", GH_ParamAccess.list);
         pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", GH_ParamAccess.list);
         pManager.Register_MeshParam("Mesh identifying faces breaching shape checks", "M", "Mesh identifying faces breaching shape checks");
      }
      protected override void SolveInstance(IGH_DataAccess DA)
      {
         Rhino.Geometry.Mesh mesh = null;
         List<GH_Struct2dProp> gprops = new List<GH_Struct2dProp>();
         if (DA.GetDataList(0, gprops))
         {
            List<int> iProps = new List<int>(gprops.Count);
            if (gprops.Count < 1)
            {
               AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
               return;
            }
            for (int j = 0; j < gprops.Count; j++)
            {
               if (gprops[j].Value == null)
               {
                  AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
                  return;
               }
               else
                  iProps.Add(gprops[j].Value.ID);
            }
            // Reads Group at 1, Mesh at 2, Orientation at 3, Angle at 4 and Options at 5.
            int iNum = 1;
            int iGroup = 1;
            if (!DA.GetData(iNum++, ref iGroup))
               iGroup = 1;
            if (DA.GetData(iNum++, ref mesh))
            {
               List<Grasshopper.Kernel.Types.GH_Vector> ghVectors = new List<Grasshopper.Kernel.Types.GH_Vector>();
               // Vectors arrive as GH_Vector and are copied into plain Vector3d values in the same
               // order for MeshGenFE.
               DA.GetDataList(iNum++, ghVectors);
               List<Rhino.Geometry.Vector3d> vx = new List<Rhino.Geometry.Vector3d>(ghVectors.Count);
               for (int i = 0; i < ghVectors.Count; i++)
                  vx.Add(ghVectors[i].Value);
               List<Grasshopper.Kernel.Types.GH_Number> ghAngles = new List<Grasshopper.Kernel.Types.GH_Number>();
               // Angles arrive as GH_Number and are unwrapped in order, so each angle keeps its
               // list position.
               DA.GetDataList(iNum++, ghAngles);
               List<double> angles = new List<double>(ghAngles.Count);
               for (int i = 0; i < ghAngles.Count; i++)
                  angles.Add(ghAngles[i].Value);
               FiniteElementOptions feOpts = new FiniteElementOptions();
               GH_FiniteElemOptions goo = new GH_FiniteElemOptions();
               if (DA.GetData(iNum++, ref goo))
                  feOpts = goo.Value;
               List<StructNode> nodes = new List<StructNode>();
               Rhino.Geometry.Mesh meshBreach = new Rhino.Geometry.Mesh();
               double dTol = 0.001;
               Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
               if (doc != null)
                  dTol = doc.ModelAbsoluteTolerance;
               // Same tolerance rule: document tolerance when mToleranceMetre is negative,
               // otherwise the metre value times mScaleToCAD.
               double dTol2 = feOpts.mToleranceMetre < 0 ? dTol : feOpts.mToleranceMetre * GGRhino.GGRhino.mScaleToCAD;
               StructElem.StructFiniteElemAtts atts = new StructElem.StructFiniteElemAtts(feOpts.mLowElem, "", iGroup, 
                  System.Drawing.Color.Empty, false, feOpts.mLowNode, null, null, dTol2, 0);
               // No face support is set before generation, since this variant has no Support
               // input.
               List<IStructFiniteElement> elems = ggGHUtil.MeshGenFE(iProps, mesh, atts, out nodes, feOpts.mCorrection, vx, angles, null, out meshBreach);
               List<GH_FiniteElem> ghelems = new List<GH_FiniteElem>(elems.Count);
               for (int i = 0; i < elems.Count; ++i)
               {
                  IStructFiniteElement fe = elems[i];
                  if (fe != null)
                  {
                     mExistData.Add(fe.ID);
                     ghelems.Add(new GH_FiniteElem(fe));
                  }
               }
               DA.SetDataList(0, ghelems);
               List<GH_Node> ghNodes = new List<GH_Node>(nodes.Count);
               for (int i = 0; i < nodes.Count; i++)
                  ghNodes.Add(new GH_Node(nodes[i]));
               DA.SetDataList(1, ghNodes);
               if (meshBreach != null)
                  DA.SetData(2, new Grasshopper.Kernel.Types.GH_Mesh(meshBreach));
            }
         }
      }
      public override System.Guid ComponentGuid { get { return new System.Guid("{5E0973C9-A8D8-4E04-9223-A21C9B20A3E1}"); } }
      protected override System.Drawing.Bitmap Icon { get { return ggGH.mGenFE; } }
   }
   /// <summary>
   /// The oldest layout, with no Group input: Prop 0, Mesh 1, Orientation 2, Angle 3, Options 4.
   /// Every element it generates goes to group 1.
   /// </summary>
   public class ggSTR7FEConvMesh_OBSOLETE : ggGHCompStructureElement
   {
      public ggSTR7FEConvMesh_OBSOLETE() : base(ggGH.mPref + "MeshConvertFiniteElements", "ggMFE", "Create Structural Finite Elements from mesh")
      {
         Hidden = true;
      }
      public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
      public override void ClearData()
      {
         // An index loop with the same effect as the foreach in the other classes: each ID is
         // released once before the list is cleared.
         for (int i = 0; i < mExistData.Count; i++)
            ggGHUtil.releaseFE(mExistData[i]);
         mExistData.Clear();
         base.ClearData();
      }
      protected override void RegisterInputParams(GH_InputParamManager pManager)
      {
         pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.list);
         // Mesh sits at index 1 here, so starting iCount at 2 makes Orientation the first optional
         // input, then Angle 3 and Options 4.
         int iCount = 2;
         pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
         pManager.AddVectorParameter("Orientation", "O", "Orientation Vectors for local axis", GH_ParamAccess.list);
         pManager[iCount++].Optional = true;
         pManager.AddNumberParameter("Angle", "A", "Local axis rotation angle in DEGREES", GH_ParamAccess.list, 0);
         pManager[iCount++].Optional = true;
         pManager.AddGenericParameter("Options", "O", "Finite Element generation Options", GH_ParamAccess.item);
         pManager[iCount++].Optional = true;
      }
      protected override void RegisterOutputParams(GH_OutputParamManager pManager)
      {
         pManager.AddGeometryParameter("Structure Model Finite Elements", "E", "Structural Model FE", GH_ParamAccess.list);
         pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", GH_ParamAccess.list);
         pManager.Register_MeshParam("Mesh identifying faces breaching shape checks", "M", "Mesh identifying faces breaching shape checks");
      }
      protected override void SolveInstance(IGH_DataAccess DA)
      {
         Rhino.Geometry.Mesh mesh = null;
         List<GH_Struct2dProp> gprops = new List<GH_Struct2dProp>();
         if (DA.GetDataList(0, gprops))
         {
            List<int> iProps = new List<int>(gprops.Count);
            if (gprops.Count < 1)
            {
               AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
               return;
            }
            for (int j = 0; j < gprops.Count; j++)
            {
               if (gprops[j].Value == null)
               {
                  AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one valid property must be agggned");
                  return;
               }
               else
                  iProps.Add(gprops[j].Value.ID);
            }
            int iNum = 1;
            // No input sets iGroup, so it stays 1 for every element built by this component.
            int iGroup = 1;
            // iNum starts at 1, which is the Mesh input in this layout.
            if (DA.GetData(iNum++, ref mesh))
            {
               List<Grasshopper.Kernel.Types.GH_Vector> ghVectors = new List<Grasshopper.Kernel.Types.GH_Vector>();
               DA.GetDataList(iNum++, ghVectors);
               List<Rhino.Geometry.Vector3d> vx = new List<Rhino.Geometry.Vector3d>(ghVectors.Count);
               for (int i = 0; i < ghVectors.Count; i++)
                  vx.Add(ghVectors[i].Value);
               List<Grasshopper.Kernel.Types.GH_Number> ghAngles = new List<Grasshopper.Kernel.Types.GH_Number>();
               DA.GetDataList(iNum++, ghAngles);
               List<double> angles = new List<double>(ghAngles.Count);
               for (int i = 0; i < ghAngles.Count; i++)
                  angles.Add(ghAngles[i].Value);
               FiniteElementOptions feOpts = new FiniteElementOptions();
               GH_FiniteElemOptions goo = new GH_FiniteElemOptions();
               if (DA.GetData(iNum++, ref goo))
                  feOpts = goo.Value;
               List<StructNode> nodes = new List<StructNode>();
               Rhino.Geometry.Mesh meshBreach = new Rhino.Geometry.Mesh();
               double dTol = 0.001;
               Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
               if (doc != null)
                  dTol = doc.ModelAbsoluteTolerance;
               // The document tolerance is used when mToleranceMetre is negative, and the scaled
               // metre value otherwise, as in the other two components.
               double dTol2 = feOpts.mToleranceMetre < 0 ? dTol : feOpts.mToleranceMetre * GGRhino.GGRhino.mScaleToCAD;
               StructElem.StructFiniteElemAtts atts = new StructElem.StructFiniteElemAtts(feOpts.mLowElem, "", iGroup, 
                  System.Drawing.Color.Empty, false, feOpts.mLowNode, null, null, dTol2, 0);
               List<IStructFiniteElement> elems = ggGHUtil.MeshGenFE(iProps, mesh, atts, out nodes, feOpts.mCorrection, vx, angles, null, out meshBreach);
               List<GH_FiniteElem> ghelems = new List<GH_FiniteElem>(elems.Count);
               for (int i = 0; i < elems.Count; ++i)
               {
                  IStructFiniteElement fe = elems[i];
                  if (fe != null)
                  {
                     mExistData.Add(fe.ID);
                     ghelems.Add(new GH_FiniteElem(fe));
                  }
               }
               // Only the non-null elements collected above are output, in the order MeshGenFE
               // returned them.
               DA.SetDataList(0, ghelems);
               List<GH_Node> ghNodes = new List<GH_Node>(nodes.Count);
               for (int i = 0; i < nodes.Count; i++)
                  ghNodes.Add(new GH_Node(nodes[i]));
               DA.SetDataList(1, ghNodes);
               if (meshBreach != null)
                  DA.SetData(2, new Grasshopper.Kernel.Types.GH_Mesh(meshBreach));
            }
         }
      }
      public override System.Guid ComponentGuid { get { return new System.Guid("{e80d49eb-21a1-46e1-8edf-cb88824b0757}"); } }
      protected override System.Drawing.Bitmap Icon { get { return ggGH.mGenFE; } }
   }
}
