/*
 * Defines the provider state for the insert-BAT guide, plus a model whose InsertBAT call wraps
 * that provider and the model's Name in an MSGInsertBATGuide and sends it.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Exceptions;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class InsertBATGuideProvider : IInsertBATGuideProvider
     {
         public string EvalScript { get; set; }
         public int EntityViewId { get; set; }
         public long QueryVersionDate { get; set; }
         public string[] SelectedEntityKeyDatas { get; set; }
     }

     [CaltaFen.ROL.UI.Model.Common.Model]
     public class InsertBATGuideModel : Model<IInsertBATGuideProvider>, IInsertBATGuideModel
     {
         /// <summary>
         /// 点击“插入BAT”按钮事件
         /// </summary>
         public void InsertBAT()
         {
             // The message keeps this provider and reads EntityViewId and SelectedEntityKeyDatas
             // from it when they are accessed, not at send time.
             SendMessage(new MSGInsertBATGuide(Provider, Name));
         }
     }
}
