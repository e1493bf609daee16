/*
 * Defines a formula scheme that belongs to a task; its six on/off options share one byte array.
 * CheckAndComplete rejects combining the financial-extract option with the other formula options,
 * and it checks text lengths and the ID. Two implicit conversions build a single scheme or a list
 * of schemes from database reader rows. Both read the same twelve columns in the same order, so a
 * change to the query's column order must be made in both.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class FormulaSchemeDefine: BaseDefine
    {
        private int _TaskID;
        private string _Description;
        public int TaskID
        {
            get
            {
                return _TaskID;
            }
            set
            {
                _TaskID = value;
            }
        }
        
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }
        
        /// <summary>
        /// One byte per option, indexed 0 to 5 in the order AutoExecute, UseCalculate, UseCheck,
        /// UseBalance, UseFinacialExtract, ListInMenu. Setters store 1 or 0, and getters treat any
        /// nonzero byte as true.
        /// </summary>
        private byte[] _FuncFlags = new byte[6];
        /// <summary>
        /// 用户打开报表是否自动执行，用户打开报表会自动执行一次
        /// </summary>
        public bool AutoExecute
        {
            get
            {
                return _FuncFlags[0] > 0;
            }
            set
            {
                _FuncFlags[0] = (byte)(value ? 1 : 0);
            }
        }
        /// <summary>
        /// 是否使用计算公式
        /// </summary>
        public bool UseCalculate
        {
            get
            {
                return _FuncFlags[1]>0;
            }
            set
            {
                _FuncFlags[1] = (byte)(value?1:0);
            }
        }
        /// <summary>
        /// 是否使用审核公式
        /// </summary>
        public bool UseCheck
        {
            get
            {
                return _FuncFlags[2] > 0;
            }
            set
            {
                _FuncFlags[2] = (byte)(value ? 1 : 0);
            }
        }
        /// <summary>
        /// 是否使用平衡公式
        /// </summary>
        public bool UseBalance
        {
            get
            {
                return _FuncFlags[3] > 0;
            }
            set
            {
                _FuncFlags[3] = (byte)(value ? 1 : 0);
            }
        }
  
        /// <summary>
        /// 是否使用财报抽取公式
        /// </summary>
        public bool UseFinacialExtract
        {
            get
            {
                return _FuncFlags[4] > 0;
            }
            set
            {
                _FuncFlags[4] = (byte)(value ? 1 : 0);
            }
        }
        /// <summary>
        /// 报表方案列表是否显示于App菜单
        /// </summary>
        public bool ListInMenu
        {
            get
            {
                return _FuncFlags[5] > 0;
            }
            set
            {
                _FuncFlags[5] = (byte)(value ? 1 : 0);
            }
        }
        /// <summary>
        /// 此定义的更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        } 
        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode
        {
            get;
            set;
        }
        
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            // Financial extract must stand alone among the formula options. For example,
            // UseFinacialExtract with UseCheck throws, while UseFinacialExtract with ListInMenu
            // passes because ListInMenu is not among the checked flags.
            if (UseFinacialExtract )
            {
                if (this.UseCheck || this.UseCalculate || this.UseBalance || this.AutoExecute)
                {
                    throw new FormulaSchemeCheckException(DefinitionResConst.ER_FormulaSchemeCheck+":"+ResourceRefConst.formulaSchemeFlagCrush);
                }
            }
            // Description may run 0 to 1000 characters and Title 0 to 300, so empty text passes;
            // the ID check gives 0 as the lower bound and no upper bound.
            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_FormulaSchemeCheck,DefinitionResConst.formulaSchemeDescription,0,1000,Description);
            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_FormulaSchemeCheck, DefinitionResConst.formulaSchemeTitle, 0, 300, Title);
            DefinitionCheck.IntValueCheck(DefinitionResConst.ER_FormulaSchemeCheck,  DefinitionResConst.formulaSchemeID,0,null,ID);
        }
        /// <summary>
        /// 拷贝对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(FormulaSchemeDefine targetObj)
        {
            // Copies the identity, order, text, task and all six option flags; ServerCode and
            // UpdateTime keep this object's own values.
            this.AutoExecute = targetObj.AutoExecute;
            this.Description = targetObj.Description;
            this.ID = targetObj.ID;
            this.ListInMenu = targetObj.ListInMenu;
            this.Order = targetObj.Order;
            this.TaskID = targetObj.TaskID;
            this.Title = targetObj.Title;
            this.UseBalance = targetObj.UseBalance;
            this.UseCalculate = targetObj.UseCalculate;
            this.UseCheck = targetObj.UseCheck;
            this.UseFinacialExtract = targetObj.UseFinacialExtract;
        }
        /// <summary>
        /// Reads at most one row. With no row it returns null; otherwise it returns a scheme filled
        /// from columns 0 to 11, where ID and TaskID arrive as decimals and are converted to int.
        /// </summary>
        public static implicit operator FormulaSchemeDefine(DataReaderProxy dr)
        {
            FormulaSchemeDefine fsd = null;
            if (dr.Read())
            {
                fsd = new FormulaSchemeDefine();
                fsd.ID = Convert.ToInt32(dr.GetDecimal(0));
                fsd.Order = dr.GetString(1);
                fsd.Title = dr.GetString(2);
                fsd.Description=dr.GetString(3);
                fsd.TaskID=Convert.ToInt32(dr.GetDecimal(4));
                fsd.AutoExecute=dr.GetBoolean(5);
                fsd.UseCalculate=dr.GetBoolean(6);
                fsd.UseCheck=dr.GetBoolean(7);
                fsd.UseBalance=dr.GetBoolean(8);
                fsd.UseFinacialExtract=dr.GetBoolean(9);
                fsd.ListInMenu=dr.GetBoolean(10);
                fsd.ServerCode=dr.GetString(11);
            }
            return fsd;
        }
    }

    public class FormulaSchemeDefineList : System.Collections.Generic.List<FormulaSchemeDefine>
    {
        /// <summary>
        /// Reads every remaining row into a new list, so an empty reader gives an empty list rather
        /// than null; the column layout matches the single-object conversion.
        /// </summary>
        public static implicit operator FormulaSchemeDefineList(DataReaderProxy dr)
        {
            FormulaSchemeDefineList tsdl = new FormulaSchemeDefineList();
            while (dr.Read())
            {
                FormulaSchemeDefine fsd = new FormulaSchemeDefine();
                fsd.ID = Convert.ToInt32(dr.GetDecimal(0));
                fsd.Order = dr.GetString(1);
                fsd.Title = dr.GetString(2);
                fsd.Description = dr.GetString(3);
                fsd.TaskID = Convert.ToInt32(dr.GetDecimal(4));
                fsd.AutoExecute = dr.GetBoolean(5);
                fsd.UseCalculate = dr.GetBoolean(6);
                fsd.UseCheck = dr.GetBoolean(7);
                fsd.UseBalance = dr.GetBoolean(8);
                fsd.UseFinacialExtract = dr.GetBoolean(9);
                fsd.ListInMenu = dr.GetBoolean(10);
                fsd.ServerCode = dr.GetString(11);
                tsdl.Add(fsd);
            }
            return tsdl;
        }
    }

}
