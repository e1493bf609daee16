/*
 * Describes one query block: a region of a query template, tied to it by ModalId and identified by
 * BlockId and Guid, with position, size, alignment, display switches, paging and print settings.
 * Its content is held in QueryTitles and QueryDrags, alongside methods that return drags, titles,
 * enum levels and sort settings by role or id. Per-cell settings live in grid cells keyed by
 * string. A block can relate to other blocks through RelationType, RelationOptions and
 * RelationCondition, or merge with them through MergedRelatedblocks.
 */
namespace CaltaFen.ROL.Query {
  using CaltaFen.Nep;
  using CaltaFen.ROL.Definitions;
  using CaltaFen.ROL.Survey;
  using CaltaFen.ROL.Survey.Statistical;
  using System.Collections.Generic;
  using CaltaFen.ROL.Query.Common;

  public interface IQueryBlock {
    StatiscalSurvey Topics { get; set; }
    Dictionary<string, StatiscalBase> TopicRules { get; set; }
      bool SamePeriodIncrease { get; set; }
      bool PreviousPeriodIncrease { get; set; }
    int BlockId { get; set; }
    int ModalId { get; set; }
    string BlockTitle { get; set; }
    string BlockName { get; set; }
    string BlockCondition { get; set; }
    int PosX { get; set; }
    int PosY { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    bool AutoMake { get; set; }
    QueryHorzAlign HorzAlign { get; set; }
    int HorzIndent { get; set; }
    QueryVertAlign VertAlign { get; set; }
    bool ShowZero { get; set; }
    bool ShowSum { get; set; }
    bool ShowList { get; set; }
    string SumRange { get; set; }
    int OwnerId { get; set; }
    /// <summary>
    /// GetMergedBlockDirection returns the enum direction for one merged block; the MergeDirection
    /// property further down is a string.
    /// </summary>
    List<IQueryBlock> MergedRelatedblocks { get; set; }
    string GetHotZbRelatedblock(QuerySelectItem querySelectItem);
    List<IQueryBlock> _allBlocks { get; set; }
    IQueryBlock FindQueryBlock(int blockId);
    MergeDirection GetMergedBlockDirection(IQueryBlock block);
    string BlockType { get; set; }
    byte[] BinaryData { get; set; }
    string Caption { get; }
    QueryConditionShowType ConditionShow { get; set; }
    bool AutoRow { get; set; }
    int Distance { get; set; }
    string TextData { get; set; }
    byte[] XlsData { get; set; }
    bool IsShowPage { get; set; }
    int PageRowCount { get; set; }
    string SortFlag { get; set; }
    int ViewRowCount { get; set; }
    bool IsTemp { get; set; }
    int[] MasterEntitiesid { get; set; }
    string Guid { get; set; }

    /// <summary>
    /// Widths and heights are requested per column or row index, not per cell key.
    /// </summary>
    int GetColWidth(int col);
    int GetRowHeight(int row);


    List<QueryTitleDefine> QueryTitles { get; set; }
    List<QueryDragDefine> QueryDrags { get; set; }
    BlockRelationType RelationType { get; set; }
    RelationOptions RelationOptions { get; set; }
    bool IsDialogView { get; set; }
    string MergeDirection { get; set; }
    string PrintData { get; set; }
    string PrintLabels { get; set; }
    bool IsCustTemplate { get; set; }

    /// <summary>
    /// Grid content travels as a byte array through this setter and getter pair, apart from
    /// BinaryData and XlsData.
    /// </summary>
    void SetGridData(byte[] gridData);
    byte[] GetGridData();

    List<QueryDragDefine> GetRowDrags();
    List<QueryDragDefine> GetColDrags();
    List<QueryDragDefine> GetContionDrags();

    List<QueryTitleDefine> GetHeadTitle();

    List<QueryTitleDefine> GetHailTitle();

    /// <summary>
    /// These take a drag id and answer for that one drag of the block; GetEnumLevelFieldIdInView
    /// takes a view id instead.
    /// </summary>
    List<string> GetSelectsByDrag(int dragid);

    List<QueryLevelDefine> GetEnumLevelByDrag(int dragid);

    List<QueryLevelDefine> GetEnumLevelSelectedByDrag(int dragid);

    List<int> GetEnumLevelFieldIdInView(int viewid);

    /// <summary>
    /// HasGroupQuery needs the caller's IContext, while HasGroupQueryBeforeDelete takes the id of
    /// the drag about to be deleted.
    /// </summary>
    bool HasGroupQuery(IContext context);

    bool HasGroupQueryBeforeDelete(int dragid);

    QueryLayoutType FieldDragType { get; }

    /// <summary>
    /// Each of these three checks requires the caller's IContext.
    /// </summary>
    bool IsContainAllBizKeys(IContext context);
    bool IsMaxDetail(IContext context);
    bool IsHistoryQuery(IContext context);
    //已经废弃，使用GridField.LayoutType
    QueryLayoutType GetFieldlayoutType();

    /// <summary>
    /// Grid cells are fetched and removed by string key, and several can be added as an array in
    /// one call.
    /// </summary>
    QueryGridCell2 GetGridCell(string key);
    void AddGridCells(QueryGridCell2[] cells);
    void RemoveGridCell(string key);
    CellPropList CellProps { get; set; }
    QueryGridHeadInfo GridHead { get; set; }

    /// <summary>
    /// Sort settings are exposed as select items and as the sort drag, either by its id or as the
    /// drag itself.
    /// </summary>
    QuerySelectItem[] GetSortItems();

    int GetSortDragId();
    QueryDragDefine GetSortDrag();
    QueryDragDefine GetFiedDrag();
    QueryDragDefine GetCorpDrag();

    IQueryInfo QueryInfo { get; set; }
    RelationObject RelationCondition { get; set; }
    bool IsOnlyZB();
    /// <summary>
    /// This overload of IsOnlyZB is restricted to one QueryLayoutType.
    /// </summary>
    bool IsOnlyZB(QueryLayoutType type);
    IQueryBlock Clone();
    void DeleteDragDefineById(int dragId);
    QueryDragDefine FindDragById(int dragid);
    QueryDragDefine FindFieldDrag();
    List<int> QueryGroupDrags();
	
	List<FieldDefine> GetAllFieldDefines();
	
	GridFieldWrapper GridField{get;set;}
	
	/// <summary>
	/// The row and column drags of GridField have their own finders, separate from FindFieldDrag.
	/// </summary>
	QueryDragDefine FindGridFieldRowDrag();
    QueryDragDefine FindGridFieldColDrag();
	
	FieldTitleShowType FieldTitleShowType{get;set;}

  }
}
