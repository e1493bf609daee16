/*
 * Serves the floating-region settings web methods. Each method converts its incoming transfer
 * objects with FRSettingConvert, calls a new IFloatRegionSettingService, and converts what comes
 * back into transfer types. Every call runs through the inherited Do by way of one of two helpers.
 * Run hands the converted result straight back and lets any exception leave the web method. Result
 * turns the call into a ReturnObject and catches every exception as HasErr with its message.
 * Building the service, the conversions and the service call all sit inside the lambda, so they
 * run within Do and, for Result, within its try.
 */
using System;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Client.DefinitionWSImpl;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.FormService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 浮动区配置服务（webservice/FloatRegionSettingWS.asmx）：客户端 FloatRegionSettingWS 代理所调用的服务端，
    /// 浮动区分组、方案与配置的各操作交给浮动区配置服务，传输类型按 FRSettingConvert 与本地定义互转。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.FloatRegionSettingWS.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class FloatRegionSettingWS : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IFloatRegionSettingService Controller
        {
            // Every read builds a new instance, so nothing carries over between requests or
            // threads. Reading the property twice in one method would give two separate services.
            get { return new FloatRegionSettingService(); }
        }

        /// <summary>
        /// 保存一组浮动区域分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddFloatRegionGroups(Ws.FloatRegionGroup[] groups)
        {
            // groups is converted inside the lambda, so a conversion failure is caught by Result
            // and reported as HasErr instead of escaping the web method.
            return Result(() => Controller.AddFloatRegionGroups(FRSettingConvert.ConvertToDBFloatRegionGroups(groups)));
        }

        /// <summary>
        /// 保存一组汇总设置
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddFloatRegionSetting(Ws.FloatRegionSetting[] settings)
        {
            return Result(() => Controller.AddFloatRegionSetting(FRSettingConvert.ConvertToDBFloatRegionSettings(settings)));
        }

        /// <summary>
        /// 保存汇总方案
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddFloatReigonScheme(Ws.FloatRegionScheme scheme)
        {
            return Result(() => Controller.AddFloatReigonScheme(FRSettingConvert.ConvertToDBFloatRegionScheme(scheme)));
        }

        /// <summary>
        /// 把数据区域加入分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddRegionToGroup(int[] regionIds, int groupId)
        {
            // regionIds and groupId go to the service unchanged, duplicates or empty arrays
            // included; this layer checks nothing.
            return Result(() => Controller.AddRegionToGroup(regionIds, groupId));
        }

        /// <summary>
        /// 新建一个浮动区域分组
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionGroup CreateFloatRegionGroup()
        {
            // Run gives no error channel: an exception from the service or from
            // ConvertToWSFloatRegionGroup leaves this web method, unlike the methods that return a
            // ReturnObject.
            return Run(() => FRSettingConvert.ConvertToWSFloatRegionGroup(Controller.CreateFloatRegionGroup()));
        }

        /// <summary>
        /// 新建一个汇总方案
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionScheme CreateFloatRegionScheme()
        {
            return Run(() => FRSettingConvert.ConvertToWSFloatRegionScheme(Controller.CreateFloatRegionScheme()));
        }

        /// <summary>
        /// 删除一组浮动区域分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteReionGroups(int[] groupIds)
        {
            return Result(() => Controller.DeleteReionGroups(groupIds));
        }

        /// <summary>
        /// 按名称取任务中的浮动区域分组
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId)
        {
            return Run(() => FRSettingConvert.ConvertToWSFloatRegionGroup(Controller.GetFloatRegionGroupByNameInTask(title, taskId)));
        }

        /// <summary>
        /// 取任务的浮动区域分组
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionGroup[] GetFloatRegionGroupByTaskId(int taskId)
        {
            return Run(() => FRSettingConvert.ConvertToWSFloatRegionGroups(Controller.GetFloatRegionGroupByTaskId(taskId)));
        }

        /// <summary>
        /// 按名称取任务中的汇总方案
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId)
        {
            return Run(() => FRSettingConvert.ConvertToWSFloatRegionScheme(Controller.GetFloatRegionSchemeByNameInTask(title, taskId)));
        }

        /// <summary>
        /// 取任务的汇总方案
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionScheme[] GetFloatRegionSchemeByTask(int taskId)
        {
            // Each scheme is converted through the method group. ToArray forces the deferred
            // Select to run now, while still inside Do, instead of later during serialization.
            return Run(() => Controller.GetFloatRegionSchemeByTask(taskId).Select(FRSettingConvert.ConvertToWSFloatRegionScheme).ToArray());
        }

        /// <summary>
        /// 取方案的汇总设置
        /// </summary>
        [WebMethod]
        public Ws.FloatRegionSetting[] GetFloatRegionSettingBySchemeId(int schemeId)
        {
            return Run(() => FRSettingConvert.ConvertToWSFloatReigonSettings(Controller.GetFloatRegionSettingBySchemeId(schemeId)));
        }

        /// <summary>
        /// 取分组内的数据区域
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine[] GetRegionInGroup(int groupId)
        {
            // ToArray both materializes the service's sequence inside Do and gives ToWSDataRegions
            // the array it extends.
            return Run(() => Controller.GetRegionInGroup(groupId).ToArray().ToWSDataRegions());
        }

        /// <summary>
        /// 取任务中不在任何分组的数据区域
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine[] GetRegionNotInAnyGroupByTask(int taskId)
        {
            return Run(() => Controller.GetRegionNotInAnyGroupByTask(taskId).ToArray().ToWSDataRegions());
        }

        /// <summary>
        /// 删除汇总方案
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject RemoveFloatRegionScheme(int schemeId)
        {
            return Result(() => Controller.RemoveFloatRegionScheme(schemeId));
        }

        /// <summary>
        /// 删除一组汇总设置
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject RemoveFloatRegionSettings(Ws.FloatRegionSetting[] settings)
        {
            // Removal takes whole settings rather than identifiers, so the client's objects are
            // converted exactly as for add and update.
            return Result(() => Controller.RemoveFloatRegionSettings(FRSettingConvert.ConvertToDBFloatRegionSettings(settings)));
        }

        /// <summary>
        /// 把数据区域移出分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject RemoveRegionFromGroup(int[] regionIds, int groupId)
        {
            return Result(() => Controller.RemoveRegionFromGroup(regionIds, groupId));
        }

        /// <summary>
        /// 更新一组汇总设置
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFloatRegionSetting(Ws.FloatRegionSetting[] settings)
        {
            return Result(() => Controller.UpdateFloatRegionSetting(FRSettingConvert.ConvertToDBFloatRegionSettings(settings)));
        }

        /// <summary>
        /// 清空一组分组内的数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject RemoveAllRegionInGroup(int[] groupIds)
        {
            return Result(() => Controller.RemoveAllRegionInGroup(groupIds));
        }

        /// <summary>
        /// Hands Do a lambda that ignores the argument c and just invokes call, then returns
        /// whatever Do returns. Nothing is caught here, so failures surface to the caller of the
        /// web method.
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
            // The try encloses Do as well as the call, so a failure raised by Do itself is
            // reported the same way as one from the service.
            try
            {
                object value = Do(c => call());
                // On success HasErr is not set and ErrMessage carries the result's text. For
                // example, a returned 42 becomes "42", and a null result leaves ErrMessage null.
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Every exception type is caught and only its Message is kept; the stack trace and
                // inner exceptions are not sent back.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        /// <summary>
        /// A service method that returns nothing binds to this overload. Returning null makes the
        /// success reply carry a null ErrMessage.
        /// </summary>
        private Ws.ReturnObject Result(Action call)
        {
            return Result(() =>
            {
                call();
                return null;
            });
        }
    }
}
