/*
 * Serves formula variables, schemes, formulas and scripts over SOAP. Each web method converts its
 * arguments from the Ws types to the definition types, calls a controller made fresh for that
 * call, and converts the answer back. All of this work runs in a lambda handed to the inherited
 * Do, through one of four helpers. Run returns the value and lets an exception out. Result always
 * answers with a ReturnObject, catching a failure into HasErr and putting any returned value in
 * ErrMessage. Because the conversions sit inside the lambdas, a bad argument fails the same way as
 * a failing controller call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.DefinitionImpl.Formula.Variable;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula.Variable;
using Ws = CaltaFen.ROL.Client.Webservice.FormulaService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 公式服务（webservice/FormulaService.asmx）：客户端 FormulaService 代理所调用的服务端。公式变量的操作交给
    /// 公式变量的设计期控制器，公式方案、公式与公式脚本的操作交给公式的设计期控制器，公式的同步交给运行期控制器。
    /// 带调用参数的操作只有设计期控制器有，都交给它。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.FormulaService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class FormulaService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IFormulaVarDesignController Vars
        {
            // The getter builds a new controller on every read, so each Vars access in a lambda
            // gets its own instance, and no instance is shared between calls.
            get { return new FormulaVarDesignControllerImpl(); }
        }

        /// <summary>
        /// Likewise new on every read, so no state is kept from one web method call to the next; it
        /// covers schemes, formulas and scripts.
        /// </summary>
        private static IFormulaDefinitionsDesignController Controller
        {
            get { return new FormulaControllerDesignImpl(); }
        }

        /// <summary>
        /// Only the three Syn methods read this, so it is the one path to the runtime controller,
        /// reached through its extended interface.
        /// </summary>
        private static IFormulaDefinitionsControllerExtend Runtime
        {
            get { return new FormulaControllerImpl(); }
        }

        /// <summary>
        /// 新建一个公式变量定义（未保存）
        /// </summary>
        [WebMethod]
        public Ws.FormulaVarDefine CreateFormulaVarDefine()
        {
            // Uses Run, not Result: the new unsaved definition goes back as a Ws object, and an
            // exception leaving Do reaches the caller instead of becoming a ReturnObject.
            return Run(() => Vars.CreateFormulaVarDefine().ToWSFormulaVarDefine());
        }

        /// <summary>
        /// 删除某任务的全部公式变量，ErrMessage 带回删除条数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaVarsByTaskId(int taskId)
        {
            // Result picks its Func<object> overload when the call returns a value, so a count of
            // 3 comes back as HasErr false with ErrMessage "3".
            return Result(() => Vars.DeleteByTask(taskId));
        }

        /// <summary>
        /// 按ID删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaVarByVarId(int varId)
        {
            return Result(() => Vars.DeleteByVarId(varId));
        }

        /// <summary>
        /// 按变量代码和任务删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaVarByCodeNTaskId(string varCode, int taskId)
        {
            // Same controller method name as in DeleteFormulaVarDefine below, but this overload
            // takes the code and the task id rather than a definition.
            return Result(() => Vars.DeleteFormulaVar(varCode, taskId));
        }

        /// <summary>
        /// 删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaVarDefine(Ws.FormulaVarDefine formulaVar)
        {
            // The Ws definition is converted inside the lambda, so a failure while converting also
            // comes back as HasErr, just like a controller failure.
            return Result(() => Vars.DeleteFormulaVar(formulaVar.ToDBFormulaVarDefine()));
        }

        /// <summary>
        /// 批量删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaVarDefines(Ws.FormulaVarDefine[] formulaVars)
        {
            // ToDB turns the whole array into a list before DeleteFormulaVars runs; a null array
            // makes Select throw ArgumentNullException, which Result returns as HasErr with its
            // message.
            return Result(() => Vars.DeleteFormulaVars(ToDB(formulaVars)));
        }

        /// <summary>
        /// 取全部公式变量
        /// </summary>
        [WebMethod]
        public Ws.FormulaVarDefine[] GetAllFormulaVars()
        {
            // ToWS calls ToArray inside the lambda, so the whole result is read while the call is
            // still inside Do.
            return Run(() => ToWS(Vars.GetAllVars()));
        }

        /// <summary>
        /// 按变量代码和任务取公式变量
        /// </summary>
        [WebMethod]
        public Ws.FormulaVarDefine GetFormulaVarByVarCodeNTaskId(string varCode, int taskId)
        {
            return Run(() => Vars.GetVar(varCode, taskId).ToWSFormulaVarDefine());
        }

        /// <summary>
        /// 按变量代码取各任务的公式变量
        /// </summary>
        [WebMethod]
        public Ws.FormulaVarDefine[] GetAllFormulaVarsByVarCode(string varCode)
        {
            return Run(() => ToWS(Vars.GetVarByCode(varCode)));
        }

        /// <summary>
        /// 取某任务的全部公式变量
        /// </summary>
        [WebMethod]
        public Ws.FormulaVarDefine[] GetAllFormulaVarsByTaskId(int taskId)
        {
            return Run(() => ToWS(Vars.GetVarByTask(taskId)));
        }

        /// <summary>
        /// 保存新的公式变量
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormulaVarDefine(Ws.FormulaVarDefine formulaVar)
        {
            // ErrMessage holds whatever InsertFormulaVar returns, as text, or null when the Action
            // overload of Result is chosen because nothing is returned.
            return Result(() => Vars.InsertFormulaVar(formulaVar.ToDBFormulaVarDefine()));
        }

        /// <summary>
        /// 批量保存新的公式变量，ErrMessage 带回保存条数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormulaVarDefines(Ws.FormulaVarDefine[] formulaVars)
        {
            // Every Ws definition is converted before any is inserted, so a conversion failure
            // stops the batch before InsertFormulaVars is called.
            return Result(() => Vars.InsertFormulaVars(ToDB(formulaVars)));
        }

        /// <summary>
        /// 以给定的公式变量替换某任务的公式变量
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SaveFormulaVarDefinesInTask(int taskId, Ws.FormulaVarDefine[] formulaVars)
        {
            return Result(() => Vars.SaveFormulaVar(taskId, ToDB(formulaVars)));
        }

        /// <summary>
        /// 按ID取公式变量
        /// </summary>
        [WebMethod]
        public Ws.FormulaVarDefine GetFormulaVarByVarId(int varId)
        {
            return Run(() => Vars.GetVarById(varId).ToWSFormulaVarDefine());
        }

        /// <summary>
        /// 新建一个公式方案
        /// </summary>
        [WebMethod]
        public Ws.FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            return Run(() => Controller.CreateFormulaSchemeDefine().ToWSFormulaSchemeDefine());
        }

        /// <summary>
        /// 保存新的公式方案
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormulaSchemeDefine(Ws.FormulaSchemeDefine formulaSchemeDefine)
        {
            // Whatever InsertFormulaSchemeDefine returns reaches the client as ErrMessage text, or
            // null when it returns nothing.
            return Result(() => Controller.InsertFormulaSchemeDefine(formulaSchemeDefine.ToDBFormulaScheme()));
        }

        /// <summary>
        /// 更新公式方案
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFormulaSchemeDefine(Ws.FormulaSchemeDefine formulaSchemeDefine)
        {
            return Result(() => Controller.UpdateFormulaSchemeDefine(formulaSchemeDefine.ToDBFormulaScheme()));
        }

        /// <summary>
        /// 删除公式方案
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaSchemeDefine(int formulaSchemeID)
        {
            return Result(() => Controller.DeleteFormulaSchemeDefine(formulaSchemeID));
        }

        /// <summary>
        /// 交换两个公式方案的顺序
        /// </summary>
        [WebMethod]
        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            // Run(Action) sends nothing back, so the only sign of failure is an exception leaving
            // Do; no ReturnObject is built.
            Run(() => Controller.ExchangeFormulaSchemeOrder(orinFormulaSchemeID, targetFormulaSchemeID));
        }

        /// <summary>
        /// 按标识取公式方案
        /// </summary>
        [WebMethod]
        public Ws.FormulaSchemeDefine QueryFormulaSchemeDefineById(int formulaSchemeID)
        {
            return Run(() => Controller.QueryFormulaSchemeDefine(formulaSchemeID).ToWSFormulaSchemeDefine());
        }

        /// <summary>
        /// 取任务的全部公式方案
        /// </summary>
        [WebMethod]
        public Ws.FormulaSchemeDefine[] GetAllFormulaSchemeDefines(int taskID)
        {
            // Converted with Select and ToArray inline, because ToWS has no overload for scheme
            // definitions.
            return Run(() => Controller.GetAllFormulaSchemeDefines(taskID).Select(d => d.ToWSFormulaSchemeDefine()).ToArray());
        }

        /// <summary>
        /// 新建一个公式定义
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine CreateFormulaDefine()
        {
            return Run(() => Controller.CreateFormulaDefine().ToWsFormulaDefine());
        }

        /// <summary>
        /// 新建一组公式定义
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine[] CreateFormulaDefines(int count)
        {
            // count is passed straight to the controller; this method adds no check of its own on
            // zero or negative values.
            return Run(() => ToWS(Controller.CreateFormulaDefines(count)));
        }

        /// <summary>
        /// 保存新的公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormulaDefine(Ws.FormulaDefine formulaDefine)
        {
            return Result(() => Controller.InsertFormulaDefine(formulaDefine.ToDBFormula()));
        }

        /// <summary>
        /// 保存一组新的公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormulaDefines(Ws.FormulaDefine[] formulaDefines)
        {
            // The values the controller returns for the inserted formulas are joined with commas,
            // so two results 5 and 6 reach the client as ErrMessage "5,6".
            return Result(() => string.Join(",", Controller.InsertFormulaDefines(formulaDefines.ToDBFormulas())));
        }

        /// <summary>
        /// 更新公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFormulaDefine(Ws.FormulaDefine formulaDefine)
        {
            return Result(() => Controller.UpdateFormulaDefine(formulaDefine.ToDBFormula()));
        }

        /// <summary>
        /// 更新一组公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFormulaDefines(Ws.FormulaDefine[] formulaDefines)
        {
            return Result(() => Controller.UpdateFormulaDefines(formulaDefines.ToDBFormulas()));
        }

        /// <summary>
        /// 删除公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaDefine(int formulaID)
        {
            return Result(() => Controller.DeleteFormulaDefine(formulaID));
        }

        /// <summary>
        /// 删除一组公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaDefines(int[] formulaIds)
        {
            return Result(() => Controller.DeleteFormulaDefines(formulaIds));
        }

        /// <summary>
        /// 交换两个公式的顺序
        /// </summary>
        [WebMethod]
        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            Run(() => Controller.ExchangeFormulaOrder(orinFormulaID, targetFormulaID));
        }

        /// <summary>
        /// 按标识取公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine QueryFormulaDefineById(int formulaID)
        {
            return Run(() => Controller.QueryFormulaDefine(formulaID).ToWsFormulaDefine());
        }

        /// <summary>
        /// 按编码取方案中的公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine QueryFormulaInSchemeByCode(string formulaDefineCode, int schemeID)
        {
            // Searches by code within one scheme and returns one definition;
            // QueryFormulaDefineByCode below searches without a scheme and returns an array.
            return Run(() => Controller.FindFormulaDefineInScheme(formulaDefineCode, schemeID).ToWsFormulaDefine());
        }

        /// <summary>
        /// 按编码取公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine[] QueryFormulaDefineByCode(string formulaDefineCode)
        {
            return Run(() => ToWS(Controller.FindFormulaDefine(formulaDefineCode)));
        }

        /// <summary>
        /// 取方案的全部公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine[] GetAllFormulasInScheme(int formulaSchemeID)
        {
            return Run(() => ToWS(Controller.GetAllFormulasInScheme(formulaSchemeID)));
        }

        /// <summary>
        /// 取方案中表单的全部公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine[] GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            return Run(() => ToWS(Controller.GetAllFormulasInForm(formulaSchemeID, formID)));
        }

        /// <summary>
        /// 按一组编码取方案中的公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine[] FindFormulaDefinesInScheme(string[] formulaDefineCodes, int schemeID)
        {
            return Run(() => ToWS(Controller.FindFormulaDefinesInScheme(formulaDefineCodes, schemeID)));
        }

        /// <summary>
        /// 取方案中一组表单的全部公式
        /// </summary>
        [WebMethod]
        public Ws.FormulaDefine[] GetAllFormulasInForms(Ws.ParamObject paramObject, int formulaSchemeID, int[] formIDs)
        {
            return Run(() => ToWS(Controller.GetAllFormulasInForms(formulaSchemeID, formIDs)));
        }

        /// <summary>
        /// 删除表单的全部公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaDefinesByForm(Ws.ParamObject paramObject, int formId)
        {
            return Result(() => Controller.DeleteFormulaDefinesByForm(formId));
        }

        /// <summary>
        /// 删除方案中表单的全部公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaDefinesByFormInScheme(Ws.ParamObject paramObject, int formulaSchemeID, int formId)
        {
            return Result(() => Controller.DeleteFormulaDefinesByFormInScheme(formulaSchemeID, formId));
        }

        /// <summary>
        /// 删除方案的全部公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaDefinesByScheme(Ws.ParamObject paramObject, int formulaSchemeID)
        {
            return Result(() => Controller.DeleteFormulaDefinesByScheme(formulaSchemeID));
        }

        /// <summary>
        /// 删除任务的全部公式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormulaDefinesByTask(Ws.ParamObject paramObject, int taskId)
        {
            return Result(() => Controller.DeleteFormulaDefinesByTask(taskId));
        }

        /// <summary>
        /// 把方案中一组表单的公式同步到运行期
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SynFormulaDefinesByFormInScheme(int formulaSchemeID, int[] formIds)
        {
            // Synchronising goes through Runtime while editing goes through Controller; formIds is
            // passed on as given.
            return Result(() => Runtime.SynFormulaDefinesByFormInScheme(formulaSchemeID, formIds));
        }

        /// <summary>
        /// 把方案的公式同步到运行期
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SynFormulaDefinesByScheme(int formulaSchemeID)
        {
            return Result(() => Runtime.SynFormulaDefinesByScheme(formulaSchemeID));
        }

        /// <summary>
        /// 把任务的公式同步到运行期
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SynFormulaDefinesByTask(int taskId)
        {
            return Result(() => Runtime.SynFormulaDefinesByTask(taskId));
        }

        /// <summary>
        /// 取任务的公式脚本
        /// </summary>
        [WebMethod]
        public Ws.FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            return Run(() => Controller.GetFormulaScriptDefineByTaskId(taskId).ToWSFormulaScriptDefine());
        }

        /// <summary>
        /// 取全部公式脚本
        /// </summary>
        [WebMethod]
        public Ws.FormulaScriptDefine[] GetAllFormulaScriptDefines()
        {
            return Run(() => Controller.GetAllFormulaScriptDefines().Select(d => d.ToWSFormulaScriptDefine()).ToArray());
        }

        /// <summary>
        /// 保存新的公式脚本
        /// </summary>
        [WebMethod]
        public bool InsertFormulaScriptDefine(Ws.FormulaScriptDefine formulaScriptDefine)
        {
            // The controller's bool comes back directly through Run, so a failure shows up as an
            // exception, not as false or HasErr.
            return Run(() => Controller.InsertFormulaScriptDefine(formulaScriptDefine.ToDBFormulaScriptDefine()));
        }

        /// <summary>
        /// 删除任务的公式脚本
        /// </summary>
        [WebMethod]
        public bool DeleteFormulaScriptDefineByTaskId(int taskId)
        {
            return Run(() => Controller.DeleteFormulaScriptDefineByTaskId(taskId));
        }

        /// <summary>
        /// 更新公式脚本
        /// </summary>
        [WebMethod]
        public bool UpdateFormulaScriptDefine(Ws.FormulaScriptDefine formulaScriptDefine)
        {
            return Run(() => Controller.UpdateFormulaScriptDefine(formulaScriptDefine.ToDBFormulaScriptDefine()));
        }

        /// <summary>
        /// 编译检查任务的公式脚本，返回编译错误
        /// </summary>
        [WebMethod]
        public Ws.CompilerError[] CheckScript(int taskId, string script)
        {
            // ToArray reads the controller's errors before TransferCopy.CopyAll turns them into
            // Ws.CompilerError items.
            return Run(() => TransferCopy.CopyAll<Ws.CompilerError>(Controller.CheckScript(taskId, script).ToArray()));
        }

        /// <summary>
        /// 把公式脚本同步到运行期
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SynchronousScript(Ws.FormulaScriptDefine formulaScriptDefine)
        {
            // The controller answers with its own return object, which TransferCopy.Copy turns
            // into Ws.ReturnObject; because Run is used rather than Result, an exception is not
            // folded into HasErr.
            return Run(() => TransferCopy.Copy<Ws.ReturnObject>(Controller.SynchronousScript(formulaScriptDefine.ToDBFormulaScriptDefine())));
        }

        /// <summary>
        /// Shared conversion for formula lists: ToArray forces the sequence to be read at once, and
        /// a null sequence makes Select throw ArgumentNullException.
        /// </summary>
        private static Ws.FormulaDefine[] ToWS(IEnumerable<FormulaDefine> defines)
        {
            return defines.Select(d => d.ToWsFormulaDefine()).ToArray();
        }

        private static Ws.FormulaVarDefine[] ToWS(IEnumerable<FormulaVarDefine> defines)
        {
            return defines.Select(d => d.ToWSFormulaVarDefine()).ToArray();
        }

        /// <summary>
        /// Gives a List rather than an array, the form in which the batch methods of the variable
        /// controller are handed their input here.
        /// </summary>
        private static List<FormulaVarDefine> ToDB(IEnumerable<Ws.FormulaVarDefine> defines)
        {
            return defines.Select(d => d.ToDBFormulaVarDefine()).ToList();
        }

        /// <summary>
        /// Do passes a context to its delegate, which the wrapped call ignores; no exception is
        /// caught here.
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
            // The try covers Do as well as the call, so an exception thrown by Do itself also
            // becomes HasErr.
            try
            {
                object value = Do(c => call());
                // A null value gives a null ErrMessage; any other value is sent as its ToString
                // text, with HasErr left false.
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Only the message is kept; the exception type and stack trace are not returned to
                // the client.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        /// <summary>
        /// Lets a void call share the same reply: the wrapper returns null, so ErrMessage stays
        /// null on success.
        /// </summary>
        private Ws.ReturnObject Result(Action call)
        {
            return Result(() =>
            {
                call();
                return null;
            });
        }

        /// <summary>
        /// Wraps a void call as a function returning true because Do takes a function; the true is
        /// then discarded.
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
