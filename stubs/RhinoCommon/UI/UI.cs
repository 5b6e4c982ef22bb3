// Stand-in for Rhino (RhinoCommon): status bar progress meter, file dialogs, message dialogs,
// the string getter (answered from the host's input), the display pipeline and the render namespace.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Commands;
using Rhino.Geometry;

namespace Rhino.Input
{
    /// <summary>
    /// Where dialogs and getters take their answers: lines queued by the host first, then the next
    /// line of standard input. Each question and answer is echoed to the command line.
    /// </summary>
    public static class HostInput
    {
        private static readonly Queue<string> s_queue = new Queue<string>();
        public static void Enqueue(string answer) { s_queue.Enqueue(answer ?? ""); }
        public static void Clear() { s_queue.Clear(); }
        /// <summary>The next answer, or null when input is exhausted (taken as cancel).</summary>
        internal static string Next(string prompt)
        {
            Console.Write((string.IsNullOrEmpty(prompt) ? "" : prompt) + ": ");
            string a = s_queue.Count > 0 ? s_queue.Dequeue() : Console.In.ReadLine();
            Console.WriteLine(a ?? "<end of input>");
            return a?.Trim();
        }
    }

    public static class RhinoGet
    {
        /// <summary>Empty answer: Nothing when acceptNothing, else Cancel; end of input: Cancel.</summary>
        public static Result GetString(string prompt, bool acceptNothing, ref string outputString)
        {
            string a = HostInput.Next(prompt);
            if (a == null) return Result.Cancel;
            if (a.Length == 0) return acceptNothing ? Result.Nothing : Result.Cancel;
            outputString = a;
            return Result.Success;
        }
    }
}

namespace Rhino.Input.Custom
{
    /// <summary>Getter for a command-line option (the project only creates one).</summary>
    public class GetOption
    {
        public GetOption() { }
    }
}

namespace Rhino.UI
{
    public static class StatusBar
    {
        internal static int Lower, Upper, Position;
        internal static string Label;
        internal static bool Shown;
        /// <summary>Starts the meter; 1 on success, 0 when the limits are reversed.</summary>
        public static int ShowProgressMeter(int lowerLimit, int upperLimit, string label, bool embedLabel, bool showPercentComplete)
        {
            if (upperLimit < lowerLimit) return 0;
            Lower = lowerLimit; Upper = upperLimit; Position = lowerLimit; Label = label; Shown = true;
            return 1;
        }
        /// <summary>Moves the meter; answers the previous position, 0 when no meter is shown.</summary>
        public static int UpdateProgressMeter(int position, bool absolute)
        {
            if (!Shown) return 0;
            int old = Position;
            Position = Math.Max(Lower, Math.Min(Upper, absolute ? position : Position + position));
            return old;
        }
        public static void HideProgressMeter() { Shown = false; }
    }

    /// <summary>Asks for a file name to save; the answer comes from the host's input, empty cancels.</summary>
    public class SaveFileDialog
    {
        public SaveFileDialog() { }
        public string Filter { get; set; }
        public string FileName { get; set; }
        public string Title { get; set; }
        /// <summary>Added to an answer that has no extension.</summary>
        public string DefaultExt { get; set; }
        public bool ShowSaveDialog()
        {
            string a = Input.HostInput.Next((Title ?? "Save file") + (string.IsNullOrEmpty(Filter) ? "" : " [" + Filter + "]"));
            if (string.IsNullOrEmpty(a)) return false;
            FileName = string.IsNullOrEmpty(DefaultExt) || System.IO.Path.HasExtension(a) ? a : a + "." + DefaultExt.TrimStart('.');
            return true;
        }
    }

    /// <summary>Asks for a file name to open; the answer comes from the host's input, empty cancels.</summary>
    public class OpenFileDialog
    {
        public OpenFileDialog() { }
        public string Filter { get; set; }
        public string FileName { get; set; }
        public string Title { get; set; }
        public bool ShowOpenDialog()
        {
            string a = Input.HostInput.Next((Title ?? "Open file") + (string.IsNullOrEmpty(Filter) ? "" : " [" + Filter + "]"));
            if (string.IsNullOrEmpty(a)) return false;
            FileName = a;
            return true;
        }
    }
}

namespace Rhino.Display
{
    /// <summary>Draws preview geometry into a viewport; a console host has no viewport, so nothing is drawn.</summary>
    public class DisplayPipeline
    {
        public void DrawMeshFalseColors(Mesh mesh) { }
        public void DrawMeshWires(Mesh mesh, Color color, int thickness) { }
    }
}

namespace Rhino.Render
{
    /// <summary>Base of render materials, environments and textures (the project names the namespace only).</summary>
    public abstract class RenderContent { }
}
