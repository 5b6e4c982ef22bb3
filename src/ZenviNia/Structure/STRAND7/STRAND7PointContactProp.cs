/*
 * Holds the settings of a point contact beam property and writes them as one text record. The
 * fields start at fixed defaults. ToString joins them after the keyword, id, colour string and
 * quoted name, formatting numbers with ggBasic.niDOT.
 */
using System;

namespace ZenviNia.Structure.STRAND7
{
    /// <summary>
    /// Point contact beam property: how the contact acts (ContactType, with a take-up direction),
    /// its stiffness, friction and yield settings, and whether it influences loads and saves results.
    /// </summary>
    public class STRAND7PointContactProp : STRAND7Sect
    {
        /// <summary>
        /// Both flags start true, so a new property writes LOADINFLUENCE TRUE and SAVERESULTS TRUE
        /// until they are cleared.
        /// </summary>
        public bool LoadInfluencer = true;
        public bool ResultsSaved = true;
        public ContactType ContactType = ContactType.Normal;
        public double InitialAxialStiffness;
        public double FrictionC1, FrictionC2;
        public bool DynamicStiff;
        public double ContactStrainTolerance;
        public YieldSurfaceType YieldSurface = YieldSurfaceType.Rectangular;
        public FrictionModelType FrictionModel = FrictionModelType.Elastic;
        public bool UpdateDir;
        public double MaxTension;
        public TakeupType TakeupType = TakeupType.Tension;

        /// <summary>
        /// Only code in this assembly can create the property; the id and name go to the base
        /// section.
        /// </summary>
        internal STRAND7PointContactProp(int id, string name) : base(id, name) { }

        public override string ToString()
        {
            // The record follows a fixed keyword order, not the field order. Booleans print as
            // TRUE or FALSE, and enums print their member names, so a new property writes "TYPE
            // Normal TAKEUP Tension".
            return "POINT_CONTACT_PROPERTY " + ID.ToString() + " " + ToRGBString() + " \"" + Name + "\""
                + " TYPE " + ContactType.ToString() + " TAKEUP " + TakeupType.ToString()
                + " STIFFNESS " + InitialAxialStiffness.ToString(ggBasic.niDOT) + " DYNAMIC " + DynamicStiff.ToString().ToUpper()
                + " FRICTION " + FrictionC1.ToString(ggBasic.niDOT) + " " + FrictionC2.ToString(ggBasic.niDOT) + " " + FrictionModel.ToString()
                + " YIELD " + YieldSurface.ToString() + " STRAINTOL " + ContactStrainTolerance.ToString(ggBasic.niDOT)
                + " MAXTENSION " + MaxTension.ToString(ggBasic.niDOT) + " UPDATEDIR " + UpdateDir.ToString().ToUpper()
                + " LOADINFLUENCE " + LoadInfluencer.ToString().ToUpper() + " SAVERESULTS " + ResultsSaved.ToString().ToUpper();
        }
    }
}
