/*
 * An entity view definition copied in through CopyFrom, plus RefFields, a text slot the query
 * controller fills with referencing field ids or link expressions.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    public class QEntityView : EntityViewDefine
    {
        public string RefFields = "";
        public QEntityView()
        { }
        public QEntityView(EntityViewDefine ev)
        {
            this.CopyFrom(ev);
        }
    }
}
