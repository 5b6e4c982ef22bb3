// Stand-in for Grasshopper: the built-in parameter types that the Add...Parameter methods make.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        public Param_Integer() : base("Integer", "Int", "Integer numbers", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("70cb7a48-45b3-459c-85ae-fa08b5206755");
        /// <summary>
        /// Named values are only stored in this stub and nothing reads them back, while Grasshopper
        /// offers them as choices in the parameter's context menu.
        /// </summary>
        private readonly List<KeyValuePair<string, int>> mNamedValues = new List<KeyValuePair<string, int>>();
        /// <summary>Names the menu shows for values of this parameter.</summary>
        public void AddNamedValue(string name, int value) => mNamedValues.Add(new KeyValuePair<string, int>(name, value));
        public void ClearNamedValues() => mNamedValues.Clear();
    }

    public class Param_Number : GH_PersistentParam<GH_Number>
    {
        public Param_Number() : base("Number", "Num", "Floating point numbers", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("28d305ef-3064-45be-98df-989b2d42c71f");
    }

    public class Param_Boolean : GH_PersistentParam<GH_Boolean>
    {
        public Param_Boolean() : base("Boolean", "Bool", "True or false values", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("330ce522-9bb2-42fc-b837-0e6620d6d1cf");
    }

    public class Param_String : GH_PersistentParam<GH_String>
    {
        public Param_String() : base("Text", "Txt", "Text strings", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("8488ab7f-abc9-4ef3-a2a9-d08decb87fb1");
    }

    public class Param_Colour : GH_PersistentParam<GH_Colour>
    {
        public Param_Colour() : base("Colour", "Col", "ARGB colours", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("65d63420-8158-438d-a597-8992b0cf977a");
    }

    public class Param_Point : GH_PersistentParam<GH_Point>
    {
        public Param_Point() : base("Point", "Pt", "3D points", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("6992c694-5425-4330-86a8-07ad8e5e0cdf");
    }

    public class Param_Vector : GH_PersistentParam<GH_Vector>
    {
        public Param_Vector() : base("Vector", "Vec", "3D vectors", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("d96155d9-336b-454d-9e9a-7934d787d314");
    }

    public class Param_Mesh : GH_PersistentParam<GH_Mesh>
    {
        public Param_Mesh() : base("Mesh", "M", "Polygon meshes", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("e421963e-7ece-45c0-bf83-d4020265ea9b");
    }

    public class Param_Brep : GH_PersistentParam<GH_Brep>
    {
        public Param_Brep() : base("Brep", "B", "Boundary representations", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("069915c0-9d19-4b8b-87ef-fd32a26bd300");
    }

    public class Param_Geometry : GH_PersistentParam<IGH_GeometricGoo>
    {
        public Param_Geometry() : base("Geometry", "Geo", "Geometry of any kind", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("bef8ea9f-4f10-44ed-8bed-365531234cfc");
    }

    public class Param_GenericObject : GH_PersistentParam<IGH_Goo>
    {
        public Param_GenericObject() : base("Data", "D", "Data of any kind", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("31d8a84c-b94c-48bc-8e28-f7dca95746d7");
    }

}
