/*
 * Describes one drag: an item placed in a block, tied to it by BlockId, with a layout role and
 * drag type, taken from a view or a referenced field. It keeps the user's choice both as raw
 * strings and as SelectItems with EnumLevels. It also holds display options such as order, sums,
 * code display and hiding.
 */
using System.Collections.Generic;


using CaltaFen.ROL.Definitions;



namespace CaltaFen.ROL.Query
{
    public interface IQueryDrag
    {
         /// <summary>
         /// The trailing comments give each property's storage column type; the nvarchar lengths
         /// cap the stored text, for example 40 characters for Code.
         /// </summary>
         int Id { get; set; }    //int(优化)
        /// <summary>
        /// Code has only a getter, so callers cannot assign it.
        /// </summary>
        string Code { get; }    //nvarchar(40)--实体代码/指标代码/数据元素代码   
        string Title { get; set; }    //nvarchar(400)   
        int ViewId { get; set; }
        string RefFields { get; set; }
        int RefFieldId { get; set; }    //int     
        QueryDragType DragType { get; set; }    //int     
        QueryLayoutType LayoutType { get; set; }    //int     
        int BlockId { get; set; }    //int    
        string[] SelectList { get; set; }    //nvarchar(4000)     
        string SelectCode { get; set; }    //nvarchar(40)     
        string SelectTitle { get; set; }    //nvarchar(200)     
        int ConditionLen { get; set; }    //int     
        CaltaFen.ROL.Definitions.FieldGatherType[] FieldGatherList { get; set; }    //nvarchar(200)?     
        QuerySelectItem[] SelectItems { get; set; }
        QueryLevelDefine[] EnumLevels { get; set; }
        bool HasSelectItem { get; set; }
        string Order { get; set; }    //nvarchar(23)     
        bool EnumSplit { get; set; }    //int     
        QueryPreposeType Prepose { get; set; }    //int     
        QueryPostposeType postpose { get; set; }    //int     
        bool ShowSum { get; set; }
        CaltaFen.ROL.Definitions.DataLinkEnumStyle ShowCodeImp { get; set; }
        string DefaultValue { get; set; }    //nvarchar(200)     
        bool HideDrag { get; set; }    //tinyint     
        int DimItemCount { get; set; }    //int  
        /// <summary>
        /// Unlike IQueryBlock's versions, these take no drag id because the drag answers for
        /// itself.
        /// </summary>
        List<QueryLevelDefine> GetEnumLevelByDrag();

        List<QueryLevelDefine> GetEnumLevelSelectedByDrag();
        List<int> GetEnumLevelFieldIdInView(int viewid);

        bool LockSelectItem { get; set; }
        bool IsDigTemp { get; set; }
    }
}
