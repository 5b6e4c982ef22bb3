/*
 * Steel-member restraint sets: each set bundles one or more Restraint targets, built from a single
 * restraint or a list, and four static factories return preset sets under a caller-given ID. Each
 * Restraint records a node or element target, a reference keyword or ID, a height and a
 * description, and renders itself as a comma-separated text record.
 */
using System.Collections.Generic;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Class used to store the Steel Member restraint to support lateral Torsional Buckling</summary>
    public class SteelRestraint : StructObj
    {
        /// <summary>
        /// Starts empty; the list constructor copies the given entries into this list, so later
        /// changes to the caller's list do not reach it.
        /// </summary>
        internal List<Restraint> Restraints = new List<Restraint>();
        /// <summary>Constructor with no parameters</summary>
        public SteelRestraint() { }
        internal SteelRestraint(int id, string name, Restraint restraint) : base(id, name)
        {
            Restraints.Add(restraint);
        }
        internal SteelRestraint(int id, string name, List<Restraint> restraints) : base(id, name)
        {
            Restraints.AddRange(restraints);
        }
        internal static SteelRestraint CreateThreeRestraintSet(int id)
        {
            // Two node restraints, LOAD and END, share one looked-up description, and a third
            // element restraint targets CONN LAT; all heights are zero.
            return new SteelRestraint(id, "FORK LOAD-UNI",
                new List<Restraint>() { new Restraint(true, "LOAD", 0, EmbeddedStringTable.LookupString(14031)),
                                                        new Restraint(true, "END", 0, EmbeddedStringTable.LookupString(14031)),
                                                        new Restraint(false, "CONN LAT", 0, "Lateral Connection") });
        }
        internal static SteelRestraint CreateTwoRestraintSet(int id)
        {
            // Both entries are node restraints sharing the same looked-up description, one on TOP
            // FLANGE and one on END.
            return new SteelRestraint(id, "FORK LOAD-UNI TOP FLANGE",
                new List<Restraint>() { new Restraint(true, "TOP FLANGE", 0, EmbeddedStringTable.LookupString(14073)),
                        new Restraint(true, "END", 0, EmbeddedStringTable.LookupString(14073)) });
        }
        internal static SteelRestraint CreateSingleRestraintSetA(int id)
        {
            return new SteelRestraint(id, "FORK END-END", new Restraint(true, "END", 0, "End Translation"));
        }
        internal static SteelRestraint CreateSingleRestraintSetB(int id)
        {
            return new SteelRestraint(id, "FORK LATERAL", new Restraint(true, "CONN LAT", 0, "Lateral Restraint"));
        }
        /// <summary>Restraint predefined names</summary>
        public enum CommonRestraint
        {
            Composite, SimplySupported, CantileverEnd1, CantileverEnd2
        }
        /// <summary>Class to represent target restraint</summary>
        public class Restraint
        {
            /// <summary>
            /// IsNode picks the "NODE" or "ELEM" prefix in ToString, which is joined to Reference
            /// with no separator, so a node restraint on END renders as "NODEEND, " followed by
            /// height and description.
            /// </summary>
            internal bool IsNode = true;
            internal string Reference = "LOAD";
            internal double Height;
            internal string Description = "";
            /// <summary>Constructor</summary>
            /// <param name="node">True if node, false if element</param>
            /// <param name="reference">Node/Element ID or keyword (EFF XXX, CONN LAT, TOP FLANGE, CONC, etc.)</param>
            /// <param name="desc">Description</param>
            public Restraint(bool node, string reference, double height, string desc)
            {
                IsNode = node;
                Reference = reference;
                // The compare ignores case, so "CONC", "Conc" and "conc" are all stored as "LOAD";
                // any other reference is kept exactly as given.
                if (string.Compare(Reference, "conc", true) == 0)
                    Reference = "LOAD";
                Height = height; Description = desc;
            }
            /// <summary>String record for Steel Restraint</summary>
            public override string ToString()
            {return (IsNode ? "NODE" : "ELEM") + Reference + ", " + Height.ToString(ggBasic.niDOT) + ", " + Description;}
        }
    }
}
