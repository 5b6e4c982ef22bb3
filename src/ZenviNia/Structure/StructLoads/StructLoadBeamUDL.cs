using System;
using System.Collections.Generic;

using Rhino.Geometry;
using ZenviNia.Ifc;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class StructLoadBeamUDL.
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.StructLoadDist" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructLoads.StructLoadDist" />
        public class StructLoadBeamUDL : StructLoadDist
        {
            /// <summary>
            /// Axis the uniform load acts along; X and Y map to axis codes 1 and 2, and every other
            /// value maps to 3 in local output.
            /// </summary>
            internal DIRECTION direction;
            internal double load;
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadBeamUDL"/> class.
            /// </summary>
            public StructLoadBeamUDL() { }
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadBeamUDL" /> class.
            /// </summary>
            /// <param name="elem">The elem.</param>
            /// <param name="lc">The lc.</param>
            /// <param name="local">if set to <c>true</c> [local].</param>
            /// <param name="proj">if set to <c>true</c> [proj].</param>
            /// <param name="dir">The dir.</param>
            /// <param name="load">The load.</param>
            public StructLoadBeamUDL(int elem, StructLoadCase lc, bool local, bool proj, DIRECTION dir, double load)
                : base(elem, lc.ID, local, proj, Vector3d.Zero)
            {
                // The base is given a zero vector, so the load value is held only in this class's
                // own field.
                direction = dir;
                this.load = load;
            }
            /// <summary>
            /// Converts to string.
            /// </summary>
            /// <param name="version">The version.</param>
            /// <returns>System.String.</returns>
            public override string ToString(double version)
            {
                // Local loads are written with a numeric axis code; any other axis reference is
                // written with the direction name and may carry the Proj flag.
                if (mAxisRef == AxisReference.LOCAL)
                {
                    // Defaults to 3, so Z and the rotational directions such as XX all share code
                    // 3 in local output.
                    int axisRef = 3;
                    switch (direction)
                    {
                        case DIRECTION.X:
                            axisRef = 1;
                            break;
                        case DIRECTION.Y:
                            axisRef = 2;
                            break;
                    }
                    // The same value is written four times, giving identical start and end
                    // figures, so the distribution is uniform along the beam.
                    return ("BEAM\t" + LoadCaseId.ToString() + "\t" + mAppliedTo.ToString() +
                        "\t" + (version < 7.3 ? "" : "Ref:") + axisRef.ToString() + "\t" + load.ToString(ggBasic.niDOT) + "\t" + load.ToString(ggBasic.niDOT) + "\t" + load.ToString(ggBasic.niDOT) + "\t" + load.ToString(ggBasic.niDOT) + "\t");
                }
                // Global loads write direction.ToString(), such as X or ZZ, in place of a number.
                // The Ref: prefix is added only from version 7.3.
                return (EmbeddedStringTable.LookupString(61787) + LoadCaseId.ToString() + "\t" + mAppliedTo.ToString() +
                    "\t" + (version < 7.3 ? "" : "Ref:") + direction.ToString() + "\t" + load.ToString(ggBasic.niDOT) + "\t" + load.ToString(ggBasic.niDOT) + "\t" + load.ToString(ggBasic.niDOT) + "\t" + load.ToString(ggBasic.niDOT) + "\t" + (mProjected ? "Proj" : ""));
            }
            /// <summary>
            /// Parses the specified string.
            /// </summary>
            /// <param name="str">The string.</param>
            /// <returns>StructLoadBeamUDL.</returns>
            internal static StructLoadBeamUDL Parse(string str)
            {
                // Parses with default scale factors, so nothing is rescaled here.
                return ParseUdlFields(getFields(str), new StructureModel.ScaleFactors());
            }
            internal static StructLoadBeamUDL ParseUdlFields(List<string> fields, StructureModel.ScaleFactors scale)
            {
                // Always returns null.
                return null;
            }
            internal override void AddToIfcModel(IfcStructuralAnalysisModel model, IfcStructuralLoadCase lc)
            {
                bool IsGlobal = !(mAxisRef == AxisReference.LOCAL);
                // Only X, Y and Z give a force; the rotational directions give a zero force
                // vector.
                Vector3d ForceIntensity = load * (direction == DIRECTION.X ? Vector3d.XAxis : direction == DIRECTION.Y ? Vector3d.YAxis : direction == DIRECTION.Z ? Vector3d.ZAxis : Vector3d.Zero);
                // Only XX, YY and ZZ give a moment, so at most one of the two vectors is non-zero.
                Vector3d MomentIntensity = load * (direction == DIRECTION.XX ? Vector3d.XAxis : direction == DIRECTION.YY ? Vector3d.YAxis : direction == DIRECTION.ZZ ? Vector3d.ZAxis : Vector3d.Zero);
                IfcStructuralLoadLinearForce item = new IfcStructuralLoadLinearForce(model.db) { Name = mName };
                // Only non-zero parts are set, so the IFC load never carries an empty force or
                // moment.
                if (!ForceIntensity.IsZero)
                    item.LinearForce = ForceIntensity;
                if (!MomentIntensity.IsZero)
                    item.LinearMoment = MomentIntensity;
                // Any axis reference other than LOCAL is exported as global.
                lc.addLoad(mName, GetCurveMembers(), item, IsGlobal, mProjected, new List<int>());
            }
        }
    }
}
