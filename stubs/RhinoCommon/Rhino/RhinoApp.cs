// Stand-in for Rhino (RhinoCommon): RhinoApp writes to the console, which is Rhino's command line here.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RhinoHost")]

namespace Rhino
{
    public static class RhinoApp
    {
        public static void Write(string message) { Console.Write(message); }
        public static void WriteLine(string message) { Console.WriteLine(message); }
        /// <summary>Lets pending window messages run; a console host has none, so it only flushes the output.</summary>
        public static void Wait() { Console.Out.Flush(); }
    }
}
