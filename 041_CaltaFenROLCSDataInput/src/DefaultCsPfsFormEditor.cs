/*
 * Declares a form editor that adds no members and relies entirely on FormEditorCtrlBase.
 */
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput;

namespace CaltaFen.ROL.CS.DataInput
{
    class DefaultCsPfsFormEditor : FormEditorCtrlBase
    {
        public DefaultCsPfsFormEditor()
        {
        }

    }
}
