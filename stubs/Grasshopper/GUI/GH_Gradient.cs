// Stand-in for Grasshopper: a colour gradient through grips placed between 0 and 1.
using System.Collections.Generic;
using System.Drawing;

namespace Grasshopper.GUI.Gradient
{
    public class GH_Gradient
    {
        private readonly SortedList<double, Color> mGrips = new SortedList<double, Color>();
        public void AddGrip(double t, Color colour) => mGrips[t] = colour;

        /// <summary>The colour at t, blended linearly between the grips around it.</summary>
        public Color ColourAt(double t)
        {
            if (mGrips.Count == 0) return Color.Empty;
            if (t <= mGrips.Keys[0]) return mGrips.Values[0];
            for (int i = 1; i < mGrips.Count; i++)
            {
                double t0 = mGrips.Keys[i - 1], t1 = mGrips.Keys[i];
                if (t > t1) continue;
                Color a = mGrips.Values[i - 1], b = mGrips.Values[i];
                double f = (t - t0) / (t1 - t0);
                int Mix(int x, int y) => (int)System.Math.Round(x + (y - x) * f);
                return Color.FromArgb(Mix(a.A, b.A), Mix(a.R, b.R), Mix(a.G, b.G), Mix(a.B, b.B));
            }
            return mGrips.Values[mGrips.Count - 1];
        }
    }
}
