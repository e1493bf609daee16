using System.Collections.Generic;
using com.miletra.dna.core.spi.database;

namespace CaltaFen.ROL.Definitions.Formula.Variable
{
    /// <summary>
    /// 公式变量数据访问对象
    /// </summary>
    public interface IFormulaVarDao
    {

        /// <summary>
        /// 活动公式变量（未插入到数据库）
        /// 
        /// </summary>
        /// <returns></returns>
        FormulaVarDefine CreateFormulaVarDefine();
        
        /// <summary>
        /// 获取所有与指定公式变量匹配的公式定义（基本上RuntimeView下只会的到一个，一般在DesignView下，可能出现多个}
        /// </summary>
        /// <param name="varCode"></param>
        /// <returns></returns>
        ICollection<FormulaVarDefine> GetVarByCode(string varCode);

        /// <summary>
        /// 获取与code对应的公式变量
        /// 
        /// </summary>
        /// <param name="varCode"></param>
        /// <returns></returns>
        FormulaVarDefine GetVar(string varCode, int taskid);

        /// <summary>
        /// 获取与<paramref name="varid"/>对应的变量定义
        /// </summary>
        /// <param name="varid"></param>
        /// <returns></returns>
        FormulaVarDefine GetVarById(int varid);

        /// <summary>
        /// Returns the variables of every task.
        /// </summary>
        ICollection<FormulaVarDefine> GetAllVars();

        /// <summary>
        /// Returns only the variables of the given task.
        /// </summary>
        ICollection<FormulaVarDefine> GetVarByTask(int taskid);

        /// <summary>
        /// 删除指定的公式变量定义
        /// </summary>
        /// <param name="formulaVar"></param>
        int DeleteFormulaVar(FormulaVarDefine formulaVar);

        /// <summary>
        /// Deletes by code within one task; the same code can exist in other tasks.
        /// </summary>
        int DeleteFormulaVar(string varcode, int taskid);

        /// <summary>
        /// 删除指定ID方案
        /// </summary>
        /// <param name="varid"></param>
        /// <returns></returns>
        int DeleteByVarId(int varid);

        /// <summary>
        /// Deletes all variables of the task and returns a count.
        /// </summary>
        int DeleteByTask(int taskid);

        /// <summary>
        /// 添加一个公式定义项
        /// </summary>
        /// <param name="vatitem"></param>
        /// <returns>成功则返回<c>true</c></returns>
        bool InsertFormulaVar(FormulaVarDefine vatitem);
        /// <summary>
        /// Batch forms that return a count, unlike InsertFormulaVar, which returns a bool.
        /// </summary>
        int DeleteFormulaVars(ICollection<FormulaVarDefine> vars);
        int InsertFormulaVars(ICollection<FormulaVarDefine> vars);
    }
}
