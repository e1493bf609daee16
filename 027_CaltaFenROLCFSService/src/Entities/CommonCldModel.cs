/*
 * Flat, serializable record for one balance row used in contract offsetting. It names the source
 * table and row, the source and target companies and the subject code, and carries three decimal
 * amounts, each with its own decimal-place setting. It also holds status, direction, source, sync
 * and timestamp values. Clone copies every property into a new instance, so a caller can change
 * amounts or companies on the copy without touching the original row.
 */
using System;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合同对冲通用余额结构
    /// </summary>
    [System.Serializable]
    public class CommonCldModel : ICloneable
    {
        public int TableID { get; set; }

        public string TableName { get; set; }

        public string RowNum { get; set; }

        public string DWZDM { get; set; }

        public string SQ { get; set; }


        public string Ccct_Dstcomp { get; set; }


        public string Ccct_DstcompName { get; set; }

        public string Ccct_Srccomp { get; set; }


        public string Ccct_SrccompName { get; set; }

        public string Cfs_T1Code { get; set; }



        public string Cfs_T1CodeName { get; set; }

        public int Ccct_Id { get; set; }


        public int Ccss_Id { get; set; }


        public int Ccr_Id { get; set; }


        public string Ccct_Producttype { get; set; }

        /// <summary>
        /// Ccct_Money, Ccct_Cttmoney and Ccct_Cttmargin are stored here at full decimal precision.
        /// The matching FractionDigits_* values only record how many places each amount keeps, and
        /// this class never rounds with them.
        /// </summary>
        public decimal Ccct_Money { get; set; }

        /// <summary>
        /// Ccct_Money 保留的小数位数
        /// </summary>
        public int FractionDigits_Money { get; set; }

        /// <summary>
        /// Ccct_CttMoney 保留的小数位数
        /// </summary>
        public int FractionDigits_CttMoney { get; set; }

        /// <summary>
        /// Ccct_Cttmargin 保留的小数位数
        /// </summary>
        public int FractionDigits_Cttmargin { get; set; }

        public decimal Ccct_Cttmoney { get; set; }


        public decimal Ccct_Cttmargin { get; set; }


        public string Ccct_Desc { get; set; }


        public DebitCreditDirection Ccct_Direct { get; set; }


        public CttStatus Ccct_Cttstatus { get; set; }


        public CommonTableSrc Ccct_Srctype { get; set; }


        public bool Ccct_Showinsi { get; set; }


        public bool Ccct_Singleaccount { get; set; }


        public DateTime Ccct_Createtime { get; set; }


        public DateTime Ccct_Modifytime { get; set; }


        public CommonTableSrc Ccct_Modifysource { get; set; }


        public bool Ccct_Issynced { get; set; }


        public DateTime Ccct_Synctime { get; set; }


        public string Ccct_Srcguid { get; set; }

        public string Ccct_Order { get; set; }


        public ProduceType Ccct_Mode { get; set; }

        /// <summary>
        /// Builds the copy by assigning each member in turn and returns it as object, as ICloneable
        /// requires, so callers must cast it back to CommonCldModel. All 35 properties are copied.
        /// Any property added to the class must also be added here, or every clone will carry that
        /// property's default value.
        /// </summary>
        public object Clone()
        {
            var cldModelInfo = new CommonCldModel();
            cldModelInfo.Ccct_Createtime = Ccct_Createtime;
            cldModelInfo.Ccct_Cttmargin = Ccct_Cttmargin;
            cldModelInfo.Ccct_Cttmoney = Ccct_Cttmoney;
            cldModelInfo.Ccct_Cttstatus = Ccct_Cttstatus;
            cldModelInfo.Ccct_Desc = Ccct_Desc;
            cldModelInfo.Ccct_Direct = Ccct_Direct;
            cldModelInfo.Ccct_Dstcomp = Ccct_Dstcomp;
            cldModelInfo.Ccct_DstcompName = Ccct_DstcompName;
            cldModelInfo.Ccct_Id = Ccct_Id;
            cldModelInfo.Ccct_Issynced = Ccct_Issynced;
            cldModelInfo.Ccct_Modifysource = Ccct_Modifysource;
            cldModelInfo.Ccct_Modifytime = Ccct_Modifytime;
            cldModelInfo.Ccct_Mode = Ccct_Mode;
            cldModelInfo.Ccct_Money = Ccct_Money;
            cldModelInfo.Ccct_Order = Ccct_Order;
            cldModelInfo.Ccct_Producttype = Ccct_Producttype;
            cldModelInfo.Ccct_Showinsi = Ccct_Showinsi;
            cldModelInfo.Ccct_Singleaccount = Ccct_Singleaccount;
            cldModelInfo.Ccct_Srccomp = Ccct_Srccomp;
            cldModelInfo.Ccct_SrccompName = Ccct_SrccompName;
            cldModelInfo.Ccct_Srcguid = Ccct_Srcguid;
            cldModelInfo.Ccct_Srctype = Ccct_Srctype;
            cldModelInfo.Ccct_Synctime = Ccct_Synctime;
            cldModelInfo.Ccr_Id = Ccr_Id;
            cldModelInfo.Ccss_Id = Ccss_Id;
            cldModelInfo.Cfs_T1Code = Cfs_T1Code;
            cldModelInfo.Cfs_T1CodeName = Cfs_T1CodeName;
            cldModelInfo.DWZDM = DWZDM;
            cldModelInfo.RowNum = RowNum;
            cldModelInfo.SQ = SQ;
            cldModelInfo.TableID = TableID;
            cldModelInfo.TableName = TableName;

            // The decimal-place settings are copied along with the amounts, so a cloned row keeps
            // the same precision rules as its source.
            cldModelInfo.FractionDigits_Money = FractionDigits_Money;
            cldModelInfo.FractionDigits_CttMoney = FractionDigits_CttMoney;
            cldModelInfo.FractionDigits_Cttmargin = FractionDigits_Cttmargin;

            return cldModelInfo;
        }
    }
}
