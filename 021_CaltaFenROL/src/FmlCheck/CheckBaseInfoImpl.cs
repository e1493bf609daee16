/*
 * Holds the summary of one formula check run: its guid, time, task, formula scheme, user and data
 * area, plus optional entity and form counts, period and formula type. The longer constructor
 * chains to the shorter one, then fills the optional parts, so both share one setup path. The
 * period is kept in two forms at once: a combined "title;code" string and separate PeriodTitle and
 * PeriodCode values. Both SetCheckPeriod and the CheckPeriod setter keep the two forms in step,
 * and the getter builds the combined string from the parts when it is still empty.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckBaseInfoImpl : ICheckBaseInfo
    {
        private Guid _guid;
        private string _CheckTime;
        private int _TaskId;
        private string _CheckDesc;
        private int _FormulaSchemeId;
        private string _FormulaSchemeIds;
        private string _FormulaSchemeTitle;
        private string _FormulaSchemeVersion;
        private string _EntityStaticCount;
        private string _FormStaticCount;
        private string _CheckPeriod;
        private string _fmlType;
        private int _userId;
        /// <summary>
        /// Leaves the counts, the period parts and fmlType null. Reading CheckPeriod afterwards
        /// then yields ";", because string.Format writes null arguments as empty text.
        /// </summary>
        public CheckBaseInfoImpl(Guid checkGuid, DateTime checkTime, int taskId, string checkDesc,
            int formulaSchemeId, string formulaSchemeTitle, string formulaSchemeVersion,int userId,string dataAreaCode,string formulaSchemeIds)
        {
            this._guid = checkGuid;
            // The time is kept as text with a 24-hour clock and whole seconds, so half past two in
            // the afternoon reads "14:30:00" and fractional seconds are dropped.
            this._CheckTime = checkTime.ToString("yyyy-MM-dd HH:mm:ss");
            this._CheckDesc = checkDesc;
            this._TaskId = taskId;
            this._FormulaSchemeId = formulaSchemeId;
            this._FormulaSchemeTitle = formulaSchemeTitle;
            this._FormulaSchemeVersion = formulaSchemeVersion;
            this._FormulaSchemeIds = formulaSchemeIds;
            this._userId = userId;
            this.DataAreaCode = dataAreaCode;
        }

        public CheckBaseInfoImpl(Guid checkGuid, DateTime checkTime,int taskId,string checkDesc,
            int formulaSchemeId,  string formulaSchemeTitle, string formulaSchemeVersion,int userId,string dataAreaCode,
            string entityStaticCount, string formstaticCount, string periodTitle,string periodCode,string fmlType,string formulaSchemeIds)
            : this(checkGuid,checkTime,taskId,checkDesc,formulaSchemeId,formulaSchemeTitle,formulaSchemeVersion,userId,dataAreaCode,formulaSchemeIds)
        {
            // These run after the chained constructor, so the shared fields are already set when
            // the optional ones are filled.
            this.EntityStaticCount = entityStaticCount;
            this.FormStaticCount = formstaticCount;
            // Sets the combined string and both parts together, so the CheckPeriod getter never
            // needs to rebuild it for this instance.
            this.SetCheckPeriod(periodTitle, periodCode);
            this.fmlType = fmlType;
        }

        public string DataAreaCode { get; set; }

        public Guid CheckGuid
        {
            get
            {
                return this._guid;
            }
        }

        public string CheckTime
        {
            get {
                return this._CheckTime;
            }
        }

        public int TaskId
        {
            get {
                return this._TaskId;
            }
        }

        public string CheckDesc
        {
            get {
                return this._CheckDesc;
            }
        }

        public int FormulaSchemeId
        {
            get {
                return this._FormulaSchemeId;
            }
        }

        public string FormulaSchemeIds
        {
            get
            {
                return this._FormulaSchemeIds;
            }
        }

        public string FormulaSchemeTitle
        {
            get {
                return this._FormulaSchemeTitle;
            }
        }

        public string FormulaSchemeVersion
        {
            get {
                return this._FormulaSchemeVersion;
            }
        }

        public string EntityStaticCount
        {
            get
            {
                return this._EntityStaticCount;
            }
            set
            {
                this._EntityStaticCount = value;
            }
        }

        public string FormStaticCount
        {
            get
            {
                return this._FormStaticCount;
            }
            set
            {
                this._FormStaticCount = value;
            }
        }

        public string CheckPeriod
        {
            get
            {
                // Rebuilds only when the cached string is null or empty. With title "T" and code
                // "C" it becomes "T;C". With both parts null it becomes ";", which is not empty,
                // so that value is cached from then on.
                if (string.IsNullOrEmpty(this._CheckPeriod))
                {
                    this._CheckPeriod = string.Format("{0};{1}", this.PeriodTitle, this.PeriodCode);
                }
                return this._CheckPeriod;
            }
            set
            {
                // A null value throws at Split. The text before the first ';' always becomes
                // PeriodTitle, and PeriodCode changes only when a second part exists. "T" sets the
                // title and keeps the old code. "T;C;X" gives title "T" and code "C", and the
                // third part is ignored.
                this._CheckPeriod = value;
                string[] sArr = this._CheckPeriod.Split(';');
                this.PeriodTitle = this._CheckPeriod.Split(';')[0];
                if (sArr.Length >= 2)
                {
                    this.PeriodCode = this._CheckPeriod.Split(';')[1];
                }
            }
        }

        public string PeriodTitle
        { get; private set; }

        public string PeriodCode
        { get; private set; }

        /// <summary>
        /// Does no checking on its arguments. A title that contains ';' would be split at that
        /// point if the returned string were later passed back through the CheckPeriod setter.
        /// </summary>
        public string SetCheckPeriod(string periodTitle,string periodCode)
        {
            this._CheckPeriod = string.Format("{0};{1}", periodTitle, periodCode);
            this.PeriodCode = periodCode;
            this.PeriodTitle = periodTitle;
            return this._CheckPeriod;
        }

        /// <summary>
        /// Unlike most values here, fmlType and UserId can be changed after construction.
        /// </summary>
        public String fmlType
        {
            get
            {
                return this._fmlType;
            }
            set
            {
                this._fmlType = value;
            }
        }

        public int UserId
        {
            get
            {
                return this._userId;
            }
            set
            {
                this._userId = value;
            }
        }
    }
}
