/*
 * A serializable record that describes one selectable query field by its type, code, numeric id
 * and title.
 */
using System;

namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    [Serializable]
    public class QuerySelectFieldItem
    {
        public QuerySelectFieldType FieldType { get; set; }

        public string Code { get; set; }

        public int Id { get; set; }

        public string Title { get; set; }
    }
   
}
