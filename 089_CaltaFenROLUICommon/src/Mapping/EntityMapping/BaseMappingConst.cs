/*
 * Base class for the mapping windows' settings and shared operations, and holder of three static
 * instances exposed as EntityMappingConst, FormMappingConst and FormulaMappingConst. Subclasses
 * supply names, URLs, the session key and the INI section through overridable properties. They
 * also fill in the hooks GetCheckInfo, IsExist and GetErrorInfo that the line-by-line mapping-file
 * check calls after IniReader has validated the stream. Many operations read names through
 * BaseMapConst, which the base class leaves throwing, so they work only on a subclass instance.
 * Mapping data lives in the ASP.NET session under SessionSource; the methods read it there, delete
 * rows from it, save it through MappingTableGridModel, or write its non-empty pairs to an INI file
 * or stream under IniSection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Model;
using System.Linq;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    /// <summary>
    /// 基础映射转换器
    /// </summary>
    public class BaseMappingConst
    {
        /// <summary>
        /// 实体映射的常量实例对象
        /// </summary>
        private static EntityMappingConst _entityMappingConst = new EntityMappingConst();

        /// <summary>
        /// 报表字段映射的常量实例对象
        /// </summary>
        private static FormMappingConst _formMappingConst = new FormMappingConst();

        /// <summary>
        /// 报表公式映射的常量实例对象
        /// </summary>
        private static FormulaMappingConst _formulaMappingConst = new FormulaMappingConst();

        /// <summary>
        /// 获取或设置总的模型名称
        /// </summary>
        public virtual string ModelName { get; set; }

        /// <summary>
        /// 获取基础的映射URL
        /// </summary>
        public virtual string BaseUrl { get; protected set; }

        /// <summary>
        /// 获取ASCX所对应脚本的JS模型名称
        /// </summary>
        public virtual string ClientModelName { get; protected set; }

        /// <summary>
        /// 获取映射窗口组件的类型
        /// </summary>
        public virtual string Type { get; protected set; }

        /// <summary>
        /// 获取映射窗口组件数据网格的标题栏的项
        /// </summary>
        /// <remarks>
        /// <para>使用**,**,**的格式（英文的逗号），**表示具体的值</para>
        /// </remarks>
        public virtual string[] GridTitle { get; protected set; }

        /// <summary>
        /// <para>获取或设置映射窗口的数据在session中的变量标识</para>
        /// </summary>
        public virtual string SessionSource { get; protected set; }

        /// <summary>
        /// <para>获取或设置INI文件中在那个段中对应的小节</para>
        /// </summary>
        public virtual string IniSection { get; protected set; }

        /// <summary>
        /// <para>获取用于容纳映射窗口的控件URL</para>
        /// </summary>
        public virtual string CtrlPageName { get; protected set; }

        /// <summary>
        /// <para>获取数据表网格的名字</para>
        /// </summary>
        /// <returns>返回客户端数据网格的名字</returns>
        public virtual string GetTableGridName()
        {
            // For EntityMappingConst, whose ModelName is "EntityMapping", this gives
            // "GridEntityMapping".
            return "Grid" + ModelName;
        }

        /// <summary>
        /// <para>获取文件的URL</para>
        /// </summary>
        /// <returns>返回相对于Web根目录的地址</returns>
        public virtual string GetEntityMappingUrl()
        {
            // The two parts are joined with no separator, so BaseUrl must end with '/'; the entity
            // subclass yields "~/Modules/Common/Mapping/EntityMapping/EntityMapping.ascx".
            return BaseUrl + CtrlPageName;
        }

        /// <summary>
        /// <para>获取title</para>
        /// </summary>
        /// <param name="titleMap">标题集合</param>
        /// <param name="key">传入的关键项</param>
        /// <returns>返回关键项对应的标题</returns>
        public virtual string GetTitle(object titleMap, object key)
        {
            // The base class has no title lookup; a subclass such as EntityMappingConst overrides
            // this together with IsKeyInTitleMap and InitKeyTitleMapping.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 发现指定的关键字在标题映射表里
        /// </summary>
        /// <param name="titleMap">标题集合</param>
        /// <param name="key">关键项</param>
        /// <returns>存在，返回true，不存在返回false</returns>
        public virtual bool IsKeyInTitleMap(object titleMap, object key)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// 通过监测初始化参数获取值和标题的映射的集合类型。
        /// </summary>
        /// <param name="initParam">初始化的参数</param>
        /// <param name="rolContext">ROL的上下文，不允许为空</param>
        /// <returns>值和标题的映射的集合类型</returns>
        public virtual object InitKeyTitleMapping(object initParam, IContext rolContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 销毁值和标题的数据
        /// </summary>
        /// <param name="keyTitleMappingObj">值和标题映射的集合数据表</param>
        public static void DisposeKeyTitleMapping(Object keyTitleMappingObj)
        {
            // Only an IDataTable is disposed; for any other value nothing is released.
            if (keyTitleMappingObj is IDataTable)
                ((IDataTable)keyTitleMappingObj).Dispose();
            else
                keyTitleMappingObj = null;
        }

        /// <summary>
        /// 基础的常量实例对象
        /// </summary>
        protected virtual BaseMappingConst BaseMapConst
        {
            // Each subclass returns its own shared static instance; methods below that read
            // ModelName, IniSection or the session data through this property throw
            // NotSupportedException when called on a plain BaseMappingConst.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 获取分页读取的行数
        /// </summary>
        /// <returns>返回限制分页的每页显示的行数</returns>
        public virtual int GetPageCount()
        {
            // Fixed page size of 20 rows unless a subclass overrides it.
            return 20;
        }

        /// <summary>
        /// 检查映射文件，并绑定数据。
        /// </summary>
        /// <param name="reader">映射文件流</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="isMappingFile">是否为映射文件</param>
        /// <param name="errorMsg">错误消息</param>
        /// <returns>满足绑定映射要求的对象。当参数isMappingFile或isLegal为false，则返回非映射文件或者返回不合法的数据</returns>
        public virtual object CheckMappingFile(StreamReader reader, int taskId, IContext rolContext,
            out bool isMappingFile, out string errorMsg)
        {
            string checkInfo = string.Empty;
            List<object> eachLine = null;
            isMappingFile = true;
            errorMsg = string.Empty;
            // IniReader first checks the stream's INI syntax and splits it into parsed entries; on
            // failure its message becomes errorMsg, null is returned and no content check runs.
            if (!IniReader.CheckIniFileRight(reader, out checkInfo, out eachLine))
            {
                isMappingFile = false;
                errorMsg = checkInfo;
                return null;
            }
            // isMappingFile is passed through as isLegal, so after a successful parse it reports
            // whether the content check found no errors rather than whether the stream was an INI
            // file.
            return CheckMappingFile(eachLine, taskId, rolContext, out isMappingFile, out errorMsg);
        }

        /// <summary>
        /// 检查每一行并返回满足绑定映射的对象
        /// </summary>
        /// <param name="eachLine">映射文件中每一行对应的键值对表</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL的上下文</param>
        /// <param name="isLegal">检查的结果，是否合法</param>
        /// <param name="errorMsg">无效或不合法的错误信息</param>
        /// <returns>返回满足绑定映射的对象</returns>
        protected virtual object CheckMappingFile(List<object> eachLine, int taskId,
            IContext rolContext, out bool isLegal, out string errorMsg)
        {
            // Pairs are tracked in leftUnitDic (key to value) and in rightUnitDic (value to key),
            // so a value used twice is found by a dictionary lookup just like a repeated key.
            isLegal = true;
            errorMsg = string.Empty;

            #region 定义返回结果和必要的变量

            // 左边的等式
            Dictionary<string, string> leftUnitDic = new Dictionary<string, string>(eachLine.Count);

            // 右端的等式
            Dictionary<string, string> rightUnitDic = new Dictionary<string, string>(eachLine.Count);

            // 左边的等式重复
            List<IniIndex> eqRepeat = new List<IniIndex>();

            // 右边的等式重复
            List<IniIndex> asRepeat = new List<IniIndex>();

            // 待审查的无效内容
            HashSet<string> unexamined = new HashSet<string>();

            // 无效的等式
            List<IniIndex> unsuitable = new List<IniIndex>();

            // 重复的节点名
            HashSet<string> repeatedSec = new HashSet<string>();

            // 拼接错误信息
            StringBuilder errorMessage = new StringBuilder(255);

            // Counts every entry of eachLine, sections included, starting at 1; this number is
            // what the error messages report as the row.
            int rowIndex = 0;

            #endregion

            #region 获取任务定义以及错误提示

            // 获取任务名
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().
                QueryTaskDefine(taskId);

            // 获取检查信息的集合
            object infos = GetCheckInfo(taskId, rolContext);

            // 跟据对应的情况获取错误提示
            string errorInfo = GetErrorInfo();

            #endregion

            #region 检查配置文件的合法性

            // Entries are classified in order, so the first occurrence of a key or value is
            // accepted and later ones are reported. Example with lines A=X, B=X, A=Y, C=Z where C
            // is unknown: row 1 is accepted, row 2 is a value repeat, row 3 a key repeat, row 4
            // unsuitable.
            foreach (object idleObj in eachLine)
            {
                rowIndex++;

                // 每一行是一个等式
                if (idleObj is IniIdles)
                {
                    // For a key=value line the checks run in a fixed order: repeated key, repeated
                    // value, key already found unknown, then lookup through IsExist; only a line
                    // passing all four enters both dictionaries.
                    IniIdles idles = (IniIdles)idleObj;
                    string key = idles.Key;
                    string value = idles.Value;

                    // 在左边等式出现重复
                    if (leftUnitDic.ContainsKey(key))
                    {
                        // The key was already accepted; this line is recorded, and later the
                        // accepted pair for the key is dropped as well.
                        IniIndex i2 = new IniIndex(idles, rowIndex);
                        eqRepeat.Add(i2);
                    }
                        // 在右边等式出现重复
                    else if (rightUnitDic.ContainsKey(value))
                    {
                        // The key is new but its value is already mapped by an earlier accepted
                        // line.
                        IniIndex i1 = new IniIndex(idles, rowIndex);
                        asRepeat.Add(i1);
                    }
                        // 在无效的行表出现重复
                    else if (unexamined.Contains(key))
                    {
                        // A key already rejected as unknown is reported again without asking
                        // IsExist a second time.
                        IniIndex i3 = new IniIndex(idles, rowIndex);
                        unsuitable.Add(i3);
                    }
                        // 单位表内不存在
                    else if (!IsExist(infos, key))
                    {
                        // Calls the subclass hook against the data from GetCheckInfo; remembering
                        // the key in unexamined sends repeats of it to the branch above.
                        IniIndex i4 = new IniIndex(idles, rowIndex);
                        unsuitable.Add(i4);
                        unexamined.Add(key);
                    }
                        // 单位表内存在
                    else
                    {
                        // Both dictionaries are filled together so the reverse lookup stays in
                        // step with the accepted pairs.
                        leftUnitDic.Add(key, value);
                        rightUnitDic.Add(value, key);
                    }
                }
                    // 每一行是一个小节
                else if (idleObj is IniSections)
                {
                    // A repeated section name only adds an error line; it does not change which
                    // pairs are returned.
                    string section = ((IniSections)idleObj).Section;
                    if (repeatedSec.Contains(section))
                    {
                        errorMessage.Append("第").Append(rowIndex).Append("行有误，值").Append(section).
                            Append("与前面的section值有重复").AppendLine();
                    }
                    else
                    {
                        repeatedSec.Add(section);
                    }
                }
            }

            #region 拼接处错误消息

            // A repeated key also removes the key's accepted pair, so a key that appears twice is
            // left out of the result entirely; in the example above, A=X is dropped because of row
            // 3.
            foreach (IniIndex i2 in eqRepeat)
            {
                errorMessage.Append("第").Append(i2.Row).Append("行有误，").Append(errorInfo).Append(i2.Iniidles.Key).
                    Append("在等式右边出现多次").AppendLine();

                leftUnitDic.Remove(i2.Iniidles.Key);
            }

            foreach (IniIndex i1 in asRepeat)
            {
                errorMessage.Append("第").Append(i1.Row).Append("行有误，").Append("映射的平台").Append(errorInfo).
                    Append(i1.Iniidles.Value).Append("在等式左边出现多次").AppendLine();

                // Removes the repeated line's own key from the accepted pairs; the earlier line
                // that holds the value stays.
                leftUnitDic.Remove(i1.Iniidles.Key);
            }

            // Unknown keys were never accepted, so only a message is added; taskDefine.Title names
            // the task in it.
            foreach (IniIndex i3 in unsuitable)
            {
                errorMessage.Append("第").Append(i3.Row).Append("行有误，").Append(errorInfo).Append("为").
                    Append(i3.Iniidles.Key).Append("在任务").Append(taskDefine.Title).Append("不存在").AppendLine();
            }

            #endregion

            #endregion

            // The result holds the accepted pairs that survive the removals above, even when
            // errors were found; callers decide by isLegal.
            List<MappingSource.KeyValue> result =
                new List<MappingSource.KeyValue>(leftUnitDic.Count);

            foreach (KeyValuePair<string, string> kv in leftUnitDic)
            {
                result.Add(new MappingSource.KeyValue(kv.Key, kv.Value));
            }
            errorMsg = errorMessage.ToString();
            // Legality depends only on whether any error text was appended, so duplicate sections
            // alone also make the content illegal; for the example above, result is empty and
            // isLegal is false.
            isLegal = errorMessage.Length <= 0;
            return result;
        }

        /// <summary>
        /// 获取错误信息的提示
        /// </summary>
        /// <returns>返回不同等式错误信息的提示</returns>
        protected virtual string GetErrorInfo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// <para>判断在检查信息内存在指定的关键字</para>
        /// </summary>
        /// <param name="infos">用于检查的集合数据</param>
        /// <param name="key">用于查询在检查信息集中查询的关键字</param>
        /// <returns>存在返回true，否则返回false</returns>
        protected virtual bool IsExist(object infos, string key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 获取需要检查的数据集
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL的上下文</param>
        /// <returns>返回检查是否存在的数据集对象</returns>
        protected virtual object GetCheckInfo(int taskId, IContext rolContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 获取窗口映射文件错误的警告提示
        /// </summary>
        public virtual string WarningStr
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// <para>获取域下的实体或单位映射模型</para>
        /// </summary>
        /// <param name="domain">需要获取模型的域</param>
        /// <returns>返回IMappingInfo实例对象</returns>
        protected virtual IMappingInfo GetFieldMappingModel(ModelDomain domain)
        {
            // The model is looked up in the domain under the subclass's ModelName through
            // BaseMapConst; each of the three failure cases throws NullReferenceException with its
            // own message.
            if (domain == null)
                throw new NullReferenceException("域为空，无法获取" + WarningStr + "映射窗口模型");
            if (domain[BaseMapConst.ModelName] == null)
                throw new NullReferenceException(WarningStr + "映射窗口模型不在域" + domain.Id + "中");
            IMappingInfo mapInfo = domain[BaseMapConst.ModelName] as IMappingInfo;
            if (mapInfo == null)
                throw new NullReferenceException("模型不是IMappingInfo类型");
            return mapInfo;
        }

        /// <summary>
        /// 获取任务ID
        /// </summary>
        /// <param name="domain">用于获取映射模型的域</param>
        /// <returns>返回在模型中保存的任务ID</returns>
        public virtual int GetTaskId(ModelDomain domain)
        {
            try
            {
                // Any failure, including the NullReferenceExceptions from GetFieldMappingModel, is
                // rethrown as ApplicationException with the original as inner exception.
                IMappingInfo mapInfo = GetFieldMappingModel(domain);
                return mapInfo.GetTaskId();
            }
            catch (Exception e)
            {
                throw new ApplicationException("无法获取任务ID", e);
            }
        }

        /// <summary>
        /// 保存数据表数据
        /// </summary>
        /// <param name="domain">用于获取数据表模型的域</param>
        /// <returns>成功返回true，否则返回false</returns>
        public virtual bool SaveFormData(ModelDomain domain)
        {
            // 判断是否需要保存
            if (IsMappingDataNull())
                return true;
            // Empty session data counts as a successful save with nothing written; otherwise the
            // grid named by GetTableGridName, such as "GridEntityMapping", is saved from the
            // domain.
            return MappingTableGridModel.SaveFormData(domain, BaseMapConst.GetTableGridName());
        }

        /// <summary>
        /// 释放Session中维护的所需释放的内存数据
        /// </summary>
        public virtual void ReleaseSession()
        {
            // Drops the whole mapping object from the current session; IsMappingDataNull then
            // returns true until new data is stored under SessionSource.
            HttpContext.Current.Session.Remove(SessionSource);
        }

        /// <summary>
        /// <para>删除所有的数据</para>
        /// </summary>
        /// <param name="domain">用于获取数据表模型的域</param>
        public virtual void DelAllData(ModelDomain domain)
        {
            // Acts on the session copy of the mapping data; writing it to the form happens
            // separately through SaveFormData.
            IMappingDataGeneral mappingData = GetMappingData();
            mappingData.DelAllValues();
        }

        /// <summary>
        /// 删除指定行
        /// </summary>
        /// <param name="domain">域</param>
        /// <param name="rows">需要删除的多个行</param>
        public virtual void DelRow(ModelDomain domain, List<int> rows)
        {
            IMappingDataGeneral mappingData = GetMappingData();
            mappingData.DelValues(rows);
        }

        /// <summary>
        /// 获取映射数据
        /// </summary>
        /// <returns>映射数据</returns>
        public virtual IMappingDataGeneral GetMappingData()
        {
            // Without an HTTP context there is no session to read, so this fails early with a
            // message naming the mapping kind through WarningStr.
            if (HttpContext.Current == null)
                throw new NullReferenceException("Session为空，无法获取" + WarningStr + "映射数据");

            return BaseMapConst.GetMappingData(HttpContext.Current.Session);
        }

        /// <summary>
        /// 判断Session中的共享数据是否为空
        /// </summary>
        /// <returns>是返回<c>true</c>，其他的情况都返回<c>false</c></returns>
        public virtual bool IsMappingDataNull()
        {
            // Reports empty in three cases: nothing stored under SessionSource, a stored object
            // that is not IMappingDataGeneral, or data whose MappingValues is null. An empty but
            // non-null list counts as not empty here.
            if (HttpContext.Current.Session[SessionSource] == null)
                return true;
            IMappingDataGeneral mappingData = BaseMapConst.GetMappingData(HttpContext.Current.Session);
            if (mappingData == null)
                return true;
            if (mappingData.MappingValues == null)
                return true;
            return false;
        }

        /// <summary>
        /// 获取初始化参数
        /// </summary>
        /// <returns>EntityInitParam初始化参数</returns>
        public virtual EntityInitParam GetInitParam()
        {
            // Throws both when there are no init params and when they are of a type other than
            // EntityInitParam, with the same message.
            IMappingDataGeneral mappingData = GetMappingData();
            object paramsObj = mappingData.GetInitParams();
            if (paramsObj == null)
                throw new NullReferenceException("初始化数据为空，无法获取" + WarningStr + "映射初始化值");
            EntityInitParam initParam = paramsObj as EntityInitParam;
            if (initParam == null)
                throw new NullReferenceException("初始化数据为空，无法获取" + WarningStr + "映射初始化值");
            return paramsObj as EntityInitParam;
        }

        /// <summary>
        /// 把文件保存到指定路径(文件路径名称.ini)
        /// </summary>
        /// <param name="path">文件路径名称.ini</param>
        public virtual void SaveMappingDataToFile(string path)
        {
            // Unlike SaveMappingDataToStream, this always writes a file: with no data, or with
            // only empty values, the IniSection section is still written with no keys.
            bool isSave = !IsMappingDataNull();
            IMappingDataGeneral mappingData = GetMappingData();
            // MappingValues is read only when the session holds data, since GetMappingData returns
            // null when nothing is stored.
            List<MappingSource.KeyValue> values = isSave ? mappingData.MappingValues : null;
            Dictionary<string, KeyValueDic> keyValueDic = new Dictionary<string, KeyValueDic>();
            if (values == null || values.Count == 0)
                isSave = false;
            KeyValueDic statusDic = new KeyValueDic();
            if (isSave)
            {
                // Pairs with null or empty values are left out of the file.
                List<MappingSource.KeyValue> noNullValue = GetNoNullMappingValue(values);
                foreach (MappingSource.KeyValue kv in noNullValue)
                {
                    statusDic.SetMappingValue(kv.Key, kv.Value, true);
                }
            }
            keyValueDic.Add(BaseMapConst.IniSection, statusDic);
            IniWrite w = new IniWrite(path);
            w.WriteAllValues(keyValueDic);
        }

        /// <summary>
        /// 直接把数据流写入到文件中
        /// </summary>
        /// <param name="mappingDataStream">记录内存映射数据的数据流</param>
        public virtual void SaveMappingDataToStream(ref MemoryStream mappingDataStream)
        {
            // With no session data, or an empty value list, the stream is left untouched and
            // nothing is written.
            if (IsMappingDataNull())
            {
                return;
            }
            IMappingDataGeneral mappingData = GetMappingData();
            List<MappingSource.KeyValue> values = mappingData.MappingValues;
            if (values == null || values.Count == 0)
            {
                return;
            }
            List<MappingSource.KeyValue> noNullValue = GetNoNullMappingValue(values);

            Dictionary<string, KeyValueDic> keyValueDic = new Dictionary<string, KeyValueDic>();
            KeyValueDic statusDic = new KeyValueDic();
            foreach (MappingSource.KeyValue kv in noNullValue)
            {
                statusDic.SetMappingValue(kv.Key, kv.Value, true);
            }

            keyValueDic.Add(BaseMapConst.IniSection, statusDic);
            // The stream is passed by ref, so the writer may replace the caller's MemoryStream
            // instance.
            IniWrite.WriteAllValuesToStream(keyValueDic, ref mappingDataStream);
        }

        /// <summary>
        /// 获取值映射配置文件中非空的项
        /// </summary>
        /// <param name="keyValues">配置文件中的值</param>
        /// <returns>返回非空的项</returns>
        public virtual List<MappingSource.KeyValue> GetNoNullMappingValue(
            List<MappingSource.KeyValue> keyValues)
        {
            List<MappingSource.KeyValue> noNullValue = new List<MappingSource.KeyValue>();
            foreach (MappingSource.KeyValue kv in keyValues)
            {
                // Only the value is tested, so a pair with an empty key and a non-empty value is
                // kept. For example [(a,"1"),(b,""),(c,null)] gives [(a,"1")].
                if (String.IsNullOrEmpty(kv.Value))
                {
                    continue;
                }
                noNullValue.Add(kv);
            }
            return noNullValue;
        }

        /// <summary>
        /// 使用警告消息框提示错误
        /// </summary>
        /// <param name="message">需要警告的消息</param>
        /// <param name="domain">获取映射模型的域</param>
        public virtual void AlertMessage(string message, ModelDomain domain)
        {
            // Throws through GetFieldMappingModel if the domain lacks the model; showing the
            // message is up to IMappingInfo.AlertMessage.
            IMappingInfo mapInfo = GetFieldMappingModel(domain);
            mapInfo.AlertMessage(message);
        }

        /// <summary>
        /// 获取用户Session中的映射数据
        /// </summary>
        /// <param name="session">用户Session</param>
        /// <returns>返回Session中的映射数据</returns>
        public virtual IMappingDataGeneral GetMappingData(HttpSessionState session)
        {
            // Returns null both when nothing is stored and when the stored object is of another
            // type.
            return session[SessionSource] as IMappingDataGeneral;
        }

        /// <summary>
        /// 获取临时文件的路径
        /// </summary>
        /// <returns>临时文件路径</returns>
        protected virtual string GetTempFolderPath()
        {
            return GetTempFolder();
        }

        /// <summary>
        /// 获取映射临时文件的缓存路径
        /// </summary>
        /// <returns>程序目录下的Data/TmpFile/MappingTemp</returns>
        public static string GetTempFolder()
        {
            // 获取程序主要的路径
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string dataPath = System.IO.Path.Combine(baseDir, "Data");
            string fileFolder = System.IO.Path.Combine(dataPath, "TmpFile");
            fileFolder = System.IO.Path.Combine(fileFolder, "MappingTemp");
            // The path is <BaseDirectory>/Data/TmpFile/MappingTemp; Directory.CreateDirectory also
            // creates any missing parent folders, so callers can write into the result directly.
            if (!Directory.Exists(fileFolder))
                Directory.CreateDirectory(fileFolder);
            return fileFolder;
        }

        /// <summary>
        /// 通过GUID获取临时文件的路径
        /// </summary>
        /// <returns>临时文件路径</returns>
        public static string GetTempFilePathByGuid()
        {
            string fileFolder = GetTempFolder();
            // The "N" format gives 32 hex digits with no hyphens, so each call yields a new .ini
            // name; the file itself is not created here.
            string path = System.IO.Path.Combine(fileFolder, Guid.NewGuid().ToString("N") + ".ini");
            return path;
        }

        /// <summary>
        /// 获取通过GUID获取临时文件的路径
        /// </summary>
        /// <returns>临时文件路径</returns>
        public virtual string GetTempFilePath()
        {
            return GetTempFilePathByGuid();
        }

        #region 枚举数

        /// <summary>
        /// 获取实体映射的信息集合
        /// </summary>
        public static BaseMappingConst EntityMappingConst
        {
            // The three instances are created once by static field initializers and shared by all
            // callers, so any state set on them is seen process-wide.
            get { return _entityMappingConst; }
        }

        /// <summary>
        /// 获取报表映射的信息集合
        /// </summary>
        public static BaseMappingConst FormMappingConst
        {
            get { return _formMappingConst; }
        }

        /// <summary>
        /// 获取报表公式映射的信息集合
        /// </summary>
        public static BaseMappingConst FormulaMappingConst
        {
            get { return _formulaMappingConst; }
        }

        #endregion

        #region 映射常量转换

        /// <summary>
        /// 将16进制的颜色码转换为RGB的模式
        /// </summary>
        /// <param name="color">三位或者六位的16进制颜色码</param>
        /// <returns>返回十进制的RGB颜色模式</returns>
        public static int GetColor(string color)
        {
            // Null or empty input returns the fixed default 65280 without parsing.
            if (String.IsNullOrEmpty(color))
                return 65280;
            Color c = ColorTranslator.FromHtml(color);
            // Packs the channels with red in the low byte, green in the next and blue in the
            // third: "#FF0000" gives 255 and "#0000FF" gives 255 << 16 = 16711680.
            return c.R | (c.G << 8) | (c.B << 16);
        }

        #endregion

        /// <summary>
        /// 当内容不能对应在文件行列上的下标映射
        /// </summary>
        internal class IniIndex
        {
            /// <summary>
            /// 获取行对应的键值对
            /// </summary>
            public IniIdles Iniidles { get; private set; }

            /// <summary>
            /// 获取映射文件中的行号
            /// </summary>
            public int Row { get; private set; }

            /// <summary>
            /// 当内容不能对应在文件行列上的下标映射
            /// </summary>
            /// <param name="idles">行对应的键值对对象</param>
            /// <param name="row">映射文件中的行号</param>
            public IniIndex(IniIdles idles, int row)
            {
                // Keeps the parsed line together with its 1-based position in eachLine so the
                // error messages can name the row.
                Iniidles = idles;
                Row = row;
            }
        }
    }
}
