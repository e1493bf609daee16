/*
 * Holds the run settings of one query template, matched by ModalId: the condition, range, data
 * area, task ids and the designer's condition drags.
 */
namespace CaltaFen.ROL.Query
{
  public interface IQueryInfo
  {
    // 对应该view的tableinfo
    int ModalId { get; set; }

    // 汇总设置
    bool Setting { get; set; }

      //是否可以改变空间范围
      bool CanChangerange { get; set; }

    // 条件表达式
    string Condition { get; set; }

    // 空间范围
    string Range { get; set; }

    // 关联的任务组
    int[] TaskIds { get; set; }

    string DataArea { get; set; }


    //以下是设计时增加的属性（设计器用）
    QueryDragDefine[] ConditionDrags { get; set; }
  }
}
