/*
 * Resolves a formula expression clicked in an error view into the data links it refers to, grouped
 * by the form that owns each link's data region. Action runs GetExpressionInfo for
 * ActionGetExpressionInfo and ignores other names. Inputs and outputs travel through Provider
 * under the ErrorInfoConst keys.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.DataInput.New.InformationViewer
{
   public class ErrorInfoModel: Core.Model
    {
       public override void Action(string name)
       {
           switch (name)
           {
               case ErrorInfoConst.ActionGetExpressionInfo:
                   GetExpressionInfo();
                   break;
               default:
                   break;
           }
       }

       /// <summary>
       /// 根据表达式获得其包含的数据链接信息
       /// </summary>
       private void GetExpressionInfo()
       {
           // If any of the four inputs is missing, only AlertMessage is set and DataLinks keeps
           // its prior value.
           if (Provider[ErrorInfoConst.TaskId] == null || Provider[ErrorInfoConst.FormId] == null || Provider[ErrorInfoConst.Expression] == null||Provider[ErrorInfoConst.Index]==null)
           {
               Provider[ErrorInfoConst.AlertMessage] = "获取定位信息出错，请重新尝试。";
               return;
           }

           // Values go through ToString first, so boxed numbers and numeric strings both convert;
           // other text throws FormatException here, outside the try block.
           var task = System.Convert.ToInt32(Provider[ErrorInfoConst.TaskId].ToString());
           var formId = System.Convert.ToInt32(Provider[ErrorInfoConst.FormId].ToString());
           var expression = Provider[ErrorInfoConst.Expression].ToString();
           var index = System.Convert.ToInt32(Provider[ErrorInfoConst.Index].ToString());
         
           var dataAssist = DefaultDataAccessProvider.NewSimpleAccess(Context);
           // Any exception inside the try is swallowed: DataLinks is not assigned and no
           // AlertMessage is set.
           try
           {
               var viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
               var fd = viewController.QueryFormById(formId);
               // An unknown form ID passes a null form code.
               var links = dataAssist.GetExpressionClickLinks(expression, task, fd == null ? null : fd.Code, index);
               //这里不使用RpcQueryFormById方法因为此方法封装了表间查询需要三层以上的数据库通讯。

               var dic = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
               // Example: links 11 and 12 in regions of form 5 and link 13 in a region of form 7
               // give {5: [11, 12], 7: [13]}. Null links and links whose region definition is not
               // found are skipped.
               foreach (var link in links)
               {
                   if (link!=null)
                   {
                       var regionId = link.DataRegionID;
                       var regionDefine = viewController.QueryDataRegionDefine(regionId);
                       if (regionDefine!=null)
                       {
                           System.Collections.Generic.List<int> listlinks = null;
                           if (dic.TryGetValue(regionDefine.FormID, out listlinks))
                           {
                               listlinks.Add(link.ID);
                           }
                           else
                           {
                               listlinks=new System.Collections.Generic.List<int>();
                               listlinks.Add(link.ID);
                               dic.Add(regionDefine.FormID,listlinks);
                           }
                       }
                   }
               }
               Provider[ErrorInfoConst.DataLinks] = dic;
           }
           catch (System.Exception)
           {
           }
       }
    }
}
