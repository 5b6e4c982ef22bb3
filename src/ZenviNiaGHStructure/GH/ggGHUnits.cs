/*
 * Grasshopper wrappers for unit enumerations: one enum parameter for mass, and goo types whose
 * parameterless constructors select a default unit.
 */
using System;

namespace ZenviNia.GH
{
  public class ParameterMass : ggEnumParam<Units.Mass>
  {
    public ParameterMass() : base() { }
    public override Guid ComponentGuid { get { return new Guid("{04ba0012-3616-4a1a-8e6e-dbf5ef4e4000}"); } }
  }
    /// <summary>
    /// The default unit is kN_m; the other constructor accepts any ForcePerLength value.
    /// </summary>
    public class GH_ForcePerLength : GH_SSIEnum<Units.ForcePerLength> { public GH_ForcePerLength() : base(Units.ForcePerLength.kN_m) { } public GH_ForcePerLength(Units.ForcePerLength a) : base(a) { } }
  public class GH_Stress : GH_SSIEnum<Units.Stress> { public GH_Stress() : base(Units.Stress.kPa) { } public GH_Stress(Units.Stress a) : base(a) { } }
  /// <summary>
  /// Uses Units.Stress and the kPa default, like GH_Stress; the two differ only in type name.
  /// </summary>
  public class GH_Pressure : GH_SSIEnum<Units.Stress> { public GH_Pressure() : base(Units.Stress.kPa) { } public GH_Pressure(Units.Stress a) : base(a) { } }
  public class GH_ForceUnit : GH_SSIEnum<Units.Force> { public GH_ForceUnit() : base(Units.Force.kN) { } public GH_ForceUnit(Units.Force a) : base(a) { } }
  public class GH_MomentUnit : GH_SSIEnum<Units.Moment> { public GH_MomentUnit() : base(Units.Moment.kNm) { } public GH_MomentUnit(Units.Moment a) : base(a) { } }
  public class GH_MassUnit : GH_SSIEnum<Units.Mass> { public GH_MassUnit() : base(Units.Mass.kg) { } public GH_MassUnit(Units.Mass a) : base(a) { } }
}
