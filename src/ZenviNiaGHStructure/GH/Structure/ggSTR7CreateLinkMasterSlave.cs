/*
 * Two Grasshopper components turn node inputs and six restraint codes into a master-slave link
 * constraint allocated through ggGHUtil. One takes a single slave node and the other takes a list
 * of slaves. Each SolveInstance resolves nodes to integer IDs, either from a GH_Node wrapper or by
 * integer conversion, casts the restraint integers to STRAND7FixType, allocates the constraint and
 * outputs it wrapped in GH_StructObj. The ID of each allocated constraint is recorded in
 * mExistData, which is shared with the base class, and ClearData releases every recorded ID before
 * the data is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.Kernel.Parameters;
using ZenviNia.Structure;
/// <summary>
/// The namespace for Grasshopper extensions
/// </summary>
namespace ZenviNia.GH.Structure
{
    using STRAND7 = ZenviNia.Structure.STRAND7;
    /// <summary>
    /// Class ggSTR7CreateLinkMasterSlave.
    /// Implements the <see cref="ggGHCompStructureAttributes" />
    /// </summary>
    /// <seealso cref="ggGHCompStructureAttributes" />
    public class ggSTR7CreateLinkMasterSlave : ggGHCompStructureAttributes {
		/// <summary>
		/// Initializes a new instance of the <see cref="ggSTR7CreateLinkMasterSlave" /> class.
		/// </summary>
		public ggSTR7CreateLinkMasterSlave() : base(ggGH.mPref + "CreateLinkMasterSlave", "ggLinkMS", "Create a master slave link contraint between 2 nodes") {
        }
		/// <summary>
		/// Gets the exposure.
		/// </summary>
		/// <value>The exposure.</value>
		public override GH_Exposure Exposure {
			// Tertiary exposure puts the component in the third section of its toolbar panel, the
			// same level the multi-point variant below uses.
			get { return GH_Exposure.tertiary; }
		}
		/// <summary>
		/// Registers the input parameters.
		/// </summary>
		/// <param name="pManager">The manager.</param>
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
			// Both node inputs are generic so they can take either a GH_Node or anything
			// Grasshopper can convert to an integer node ID; SolveInstance tells the two apart.
			pManager.AddGenericParameter("Master Node", "M", "Master Node", GH_ParamAccess.item);
			pManager.AddGenericParameter("Slave Node", "S", "Slave Node", GH_ParamAccess.item);
			// The enum names are read once and reused, so every restraint input shows the same
			// list of choices in its description and value list.
			string[] fixnames = Enum.GetNames(typeof(STRAND7.STRAND7FixType));
			// Each restraint input defaults to Free; indices 2 to 7 map to DX, DY, DZ, RX, RY, RZ
			// in that order, and SolveInstance reads them by those indices.
			pManager.AddIntegerParameter("DX", "X", "Direction restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			// setIntParameterWithEnum is handed the parameter just added by index, so it must
			// follow its AddIntegerParameter call; reordering the adds would attach the names to
			// the wrong input.
			ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("DY", "Y", "Direction restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("DZ", "Z", "Direction restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[4] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("RX", "XX", "Rotation restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[5] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("RY", "YY", "Rotation restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[6] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("RZ", "ZZ", "Rotation restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[7] as Param_Integer, fixnames);
            // The coordinate system input sits at index 8, after the six restraints.
            pManager.AddGenericParameter("CoordSys", "C", "CoordSys", GH_ParamAccess.item);
            // Only the two node inputs at indices 0 and 1 stay required; the restraints and the
            // coordinate system may be left unconnected.
            pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = pManager[8].Optional = true;
		}
		/// <summary>
		/// Registers the output parameters.
		/// </summary>
		/// <param name="pManager">The manager.</param>
		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
			// A single constraint object is output per solution, wrapped as GH_StructObj.
			pManager.AddGenericParameter("Link", "L", "Master slave link constraint", GH_ParamAccess.item);
		}
		/// <summary>
		/// Clears the data.
		/// </summary>
		public override void ClearData() {
            // Releases every constraint allocated since the last clear before the IDs are
            // forgotten; clearing the list first would lose the IDs needed for release.
            foreach (int ii in mExistData)
                ggGHUtil.releaseConstraint(ii);
            mExistData.Clear();
            // The base clear runs last, after this component's allocations are released.
            base.ClearData();
        }
		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		/// <param name="DA">The <see cref="IGH_DataAccess" /> instance that contains the data read from input parameters.</param>
		protected override void SolveInstance(IGH_DataAccess DA) {
			// When a node input holds no data, GetData returns false and the matching ID stays 0,
			// which is then passed on as the node ID.
			IGH_Goo gA = null, gB = null;
            int id0 = 0, id1 = 0;
			if (DA.GetData<IGH_Goo>(0, ref gA)) {
				// A GH_Node supplies its own ID; anything else must convert to an integer, e.g. a
				// number 12 gives node ID 12, or the solve stops with an error and nothing is
				// allocated.
				if (gA is GH_Node gn) id0 = gn.Value.ID;
				else if (!GH_Convert.ToInt32(gA, out id0, GH_Conversion.Both)) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "XXX Unrecognized Node A");
					return;
				}
			}
			// The slave node is resolved by the same rules as the master, with its own error
			// message.
			if (DA.GetData<IGH_Goo>(1, ref gB)) {
				if (gB is GH_Node gn) id1 = gn.Value.ID;
				else if (!GH_Convert.ToInt32(gB, out id1, GH_Conversion.Both)) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "XXX Unrecognized Node B");
					return;
				}
			}
			// The local fallbacks of 0 apply only when GetData returns false; with the Free
			// defaults registered above, an unconnected restraint input arrives as Free.
			int ifx = 0, ify = 0, ifz = 0, irx = 0, iry = 0, irz = 0;
			STRAND7.STRAND7FixType fx = 0, fy = 0, fz = 0, rx = 0, ry = 0, rz = 0;
			if (DA.GetData<int>(2, ref ifx)) {
				// The integer is taken as a STRAND7FixType value, so the value list set up in
				// RegisterInputParams is what maps a chosen name to this number.
				try { fx = (STRAND7.STRAND7FixType)ifx; }
				catch (Exception) { }
			}
			if (DA.GetData<int>(3, ref ify)) {
				try { fy = (STRAND7.STRAND7FixType)ify; }
				catch (Exception) { }
			}
			if (DA.GetData<int>(4, ref ifz)) {
				try { fz = (STRAND7.STRAND7FixType)ifz; }
				catch (Exception) { }
			}
			if (DA.GetData<int>(5, ref irx)) {
				try { rx = (STRAND7.STRAND7FixType)irx; }
				catch (Exception) { }
			}
			if (DA.GetData<int>(6, ref iry)) {
				try { ry = (STRAND7.STRAND7FixType)iry; }
				catch (Exception) { }
			}
			if (DA.GetData<int>(7, ref irz)) {
				try { rz = (STRAND7.STRAND7FixType)irz; }
                catch (Exception) { }
            }
			// Both node IDs and the six restraints are passed in translation-then-rotation order;
			// the final argument is the literal 0.
			StructObj so = ggGHUtil.allocateMasterSlaveConstraint(id0, id1, fx, fy, fz, rx, ry, rz, 0);
			// Recording the ID here lets ClearData release this constraint when the solution is
			// cleared.
			mExistData.Add(so.ID);
			// The constraint goes out wrapped so downstream components receive it as a structure
			// object.
			DA.SetData(0, new GH_StructObj(so));
		}
		/// <summary>
		/// Gets the unique ID for this component. Do not change this ID after release.
		/// </summary>
		/// <value>The unique ID for this component.</value>
		public override Guid ComponentGuid {
			get { return new Guid("{DFB3CF06-1DAE-43A0-91CE-89438A239679}"); }
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <value>The icon.</value>
		protected override System.Drawing.Bitmap Icon => ggGH.mAddNode;
	}
	/// <summary>
	/// Class ggSTR7CreateLinkMasterSlaveMultiPoint.
	/// Implements the <see cref="ggGHCompStructureAttributes" />
	/// </summary>
	/// <seealso cref="ggGHCompStructureAttributes" />
	public class ggSTR7CreateLinkMasterSlaveMultiPoint : ggGHCompStructureAttributes
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="ggSTR7CreateLinkMasterSlaveMultiPoint" /> class.
		/// </summary>
		public ggSTR7CreateLinkMasterSlaveMultiPoint() : base(ggGH.mPref + "CreateLinkMasterSlaveMP", "ggLinkMSMP", "Create a master slave link contraint between mulitple points, Strand7 R3 or newer") {
        }
		/// <summary>
		/// Gets the exposure.
		/// </summary>
		/// <value>The exposure.</value>
		public override GH_Exposure Exposure {
			// Same toolbar level as the single-slave component.
			get { return GH_Exposure.tertiary; }
		}
		/// <summary>
		/// Registers the input parameters.
		/// </summary>
		/// <param name="pManager">The manager.</param>
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
            pManager.AddGenericParameter("Master Node", "M", "Node A", GH_ParamAccess.item);
            // Slaves are collected as a list while the master stays a single item, so one solution
            // produces one constraint covering every slave.
            pManager.AddGenericParameter("Slave Nodes", "S", "Node B", GH_ParamAccess.list);
            string[] fixnames = Enum.GetNames(typeof(STRAND7.STRAND7FixType));
            pManager.AddIntegerParameter("DX", "X", "Direction restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("DY", "Y", "Direction restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("DZ", "Z", "Direction restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[4] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("RX", "XX", "Rotation restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[5] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("RY", "YY", "Rotation restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[6] as Param_Integer, fixnames);
			pManager.AddIntegerParameter("RZ", "ZZ", "Rotation restraint type" + ggGHBasic.summarizeEnum(fixnames), GH_ParamAccess.item, (int)STRAND7.STRAND7FixType.Free);
			ggGHBasic.setIntParameterWithEnum(pManager[7] as Param_Integer, fixnames);
            pManager.AddGenericParameter("CoordSys", "C", "CoordSys", GH_ParamAccess.item);
            // As in the single-slave component, only the master and slave inputs are required.
            pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = pManager[8].Optional = true;
		}
		/// <summary>
		/// Registers the output parameters.
		/// </summary>
		/// <param name="pManager">The manager.</param>
		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
			pManager.AddGenericParameter("Link", "L", "Master slave link constraint", GH_ParamAccess.item);
		}
		/// <summary>
		/// Clears the data.
		/// </summary>
		public override void ClearData() {
            // Each recorded constraint is released by index before the list is cleared and the
            // base clear runs.
            for (int ii = 0; ii < mExistData.Count; ii++)
                ggGHUtil.releaseConstraint(mExistData[ii]);
            mExistData.Clear();
            base.ClearData();
        }
		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		/// <param name="DA">The <see cref="IGH_DataAccess" /> instance that contains the data read from input parameters.</param>
		protected override void SolveInstance(IGH_DataAccess DA) {
			IGH_Goo gA = null;
			// The slave list starts empty and is filled by GetDataList.
			List<IGH_Goo> gB = new List<IGH_Goo>();
			int id0 = 0;
			// The master node is resolved exactly as in the single-slave component; missing data
			// leaves the ID at 0.
			if (DA.GetData<IGH_Goo>(0, ref gA)) {
				if (gA is GH_Node gn) id0 = gn.Value.ID;
				else if (!GH_Convert.ToInt32(gA, out id0, GH_Conversion.Both)) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "XXX Unrecognized Node A");
					return;
				}
			}
			List<int> ids = new List<int>();
			int id = 0;
			// When the slave input holds no data, GetDataList returns false and the whole body is
			// skipped, so nothing is allocated and the output stays empty.
			if (DA.GetDataList<IGH_Goo>(1, gB)) {
				foreach (IGH_Goo g in gB) {
					// Slaves are resolved in input order; the first one that is neither a GH_Node
					// nor convertible to an integer stops the solve with an error naming it, e.g.
					// inputs 3, 7 and non-numeric text fail after 3 and 7 were read, and nothing
					// is allocated.
					if (g is GH_Node gn) ids.Add(gn.Value.ID);
					else if (GH_Convert.ToInt32(g, out id, GH_Conversion.Both)) ids.Add(id);
					else {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "XXX Unrecognized Slave " + g.ToString());
						return;
					}
				}
				// Restraints are read only after every slave resolved, with the same index mapping
				// and defaults as the single-slave component.
				int ifx = 0, ify = 0, ifz = 0, irx = 0, iry = 0, irz = 0;
				STRAND7.STRAND7FixType fx = 0, fy = 0, fz = 0, rx = 0, ry = 0, rz = 0;
				if (DA.GetData<int>(2, ref ifx)) {
					try { fx = (STRAND7.STRAND7FixType)ifx; }
					catch (Exception) { }
				}
				if (DA.GetData<int>(3, ref ify)) {
					try { fy = (STRAND7.STRAND7FixType)ify; }
					catch (Exception) { }
				}
				if (DA.GetData<int>(4, ref ifz)) {
					try { fz = (STRAND7.STRAND7FixType)ifz; }
					catch (Exception) { }
				}
				if (DA.GetData<int>(5, ref irx)) {
					try { rx = (STRAND7.STRAND7FixType)irx; }
					catch (Exception) { }
				}
				if (DA.GetData<int>(6, ref iry)) {
					try { ry = (STRAND7.STRAND7FixType)iry; }
					catch (Exception) { }
				}
				if (DA.GetData<int>(7, ref irz)) {
					try { rz = (STRAND7.STRAND7FixType)irz; }
					catch (Exception) { }
				}
				// The resolved slave IDs are passed in the same order as the slave input.
				StructObj so = ggGHUtil.allocateMasterSlaveConstraintMulti(id0, ids, fx, fy, fz, rx, ry, rz, 0);
				// Recorded so ClearData can release this constraint later.
				mExistData.Add(so.ID);
				DA.SetData(0, new GH_StructObj(so));
			}
		}
		/// <summary>
		/// Gets the unique ID for this component. Do not change this ID after release.
		/// </summary>
		/// <value>The unique ID for this component.</value>
		public override Guid ComponentGuid {
            get { return new Guid("fa6df357-5f6d-4760-9479-3c6d9979db4d"); }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        protected override System.Drawing.Bitmap Icon => ggGH.mAddNode;
    }
}
