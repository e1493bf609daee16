/*
 * Wraps one QueryModalDefine, given to the constructor and settable afterwards.
 */
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.UI.QueryPanel
{
    public class ModalEditMsg
    {
        public QueryModalDefine Modal { get; set; }

        public ModalEditMsg(QueryModalDefine modalDefine)
        {
            this.Modal = modalDefine;
        }
    }
}
