/*
 * Holds everything loaded for one form definition: its regions, data links, fields, tables and an
 * entity-view map, each keyed by integer id. Lookups by id return null when the id is missing. It
 * also offers link lists by region or for the whole form and a lookup by grid position. The
 * constructor creates every dictionary empty, and the package is filled from outside through these
 * properties. The position lookup builds its own index from DataLinks the first time it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    [Serializable]
    public class FormParaPackage : IFormParaHelper
    {
        public FormDefine FormDefine
        {
            get;
            set;
        }
        public DataRegionDefine GetDataRegionDefine(int id)
        {
            DataRegionDefine region = null;
            Regions.TryGetValue(id, out region);
            return region;
        }
        public DataLinkDefine GetDataLinkDefine(int id)
        {
            DataLinkDefine link = null;
            DataLinks.TryGetValue(id, out link);
            return link;
        }
        /// <summary>
        /// The result has one slot per link in DataLinks order, and links from other regions leave
        /// null slots. With three links where only the second matches, the result is [null, link,
        /// null].
        /// </summary>
        public DataLinkDefine[] GetDataLinkDefineByRegionId(int id)
        {
            DataLinkDefine[] links = new DataLinkDefine[DataLinks.Values.Count];
            int i = 0;
            foreach (DataLinkDefine link in DataLinks.Values)
            {
                if (link.DataRegionID == id)
                {
                    links[i] = link;
                }
                i++;
            }
            return links;
        }

        public FieldDefine GetFieldDefine(int id)
        {
            FieldDefine field = null;
            Fields.TryGetValue(id, out field);
            return field;
        }

        public TableDefine GetTableDefine(int id)
        {
            TableDefine table = null;
            Tables.TryGetValue(id, out table);
            return table;
        }
        public DataLinkDefine[] GetDataLinkDefineByFormId( )
        {
            DataLinkDefine[] links = new DataLinkDefine[DataLinks.Values.Count];
            links = DataLinks.Values.ToArray();
            return links;
        }
        /// <summary>
        /// Maps "X-Y" position keys to links; it is filled by the first position lookup that finds
        /// it empty.
        /// </summary>
        private readonly Dictionary<string, DataLinkDefine> _linkFinderByPos;
        public DataLinkDefine GetDataLinkDefineByPos(int posX, int posY)
        {
            // The index is built only while empty, so links added to DataLinks after the first
            // successful build are not found. If two links share a position, the first one wins.
            if (_linkFinderByPos.Count == 0)
            {
                foreach (var item in DataLinks.Values)
                {
                    var key = item.PosX + "-" + item.PosY;
                    if (!_linkFinderByPos.ContainsKey(key))
                    {
                        _linkFinderByPos.Add(key, item);
                    }
                }
            }
            DataLinkDefine link = null;
            // Position 3, 12 is looked up under the key "3-12".
            _linkFinderByPos.TryGetValue(posX + "-" + posY, out link);
            return link;
        }
        public Dictionary<int, TableDefine> Tables { get; set; }
        public Dictionary<int, DataRegionDefine> Regions { get; set; }
        public Dictionary<int, DataLinkDefine> DataLinks { get; set; }
        public Dictionary<int, FieldDefine> Fields { get; set; }
        /// <summary>
        /// Maps a field-link key or a data link id to an entity view id.
        /// </summary>
        public Dictionary<int, int> EnityViews { get; set; }

        public FormParaPackage()
        {
            this.Regions = new Dictionary<int, DataRegionDefine>();
            this.DataLinks = new Dictionary<int, DataLinkDefine>();
            this.Fields = new Dictionary<int, FieldDefine>();
            this.EnityViews = new Dictionary<int, int>();
            this.Tables = new Dictionary<int, TableDefine>();
            _linkFinderByPos = new Dictionary<string, DataLinkDefine>();
        }
         
    }
}
