/*
 * Data model for a segment report: the report (SegmentRpt), its query conditions (SegmentRptQC)
 * and their items (SegmentRptQCItem), its row definitions (SegmentRptDetail), and content entries
 * (SegmentRptContent) that tie a condition, an item, a detail row and a field together by id.
 * Every type can be built empty, copied from another instance, or read from an ADO.NET DataRow
 * whose column names are fixed in its constructor. Parents hold their children in lists and
 * children point back through integer ids. The parent copy constructors start with empty child
 * lists, so callers must copy and attach the children themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CaltaFen.ROL.CFS.Service.Common;


namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 分部报表
    /// </summary>
    [System.Serializable]
    public class SegmentRpt
    {
        /// <summary>
        /// Backing fields. The four child lists are null after the parameterless constructor and
        /// empty after the other two constructors.
        /// </summary>
        private int _id;
        private int _cldSystemId;
        private string _order;
        private string _title;
        private string _description;
        /// <summary>
        /// _showEndMenry backs ShowEndMenry and is read from the CSR_SHOWENDMONEY column.
        /// </summary>
        private bool _showEndMenry;
        private bool _showCldMoney;

        private List<SegmentRptQC> _segmentRptQCs;
        private List<SegmentRptQCItem> _segmentRptQcItems;
        private List<SegmentRptDetail> _segmentRptDetails;
        private List<SegmentRptContent> _segmentRptContents;
        /// <summary>
        /// Filled from CSRD_VERGUID, which has a different prefix from the other report columns, so
        /// the DataRow passed in must come from a table that includes that column as well as the
        /// CSR_ ones.
        /// </summary>
        private string _versionGuid;

        public int Id
        {
            set { _id = value; }
            get { return _id; }
        }

        public int CldSystemId
        {
            set { _cldSystemId = value; }
            get { return _cldSystemId; }
        }


        /// <summary>
        /// 排序码
        /// </summary>
        public string Order
        {
            set { _order = value; }
            get { return _order; }
        }


        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }


        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }

        /// <summary>
        /// 抵消前后
        /// </summary>
        public bool ShowEndMenry
        {
            set { _showEndMenry = value; }
            get { return _showEndMenry; }
        }
        public bool ShowCldMoney
        {
            set { _showCldMoney = value; }
            get { return _showCldMoney; }
        }


        public List<SegmentRptQC> SegmentRptQCs
        {
            set { _segmentRptQCs = value; }
            get { return _segmentRptQCs; }
        }

        public List<SegmentRptQCItem> SegmentRptQCItems
        {
            set { _segmentRptQcItems = value; }
            get { return _segmentRptQcItems; }
        }
        public List<SegmentRptDetail> SegmentRptDetails
        {
            set { _segmentRptDetails = value; }
            get { return _segmentRptDetails; }
        }

        public List<SegmentRptContent> SegmentRptContents
        {
            set { _segmentRptContents = value; }
            get { return _segmentRptContents; }
        }

        /// <summary>
        /// 版本ID
        /// </summary>
        public string VersionGuid
        {
            set { _versionGuid = value; }
            get { return _versionGuid; }
        }

        public SegmentRpt() { }

        /// <summary>
        /// Copies only the report's own scalar values, including Id and VersionGuid. The four child
        /// lists become new empty lists rather than copies, so the result shares no list with s and
        /// must be refilled with copied conditions, items, details and contents before it describes
        /// the same report.
        /// </summary>
        public SegmentRpt(SegmentRpt s)
        {
            this.CldSystemId = s.CldSystemId;
            this.Description = s.Description;
            this.Id = s.Id;
            this.Order = s.Order;
            this.ShowCldMoney = s.ShowCldMoney;
            this.ShowEndMenry = s.ShowEndMenry;
            this.Title = s.Title;
            this.VersionGuid = s.VersionGuid;
            this.SegmentRptQCs = new List<SegmentRptQC>();
            this.SegmentRptQCItems = new List<SegmentRptQCItem>();
            this.SegmentRptDetails = new List<SegmentRptDetail>();
            this.SegmentRptContents = new List<SegmentRptContent>();
        }

        /// <summary>
        /// Convert.ToInt32 and Convert.ToBoolean throw on DBNull, so CSR_ID, CCR_SI_ID,
        /// CSR_SHOWENDMONEY and CSR_SHOWCLDMONEY must be non-null. The text columns are read with
        /// "as string" and become null when they hold DBNull. A column name absent from the row's
        /// table throws ArgumentException from the indexer.
        /// </summary>
        public SegmentRpt(DataRow row)
        {
            this.Id = Convert.ToInt32(row["CSR_ID"]);
            this.CldSystemId = Convert.ToInt32(row["CCR_SI_ID"]);
            this.Title = row["CSR_TITLE"] as string;
            this.Description = row["CSR_DESC"] as string;
            this.ShowEndMenry = Convert.ToBoolean(row["CSR_SHOWENDMONEY"]);
            this.ShowCldMoney = Convert.ToBoolean(row["CSR_SHOWCLDMONEY"]);
            this.Order = row["CSR_ORDER"] as string;
            this.VersionGuid = row["CSRD_VERGUID"] as string;
            this.SegmentRptQCs = new List<SegmentRptQC>();
            this.SegmentRptQCItems = new List<SegmentRptQCItem>();
            this.SegmentRptDetails = new List<SegmentRptDetail>();
            this.SegmentRptContents = new List<SegmentRptContent>();



        }
    }




    /// <summary>
    /// 分部显示内容
    /// </summary>
    [System.Serializable]
    public class SegmentRptContent
    {
        /// <summary>
        /// One content entry of a report. It links a report, a query condition, a condition item, a
        /// detail row and a field by their integer ids, and says how and where a value is shown.
        /// </summary>
        public int Id { get; set; }

        public int SegmentRptId
        {
            get;
            set;
        }

        public int SegmentRptQCId
        {
            get;
            set;
        }
        public int SegmentRptQCItemId
        {
            get;
            set;
        }

        public CaltaFen.ROL.CFS.Service.Common.ShowType ShowType { get; set; }

        public CaltaFen.ROL.CFS.Service.Common.ShowPosition ShowPosition { get; set; }

        public int SegmentRptDetailId
        {
            get;
            set;
        }

        public int FieldId
        {
            get;
            set;
        }

        public SegmentRptContent() { }

        /// <summary>
        /// Copies all eight properties one at a time. Any property added later must be copied here
        /// as well.
        /// </summary>
        public SegmentRptContent(SegmentRptContent s)
        {
            Id = s.Id;
            SegmentRptId = s.SegmentRptId;
            SegmentRptQCId = s.SegmentRptQCId;
            SegmentRptQCItemId = s.SegmentRptQCItemId;
            ShowType = s.ShowType;
            ShowPosition = s.ShowPosition;
            SegmentRptDetailId = s.SegmentRptDetailId;
            FieldId = s.FieldId;

        }

        /// <summary>
        /// Every column passes through Convert.ToInt32, so a DBNull in any src_ column throws
        /// instead of giving a default.
        /// </summary>
        public SegmentRptContent(DataRow row)
        {
            Id = Convert.ToInt32(row["src_id"]);
            SegmentRptId = Convert.ToInt32(row["src_sr_id"]);
            SegmentRptQCId = Convert.ToInt32(row["src_qc_id"]);
            SegmentRptQCItemId = Convert.ToInt32(row["src_qci_id"]);
            ShowType = (ShowType)Convert.ToInt32(row["src_ShowType"]);
            ShowPosition = (ShowPosition)Convert.ToInt32(row["src_ShowPosition"]);
            SegmentRptDetailId = Convert.ToInt32(row["src_srdetailid"]);
            FieldId = Convert.ToInt32(row["src_fd_id"]);
        }
    }

    [System.Serializable]
    public class SegmentRptDetail
    {
        /// <summary>
        /// One row definition of the segment report, tied to its report by SegmentRptId.
        /// </summary>
        public int Id
        {

            set;
            get;
        }




        public int SegmentRptId
        {
            set;
            get;
        }


        public string Order
        {
            set;
            get;
        }


        public string Title
        {
            set;
            get;
        }

        /// <summary>
        /// 为科目的时候科目代码
        /// 为计算的时候为计算公式
        /// </summary>
        public string SubjectCode
        {
            set;
            get;
        }

        /// <summary>
        /// 为计算的时候为计算公式
        /// </summary>
        public string Formula
        {
            set;
            get;
        }


        public int SubType
        {
            set;
            get;
        }


        /// <summary>
        /// Raw bytes read from CSRD_CellStyle. Their format is not interpreted anywhere in this
        /// class.
        /// </summary>
        public Byte[] CellStyle
        {
            set;
            get;
        }

        /// <summary>
        /// 最终的显示链，在Enums的FieldManager
        /// </summary>
        public string FinalField
        {
            set;
            get;
        }

        public SegmentRptDetail() { }

        /// <summary>
        /// Title is assigned twice.
        /// CellStyle is shared by reference.
        /// </summary>
        public SegmentRptDetail(SegmentRptDetail s)
        {
            this.Id = s.Id;
            this.SegmentRptId = s.SegmentRptId;
            this.Order = s.Order;
            this.Title = s.Title;
            this.SubType = s.SubType;
            this.Title = s.Title;
            this.SubjectCode = s.SubjectCode;
            this.Formula = s.Formula;

            this.CellStyle = s.CellStyle;
            this.FinalField = s.FinalField;
        }

        /// <summary>
        /// CSRD_ID, CSR_ID and CSRD_SUBTYPE pass through Convert.ToInt32, so they must be non-null.
        /// The text and byte columns become null on DBNull through "as". FinalField is not read
        /// from the row, so it stays null.
        /// </summary>
        public SegmentRptDetail(DataRow row)
        {
            this.Id = Convert.ToInt32(row["CSRD_ID"]);
            this.SegmentRptId = Convert.ToInt32(row["CSR_ID"]);
            this.SubjectCode = row["CSRD_SUBCODE"] as string;
            this.Title = row["CSRD_TITLE"] as string;
            this.SubType = Convert.ToInt32(row["CSRD_SUBTYPE"]);
            this.Formula = row["CSRD_FORMULA"] as string;
            this.Order = row["CSRD_ORDER"] as string;
            this.CellStyle = row["CSRD_CellStyle"] as Byte[];
        }
    }

    [System.Serializable]
    public class SegmentRptQC
    {
        /// <summary>
        /// One query condition of a report, with its own Order string and its own SegmentRptQCItem
        /// list. SegmentReportId points back to the report.
        /// </summary>
        public int Id
        {
            set;
            get;
        }


        public int SegmentReportId
        {
            set;
            get;
        }


        public string Order
        {
            set;
            get;
        }


        public string Title
        {
            set;
            get;
        }


        /// <summary>
        /// 查询条件变量
        /// </summary>
        public int Condition
        {
            set;
            get;
        }


        public List<SegmentRptQCItem> SegmentRptQCItems
        {
            set;
            get;
        }

        public SegmentRptQC()
        {
        }

        /// <summary>
        /// Copies Id, SegmentReportId, Condition, Order and Title, and gives the copy a new empty
        /// item list. Items that are wanted must be copied one by one with the SegmentRptQCItem
        /// copy constructor.
        /// </summary>
        public SegmentRptQC(SegmentRptQC s)
        {
            this.SegmentReportId = s.SegmentReportId;
            this.Condition = s.Condition;
            this.Id = s.Id;
            this.Order = s.Order;
            this.Title = s.Title;
            this.SegmentRptQCItems = new List<SegmentRptQCItem>();
        }

        /// <summary>
        /// QC_ID, QC_SR_ID and QC_Condition must be non-null, because Convert.ToInt32 throws on
        /// DBNull. The item list starts empty and is not filled from the row.
        /// </summary>
        public SegmentRptQC(DataRow row)
        {
            this.Id = Convert.ToInt32(row["QC_ID"]);
            this.SegmentReportId = Convert.ToInt32(row["QC_SR_ID"]);
            this.Title = row["QC_TITLE"] as string;
            this.Order = row["QC_ORDER"] as string;
            this.Condition = Convert.ToInt32(row["QC_Condition"]);
            this.SegmentRptQCItems = new List<SegmentRptQCItem>();
        }
    }

    [System.Serializable]
    public class SegmentRptQCItem
    {
        public int Id
        {
            set;
            get;
        }


        /// <summary>
        /// Filled from the QCI_QC_ID column by the row constructor.
        /// </summary>
        public int QueryCaliberId
        {
            set;
            get;
        }


        public string Order
        {
            set;
            get;
        }


        public string Title
        {
            set;
            get;
        }


        public string Formula
        {
            set;
            get;
        }

        /// <summary>
        /// These int arrays stay null unless a caller sets them, and they stay null after the
        /// DataRow constructor too.
        /// </summary>
        public int[] ShowPosition0
        {
            set;
            get;
        }

        public int[] ShowPosition1
        {
            set;
            get;
        }

        public SegmentRptQCItem()
        {
        }

        public SegmentRptQCItem(SegmentRptQCItem s)
        {
            this.QueryCaliberId = s.QueryCaliberId;
            this.Formula = s.Formula;
            this.Id = s.Id;
            this.Order = s.Order;
            this.Title = s.Title;

            // The arrays are cloned so that later edits to the copy do not reach s, and a null
            // array stays null. For example, copying {1, 2} and then setting copy.ShowPosition0[0]
            // = 5 leaves s.ShowPosition0 as {1, 2}.
            this.ShowPosition0 = s.ShowPosition0 == null ? null : (int[])s.ShowPosition0.Clone();
            this.ShowPosition1 = s.ShowPosition1 == null ? null : (int[])s.ShowPosition1.Clone();
        }

        public SegmentRptQCItem(DataRow row)
        {

            // Only the five scalar columns are read. QCI_ID and QCI_QC_ID must be non-null for
            // Convert.ToInt32.
            this.Id = Convert.ToInt32(row["QCI_ID"]);
            this.Formula = row["QCI_FORMULA"] as string;
            this.QueryCaliberId = Convert.ToInt32(row["QCI_QC_ID"]);
            this.Order = row["QCI_ORDER"] as string;
            this.Title = row["QCI_TITLE"] as string;
        }
    }
}
