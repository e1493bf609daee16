/*
 * Message carrying a string that names the next item to select; its property can be set publicly
 * after construction.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MsgSelFormulaNext
    {
        public string selNextItem { get; set; }
        public MsgSelFormulaNext(string selNext)
        {
            selNextItem = selNext;
        }
    }
}
