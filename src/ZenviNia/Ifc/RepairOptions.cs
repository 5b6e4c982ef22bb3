namespace ZenviNia.Ifc
{
   /// <summary>
   /// Repair Options
   /// </summary>
    public class RepairOptions
    {
        /// <summary>
        /// The setters store any value unchecked, so a negative or NaN tolerance is kept as given;
        /// anything that reads it must range-check it itself.
        /// </summary>
        private double deviationTolerance = 0.005;
        /// <summary>
        /// Gets or Sets the deviation tolerance between overlapping elements and, or level.  Default = 0.005
        /// </summary>
        public double DeviationTolerance
        {
            get { return deviationTolerance; }
            set { deviationTolerance = value; }
        }
        /// <summary>
        /// Left at the field default of 0, so any element whose plan dimension is at least zero
        /// meets the threshold until a caller raises it.
        /// </summary>
        private double boundingBoxPlanDimensionThreshold;
        /// <summary>
        /// Gets or Sets the minimum dimension of the bounding box of a element that would be accepted without review  Default = 0.
        /// </summary>
        public double BoundingBoxPlanDimensionThreshold
        {
            get { return boundingBoxPlanDimensionThreshold; }
            set { boundingBoxPlanDimensionThreshold = value; }
        }
        /// <summary>
        /// An int default of 0 means no generations are checked unless set; negative values are not
        /// rejected here.
        /// </summary>
        private int capElementGenerations;
        /// <summary>
        /// Gets or Sets the number of BuiltElement generations to verify for Collateral elements.  Default = 0
        /// </summary>
        public int CapElementGenerations
        {
            get { return capElementGenerations; }
            set { capElementGenerations = value; }
        }
        /// <summary>
        /// The unique-id, shape-reference, base-point and mesh-split flags all start true, so a new
        /// instance applies every repair by default and callers must opt out.
        /// </summary>
        private bool ifc2x3ShapeRepresentations = true;
        /// <summary>
        /// Gets or Sets a flag indicating whether the shape representation for an IfcElement should be referenced by IfcElement only or both IfcElement and IfcProductDefinitionShape entities (as per IFC2x3), default = true
        /// </summary>
        public bool IFC2x3ShapeRepresentations
        {
            get { return ifc2x3ShapeRepresentations; }
            set { ifc2x3ShapeRepresentations = value; }
        }
        private bool enforceUniqueIds = true;
        /// <summary>
        /// Gets or Sets a flag indicating whether any GlobalIds less than a certain level should be replaced (inconsistent cross edit IDs), default = true
        /// </summary>
        public bool EnforceUniqueIds
        {
            get { return enforceUniqueIds; }
            set { enforceUniqueIds = value; }
        }
        /// <summary>
        /// Same zero default as the plan threshold, so the diagonal test passes nothing to review
        /// until it is raised.
        /// </summary>
        private double boundingBoxDiagonalThreshold;
        /// <summary>
        /// Gets or Sets the minimum size of the bounding box diagonal to be accepted without review.  Default = 0
        /// </summary>
        public double BoundingBoxDiagonalThreshold
        {
            get { return boundingBoxDiagonalThreshold; }
            set { boundingBoxDiagonalThreshold = value; }
        }
        private bool enforceProjectBasePoint = true;
        /// <summary>
        /// Gets or Sets a flag indicating whether to enforce the convention that the Project 3D BBase position be at 0,0,0 if conventional.  Default = true
        /// </summary>
        public bool EnforceProjectBasePoint
        {
            get { return enforceProjectBasePoint; }
            set { enforceProjectBasePoint = value; }
        }
        private bool splitDisjointMesh = true;
        /// <summary>
        /// Gets or Sets a flag indicating whether to split non continguous meshes.  Default = true
        /// </summary>
        public bool SplitDisjointMesh
        {
            get { return splitDisjointMesh; }
            set { splitDisjointMesh = value; }
        }
        /// <summary>
        /// The path defaults are bare names with no folder or extension, so they depend on how the
        /// consumer resolves them, for example against the working directory.
        /// </summary>
        private string decimatedPath = "IFCDecimated";
        /// <summary>
        /// Gets or Sets the file path for file to save identified decimated elements.  Default = "IFCDecimated"
        /// </summary>
        public string DecimatedPath
        {
            get { return decimatedPath; }
            set { decimatedPath = value; }
        }
        private string excludedPath = "IFCExcludedObjects";
        /// <summary>
        /// Gets or Sets the file path for file to save identified excluded elements.  Default = "IFCExcludedObjects"
        /// </summary>
        public string ExcludedPath
        {
            get { return excludedPath; }
            set { excludedPath = value; }
        }
        /// <summary>
        /// Setting this or the other paths to null is not prevented, and the getter then returns
        /// null to callers.
        /// </summary>
        private string configPath = "IFCRepair";
        /// <summary>
        /// Gets or Sets file path for file contining rules for exclusion.  Default = "IFCRepair"
        /// </summary>
        public string ConfigPath
        {
            get { return configPath; }
            set { configPath = value; }
        }
    }
}
