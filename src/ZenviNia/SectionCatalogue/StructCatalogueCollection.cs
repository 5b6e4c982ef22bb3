/*
 * Exposes a string-keyed sorted map of region collections and their text forms, calling
 * fillCatalogueCollection first whenever the map is still null.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenviNia.SectionCatalogue
{
    public partial class StructCatalogueCollection
    {
        SortedDictionary<string, StructRegCollection> m_dic;
        internal void NoOp()
        {
        }
        internal SortedDictionary<string, StructRegCollection> Regions
        {
            get
            {
                if (m_dic == null)
                    fillCatalogueCollection();
                return m_dic;
            }
        }
        public List<string> getRegionTitles()
        {
            if (m_dic == null)
                fillCatalogueCollection();
            // Titles come out in key order, one per value, from each value's ToString.
            return m_dic.Values.Select(x => x.ToString()).ToList();
        }
    }
}
