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
        private readonly IPrintTempletDesignController _controller = new PrintTempletDesignController();

        private readonly IPrintTempletRunTimeController _runtime = new PrintTempletRuntimeController(ParamType.RunTime);

        /// <summary>
        /// 新建一个打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet CreatePrintTemplet()
        {
            return Run(() => _controller.CreatePrintTemplet().ToWSPrintTemplet());
        }

        /// <summary>
        /// 新建一组打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] CreatePrintTemplets(int count)
        {
            return Run(() => _controller.CreatePrintTemplets(count).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 保存新的打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertPrintTemplet(Ws.PrintTemplet printTemplet)
        {
            return Result(() => _controller.InsertPrintTemplet(printTemplet.ToDBPrintTemplet()));
        }

        /// <summary>
        /// 保存一组新的打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertPrintTemplets(Ws.PrintTemplet[] printTemplets)
        {
            return Result(() => string.Join(",", _controller.InsertPrintTemplets(printTemplets.ToDBPrintTemplets())));
        }

        /// <summary>
        /// 更新打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdatePrintTemplet(Ws.PrintTemplet printTemplet)
        {
            return Result(() => _controller.UpdatePrintTemplet(printTemplet.ToDBPrintTemplet()));
        }

        /// <summary>
        /// 更新一组打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdatePrintTemplets(Ws.PrintTemplet[] printTemplets)
        {
            return Result(() => _controller.UpdatePrintTemplets(printTemplets.ToDBPrintTemplets()));
        }

        /// <summary>
        /// 删除打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeletePrintTemplet(int printTempletId)
        {
            return Result(() => _controller.DelPrintTempletById(printTempletId));
        }

        /// <summary>
        /// 删除一组打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeletePrintTemplets(int[] printTempletIds)
        {
            return Result(() => _controller.DeletePrintTemplets(printTempletIds));
        }

        /// <summary>
        /// 删除分组中表单的运行期打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteRuntimePrintTempletByFormId(int groupId, int formId)
        {
            return Result(() => _controller.DelRuntimePrintTempletByFormId(groupId, formId));
        }

        /// <summary>
        /// 按标识取打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            return Run(() => _controller.QueryPrintTempletById(printTempletId).ToWSPrintTemplet());
        }

        /// <summary>
        /// 取分组中表单的打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            return Run(() => _controller.QueryPrintTempletByFormId(groupId, formId).ToWSPrintTemplet());
        }

        /// <summary>
        /// 取分组的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] GetPrintTempletByGroup(int printTempletGroupId)
        {
            return Run(() => _controller.GetPrintTempletByGroup(printTempletGroupId).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 取分组的全部打印模板（不含打印数据）
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            return Run(() => _controller.GetPrintTempletByGroupWithoutPrintData(printTempletGroupId).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 取分组中一组表单的打印模板
        /// </summary>
        [WebMethod]
        public Ws.PrintTemplet[] GetPrintTempletInGroupByFormId(Ws.ParamObject paramObject, int printTempletGroupId, int[] formIds, bool hasData)
        {
            return Run(() => (paramObject.IsDesign
                ? _controller.GetPrintTempletInGroupByFormId(printTempletGroupId, formIds, hasData)
                : _runtime.GetPrintTempletInGroupByFormId(printTempletGroupId, formIds, hasData)).ToArray().ToWSPrintTemplets());
        }

        /// <summary>
        /// 删除分组的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DelPrintTempletByGroupId(Ws.ParamObject paramObject, int groupId)
        {
            return Result(() =>
            {
                if (paramObject.IsDesign)
                {
                    _controller.DelPrintTempletByGroupId(groupId);
                }
                else
                {
                    _runtime.DelPrintTempletByGroupId(groupId);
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
                    _controller.DelAllPrintTempletByFormId(formId);
                }
                else
                {
                    _runtime.DelAllPrintTempletByFormId(formId);
                }
            });
        }

        /// <summary>
        /// 删除任务的全部打印模板
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DelAllPrintTempletByTaskId(Ws.ParamObject paramObject, int taskId)
        {
            return Result(() =>
            {
                if (paramObject.IsDesign)
                {
                    _controller.DelAllPrintTempletByTaskId(taskId);
                }
                else
                {
                    _runtime.DelAllPrintTempletByTaskId(taskId);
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
                    _controller.DelAllPrintTempletByFormIds(formIds);
                }
                else
                {
                    _runtime.DelAllPrintTempletByFormIds(formIds);
                }
            });
        }

        /// <summary>
        /// 新建一个打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.PrintTempletGroup CreatePrintTempletGroup()
        {
            return Run(() => _controller.CreatePrintTempletGroup().ToWSPrintTempletGroup());
        }

        /// <summary>
        /// 保存新的打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertPrintTempletGroup(Ws.PrintTempletGroup printTempletGroup)
        {
            return Result(() => _controller.InsertPrintTempletGroup(printTempletGroup.ToDBPrintTempletGroup()));
        }

        /// <summary>
        /// 更新打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdatePrintTempletGroup(Ws.PrintTempletGroup printTempletGroup)
        {
            return Result(() => _controller.UpdatePrintTempletGroup(printTempletGroup.ToDBPrintTempletGroup()));
        }

        /// <summary>
        /// 删除打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeletePrintTempletGroup(int printTempletGroupId)
        {
            return Result(() => _controller.DelPrintTempletGroup(printTempletGroupId));
        }

        /// <summary>
        /// 按标识取打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            return Run(() => _controller.QueryPrintTempletGroupById(printTempletGroupId).ToWSPrintTempletGroup());
        }

        /// <summary>
        /// 取全部打印模板分组
        /// </summary>
        [WebMethod]
        public Ws.PrintTempletGroup[] GetAllPrintTempletGroup()
        {
            return Run(() => _controller.GetAllPrintTempletGroup().Select(g => g.ToWSPrintTempletGroup()).ToArray());
        }

        /// <summary>
        /// 把打印模板同步到运行期
        /// </summary>
        [WebMethod]
        public int SynchonousPrintTemplet(Ws.PrintTemplet printTemplet)
        {
            return Run(() => _controller.SynchonousPrintTemplet(printTemplet.ToDBPrintTemplet()));
        }

        /// <summary>
        /// 把分组的一组打印模板同步到运行期，nullForms 为没有模板的表单
        /// </summary>
        [WebMethod]
        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, Ws.PrintTemplet[] printTemplets)
        {
            return Run(() => _controller.SynchonousPrintTemplets(printTempletGroupId, nullForms, printTemplets.ToDBPrintTemplets()));
        }

        /// <summary>
        /// 把打印模板分组同步到运行期
        /// </summary>
        [WebMethod]
        public int SynchonousPrintTempletGroup(Ws.PrintTempletGroup printTempletGroup)
        {
            return Run(() => _controller.SynchonousPrintTempletGroup(printTempletGroup.ToDBPrintTempletGroup()));
        }

        /// <summary>
        /// 同步全部打印方案
        /// </summary>
        [WebMethod]
        public int SynchonousAllSchemes()
        {
            return Run(() => _controller.SynchonousAllSchemes());
        }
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
            try
            {
                object value = Do(c => call());
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        private Ws.ReturnObject Result(Action call)
        {
            return Result(() =>
            {
                call();
                return (object)null;
            });
        }
    }
}
