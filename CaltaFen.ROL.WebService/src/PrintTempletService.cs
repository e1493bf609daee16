/*
 * Serves print template and print template group operations over SOAP, converting between the
 * client proxy's Ws types and the controllers' own types with the Convent extension methods. Every
 * operation builds a new controller per call and runs it through Do. Reads and synchronisations go
 * through Run, which returns the converted value and adds no handling of failures. Writes and
 * deletes go through the Result overloads, which turn success or failure into a Ws.ReturnObject
 * instead of letting the exception reach the caller.
 */
using System;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.PrintTempletService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 打印模板服务（webservice/PrintTempletService.asmx）：客户端 PrintTempletService 代理所调用的服务端，
    /// 各操作交给设计期的打印模板控制器；带调用参数的操作在 IsDesign 为假时交给运行期的打印模板控制器。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.PrintTempletService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class PrintTempletService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IPrintTempletDesignController Controller
        {
            // The property is static but has no backing field, so no controller is ever shared
            // between calls or requests.
            get { return new PrintTempletDesignController(); }
        }

        /// <summary>
        /// Like Controller, this builds a new runtime controller on every access, fixed to
        /// ParamType.RunTime; it is read only in the branches where paramObject.IsDesign is false.
        /// </summary>
        private static IPrintTempletRunTimeController Runtime
        {
            get { return new PrintTempletRuntimeController(ParamType.RunTime); }
        }

        /// <summary>
        /// 新建一个打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet CreatePrintTemplet()
        {
            // Run returns the converted template as it is; a failure in the controller or the
            // conversion is not caught here, unlike the Result-based operations.
            return Run(() => Controller.CreatePrintTemplet().ToWSPrintTemplet());
        }

        /// <summary>
        /// 新建一组打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] CreatePrintTemplets(int count)
        {
            // ToArray gives ToWSPrintTemplets an array to convert; count is passed through with no
            // check at this layer.
            return Run(() => Controller.CreatePrintTemplets(count).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 保存新的打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertPrintTemplet(Ws.PrintTemplet printTemplet)
        {
            // When InsertPrintTemplet yields a value, Result puts its text in ErrMessage with
            // HasErr unset, so an identifier 42 comes back as "42".
            return Result(() => Controller.InsertPrintTemplet(printTemplet.ToDBPrintTemplet()));
        }

        /// <summary>
        /// 保存一组新的打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertPrintTemplets(Ws.PrintTemplet[] printTemplets)
        {
            // The values from InsertPrintTemplets are joined with commas into one string, so three
            // results 5, 6 and 7 arrive as "5,6,7"; an empty result gives an empty string rather
            // than null.
            return Result(() => string.Join(",", Controller.InsertPrintTemplets(printTemplets.ToDBPrintTemplets())));
        }

        /// <summary>
        /// 更新打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdatePrintTemplet(Ws.PrintTemplet printTemplet)
        {
            return Result(() => Controller.UpdatePrintTemplet(printTemplet.ToDBPrintTemplet()));
        }

        /// <summary>
        /// 更新一组打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdatePrintTemplets(Ws.PrintTemplet[] printTemplets)
        {
            return Result(() => Controller.UpdatePrintTemplets(printTemplets.ToDBPrintTemplets()));
        }

        /// <summary>
        /// 删除打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeletePrintTemplet(int printTempletId)
        {
            // Deletes take the same Result path, so the client reads success from HasErr being
            // unset rather than from a SOAP fault.
            return Result(() => Controller.DelPrintTempletById(printTempletId));
        }

        /// <summary>
        /// 删除一组打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeletePrintTemplets(int[] printTempletIds)
        {
            return Result(() => Controller.DeletePrintTemplets(printTempletIds));
        }

        /// <summary>
        /// 删除分组中表单的运行期打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteRuntimePrintTempletByFormId(int groupId, int formId)
        {
            // This runtime-template delete has no ParamObject and always goes to the design
            // controller's DelRuntimePrintTempletByFormId.
            return Result(() => Controller.DelRuntimePrintTempletByFormId(groupId, formId));
        }

        /// <summary>
        /// 按标识取打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            return Run(() => Controller.QueryPrintTempletById(printTempletId).ToWSPrintTemplet());
        }

        /// <summary>
        /// 取分组中表单的打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            return Run(() => Controller.QueryPrintTempletByFormId(groupId, formId).ToWSPrintTemplet());
        }

        /// <summary>
        /// 取分组的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] GetPrintTempletByGroup(int printTempletGroupId)
        {
            return Run(() => Controller.GetPrintTempletByGroup(printTempletGroupId).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 取分组的全部打印模板（不含打印数据）
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            return Run(() => Controller.GetPrintTempletByGroupWithoutPrintData(printTempletGroupId).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 取分组中一组表单的打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] GetPrintTempletInGroupByFormId(Ws.ParamObject paramObject, int printTempletGroupId, int[] formIds, bool hasData)
        {
            // The ternary picks one controller, and both branches' results are copied to an array
            // and converted the same way, so design and runtime callers get the same
            // Ws.PrintTemplet shape; a null paramObject fails inside Run.
            return Run(() => (paramObject.IsDesign
                ? Controller.GetPrintTempletInGroupByFormId(printTempletGroupId, formIds, hasData)
                : Runtime.GetPrintTempletInGroupByFormId(printTempletGroupId, formIds, hasData)).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 删除分组的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DelPrintTempletByGroupId(Ws.ParamObject paramObject, int groupId)
        {
            // The block yields no value, so it binds to the Action overload of Result and a
            // successful delete leaves ErrMessage null.
            return Result(() =>
            {
                if (paramObject.IsDesign)
                {
                    Controller.DelPrintTempletByGroupId(groupId);
                }
                else
                {
                    Runtime.DelPrintTempletByGroupId(groupId);
                }
            });
        }

        /// <summary>
        /// 删除表单的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DelAllPrintTempletByFormId(Ws.ParamObject paramObject, int formId)
        {
            return Result(() =>
            {
                if (paramObject.IsDesign)
                {
                    Controller.DelAllPrintTempletByFormId(formId);
                }
                else
                {
                    Runtime.DelAllPrintTempletByFormId(formId);
                }
            });
        }

        /// <summary>
        /// 删除任务的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DelAllPrintTempletByTaskId(Ws.ParamObject paramObject, int taskId)
        {
            // Same design-or-runtime split as the group and form deletes above; only the key,
            // taskId, differs.
            return Result(() =>
            {
                if (paramObject.IsDesign)
                {
                    Controller.DelAllPrintTempletByTaskId(taskId);
                }
                else
                {
                    Runtime.DelAllPrintTempletByTaskId(taskId);
                }
            });
        }

        /// <summary>
        /// 删除一组表单的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DelAllPrintTempletByFormIds(Ws.ParamObject paramObject, int[] formIds)
        {
            return Result(() =>
            {
                if (paramObject.IsDesign)
                {
                    Controller.DelAllPrintTempletByFormIds(formIds);
                }
                else
                {
                    Runtime.DelAllPrintTempletByFormIds(formIds);
                }
            });
        }

        /// <summary>
        /// 新建一个打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.PrintTempletGroup CreatePrintTempletGroup()
        {
            return Run(() => Controller.CreatePrintTempletGroup().ToWSPrintTempletGroup());
        }

        /// <summary>
        /// 保存新的打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertPrintTempletGroup(Ws.PrintTempletGroup printTempletGroup)
        {
            return Result(() => Controller.InsertPrintTempletGroup(printTempletGroup.ToDBPrintTempletGroup()));
        }

        /// <summary>
        /// 更新打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdatePrintTempletGroup(Ws.PrintTempletGroup printTempletGroup)
        {
            return Result(() => Controller.UpdatePrintTempletGroup(printTempletGroup.ToDBPrintTempletGroup()));
        }

        /// <summary>
        /// 删除打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeletePrintTempletGroup(int printTempletGroupId)
        {
            return Result(() => Controller.DelPrintTempletGroup(printTempletGroupId));
        }

        /// <summary>
        /// 按标识取打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            return Run(() => Controller.QueryPrintTempletGroupById(printTempletGroupId).ToWSPrintTempletGroup());
        }

        /// <summary>
        /// 取全部打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.PrintTempletGroup[] GetAllPrintTempletGroup()
        {
            // Groups are converted one at a time with Select instead of an array converter; an
            // empty list gives an empty array.
            return Run(() => Controller.GetAllPrintTempletGroup().Select(g => g.ToWSPrintTempletGroup()).ToArray());
        }

        /// <summary>
        /// 把打印模板同步到运行期
        /// </summary>
        [WebMethod]
        public int SynchonousPrintTemplet(Ws.PrintTemplet printTemplet)
        {
            // The controller's int is returned directly through Run, so a failure here is not
            // wrapped in a ReturnObject as it is for the Result-based writes.
            return Run(() => Controller.SynchonousPrintTemplet(printTemplet.ToDBPrintTemplet()));
        }

        /// <summary>
        /// 把分组的一组打印模板同步到运行期，nullForms 为没有模板的表单
        /// </summary>
        [WebMethod]
        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, Ws.PrintTemplet[] printTemplets)
        {
            // nullForms and the converted templates go to the controller together in one call,
            // under printTempletGroupId.
            return Run(() => Controller.SynchonousPrintTemplets(printTempletGroupId, nullForms, printTemplets.ToDBPrintTemplets()));
        }

        /// <summary>
        /// 把打印模板分组同步到运行期
        /// </summary>
        [WebMethod]
        public int SynchonousPrintTempletGroup(Ws.PrintTempletGroup printTempletGroup)
        {
            return Run(() => Controller.SynchonousPrintTempletGroup(printTempletGroup.ToDBPrintTempletGroup()));
        }

        /// <summary>
        /// 同步全部打印方案
        /// </summary>
        [WebMethod]
        public int SynchonousAllSchemes()
        {
            return Run(() => Controller.SynchonousAllSchemes());
        }

        /// <summary>
        /// Adapts a parameterless call to Do's context-taking delegate; the context is ignored and
        /// no exception handling is added.
        /// </summary>
        private T Run<T>(Func<T> call)
        {
            return Do(c => call());
        }

        /// <summary>
        /// A failure comes back as HasErr with its message (the context of the call has seen it);
        /// what the call gives (an identifier, a count), when any, comes back as ErrMessage.
        /// </summary>
        private Ws.ReturnObject Result(Func<object> call)
        {
            // Any exception that leaves Do, whether from the controller or from a conversion
            // inside the lambda, ends in the catch below.
            try
            {
                object value = Do(c => call());
                // A value is sent as its ToString text, so a count 3 becomes "3"; a null value, as
                // the Action overload always gives, keeps ErrMessage null.
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Only the message is kept; the exception type and stack trace are not sent to the
                // client.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        /// <summary>
        /// By C#'s overload rules a lambda that returns nothing binds here, while a lambda with a
        /// value binds to the Func&lt;object&gt; overload.
        /// </summary>
        private Ws.ReturnObject Result(Action call)
        {
            return Result(() =>
            {
                call();
                // Returning null makes a successful result carry no ErrMessage.
                return null;
            });
        }
    }
}
