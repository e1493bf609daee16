/*
 * Entity view that adds RefFields and RefFieldId, two properties the copy constructors carry over
 * only when copying from another QEntityView.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    public class QEntityView:EntityViewDefine
    {
        public QEntityView()
        {

        }

        public QEntityView(EntityViewDefine view)
        {
            CopyFrom(view);
        }

        /// <summary>
        /// This overload is chosen only when the argument's static type is QEntityView; a view
        /// passed as EntityViewDefine goes to the other overload and loses RefFields and
        /// RefFieldId.
        /// </summary>
        public QEntityView(QEntityView view)
        {
            CopyFrom(view);
            RefFields = view.RefFields;
            RefFieldId = view.RefFieldId;
        }

        public string RefFields { get; set; } = "";

        public int RefFieldId { get; set; }
    }
}
