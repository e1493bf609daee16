/*
 * Serves table authority definitions over SOAP. Each operation converts between the client proxy's
 * Ws types and the controller's types, builds a controller for the design or runtime side from
 * paramObject, and runs it through Do. Value-returning operations go through Run<T> and the void
 * ones through Run(Action), so no operation here turns a failure into a return object.
 */
using System;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.TableAuthService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 表权限服务（webservice/TableAuthService.asmx）：客户端 TableAuthService 代理所调用的服务端，
    /// 各操作按调用参数（IsDesign）交给设计期或运行期的表权限控制器。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.TableAuthService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class TableAuthService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Every call builds a new controller, choosing ParamType.Design when IsDesign is true and
        /// ParamType.Runtime otherwise; a null paramObject throws NullReferenceException here,
        /// inside the Run lambda.
        /// </summary>
        private static ITableAuthDefineController Controller(Ws.ParamObject paramObject)
        {
            return new TableAuthDefineController(paramObject.IsDesign ? ParamType.Design : ParamType.Runtime);
        }

        /// <summary>
        /// 新建一个数据表权限定义
        /// </summary>
        [WebMethod]
        public Ws.TableAuthorityDefine CreateTableAuthDefine(Ws.ParamObject paramObject)
        {
            // The controller is chosen inside the lambda, so it is made within Do rather than
            // before it.
            return Run(() => Controller(paramObject).CreateTableAuthDefine().ToWSTableAuthorityDefine());
        }

        /// <summary>
        /// 新建一组数据表权限定义
        /// </summary>
        [WebMethod]
        public Ws.TableAuthorityDefine[] CreateTableAuthDefines(Ws.ParamObject paramObject, int count)
        {
            return Run(() => Controller(paramObject).CreateTableAuthDefines(count).ToArray().ToWSTableAuthorityDefines());
        }

        /// <summary>
        /// 保存新的数据表权限定义
        /// </summary>
        [WebMethod]
        public void InsertTableAuthDefine(Ws.ParamObject paramObject, Ws.TableAuthorityDefine tableAuthDefine)
        {
            // The operation is void, so any value InsertTableAuthDefine yields is discarded.
            Run(() => Controller(paramObject).InsertTableAuthDefine(tableAuthDefine.ToDBTableAuthorityDefine()));
        }

        /// <summary>
        /// 保存一组新的数据表权限定义
        /// </summary>
        [WebMethod]
        public void InsertTableAuthDefines(Ws.ParamObject paramObject, Ws.TableAuthorityDefine[] tableAuthDefines)
        {
            // Each element is converted with Select before the array goes to the controller; a
            // null tableAuthDefines makes Select throw ArgumentNullException, and an empty array
            // is passed on as an empty array.
            Run(() => Controller(paramObject).InsertTableAuthDefines(tableAuthDefines.Select(d => d.ToDBTableAuthorityDefine()).ToArray()));
        }

        /// <summary>
        /// 更新数据表权限定义
        /// </summary>
        [WebMethod]
        public void UpdateTableAuthDefine(Ws.ParamObject paramObject, Ws.TableAuthorityDefine tableAuthDefine)
        {
            Run(() => Controller(paramObject).UpdateTableAuthDefine(tableAuthDefine.ToDBTableAuthorityDefine()));
        }

        /// <summary>
        /// 更新一组数据表权限定义
        /// </summary>
        [WebMethod]
        public void UpdateTableAuthDefines(Ws.ParamObject paramObject, Ws.TableAuthorityDefine[] tableAuthDefines)
        {
            Run(() => Controller(paramObject).UpdateTableAuthDefines(tableAuthDefines.Select(d => d.ToDBTableAuthorityDefine()).ToArray()));
        }

        /// <summary>
        /// 删除数据表权限定义
        /// </summary>
        [WebMethod]
        public void DeleteTableAuthDefine(Ws.ParamObject paramObject, int tableAuthDefineId)
        {
            Run(() => Controller(paramObject).DeleteTableAuthDefine(tableAuthDefineId));
        }

        /// <summary>
        /// 删除一组数据表权限定义
        /// </summary>
        [WebMethod]
        public void DeleteTableAuthDefines(Ws.ParamObject paramObject, int[] tableAuthDefineIds)
        {
            // tableAuthDefineIds goes to the controller unchanged, with no check for null or
            // duplicates here.
            Run(() => Controller(paramObject).DeleteTableAuthDefines(tableAuthDefineIds));
        }

        /// <summary>
        /// 按标识取数据表权限定义
        /// </summary>
        [WebMethod]
        public Ws.TableAuthorityDefine QueryTableAuthDefineById(Ws.ParamObject paramObject, int tableAuthDefineId)
        {
            return Run(() => Controller(paramObject).QueryTableAuthDefineById(tableAuthDefineId).ToWSTableAuthorityDefine());
        }

        /// <summary>
        /// 取全部数据表权限定义
        /// </summary>
        [WebMethod]
        public Ws.TableAuthorityDefine[] GetAllTableAuthDefines(Ws.ParamObject paramObject)
        {
            return Run(() => Controller(paramObject).GetAllTableAuthDefines().ToArray().ToWSTableAuthorityDefines());
        }

        /// <summary>
        /// 按标识取一组数据表权限定义
        /// </summary>
        [WebMethod]
        public Ws.TableAuthorityDefine[] GetTableAuthDefinesByIds(Ws.ParamObject paramObject, int[] tableAuthDefineIds)
        {
            return Run(() => Controller(paramObject).GetTableAuthDefinesByIds(tableAuthDefineIds).ToArray().ToWSTableAuthorityDefines());
        }

        /// <summary>
        /// Drops the context Do passes and returns the call's value unchanged.
        /// </summary>
        private T Run<T>(Func<T> call)
        {
            return Do(c => call());
        }

        /// <summary>
        /// Returns true only so that the lambda given to Do yields a value, as the one in
        /// Run&lt;T&gt; does; Do's result is then discarded.
        /// </summary>
        private void Run(Action call)
        {
            Do(c =>
            {
                call();
                return true;
            });
        }
    }
}
