/*
 * Holds a named list of node IDs and beam IDs, which WriteModelToSt7 selects and adds to a new
 * entity set in the output file.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Rhino.UI;
using Rhino.Input.Custom;
using Rhino.Input;
using Rhino.Geometry;
using Rhino;
using Eto.Forms;

namespace ZenviNia.Structure
{
    public class EntitySet : StructObj
    {
        internal List<int> NodeIds = new List<int>(), BeamIds = new List<int>();
        public EntitySet(int id, string name) : base(id, name) { }
    }
}
