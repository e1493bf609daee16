/*
 * Internal message describing a form tab change: the tab info, its index and whether a click
 * caused it, all held in readonly public fields set by the constructor.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    class MsgFormTabChange
    {
        public readonly TableItemTabInfo FormTabName;
        public readonly int formTabIndex;
        public readonly bool _isClick;

        public MsgFormTabChange(TableItemTabInfo name, int index, bool isClick)
        {
            FormTabName = name;
            formTabIndex = index;
            _isClick = isClick;
        }
    }
}
