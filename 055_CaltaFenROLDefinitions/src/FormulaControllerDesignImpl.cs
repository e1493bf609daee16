/*
 * Design-time controller for formula schemes, formulas and task scripts. Data work goes to a
 * FormulaDAO, and form lookups go to a FormDAO; the constructor builds both for ParamType.Design.
 * The Create methods only build objects and give them the next sequence ID, without saving them.
 * Insert and Update run CheckAndComplete before writing, and scheme inserts also reject an ID that
 * already exists. Batch methods loop over the single-item methods with no rollback here, and
 * GetAllFormulasInForm merges formulas from shared schemes. Script checking compiles in memory,
 * and script sync is passed to the runtime controller, whose result code is turned into a
 * ReturnObject.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace CaltaFen.ROL.Definitions
{
   internal class FormulaControllerDesignImpl:IFormulaDefinitionsDesignController
    {
        /// <summary>
        /// Handles persistence for formulas, schemes and scripts; every method except the form
        /// lookups in GetAllFormulasInForm and FormulaBelongFormIsExist goes through this field.
        /// </summary>
        private FormulaDAO m_Dao;

        /// <summary>
        /// 窗体数据访问
        /// </summary>
        private FormDAO m_FormDao;

        #region Construction & Destruction
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormulaControllerDesignImpl()
        {
            // Both data-access objects get ParamType.Design, so this controller reads and writes
            // with design parameters rather than runtime ones.
            m_Dao = new FormulaDAO(ParamType.Design);
            m_FormDao = new FormDAO(ParamType.Design);
        }
        #endregion

        #region 公式方案
        /// <summary>
        /// 构建CaltaFen.ROL.FormulaSchemeDefine对象
        /// </summary>
        /// <returns>创建的CaltaFen.ROL.FormulaSchemeDefine对象</returns>
        /// <remarks>创建的对象不会被持久化保持</remarks>
        public FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            FormulaSchemeDefine define = new FormulaSchemeDefine();
            // The ID is taken from the T_ORG_FORMULASCHEME sequence when the object is built, so
            // the caller knows it before InsertFormulaSchemeDefine runs.
            define.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.T_ORG_FORMULASCHEME);

            return define;
        }

        /// <summary>
        /// 插入公式方案
        /// </summary>
        /// <param name="formulaSchemeDefine">公式方案定义对象</param>
        /// <returns>返回公式方案ID</returns>
        /// <exception cref="CaltaFen.ROL.FormulaSchemeInsertException">如果公式方案存在</exception>
        public int InsertFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            // CheckAndComplete runs first, so the duplicate check and the insert both see the
            // completed object.
            formulaSchemeDefine.CheckAndComplete();
            // Throws FormulaSchemeInsertException when a scheme with this ID is already stored;
            // because it runs before AddFormulaScheme, nothing is written for a duplicate.
            FormulaSchemeIsExist(formulaSchemeDefine);
            return m_Dao.AddFormulaScheme(formulaSchemeDefine);
        }

        /// <summary>
        /// 更新公式方案定义
        /// </summary>
        /// <param name="formulaSchemeDefine">原公式方案定义</param>
        public void UpdateFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            // Unlike insert, no existence check is done here; the object is completed and passed
            // straight to the data access.
            formulaSchemeDefine.CheckAndComplete();
            m_Dao.UpdateFormulaScheme(formulaSchemeDefine);
        }

        /// <summary>
        /// 删除公式方案
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        public void DeleteFormulaSchemeDefine(int formulaSchemeID)
        {

            // If the ID is not found, the lookup gives null and the next line throws
            // NullReferenceException before anything is deleted.
            FormulaSchemeDefine formulaSchemeDefine = m_Dao.GetFormulaSchemeByID(formulaSchemeID);
            List<FormulaDefine> formulaDefines = m_Dao.GetFormulasBySchemeID(formulaSchemeDefine.ID);

            // Each formula of the scheme is deleted one at a time before the scheme itself, so no
            // formula is left pointing at a removed scheme if all calls succeed.
            foreach (FormulaDefine define in formulaDefines)
            {
                m_Dao.DelFormula(define);
            }

            m_Dao.DelFormulaScheme(formulaSchemeDefine);

        }

        /// <summary>
        /// 交换公式方案样式的顺序
        /// </summary>
        /// <remarks>
        /// 将原公式方案的顺序被交换到目标公式方案中
        /// </remarks>
        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            // Both schemes are loaded by ID, and the data access then swaps their order; the
            // original one takes the target's position and the target takes the original's.
            FormulaSchemeDefine orinFormulaScheme = m_Dao.GetFormulaSchemeByID(orinFormulaSchemeID);
            FormulaSchemeDefine targetFormulaScheme = m_Dao.GetFormulaSchemeByID(targetFormulaSchemeID);
            m_Dao.SwapFormulaScheme(orinFormulaScheme, targetFormulaScheme);
        }

        /// <summary>
        /// 查询定义的公式方案
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        /// <returns>存在则返回CaltaFen.ROL.FormulaSchemeDefine,否则返回null</returns>
        public FormulaSchemeDefine QueryFormulaSchemeDefine(int formulaSchemeID)
        {
            return m_Dao.GetFormulaSchemeByID(formulaSchemeID);
        }

        /// <summary>
        /// 获取定义的任务的所有公式方案
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>查询到的公式方案集合</returns>
        public List<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID)
        {
            return m_Dao.GetFormulaSchemeInTask(taskID);
        }
        #endregion
        #region 公式
        /// <summary>
        /// 构建CaltaFen.ROL.FormulaDefine对象
        /// </summary>
        /// <returns>创建的CaltaFen.ROL.FormulaDefine对象</returns>
        /// <remarks>创建的对象不会被持久化保持</remarks>
        public FormulaDefine CreateFormulaDefine()
        {
            FormulaDefine define = new FormulaDefine();
            // The formula ID comes from the T_ORG_FORMULA sequence, separate from the scheme
            // sequence.
            define.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.T_ORG_FORMULA);

            return define;
        }

        /// <summary>
        /// 插入定义的公式
        /// </summary>
        /// <param name="formulaDefine">公式定义</param>
        /// <returns>公式定义ID</returns>
        /// <exception cref="CaltaFen.ROL.FormulaInsertException">如果公式对象信息被认为有误</exception>
        public int InsertFormulaDefine(FormulaDefine formulaDefine)
        {
            // Only CheckAndComplete guards this insert; no duplicate-ID lookup is made, unlike the
            // scheme insert.
            formulaDefine.CheckAndComplete();
            return m_Dao.AddFormula(formulaDefine);
        }

        /// <summary>
        /// 更新定义的公式
        /// </summary>
        /// <param name="formulaDefine">公式定义</param>
        /// <exception cref="CaltaFen.ROL.FormulaUpdateException"></exception>
        /// <exception cref="CaltaFen.ROL.FormulaNotExistException">如果公式不存在</exception>
        public void UpdateFormulaDefine(FormulaDefine formulaDefine)
        {
            formulaDefine.CheckAndComplete();
            m_Dao.UpdateFormula(formulaDefine);
        }

        /// <summary>
        /// 根据ID删除定义的公式
        /// </summary>
        /// <param name="formulaID">公式ID</param>
        /// <exception>CaltaFen.ROL.FormulaDeleteException</exception>
        /// <exception>CaltaFen.ROL.FormulaNotExistException</exception>
        public void DeleteFormulaDefine(int formulaID)
        {
            // Deletes by ID directly, without loading the formula first.
            m_Dao.DelFormulaById(formulaID);
        }

        /// <summary>
        /// 交换公式的顺序
        /// </summary>
        /// <param name="orinFormulaID">原始的公式ID</param>
        /// <param name="targetFormulaID">要被交换到的目标公式ID</param>
        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            // Same pattern as the scheme swap: both formulas are loaded by ID and the data access
            // exchanges their order.
            FormulaDefine orinFormula = m_Dao.GetFormulaByID(orinFormulaID);
            FormulaDefine targetFormula = m_Dao.GetFormulaByID(targetFormulaID);
            m_Dao.SwapFormula(orinFormula, targetFormula);
        }

        /// <summary>
        /// 根据ID查询公式定义
        /// </summary>
        /// <param name="formulaID"></param>
        /// <returns></returns>
        public FormulaDefine QueryFormulaDefine(int formulaID)
        {
            return m_Dao.GetFormulaByID(formulaID);
        }

        /// <summary>
        /// 根据指定的公式编码查找公式，公式编码是公式的关键值
        /// </summary>
        /// <param name="formulaDefineCode"></param>
        /// <returns></returns>
        public List<FormulaDefine> FindFormulaDefine(string formulaDefineCode)
        {
            // Searches by code alone and returns a list, so every match in every scheme comes
            // back.
            return m_Dao.GetFormulaByCode(formulaDefineCode);
        }

        /// <summary>
        /// Narrows the code lookup to one scheme and returns a single define instead of a list.
        /// </summary>
        public FormulaDefine FindFormulaDefineInScheme(string formulaDefineCode, int schemeID)
        {
            return m_Dao.GetFormulaByCode(formulaDefineCode, schemeID);
        }


        /// <summary>
        /// 获取某一方案下的所有公式
        /// </summary>
        public List<FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID)
        {
            return m_Dao.GetFormulasBySchemeID(formulaSchemeID);
        }

        /// <summary>
        /// Returns the formulas of one form. In the shared case it gathers the form's formulas
        /// across all auto-executing schemes; otherwise it gathers them only for the given scheme.
        /// </summary>
        public List<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            List<FormulaDefine> ret = new List<FormulaDefine>();

            // Either lookup may return null; the shared branch is taken only when both are
            // present.
            FormDefine form = m_FormDao.QueryFormById(formID);
            FormulaSchemeDefine formulaScheme = m_Dao.GetFormulaSchemeByID(formulaSchemeID);
            
                ///方案所属表单=指定的表单且该表单设置公式共享，并且是自动测算的公式方案，则获取表单全部方案及其共享方案的公式
            if (form != null && form.TaskId == 0 && form.FormulaShare && formulaScheme != null && formulaScheme.AutoExecute)
            {
                // Example: form 7 has TaskId 0 and FormulaShare, and scheme 3 auto-executes. The
                // result starts with GetFormulaInForm(0, 7), then adds GetFormulaInForm(s, 7) for
                // each auto-executing scheme s, say 3 and 5. No duplicates are removed.
                List<FormulaDefine> defines = m_Dao.GetFormulaInForm(0, formID);
                ret.AddRange(defines);
                // Every stored scheme is scanned, not only those of the requested scheme's task.
                List<FormulaSchemeDefine> formulaSchemeList = m_Dao.GetAllFormulaScheme();

                foreach (FormulaSchemeDefine _value in formulaSchemeList)
                {
                    if (_value.AutoExecute) //只获取自动测算的共享公式
                    {
                        List<FormulaDefine> _defines = m_Dao.GetFormulaInForm(_value.ID, formID);
                        ret.AddRange(_defines);
                    }
                }
            }
            else
            {
                // Outside the shared case, the list from the data access replaces the empty list
                // built above.
                ret = m_Dao.GetFormulaInForm(formulaSchemeID, formID);
            }
            return ret;
        }
        #endregion

        #region 验证是否存在
        /// <summary>
        /// Throws FormulaInsertException when a formula with the same ID is already stored.
        /// </summary>
        private void FormulaIsExist(FormulaDefine formulaDefine)
        {

            FormulaDefine FoundFormulaDefineByCode = m_Dao.GetFormulaByCode(formulaDefine.Code, formulaDefine.SchemeID);

            FormulaDefine FoundFormulaDefineByID = m_Dao.GetFormulaByID(formulaDefine.ID);

            if (FoundFormulaDefineByID != null)
                throw new FormulaInsertException(ResourceRefConst.formulaInsertExceptionIDExist);
        }

        /// <summary>
        /// Scheme counterpart used by InsertFormulaSchemeDefine; it throws
        /// FormulaSchemeInsertException when the ID is already taken.
        /// </summary>
        private void FormulaSchemeIsExist(FormulaSchemeDefine formulaSchemeDefine)
        {
            FormulaSchemeDefine FoundFormulaSchemeDefinebyID = m_Dao.GetFormulaSchemeByID(formulaSchemeDefine.ID);

            if (FoundFormulaSchemeDefinebyID != null)
                throw new FormulaSchemeInsertException(ResourceRefConst.formulaSchemeInsertExceptionIdExist);
        }


        #endregion

        /// <param name="schemeID"></param>
        /// <returns></returns>
        public bool FormulaInSchemeValidCheck(int schemeID)
        {
            List<FormulaDefine> allFormulaInScheme = m_Dao.GetFormulasBySchemeID(schemeID);

            foreach (FormulaDefine define in allFormulaInScheme)
            {
                continue;
            }

            return true;
        }

        /// <summary>
        /// A FormID below 1 is treated as no form and passes; otherwise the form must exist, or
        /// FormulaCheckException is thrown.
        /// </summary>
        private void FormulaBelongFormIsExist(FormulaDefine formulaDefine)
        {
            if(formulaDefine.FormID<1)return;

            if (m_FormDao.QueryFormById(formulaDefine.FormID) == null)
                throw new FormulaCheckException(ResourceRefConst.formulaCheckFormNotExist);
        }

        /// <param name="schemeID"></param>
        /// <returns></returns>
        public bool CompileFormulaAndCreateConnection(int schemeID)
        {
            List<FormulaDefine> allFormulaInScheme = m_Dao.GetFormulasBySchemeID(schemeID);


            return true;
        }

        /// <summary>
        /// 复制公式作为指定的表单
        /// </summary>
        /// <param name="schemeID"></param>
        /// <param name="formID"></param>
        public void CopyFormulaAsForm(int schemeID, int formID)
        {
            // Uses GetAllFormulasInForm, so in the shared case formulas from other auto-executing
            // schemes are copied too.
            List<FormulaDefine> formulas = GetAllFormulasInForm(schemeID, formID);

            foreach (FormulaDefine _define in formulas)
            {
                // The fetched objects are changed in place: each gets the target form and ID 0,
                // then goes through InsertFormulaDefine, and the returned IDs are not kept.
                _define.FormID = formID;
                _define.ID = 0;
                InsertFormulaDefine(_define);
            }
        }

        #region IFormulaControllerDesign 成员


        /// <summary>
        /// The returned IDs follow the order of the input array; an exception stops the loop, and
        /// inserts already made stay made.
        /// </summary>
        public List<int> InsertFormulaDefines(FormulaDefine[] formulaDefines)
        {
            List<int> ids = new List<int>();

            for (int i = 0; i < formulaDefines.Length; i++)
            {
                ids.Add(InsertFormulaDefine(formulaDefines[i]));
            }

            return ids;
        }

        /// <summary>
        /// Updates run in array order, and an exception stops the loop after the earlier updates.
        /// </summary>
        public void UpdateFormulaDefines(FormulaDefine[] formulaDefines)
        {
            for (int i = 0; i < formulaDefines.Length; i++)
            {
                UpdateFormulaDefine(formulaDefines[i]);
            }
        }

        /// <summary>
        /// Each ID goes through DeleteFormulaDefine in order; an exception stops the loop after the
        /// earlier deletes.
        /// </summary>
        public void DeleteFormulaDefines(int[] formulaIds)
        {
            for (int i = 0; i < formulaIds.Length; i++)
            {
                DeleteFormulaDefine(formulaIds[i]);
            }
        }


        /// <summary>
        /// A count of 0 or less gives an empty list; otherwise each define gets its own sequence ID
        /// and none are saved.
        /// </summary>
        public List<FormulaDefine> CreateFormulaDefines(int count)
        {

            List<FormulaDefine> formulaDefines = new List<FormulaDefine>();

            for (int i = 0; i < count; i++)
            {
                formulaDefines.Add(CreateFormulaDefine());
            }

            return formulaDefines;

        }

        /// <summary>
        /// Entry i of the result is the lookup for code i in the given scheme, so the list stays
        /// aligned with the input array.
        /// </summary>
        public List<FormulaDefine> FindFormulaDefinesInScheme(string[] formulaDefineCodes, int schemeID)
        {

            List<FormulaDefine> formulaDefines = new List<FormulaDefine>();

            for (int i = 0; i < formulaDefineCodes.Length; i++)
            {
                formulaDefines.Add(FindFormulaDefineInScheme(formulaDefineCodes[i], schemeID));
            }

            return formulaDefines;
        }

        /// <summary>
        /// Fetches the formulas for several forms in one data-access call, without the
        /// shared-scheme merge done in GetAllFormulasInForm.
        /// </summary>
        public List<FormulaDefine> GetAllFormulasInForms(int formulaSchemeID, int[] formIDs)
        {
            return m_Dao.GetFormulaInForms(formulaSchemeID, formIDs);
        }

        public void DeleteFormulaDefinesByForm(int formId)
        {
            m_Dao.DeleteFormulaDefinesByForm(formId);
        }

        public void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId)
        {
            m_Dao.DeleteFormulaDefinesByFormInScheme(formulaSchemeID, formId);
        }

        public void DeleteFormulaDefinesByScheme(int formulaSchemeID)
        {
            m_Dao.DeleteFormulaDefinesByScheme(formulaSchemeID);
        }

        /// <summary>
        /// For each scheme of the task, its formulas are deleted first and then the scheme itself,
        /// so the task's schemes are removed as well as its formulas.
        /// </summary>
        public void DeleteFormulaDefinesByTask(int taskId)
        {
            List<FormulaSchemeDefine> formulaSchemeList = GetAllFormulaSchemeDefines(taskId);
            foreach (FormulaSchemeDefine form in formulaSchemeList)
            {
                m_Dao.DeleteFormulaDefinesByScheme(form.ID);
                m_Dao.DelFormulaScheme(form);
            }

        }

        /// <summary>
        /// Returns every stored formula, not filtered by scheme or form.
        /// </summary>
        public List<FormulaDefine> GetAllFormulas()
        {
            return m_Dao.GetAllFormulas();
        }

        /// <summary>
        /// Returns every stored scheme, not filtered by task.
        /// </summary>
        public List<FormulaSchemeDefine> GetAllFormulaSchemes()
        {
            return m_Dao.GetAllFormulaSchemes();
        }

        #endregion

        #region IFormulaControllerDesign 成员


        public List<FormulaScriptDefine> GetAllFormulaScriptDefines()
        {
            return m_Dao.GetAllFormulaScriptDefines();
        }

        /// <summary>
        /// Looks up the script definition by task ID.
        /// </summary>
        public FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            return m_Dao.GetFormulaScriptDefine(taskId);
        }

        public bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            // Passes the script definition to the data access and returns its success flag as it
            // is.
            return m_Dao.InsertFormulaEcriptDefine(formulaScriptDefine);
        }

        public bool DeleteFormulaScriptDefineByTaskId(int taskId)
        {
            return m_Dao.DeleteFormulaScriptDefineByTaskId(taskId);
        }

        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            return m_Dao.UpdateFormulaScriptDefine(formulaScriptDefine);
        }

        public FormulaScriptDefine CreateFormulaScriptDefine()
        {
            // The data access builds the script definition itself, unlike the formula objects,
            // which get their IDs from a sequence here.
            return m_Dao.CreateFormulaScriptDefine();
        }

        /// <summary>
        /// 检查脚本：在内存中编译任务的脚本（不写程序集文件、不注册），返回编译错误（编译通过时为空）
        /// </summary>
        public List<CompilerError> CheckScript(int taskId, string script)
        {
            // An empty list means the script compiled without errors.
            List<CompilerError> errors = new List<CompilerError>();
            CaltaFen.ROL.ScriptProvider.ScriptCompilerProvide provide =
                new CaltaFen.ROL.ScriptProvider.ScriptCompilerProvide("Script_" + taskId, script);
            try
            {
                // Compile failures are caught only as InvalidOperationException; any other
                // exception type reaches the caller.
                provide.GetScriptComiler().BuildScript(null, provide.ScriptText, false, true);
            }
            catch (System.InvalidOperationException ex)
            {
                // Each non-empty line of the message becomes one error. Because empty entries are
                // removed, "a\r\nb" gives exactly two errors, "a" and "b".
                foreach (string line in ex.Message.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only the text is kept: the file name and error number are empty, and line
                    // and column are 0, so error positions are not given.
                    errors.Add(new CompilerError(string.Empty, 0, 0, string.Empty, line));
                }
            }
            return errors;
        }

        /// <summary>
        /// 执行脚本：把脚本同步到运行期（保存并刷新运行期缓存）
        /// </summary>
        public ReturnObject SynchronousScript(FormulaScriptDefine formulaScriptDefine)
        {
            // A new manager instance is created for each call, and its runtime controller returns
            // an integer result code.
            int result = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().SynchronousScript(formulaScriptDefine);
            ReturnObject returnObject = new ReturnObject();
            // Any non-zero result counts as an error; a result of 0 leaves ErrMessage unset.
            returnObject.HasErr = result != 0;
            // Code 9999 gets a message saying the task the script belongs to does not exist; every
            // other non-zero code gets a general sync-failure message.
            if (result == 9999)
            {
                returnObject.ErrMessage = "脚本所属的任务不存在";
            }
            else if (result != 0)
            {
                returnObject.ErrMessage = "脚本同步失败";
            }
            return returnObject;
        }


        #endregion
    }
}
