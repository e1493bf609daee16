/*
 * CaliberItem is a serializable BaseDefine that belongs to one caliber through CaliberId and
 * carries a Formula. CheckAndComplete runs the base check, then sends Title and Formula to
 * DefinitionCheck with their length bounds. CopyFrom serves the copy constructor.
 */
using System;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.Query.Caliber
{
    /// <summary>
    /// 口径项，每一个口径，可以有多个口径项
    /// </summary>
    [Serializable]
    public class CaliberItem : BaseDefine
    {
        public CaliberItem()
        {

        }
        public CaliberItem(CaliberItem caliberItem)
        {
            CopyFrom(caliberItem);
        }
        /// <summary>
        /// FK: CaliberDefine.Id
        /// </summary>
        public int CaliberId { get; set; }

        public String Formula { get; set; }

        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            // The title checks pass the caliber heading, the caliber title label and
            // CaliberTitleLen (255), the same arguments CaliberDefine uses.
            DefinitionCheck.StringEmptyCheck(CaliberConst.ER_CaliberCheck, CaliberConst.CaliberTitle, this.Title);

            DefinitionCheck.StringLenCheck(CaliberConst.ER_CaliberCheck, CaliberConst.CaliberTitle, 1, CaliberConst.CaliberTitleLen, this.Title);
            // Formula gets a length check with bounds 1 and CaliberItemFormulaLen (500), under the
            // same caliber error heading as the title.
            DefinitionCheck.StringLenCheck(CaliberConst.ER_CaliberCheck, CaliberConst.CaliberItemFormula, 1,CaliberConst.CaliberItemFormulaLen, this.Formula);



        }


        public void CopyFrom(CaliberItem caliberItem)
        {
            this.ID = caliberItem.ID;
            this.Title = caliberItem.Title;
            this.Order = caliberItem.Order;
            this.CaliberId = caliberItem.CaliberId;
            this.Formula = caliberItem.Formula;
        }
    }
}
