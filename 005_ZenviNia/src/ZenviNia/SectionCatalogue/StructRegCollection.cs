using System.Collections.Generic;

namespace ZenviNia.SectionCatalogue
{
    /// <summary>One region of the section catalogue, shown by its title.</summary>
    internal class StructRegCollection
    {
        internal readonly string Title;
        internal StructRegCollection(string title) { Title = title; }
        public override string ToString() { return Title; }
    }

    public partial class StructCatalogueCollection
    {
        /// <summary>
        /// Loads the catalogue's regions by title. The project ships no section catalogue, so
        /// the catalogue has no region.
        /// </summary>
        private void fillCatalogueCollection()
        {
            m_dic = new SortedDictionary<string, StructRegCollection>();
        }
    }
}
