/*
 * Plain holder of integer operation and modal type codes, a modal id, a field access array,
 * selected entities and task ids, with no validation.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.UI.QueryPanel
{
    public class NewModelMessage
    {
        public int OpeType { get; set; }

        public int ModalId { get; set; }

        public FieldAccessArray FieldArray { get; set; }

        public MSGSelectEntitys SelectEntitys { get; set; }

        public int ModalType { get; set; }

        public int[] TaskIds { get; set; }
    }
}
