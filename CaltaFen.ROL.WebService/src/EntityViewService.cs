/*
 * Serves design-time entity view definitions through an EntityViewDesignTimeController that is
 * created anew inside each call. ViewTypeConvert converts between the client's web types and the
 * definition types. The service's XML namespace comes from the client proxy's ServiceNamespace
 * constant, so the server and the proxy agree on message names. Queries use Run, which returns the
 * value; saves and deletes use Result, which reports success or the exception's message in this
 * service's own ReturnObject type instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.EntityViewService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 实体视图服务（webservice/EntityViewService.asmx）：客户端 EntityViewService 代理所调用的服务端，
    /// 各操作交给设计期的实体视图控制器。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.EntityViewService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class EntityViewService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IEntityViewDesigntimeController Controller
        {
            // The property is read only inside the Run and Result lambdas, so every controller is
            // created within Do.
            get { return new EntityViewDesignTimeController(); }
        }

        /// <summary>
        /// 新建一个实体视图定义（未保存）
        /// </summary>
        [WebMethod]
        public Ws.EntityViewDefine CreateEntityView()
        {
            // The new view is converted with ViewTypeConvert.ToWSEntityViewDefine inside Run,
            // within the call context.
            return Run(() => ViewTypeConvert.ToWSEntityViewDefine(Controller.CreateEntityView()));
        }

        /// <summary>
        /// 保存新的实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertEntityView(Ws.EntityViewDefine entityView)
        {
            // The web view is turned into the definition type before the controller saves it. Any
            // value the controller returns becomes ErrMessage text.
            return Result(() => Controller.InsertEntityView(ViewTypeConvert.ToDBEntityViewDefine(entityView)));
        }

        /// <summary>
        /// 更新实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateEntityView(Ws.EntityViewDefine entityView)
        {
            // Updates use the same conversion as inserts. A controller call that returns nothing
            // leaves ErrMessage null on success.
            return Result(() => Controller.UpdateEntityView(ViewTypeConvert.ToDBEntityViewDefine(entityView)));
        }

        /// <summary>
        /// 删除实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteEntityView(int entityViewId)
        {
            // A failed delete comes back as HasErr with the exception's message, not as a fault.
            return Result(() => Controller.DeleteEntityView(entityViewId));
        }

        /// <summary>
        /// 按ID取实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.EntityViewDefine QueryEntityViewById(int entityViewId)
        {
            // A single view is converted directly, while the list methods go through ToWS.
            return Run(() => ViewTypeConvert.ToWSEntityViewDefine(Controller.QueryEntityView(entityViewId)));
        }

        /// <summary>
        /// 取全部实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.EntityViewDefine[] GetAllEntityView()
        {
            return Run(() => ToWS(Controller.GetAllEntityView()));
        }

        /// <summary>
        /// 取某实体表的实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.EntityViewDefine[] GetEntityViewByTable(int tableId)
        {
            // Returns every view the controller finds for tableId, possibly none, as an array.
            return Run(() => ToWS(Controller.GetEntityViewByTable(tableId)));
        }

        /// <summary>
        /// 取多个实体表的实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.EntityViewDefine[] GetEntityViewsByTable(int[] tableIds)
        {
            // All tableIds are sent in one controller call, and the views come back as one flat
            // array.
            return Run(() => ToWS(Controller.GetEntityViewsByTable(tableIds)));
        }

        /// <summary>
        /// 批量保存新的实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertEntityViewDefines(Ws.EntityViewDefine[] entityViewDefines)
        {
            // Returned identifiers are joined with commas; for example, 3 and 4 give "3,4". An
            // empty result gives "" rather than null.
            return Result(() => string.Join(",", Controller.InsertEntityViewDefines(ViewTypeConvert.ToEntityViewDefines(entityViewDefines).ToArray())));
        }

        /// <summary>
        /// 批量更新实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateEntityViewDefines(Ws.EntityViewDefine[] entityViewDefines)
        {
            // ToEntityViewDefines converts the whole batch, and ToArray hands the controller an
            // array.
            return Result(() => Controller.UpdateEntityViewDefines(ViewTypeConvert.ToEntityViewDefines(entityViewDefines).ToArray()));
        }

        /// <summary>
        /// 批量删除实体视图定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteEntityViewDefines(int[] entityViewIds)
        {
            // Every identifier is passed in one controller call, and a failure is reported in the
            // ReturnObject.
            return Result(() => Controller.DeleteEntityViewDefines(entityViewIds));
        }

        /// <summary>
        /// 新建若干实体视图定义（未保存）
        /// </summary>
        [WebMethod]
        public Ws.EntityViewDefine[] CreateDataRegionDefines(int count)
        {
            // count is passed through unchanged, and the views are converted in the same way as
            // GetAllEntityView's.
            return Run(() => ToWS(Controller.CreateDataRegionDefines(count)));
        }

        private static Ws.EntityViewDefine[] ToWS(IEnumerable<EntityViewDefine> defines)
        {
            // Passes the converter as a method group, keeping the controller's order. A null
            // sequence makes Select throw ArgumentNullException.
            return defines.Select(ViewTypeConvert.ToWSEntityViewDefine).ToArray();
        }

        private T Run<T>(Func<T> call)
        {
            // Ignores the context that Do passes in and catches nothing. Exceptions are left to
            // Do.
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
                // Do is inside the try, so any exception that leaves it becomes HasErr set to true
                // below.
                object value = Do(c => call());
                // For example, a result of 7 gives ErrMessage "7", while a null result leaves it
                // null.
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Only e.Message is returned. HasErr marks that ErrMessage now holds an error text
                // rather than a value.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        private Ws.ReturnObject Result(Action call)
        {
            // Void controller calls bind here. Returning null keeps ErrMessage null on success.
            return Result(() =>
            {
                call();
                return null;
            });
        }
    }
}
