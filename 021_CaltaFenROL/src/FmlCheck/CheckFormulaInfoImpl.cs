/*
 * Links one formula to a check run. It records the form the formula belongs to, its check kind,
 * and whether it affects the report.
 */
using System;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckFormulaInfoImpl : ICheckFormulaInfo
    {
        public CheckFormulaInfoImpl(Guid checkId, int formulaId, int fmlFormId,string fmlFormTitle, Definitions.FormulaCheckKind kind, bool isInfluenceReport)
        {
            this.CheckId = checkId;
            this.FormulaId = formulaId;
            this.FmlFormId = fmlFormId;
            this.FmlFormTitle = fmlFormTitle;
            this.fmlKind = kind;
            this.IsInfluenceReport = isInfluenceReport;
        }
        /// <summary>
        /// IsInfluenceReport stays false with this constructor.
        /// </summary>
        public CheckFormulaInfoImpl(Guid checkId, int formulaId, int fmlFormId, string fmlFormTitle, Definitions.FormulaCheckKind kind)
        {
            this.CheckId = checkId;
            this.FormulaId = formulaId;
            this.FmlFormId = fmlFormId;
            this.FmlFormTitle = fmlFormTitle;
            this.fmlKind = kind;
        }
        public string FmlDesc { get; private set; }
        public Guid CheckId { get; private set; }

        public int FormulaId { get; private set; }

        public int FmlFormId { get; private set; }

        public string FmlFormTitle { get; private set; }

        /// <summary>
        /// The only value here with a public setter, so the kind can be changed after construction.
        /// </summary>
        public Definitions.FormulaCheckKind fmlKind { get; set; }

        public bool IsInfluenceReport { get; private set; }
    }

}
