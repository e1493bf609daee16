/*
 * Pairs a table definition with its field definitions. The constructor sets both to new empty
 * objects, so neither starts null.
 */
using com.miletra.ufo.define;
using com.miletra.grid;

/**
*
* 名称 : 任务/基础数据/报表数据定义
*
*/
namespace CaltaFen.ROL.Definitions
{
    public class SplitTableInfo
    {
        public SplitTableInfo()
        {
            Table = new TableDefine();
            Fields = new System.Collections.Generic.List<FieldDefine>();
        }
        public TableDefine Table { get; set; }
        public System.Collections.Generic.List<FieldDefine> Fields { get; set; }
    }
}
