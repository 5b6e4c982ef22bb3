// Stand-in for Rhino (RhinoCommon): RhinoApp writes to the console.
using System;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void Write(string text) { Console.Write(text); }
        public static void WriteLine(string text) { Console.WriteLine(text); }
    }
}
