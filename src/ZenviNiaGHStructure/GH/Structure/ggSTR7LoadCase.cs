/*
 * Five Grasshopper components turn a name, an ID and further inputs into a StructLoadCase, wrap it
 * in a GH_LoadCase and put it on their one output. Each SolveInstance acts only when Name and ID
 * both return data; it builds the case, sets the output, passes the case to
 * ggGHUtil.allocateLoadCase and adds its ID to the inherited mExistData list. Each ClearData calls
 * ggGHUtil.releaseLoadCase on every ID in that list, empties it and then calls the base, so every
 * allocation is paired with a release before the next solution. The two hidden classes keep older
 * input layouts under their own GUIDs and read fewer inputs, at different indices, than their
 * visible counterparts.
 */
using System;
using System.Drawing;

using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia;
using ZenviNia.STRAND7;
using Rhino.Geometry.Collections;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Data;
using Grasshopper.GUI.Gradient;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Basic load case component with value inertia and a selectable mass inclusion, defaulting to
    /// AllMass.
    /// </summary>
    public class ggSTR7LoadCase : ggGHComp
    {
        /// <summary>
        /// Together with mAbrev this builds the output parameter, so the output is named "LoadCase"
        /// with nickname "C"; the same pair of fields is declared again in the hidden and
        /// acceleration classes.
        /// </summary>
        internal static string mName = "Case";
        internal static string mAbrev = "C";
        public override GH_Exposure Exposure
        {
            // Primary exposure places the component in the first group of its Grasshopper panel.
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// The hidden class further down passes the same name and nickname to the base constructor,
        /// so only the GUIDs tell the two apart in a saved file.
        /// </summary>
        public ggSTR7LoadCase()
           : base(ggGH.mPref + "LoadCase", "ggLC", "Create Load Case", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        /// <summary>
        /// SolveInstance reads these inputs by position (0 Name, 1 ID, 2 Mass), so adding or
        /// reordering inputs here must be matched there.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Name has no default value, so while it is unwired SolveInstance produces no output.
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            // The default of 1 means ID returns data even when unwired; it stops output only when
            // wired to a source that supplies nothing.
            pManager.AddIntegerParameter("ID", "I", "ID", GH_ParamAccess.item, 1);
            string[] names = System.Enum.GetNames(typeof(StructLoadCase.LCInclude));
            pManager.AddIntegerParameter("Mass Included", "M", "Mass Included " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)StructLoadCase.LCInclude.AllMass);
            // pManager[2] must be the Mass input just added; if that index held a parameter of
            // another type, the "as" cast would pass null to the helper.
            ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, names);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + mName, mAbrev, "Structural Load " + mName, GH_ParamAccess.item);
        }

        /// <summary>
        /// The case is given no inertia type (NONE); only the mass inclusion comes from the inputs.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                int id = 0;
                if (DA.GetData(1, ref id))
                {
                    // Both defaults are AllMass, so the result is the same whether or not the Mass
                    // input is wired.
                    int iInclude = (int)StructLoadCase.LCInclude.AllMass;
                    StructLoadCase.LCInclude include = StructLoadCase.LCInclude.AllMass;
                    if (DA.GetData(2, ref iInclude))
                    {
                        // Enum casts from int never throw, so an undefined value passes through.
                        try { include = (StructLoadCase.LCInclude)iInclude; }
                        catch (Exception) { }
                    }
                    // The case is constructed before it is allocated, so allocation registers this
                    // exact instance under its ID.
                    StructLoadCase loadCase = new StructLoadCase(id, name, StructLoadCase.INERTIATYPE.NONE, include);
                    // The wrapper is created from the same loadCase object that is allocated
                    // below.
                    GH_LoadCase ghLC = new GH_LoadCase(loadCase);
                    DA.SetData(0, ghLC);
                    // Allocation runs after SetData, so the output is already set when the case is
                    // registered.
                    ggGHUtil.allocateLoadCase(loadCase);
                    // The ID is read back from the case rather than from the id input.
                    mExistData.Add(loadCase.ID);
                }
            }
        }

        /// <summary>
        /// Grasshopper matches saved components to classes by this GUID, so changing it stops
        /// existing definitions from loading this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{1C10F4A9-3DE7-413D-9D68-F75C8FFFE602}"); }
        }

        /// <summary>
        /// All five components here return the same resource image.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }
        /// <summary>
        /// Releases every ID this component allocated, then lets the base clear the outputs.
        /// </summary>
        public override void ClearData()
        {
            // The loop indexes mExistData directly; it must finish before Clear empties the list,
            // or some IDs would never be released.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseLoadCase(mExistData[i]);
            mExistData.Clear();
            // The base call comes last, after every ID has been released.
            base.ClearData();
        }

    }

    /// <summary>
    /// Hidden older load case, kept so files that reference its GUID still open. It has no mass
    /// inclusion input.
    /// </summary>
    public class ggSTR7LoadCaseSS_OBSOLETE : ggGHComp
    {
        internal static string mName = "Case";
        internal static string mAbrev = "C";

        public override GH_Exposure Exposure
        {
            // Hidden exposure leaves the component out of the panel while files that contain its
            // GUID still load it.
            get { return GH_Exposure.hidden; }
        }

        public ggSTR7LoadCaseSS_OBSOLETE()
           : base(ggGH.mPref + "LoadCase", "ggLC", "Create Load Case", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        /// <summary>
        /// Only two inputs are registered, so SolveInstance here reads indices 0 and 1 only.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ID", "I", "ID", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + mName, mAbrev, "Structural Load " + mName, GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                int id = 0;
                if (DA.GetData(1, ref id))
                {
                    // The three-argument constructor is used, so mass inclusion is left to the
                    // constructor rather than set from an input.
                    StructLoadCase loadCase = new StructLoadCase(id, name, StructLoadCase.INERTIATYPE.NONE);
                    GH_LoadCase ghLC = new GH_LoadCase(loadCase);
                    DA.SetData(0, ghLC);
                    ggGHUtil.allocateLoadCase(loadCase);
                    mExistData.Add(loadCase.ID);
                }
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{c9796603-f940-473c-a6bd-3b4f6863a33b}"); }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }
        /// <summary>
        /// Same release-then-clear order as the visible load case component.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseLoadCase(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

    }

    /// <summary>
    /// Gravity load case component. The ID input is labelled as the lowest acceptable case ID.
    /// </summary>
    public class ggSTR7LoadCaseGravity : ggGHComp
    {

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// The nickname "ggLCG" is shared with the hidden gravity class below.
        /// </summary>
        public ggSTR7LoadCaseGravity()
           : base(ggGH.mPref + "LoadCaseGravity", "ggLCG", "Create gravity load case", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            // The value is passed unchanged to the StructLoadCase constructor; this method does
            // not search for a free ID.
            pManager.AddIntegerParameter("ID", "I", "Lowest acceptable case ID", GH_ParamAccess.item, 1);
            string[] names = System.Enum.GetNames(typeof(AXIS));
            pManager.AddIntegerParameter("Direction", "D", "Gravity direction " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)AXIS.Z);
            // pManager[2] is the Direction input, so its menu lists the AXIS names.
            ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, names);
            names = System.Enum.GetNames(typeof(StructLoadCase.LCInclude));
            pManager.AddIntegerParameter("Mass Included", "M", "Mass Included " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)StructLoadCase.LCInclude.AllMass);
            // pManager[3] is the Mass input; the indices here match the reads in SolveInstance (2
            // direction, 3 mass, 4 acceleration).
            ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, names);
            // The default acceleration is negative, so loads act in the negative direction of the
            // chosen axis.
            pManager.AddNumberParameter("Acceleration", "A", "Acceleration", GH_ParamAccess.item, -9.806);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Load Case", "C", "Gravity load case", GH_ParamAccess.item);
        }

        /// <summary>
        /// Builds a GRAVITY-type case from the axis, mass inclusion and acceleration inputs.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                int id = 0;
                if (DA.GetData(1, ref id))
                {
                    // The Direction input has a default, so this fallback value is normally
                    // replaced.
                    int axis = 1;
                    // The return value is ignored, so a Direction input wired to nothing leaves
                    // axis at 1.
                    DA.GetData(2, ref axis);
                    AXIS axis2 = AXIS.Z;
                    // The integer is parsed through its string form. A numeric string parses even
                    // when it names no member, and on failure axis2 falls back to the enum's zero
                    // value, not to Z.
                    Enum.TryParse(axis.ToString(), out axis2);

                    double accel = 0;
                    // The return value is ignored, so acceleration is 0 if the input is wired but
                    // empty, instead of the registered default of -9.806.
                    DA.GetData(4, ref accel);
                    StructLoadCase.INERTIATYPE iType = StructLoadCase.INERTIATYPE.GRAVITY;
                    // If the Mass input has no data, include stays NONE, while the registered
                    // default for that input is AllMass.
                    StructLoadCase.LCInclude include = StructLoadCase.LCInclude.NONE;
                    int iInclude = (int)StructLoadCase.LCInclude.AllMass;
                    // With input 3 unwired its default AllMass is returned, so include stays NONE
                    // only when the input is wired but supplies nothing.
                    if (DA.GetData(3, ref iInclude))
                    {
                        try { include = (StructLoadCase.LCInclude)iInclude; }
                        catch (Exception) { }
                    }
                    // This six-argument constructor is the only one here that receives a direction
                    // and an acceleration.
                    StructLoadCase loadCase = new StructLoadCase(id, name, iType, include, axis2, accel);
                    GH_LoadCase ghLC = new GH_LoadCase(loadCase);
                    DA.SetData(0, ghLC);
                    ggGHUtil.allocateLoadCase(loadCase);
                    // The ID is read back from the constructed case, as in the other components.
                    mExistData.Add(loadCase.ID);
                }
            }
        }

        public override Guid ComponentGuid
        {
            // Distinct from the hidden gravity class's GUID, so both can exist in one definition.
            get { return new Guid("{DC937986-632B-47F8-93A1-8819AEE67BBA}"); }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }
        /// <summary>
        /// Releases each allocated ID before the base clears the output.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseLoadCase(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

    }

    /// <summary>
    /// Hidden older gravity component with no mass input; its cases always use NONE for mass
    /// inclusion.
    /// </summary>
    public class ggSTR7LoadCaseGravity_OBSOLETE : ggGHComp
    {
        public override GH_Exposure Exposure
        {
            // Hidden, like the other older class, so it loads from files but is not offered in the
            // panel.
            get { return GH_Exposure.hidden; }
        }

        public ggSTR7LoadCaseGravity_OBSOLETE()
           : base(ggGH.mPref + "LoadCaseGravity", "ggLCG", "Create gravity load case", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        /// <summary>
        /// Four inputs: Name 0, ID 1, Direction 2, Acceleration 3; there is no Mass input.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            // Unlike the visible gravity component, the ID description makes no claim about a
            // lowest value.
            pManager.AddIntegerParameter("ID", "I", "ID", GH_ParamAccess.item, 1);
            // Direction is numbered here as 0=X, 1=Y, 2=Z.
            pManager.AddIntegerParameter("Direction", "D", "Gravity direction 0=X, 1=Y, 2=Z", GH_ParamAccess.item, (int)AXIS.Z);
            pManager.AddNumberParameter("Acceleration", "A", "Acceleration", GH_ParamAccess.item, -9.806);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Load Case", "C", "Gravity load case", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                int id = 0;
                if (DA.GetData(1, ref id))
                {
                    int axis = 1;
                    // As in the visible version, the return value is ignored and axis stays 1 if
                    // nothing is supplied.
                    DA.GetData(2, ref axis);
                    AXIS axis2 = AXIS.Z;
                    // With Direction 2, the string "2" parses to the AXIS member whose underlying
                    // value is 2, which the input description labels Z.
                    Enum.TryParse(axis.ToString(), out axis2);

                    double accel = 0;
                    // In this older layout Acceleration is input 3, not 4.
                    DA.GetData(3, ref accel);
                    StructLoadCase.INERTIATYPE iType = StructLoadCase.INERTIATYPE.GRAVITY;
                    // Fixed at NONE because this layout has no input to choose mass inclusion.
                    StructLoadCase.LCInclude include = StructLoadCase.LCInclude.NONE;
                    StructLoadCase loadCase = new StructLoadCase(id, name, iType, include, axis2, accel);
                    GH_LoadCase ghLC = new GH_LoadCase(loadCase);
                    DA.SetData(0, ghLC);
                    ggGHUtil.allocateLoadCase(loadCase);
                    // Recorded so ClearData can release it.
                    mExistData.Add(loadCase.ID);
                }
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{8300DF27-47AA-48D3-88B1-BE1C5E7D265B}"); }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }
        /// <summary>
        /// Same release pattern as the other load case components.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseLoadCase(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

    }

    /// <summary>
    /// Load case with optional linear acceleration, angular velocity, angular acceleration and
    /// angular origin. Any that are unwired are left as the case's own defaults.
    /// </summary>
    public class ggSTR7LoadCaseAcceleration : ggGHComp
    {
        internal static string mName = "Case";
        internal static string mAbrev = "C";

        /// <summary>
        /// Primary exposure, shown alongside the basic and gravity load case components.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// Uses its own name and nickname "ggLCA", so it does not share them with any other class
        /// here.
        /// </summary>
        public ggSTR7LoadCaseAcceleration()
           : base(ggGH.mPref + "LoadCaseAccel", "ggLCA", "Create a acceleration/velocity Load Case", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        /// <summary>
        /// Inputs are read by position: 0 Name, 1 ID, 2 Mass, 3 Acceleration, 4 Velocity, 5
        /// AngAcceleration, 6 Origin.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ID", "I", "ID", GH_ParamAccess.item, 1);
            string[] names = System.Enum.GetNames(typeof(StructLoadCase.LCInclude));
            pManager.AddIntegerParameter("Mass Included", "M", "Mass Included " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)StructLoadCase.LCInclude.AllMass);
            // pManager[2] is the Mass input, given the LCInclude names as its menu.
            ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, names);
            // Vector inputs have no default, which is why they are marked optional below.
            pManager.AddVectorParameter("Acceleration", "A", "Acceleration", GH_ParamAccess.item);
            pManager.AddVectorParameter("Velocity", "V", "Angular Velocity", GH_ParamAccess.item);
            // This input shares the nickname "A" with Acceleration, so only its position tells
            // them apart.
            pManager.AddVectorParameter("AngAcceleration", "A", "Angular Acceleration", GH_ParamAccess.item);
            pManager.AddPointParameter("Origin", "O", "Angular Origin", GH_ParamAccess.item);
            // The four vector and point inputs are optional; only name and ID are needed for
            // output.
            pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Same output name and nickname as the basic load case component.
            pManager.AddGenericParameter("Load" + mName, mAbrev, "Structural Load " + mName, GH_ParamAccess.item);
        }

        /// <summary>
        /// Starts from a NONE-inertia case and then overwrites each motion field whose input
        /// supplied data.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            if (DA.GetData(0, ref name))
            {
                int id = 0;
                if (DA.GetData(1, ref id))
                {
                    int iInclude = (int)StructLoadCase.LCInclude.AllMass;
                    StructLoadCase.LCInclude include = StructLoadCase.LCInclude.AllMass;
                    // With input 2 unwired its default AllMass is returned, so include is AllMass
                    // whether or not it is wired.
                    if (DA.GetData(2, ref iInclude))
                    {
                        try { include = (StructLoadCase.LCInclude)iInclude; }
                        catch (Exception) { }
                    }
                    // The case must exist before the motion fields are assigned, since each
                    // assignment below writes to it.
                    StructLoadCase loadCase = new StructLoadCase(id, name, StructLoadCase.INERTIATYPE.NONE, include);
                    // Inputs 4 and 5 are read into vv and va, not in the order the variables are
                    // declared here.
                    Vector3d a = Vector3d.Zero, va = Vector3d.Zero, vv = Vector3d.Zero;
                    // For a vector (0, 0, -9.8) this stores Acceleration(0, 0, -9.8), copying the
                    // three components in order.
                    if (DA.GetData(3, ref a))
                        loadCase.mAcceleration = new StructLoadCase.Acceleration(a.X, a.Y, a.Z);
                    // Input 4 is the angular velocity, so vv, not va, receives it.
                    if (DA.GetData(4, ref vv))
                        loadCase.mAngularVelocity = new StructLoadCase.AngularVelocity(vv.X, vv.Y, vv.Z);
                    // Input 5 is the angular acceleration and goes into va.
                    if (DA.GetData(5, ref va))
                        loadCase.mAngularAcceleration = new StructLoadCase.AngularAcceleration(va.X, va.Y, va.Z);
                    Point3d o = Point3d.Origin;
                    // The origin is set only when supplied, so an unwired origin keeps the case's
                    // own value rather than Point3d.Origin.
                    if (DA.GetData(6, ref o))
                        loadCase.mAngularOrigin = new StructLoadCase.AngularOrigin(o.X, o.Y, o.Z);
                    // The wrapper holds the case with all supplied motion fields already set.
                    GH_LoadCase ghLC = new GH_LoadCase(loadCase);
                    DA.SetData(0, ghLC);
                    // Allocation happens only after every field is set, so the registered case
                    // matches the output.
                    ggGHUtil.allocateLoadCase(loadCase);
                    mExistData.Add(loadCase.ID);
                }
            }
        }

        public override Guid ComponentGuid
        {
            // This GUID identifies the acceleration component in saved definitions.
            get { return new Guid("e0027b4c-8d2b-4cce-bb19-fcc352de7a73"); }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }
        /// <summary>
        /// Releases every ID this component allocated, then lets the base clear the outputs.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseLoadCase(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

    }
}
