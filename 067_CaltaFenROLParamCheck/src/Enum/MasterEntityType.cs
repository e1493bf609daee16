/*
 * Bit flags naming the kinds of design object a check can start from, each a distinct bit from 1
 * upward (me_Table << 11 is 4096).
 */
using System;

namespace CaltaFen.ROL.ParamCheck.Enum {
    [Flags]
    public enum MasterEntityType {
        me_None = 1,
        me_Table = 2,
        me_Field = me_Table << 1,
        me_Formula = me_Table << 2,
        me_PrintTemplet = me_Table << 3,
        me_Task = me_Table << 4,
        me_EntityView = me_Table << 5,
        me_Form = me_Table << 6,
        me_Region = me_Table << 7, 
        me_DataLink = me_Table << 8,
        me_TaskLink = me_Table << 9,
        me_FormGroup = me_Table << 10,
        me_FormulaScheme = me_Table << 11,
    }
}
