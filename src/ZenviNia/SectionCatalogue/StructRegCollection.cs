using System.Collections.Generic;

namespace ZenviNia.SectionCatalogue
{
    /// <summary>One region of the section catalogue.</summary>
    internal class StructRegCollection
    {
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
