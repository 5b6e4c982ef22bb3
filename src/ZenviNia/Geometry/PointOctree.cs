using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ZenviNia.Geometry
{
   /// <summary>A location held in a point index.</summary>
   public class PointLocation
   {
      public Point3d Location { get; private set; }
      public PointLocation(Point3d location) { Location = location; }
   }
   /// <summary>An entry of an index: a key and its value.</summary>
   public class TreeNode<TKey, TValue>
   {
      public TKey Key { get; private set; }
      public TValue Value { get; private set; }
      public TreeNode(TKey key, TValue value) { Key = key; Value = value; }
   }
   /// <summary>
   /// Ids by location, found again by position within a tolerance. Points are kept in cubic cells;
   /// a search looks in the cells the tolerance reaches, or through all points when it reaches
   /// more than a few cells.
   /// </summary>
   public class PointOctree
   {
      private readonly double mCell;
      private readonly Dictionary<Tuple<long, long, long>, List<TreeNode<int, PointLocation>>> mCells = new Dictionary<Tuple<long, long, long>, List<TreeNode<int, PointLocation>>>();
      public PointOctree() : this(0.01) { }
      public PointOctree(double cellSize) { mCell = cellSize; }

      private Tuple<long, long, long> cellOf(Point3d p) { return Tuple.Create((long)Math.Floor(p.X / mCell), (long)Math.Floor(p.Y / mCell), (long)Math.Floor(p.Z / mCell)); }
      public TreeNode<int, PointLocation> add(int id, Point3d location)
      {
         TreeNode<int, PointLocation> node = new TreeNode<int, PointLocation>(id, new PointLocation(location));
         Tuple<long, long, long> key = cellOf(location);
         List<TreeNode<int, PointLocation>> list;
         if (!mCells.TryGetValue(key, out list))
            mCells[key] = list = new List<TreeNode<int, PointLocation>>();
         list.Add(node);
         return node;
      }
      public bool Remove(TreeNode<int, PointLocation> node)
      {
         List<TreeNode<int, PointLocation>> list;
         return node != null && mCells.TryGetValue(cellOf(node.Value.Location), out list) && list.Remove(node);
      }
      /// <summary>Ids of the points within tol of p, nearest first.</summary>
      public List<int> Search(Point3d p, double tol)
      {
         List<TreeNode<int, PointLocation>> found = new List<TreeNode<int, PointLocation>>();
         long reach = (long)Math.Ceiling(tol / mCell);
         if (reach > 3)
         {
            foreach (List<TreeNode<int, PointLocation>> list in mCells.Values)
               found.AddRange(list.FindAll(n => n.Value.Location.DistanceTo(p) <= tol));
         }
         else
         {
            Tuple<long, long, long> c = cellOf(p);
            for (long i = -reach; i <= reach; i++)
               for (long j = -reach; j <= reach; j++)
                  for (long k = -reach; k <= reach; k++)
                  {
                     List<TreeNode<int, PointLocation>> list;
                     if (mCells.TryGetValue(Tuple.Create(c.Item1 + i, c.Item2 + j, c.Item3 + k), out list))
                        found.AddRange(list.FindAll(n => n.Value.Location.DistanceTo(p) <= tol));
                  }
         }
         found.Sort((a, b) => a.Value.Location.DistanceTo(p).CompareTo(b.Value.Location.DistanceTo(p)));
         return found.ConvertAll(n => n.Key);
      }
   }
}
