/*
 * These xUnit tests drive the IFC round trip in both directions. One path parses Strand7 text into
 * a StructureAnalysisModel, converts it to an IFC4 database and reads the written file back.
 * Another builds a model in code with frameModel, writes it to IFC with its records reordered,
 * extracts it into a new model, and bakes that to Strand7 text and an .st7 file. A third reads a
 * hand written millimetre file, checks that values are scaled to SI, then converts the result back
 * to IFC. The class is in the "CurrentModel" xUnit collection, so xUnit does not run it in
 * parallel with other classes of that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using Xunit;
using ZenviNia.Ifc;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Tests
{
   /// <summary>
   /// IFC export and import: the code behind ggGHUtil.ExportToIFC (Strand7 text to IFC file) and
   /// behind ConvertFromIFC/BakeFromIFC (IFC file to model to Strand7 text), and the rules they
   /// rest on. The ggGHUtil entries themselves stop at the licence check.
   /// </summary>
   [Collection("CurrentModel")]
   public class IfcTests
   {
      /// <summary>
      /// The "N" GUID format gives 32 hex digits without hyphens, so each call yields a fresh name
      /// in the temp folder and tests never share a file; the files are left in place afterwards.
      /// </summary>
      private static string tempFile(string extension) { return Path.Combine(Path.GetTempPath(), "ifctest_" + Guid.NewGuid().ToString("N") + extension); }

      [Fact]
      public void Strand7TextBecomesIfc4FileThatReadsBack()
      {
         string text = tempFile(".txt"), ifc = tempFile(".ifc");
         // Nodes 1 and 2 get restraint lines and node 3 gets none; case 1 is gravity, case 2
         // carries a force on node 3, and combination 7 joins case 1 at 1.2 and case 2 at 1.5,
         // which the asserts below check one by one.
         File.WriteAllLines(text, new string[]
         {
            "TITLE \"Frame\"",
            "NODE 1 1 0 0 0",
            "NODE 2 2 4 0 0",
            "NODE 3 3 4 0 3",
            "RESTRAINT 1 0 Fix X Fix Y Fix Z",
            "RESTRAINT 2 0 Fix X Fix Y Fix Z Fix XX Fix YY Fix ZZ",
            "LOAD_CASE 1 1 \"Dead\" GRAV 3 -9.80665",
            "LOAD_CASE 2 0 \"Live\"",
            "LOAD_FORCE_FLOAT 2 3 1 1000 0 -5000",
            "LCC 7 \"ULS\" 1 x 1.2 2 x 1.5",
         });
         // ggGHUtil.ExportToIFC(modelView, strand7Text, outputPath, options) after its licence check:
         StructureAnalysisModel model = new StructureAnalysisModel();
         model.ImportFile(text);
         // Conversion is kept apart from writing: ConvertToIfc builds an in-memory DatabaseIfc and
         // WriteFile then reports success as a bool.
         DatabaseIfc written = model.ConvertToIfc(ModelView.Ifc4DesignTransfer, new StructureAnalysisModel.ConvertToIfcOptions());
         Assert.True(written.WriteFile(ifc));
         Assert.Contains("FILE_SCHEMA(('IFC4'));", File.ReadAllText(ifc));

         // The file is opened again from disk, so the checks cover what was serialised and not the
         // in-memory database.
         DatabaseIfc db = new DatabaseIfc(ifc);
         IfcStructuralAnalysisModel sam = db.Project.RootElement().FindStructAnalysisModel(false);
         Assert.NotNull(sam);
         List<IfcStructuralPointConnection> connections = sam.Related.OfType<IfcStructuralPointConnection>().ToList();
         Assert.Equal(3, connections.Count);
         // Node 1 fixes only translations, so its condition reads back as infinite translational
         // stiffness and zero rotational stiffness.
         IfcBoundaryNodeCondition pinned = connections.Single(c => c.Name == "1").AppliedCondition;
         Assert.True(double.IsPositiveInfinity(pinned.TranslationalStiffnessZ));
         Assert.Equal(0, pinned.RotationalStiffnessX);
         // A node with no restraint line gets no boundary condition at all, not one with every
         // stiffness at zero.
         Assert.Null(connections.Single(c => c.Name == "3").AppliedCondition);
         Assert.Equal(new Point3d(4, 0, 3), connections.Single(c => c.Name == "3").Vertex.Location);

         List<IfcStructuralLoadCase> cases = sam.LoadedBy.OfType<IfcStructuralLoadCase>().ToList();
         Assert.Equal(new[] { "Dead", "Live" }, cases.Select(c => c.Name).OrderBy(x => x));
         // The gravity case keeps only a direction in SelfWeightVector: -9.80665 along Z comes
         // back as Z of -1.
         Assert.Equal(-1, cases.Single(c => c.Name == "Dead").SelfWeightVector.Z, 6);
         IfcStructuralPointAction action = cases.Single(c => c.Name == "Live").Related.OfType<IfcStructuralPointAction>().Single();
         Assert.Equal(new Vector3d(1000, 0, -5000), ((IfcStructuralLoadSingleForce)action.AppliedLoad).Force);
         // The point action is tied to its structural item through a relationship, whose
         // RelatingElement is the connection made from node 3.
         Assert.Equal("3", ((IfcStructuralPointConnection)action.AssignedToStructuralItem.RelatingElement).Name);
         // Single also checks that the one LCC line yields exactly one group of type
         // LOAD_COMBINATION.
         IfcStructuralLoadGroup uls = sam.LoadedBy.Single(g => g.PredefinedType == IfcLoadGroupTypeEnum.LOAD_COMBINATION);
         // Sorting the pairs by case name puts Dead before Live, so the factors must come out as
         // 1.2 then 1.5.
         Assert.Equal(new[] { 1.2, 1.5 }, uls.Combined.OrderBy(x => x.Item1.Name).Select(x => x.Item2));
      }

      /// <summary>A portal of two columns and a beam with a slab, loads on each kind of element.</summary>
      private static StructureAnalysisModel frameModel()
      {
         StructureAnalysisModel model = new StructureAnalysisModel();
         model.ModelInfo.Title = "Portal";
         Point3d[] pts = { new Point3d(0, 0, 0), new Point3d(6, 0, 0), new Point3d(6, 0, 4), new Point3d(0, 0, 4), new Point3d(0, 5, 4), new Point3d(6, 5, 4) };
         // IDs run from 1, so pts[0] becomes node 1 and the element node lists below refer to
         // these IDs.
         for (int i = 0; i < pts.Length; i++)
            model.Data.AddNode(new StrandNode(i + 1, pts[i]));
         model.Data.Nodes[1].m_restraint = new StructNodeRestraint(true, true, true, true, true, true);
         model.Data.Nodes[2].m_restraint = new StructNodeRestraint(true, true, true, false, false, false);
         StructMaterialElasticIso steel = new StructMaterialElasticIso(1, "Steel", 2e11, 0.3, 7.7e10, 7850, 1.2e-5, 0);
         model.Data.Materials.Add(steel);
         STRAND7Sect ub = new STRAND7Sect(1, "UB", steel, new StructPropSec.Parameters());
         // The second test reads this profile back and checks its h as 0.3, so the first number is
         // the depth the import must keep.
         ub.setSectionProperties(new StructIProperties("UB", 0.3, 0.15, 0.01, 0.007, 0.01), "UB", 1);
         model.Data.Sections.Add(ub);
         model.Data.AddCurve(new StructElem(1, 1, new int[] { 1, 4 }));
         model.Data.AddCurve(new StructElem(2, 1, new int[] { 2, 3 }));
         StructElem beam = new StructElem(3, 1, new int[] { 4, 3 });
         // Only the second end releases yy and zz; the import test checks that the releases stay
         // on their own ends.
         beam.Releases = new StructElementRelease[] { new StructElementRelease(), new StructElementRelease() { yy = true, zz = true } };
         model.Data.AddCurve(beam);
         // mMatIndex ties the plate property to material 1, the steel added above.
         model.Data.Props2d.Add(new STRAND7Prop2d(1, "Slab", "Steel", 0.2, 0.2, System.Drawing.Color.Empty) { mMatIndex = 1 });
         // The plate uses the four nodes at height 4, in the order the import test expects back.
         model.Data.AddArea(new Strand7AreaElement(1, 1, new int[] { 4, 3, 6, 5 }));
         // A gravity case with an explicit DEAD type, so the round trip can check both type and
         // magnitude.
         StructLoadCase dead = new StructLoadCase(1, "Dead", StructLoadCase.INERTIATYPE.GRAVITY, StructLoadCase.LCInclude.AllMass, AXIS.Z, -9.80665) { mType = StructLoadCase.TYPE.DEAD };
         model.Data.LoadCases.Add(dead);
         // One load is built for each element kind: a nodal force, a beam UDL and a plate face
         // load, each checked after import by its type.
         model.Data.Loads.Add(new StructLoadNode(3, 1, 0, new Vector3d(2000, 0, 0), Vector3d.Zero));
         model.Data.Loads.Add(new StructLoadBeamUDL(3, dead, false, false, DIRECTION.Z, -1500));
         model.Data.Loads.Add(new StructLoad2DFace(1, 1, false, new Vector3d(0, 0, -500)));
         return model;
      }

      [Fact]
      public void IfcFileBecomesModelAndBakesToStrand7Text()
      {
         string ifc = tempFile(".ifc"), text = tempFile(".txt");
         Assert.True(frameModel().ConvertToIfc(ModelView.Ifc4DesignTransfer, new StructureAnalysisModel.ConvertToIfcOptions()).WriteFile(ifc));
         // Records may come in any order: the edges are moved after the oriented edges of the slab's loop.
         List<string> records = File.ReadAllLines(ifc).ToList(), edges = records.Where(l => l.Contains("=IFCEDGE(")).ToList();
         records.RemoveAll(edges.Contains);
         records.InsertRange(records.LastIndexOf("ENDSEC;"), edges);
         File.WriteAllLines(ifc, records);
         // This guards the reordering itself; if no edge followed an oriented edge, the test would
         // not exercise forward references.
         Assert.True(records.FindIndex(l => l.Contains("=IFCORIENTEDEDGE(")) < records.FindIndex(l => l.Contains("=IFCEDGE(")));

         // ggGHUtil.BakeFromIFC after its licence check:
         DatabaseIfc db = new DatabaseIfc(ifc);
         StructureAnalysisModel model = new StructureAnalysisModel();
         // Both import tests set this tolerance before extraction begins.
         model.Data.Tolerance = 0.001;
         // A project is assumed; if Context were anything else the cast gives null and the next
         // line throws.
         IfcProject project = db.Context as IfcProject;
         // ScaleSI carries the file's unit scale into extraction; this file was written in SI, and
         // the millimetre test covers the scaled case.
         project.extractStructureAnalysis(model, new IfcStructuralAnalysisModel.ConvertFromIfcOptions(db.ScaleSI));
         model.ModelInfo.Title = project.Name;

         // The collections are read with null checks, so empty slots must be skipped when
         // counting.
         Assert.Equal(6, model.Data.Nodes.Count(n => n != null));
         Assert.True(model.Data.Nodes[1].m_restraint.ZZ);
         Assert.False(model.Data.Nodes[2].m_restraint.ZZ);
         Assert.Equal(3, model.Data.Beams.Count(b => b != null));
         // Beams[3] is read as the beam built with ID 3, and its node order 4 to 3 must survive
         // the round trip.
         StructElem beam = model.Data.Beams[3];
         Assert.Equal(new[] { 4, 3 }, beam.NodeIds);
         Assert.True(beam.Releases[1].zz && !beam.Releases[0].zz);
         // The section is found through the beam's PropertyNumber, and its material through the
         // section's mMatIndex.
         STRAND7Sect section = model.Data.Sections[beam.PropertyNumber];
         StructIProperties profile = Assert.IsType<StructIProperties>(section.StructProperty);
         Assert.Equal(0.3, profile.h, 9);
         Assert.Equal("Steel", model.Data.Materials[section.mMatIndex].Name);
         Strand7AreaElement plate = model.Data.Plates.Single(p => p != null);
         Assert.Equal(new[] { 4, 3, 6, 5 }, plate.NodeIds);
         Assert.Equal(0.2, model.Data.Props2d[plate.PropertyNumber].mThickness, 9);
         StructLoadCase dead = model.Data.LoadCases.Single(c => c != null);
         Assert.Equal(StructLoadCase.TYPE.DEAD, dead.mType);
         // The full magnitude comes back, not the unit vector seen in the IFC file.
         Assert.Equal(-9.80665, dead.gravityMagnitude, 6);
         List<StructLoad> loads = model.Data.Loads.Where(l => l != null).ToList();
         Assert.Equal(new Vector3d(2000, 0, 0), loads.OfType<StructLoadNode>().Single().force);
         Assert.Equal(-1500, loads.OfType<StructLoadBeamUDL>().Single().load, 6);
         Assert.Equal(new Vector3d(0, 0, -500), loads.OfType<StructLoad2DFace>().Single().LoadVector);

         string error = "";
         // SaveBakeFile returns false and fills error on failure, and error becomes the assertion
         // message.
         Assert.True(model.SaveBakeFile(new StructureAnalysisModel.BakeOptions() { DocumentPath = text }, ref error), error);
         string baked = File.ReadAllText(text);
         Assert.Contains("LOAD_CASE", baked);
         Assert.Contains("PLATEPROPERTY", baked);

         // With SaveUsingAPI the same model goes through the Strand7 API into an .st7 file.
         string st7 = tempFile(".st7");
         // The .st7 output is read as text, and each keyword is matched with a trailing space so
         // that it counts only as a record name.
         new St7Exporter().WriteModelToSt7(st7, model);
         string saved = File.ReadAllText(st7);
         foreach (string keyword in new[] { "NODE", "RESTRAINT", "BEAMPROPERTY", "PLATEPROPERTY", "BEAMELEM", "BEAMLOAD" })
            Assert.Contains(keyword + " ", saved);
      }

      /// <summary>A hand written file in millimetres and kilonewtons: two connections, a member whose end vertex is not the connection's own, a member with a free end, a linear load between two locations and a point load.</summary>
      private const string millimetreFile = @"ISO-10303-21;
HEADER;
FILE_DESCRIPTION(('ViewDefinition [DesignTransferView]'),'2;1');
FILE_NAME('mm.ifc','2024-01-01T00:00:00',(''),(''),'','','');
FILE_SCHEMA(('IFC4'));
ENDSEC;
DATA;
#1=IFCPROJECT('0000000000000000000001',$,'Units',$,$,$,$,(#10),#2);
#2=IFCUNITASSIGNMENT((#3,#4));
#3=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);
#4=IFCSIUNIT(*,.FORCEUNIT.,.KILO.,.NEWTON.);
#10=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,0.01,#11,$);
#11=IFCAXIS2PLACEMENT3D(#12,$,$);
#12=IFCCARTESIANPOINT((0.,0.,0.));
#13=IFCGEOMETRICREPRESENTATIONSUBCONTEXT('Axis','Model',*,*,*,*,#10,$,.GRAPH_VIEW.,$);
#20=IFCSTRUCTURALANALYSISMODEL('0000000000000000000002',$,'Analysis',$,$,.LOADING_3D.,$,(#60),$,$);
#21=IFCRELASSIGNSTOGROUP('0000000000000000000003',$,$,$,(#30,#31,#40,#50),$,#20);
#30=IFCSTRUCTURALPOINTCONNECTION('0000000000000000000004',$,'1',$,$,$,#32,#34,$);
#32=IFCPRODUCTDEFINITIONSHAPE($,$,(#33));
#33=IFCTOPOLOGYREPRESENTATION(#13,'Reference','Vertex',(#35));
#34=IFCBOUNDARYNODECONDITION('Pinned',IFCBOOLEAN(.T.),IFCBOOLEAN(.T.),IFCBOOLEAN(.T.),IFCBOOLEAN(.F.),IFCBOOLEAN(.F.),IFCBOOLEAN(.F.));
#35=IFCVERTEXPOINT(#36);
#36=IFCCARTESIANPOINT((0.,0.,0.));
#31=IFCSTRUCTURALPOINTCONNECTION('0000000000000000000005',$,'2',$,$,$,#37,$,$);
#37=IFCPRODUCTDEFINITIONSHAPE($,$,(#38));
#38=IFCTOPOLOGYREPRESENTATION(#13,'Reference','Vertex',(#39));
#39=IFCVERTEXPOINT(#45);
#40=IFCSTRUCTURALCURVEMEMBER('0000000000000000000006',$,'Beam',$,$,$,#41,.RIGID_JOINED_MEMBER.,#47);
#41=IFCPRODUCTDEFINITIONSHAPE($,$,(#42));
#42=IFCTOPOLOGYREPRESENTATION(#13,'Reference','Edge',(#43));
#43=IFCEDGE(#35,#44);
#44=IFCVERTEXPOINT(#46);
#45=IFCCARTESIANPOINT((4000.,0.,0.));
#46=IFCCARTESIANPOINT((4000.,0.,0.));
#47=IFCDIRECTION((0.,0.,1.));
#48=IFCRELCONNECTSSTRUCTURALMEMBER('0000000000000000000007',$,$,$,#40,#30,$,$,$,$);
#49=IFCRELCONNECTSSTRUCTURALMEMBER('0000000000000000000008',$,$,$,#40,#31,$,$,$,$);
#50=IFCSTRUCTURALCURVEMEMBER('0000000000000000000009',$,'Post',$,$,$,#51,.RIGID_JOINED_MEMBER.,#47);
#51=IFCPRODUCTDEFINITIONSHAPE($,$,(#52));
#52=IFCTOPOLOGYREPRESENTATION(#13,'Reference','Edge',(#53));
#53=IFCEDGE(#44,#54);
#54=IFCVERTEXPOINT(#55);
#55=IFCCARTESIANPOINT((4000.,0.,3000.));
#60=IFCSTRUCTURALLOADCASE('0000000000000000000010',$,'Live',$,$,.LOAD_CASE.,.VARIABLE_Q.,.LIVE_LOAD_Q.,$,$,$);
#61=IFCRELASSIGNSTOGROUP('0000000000000000000011',$,$,$,(#62,#65),$,#60);
#62=IFCSTRUCTURALCURVEACTION('0000000000000000000012',$,'Trapezoid',$,$,$,$,#63,.LOCAL_COORDS.,$,.TRUE_LENGTH.,.LINEAR.);
#63=IFCSTRUCTURALLOADCONFIGURATION('Trapezoid',(#64,#68),((1000.),(3000.)));
#64=IFCSTRUCTURALLOADLINEARFORCE('a',$,$,-0.002,$,$,$);
#68=IFCSTRUCTURALLOADLINEARFORCE('b',$,$,-0.004,$,$,$);
#66=IFCRELCONNECTSSTRUCTURALACTIVITY('0000000000000000000013',$,$,$,#40,#62);
#65=IFCSTRUCTURALPOINTACTION('0000000000000000000014',$,'P',$,$,$,$,#67,.GLOBAL_COORDS.,$);
#67=IFCSTRUCTURALLOADSINGLEFORCE('P',0.,0.,-5.,$,$,$);
#69=IFCRELCONNECTSSTRUCTURALACTIVITY('0000000000000000000015',$,$,$,#31,#65);
ENDSEC;
END-ISO-10303-21;
";

      [Fact]
      public void MillimetreFileIsReadInSIWithMemberEndsMatchedAndItsLinearLoadWrittenBack()
      {
         string ifc = tempFile(".ifc");
         File.WriteAllText(ifc, millimetreFile);
         DatabaseIfc db = new DatabaseIfc(ifc);
         StructureAnalysisModel model = new StructureAnalysisModel();
         model.Data.Tolerance = 0.001;
         // This test reaches the project through db.Project, where the test above cast db.Context.
         db.Project.extractStructureAnalysis(model, new IfcStructuralAnalysisModel.ConvertFromIfcOptions(db.ScaleSI));

         // Lengths and forces are scaled to SI.
         Assert.Equal(0.001, db.ScaleSI, 12);
         // Connection 2 stands at 4000 mm, which is 4 m.
         Assert.Equal(new Point3d(4, 0, 0), model.Data.Nodes[2].Point);
         // A force of -5 kN becomes -5000 N.
         Assert.Equal(new Vector3d(0, 0, -5000), model.Data.Loads.OfType<StructLoadNode>().Single().force);
         // 0.002 kN per mm is 2000 N per m
         StructLoadDistributed trapezoid = model.Data.Loads.OfType<StructLoadDistributed>().Single();
         // Force times 1000 and length per mm times 1000: -0.002 kN/mm gives -2000 N/m, and -0.004
         // gives -4000.
         Assert.Equal(-2000, trapezoid.LoadAtStart, 6);
         Assert.Equal(-4000, trapezoid.LoadAtSecondPoint, 6);

         // Member ends match connections by vertex or location. Beam: start shares the vertex of
         // connection 1, end lies on connection 2 with a vertex of its own. Post: starts at that
         // vertex, its other end has no connection.
         Assert.Equal(3, model.Data.Nodes.Count(n => n != null));
         StructElem beam = model.Data.Beams.Single(b => b != null && b.Name == "Beam");
         StructElem post = model.Data.Beams.Single(b => b != null && b.Name == "Post");
         // The beam's start vertex is the vertex of connection 1; its end vertex uses a point
         // separate from connection 2's, so the match there is by location.
         Assert.Equal(new[] { 1, 2 }, beam.NodeIds);
         // Post starts at the beam's end vertex, which already resolved to node 2.
         Assert.Equal(2, post.NodeIds[0]);
         Assert.Equal(new Point3d(4, 0, 3), model.Data.Nodes[post.NodeIds[1]].Point);
         // The Pinned condition fixes translations and frees rotations.
         Assert.True(model.Data.Nodes[1].m_restraint.Z && !model.Data.Nodes[1].m_restraint.XX);

         // The linear load between two locations becomes a trapezoid...
         Assert.Equal(DIRECTION.Z, trapezoid.LoadDirection);
         // The trapezoid configuration is expected to come back as type 2.
         Assert.Equal(2, trapezoid.ConfigurationType);
         // Load locations of 1000 and 3000 mm on the 4 m beam: the start offset is 1/4 = 0.25 and
         // the end offset is (4 - 3)/4 = 0.25.
         Assert.Equal(0.25, trapezoid.StartOffsetRatio, 9);
         Assert.Equal(0.25, trapezoid.EndOffsetRatio, 9);
         // The action's LOCAL_COORDS maps to the local axis reference.
         Assert.Equal(AxisReference.LOCAL, trapezoid.mAxisRef);

         // ...and written again, a linear load configuration at 1 m and 3 m of the 4 m beam.
         DatabaseIfc again = model.ConvertToIfc(ModelView.Ifc4DesignTransfer, new StructureAnalysisModel.ConvertToIfcOptions());
         // The new database is built in SI from the model, so its values are in metres and
         // newtons.
         IfcStructuralCurveAction action = again.Project.RootElement().FindStructAnalysisModel(false).LoadedBy.SelectMany(g => g.Related).OfType<IfcStructuralCurveAction>().Single();
         IfcStructuralLoadConfiguration configuration = Assert.IsType<IfcStructuralLoadConfiguration>(action.AppliedLoad);
         // The offsets are turned back into distances: 0.25 × 4 = 1 m and 4 - 0.25 × 4 = 3 m.
         Assert.Equal(new[] { 1.0, 3.0 }, configuration.Locations.Select(l => Math.Round(l[0], 9)));
         Assert.Equal(new[] { -2000.0, -4000.0 }, configuration.Values.Cast<IfcStructuralLoadLinearForce>().Select(f => Math.Round(f.LinearForce.Z, 3)));
         Assert.Equal(IfcGlobalOrLocalEnum.LOCAL_COORDS, action.GlobalOrLocal);

         // In global axes the trapezoid and a point load on the beam are written as global actions.
         trapezoid.mAxisRef = AxisReference.GLOBAL;
         // The point sits 2 along beam 1's length in the trapezoid's load case, with a force of
         // -1000 along Z.
         model.Data.Loads.Add(new StructLoadBeamPoint(beam.ID, trapezoid.LoadCaseId, false, 2, new Vector3d(0, 0, -1000)));
         again = model.ConvertToIfc(ModelView.Ifc4DesignTransfer, new StructureAnalysisModel.ConvertToIfcOptions());
         List<IfcStructuralCurveAction> actions = again.Project.RootElement().FindStructAnalysisModel(false).LoadedBy.SelectMany(g => g.Related).OfType<IfcStructuralCurveAction>().ToList();
         // Two curve actions means the point load on the beam is also written as a curve action,
         // next to the trapezoid.
         Assert.Equal(2, actions.Count);
         Assert.All(actions, a => Assert.Equal(IfcGlobalOrLocalEnum.GLOBAL_COORDS, a.GlobalOrLocal));
      }
   }
}
