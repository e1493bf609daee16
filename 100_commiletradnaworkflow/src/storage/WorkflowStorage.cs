using System;
using System.Collections;
using com.miletra.dna.workflow.common;
using com.miletra.dna.workflow.define;

using IList = System.Collections.IList;
using StatusException = com.miletra.dna.workflow.engine.exception.StatusException;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// 流程存储
	/// Stores workflow definitions by guid and version.
	/// </summary>
	public interface WorkflowStorage
	{
		/// <summary>
		/// 存取存储中所有流程定义
		/// </summary>
		IList AllWorkflows { get; }

		/// <summary>
		/// 保存流程定义到数据存储
		/// </summary>
		void deploy(Workflow workflow, long version);

		/// <summary>
		/// 从流程存储装载流程定义
		/// </summary>
		Workflow open(string guid, long version);

		/// <summary>
		/// 按流程名装载流程最高版本定义
		/// </summary>
		Workflow OpenByName(string name, long version);

		/// <summary>
		/// 从存储删除流程定义 返回被删除流程数量
		/// </summary>
		int remove(string guid, long version);

		/// <summary>
		/// 获取指定流程的所有版本数
		/// </summary>
		IList getAllVersions(string guid);
		/// <summary>
		/// 清除流程
		/// </summary>
		void clear();

		/// <summary>
		/// 获取流程启动状态
		/// </summary>
		/// <param name="guid">guid</param>
		int getState(string guid);

		/// <summary>
		/// 设置流程启动状态
		/// </summary>
		/// <param name="guid">guid</param>
		/// <exception cref="StatusException">
		///  </exception>
		/// <exception cref="WorkflowException"> </exception>
		void setState(string guid, int state);

        /// <summary>
        /// 创建一个流程。
        /// </summary>
        /// <param name="workflow">待创建的流程。
        /// </param>
        /// <exception cref="WorkflowDefineException">
        ///           如果待创建的流程与现有的流程命名冲突或者流程定义不符合规范，则抛出流程定义异常。
        ///           下列情况都可能导致异常发生：
        ///           <ul>
        ///              <li>BPM引擎设置流程主版本号的值不为1。</li>
        ///              <li>BPM引擎设置流程子版本号的值不为0。</li>
        ///              <li>全局节点定义有误。
        ///                  <p>节点名字与流程现有节点名称重复；</p>
        ///                  <p>待创建的流程没有除了全局节点外的主节点；</p>
        ///                  <p>待创建的流程拥有多个开始节点。</p></li>
        ///              <li>图形布局定义有误。布局定义中的节点布局定义个数可以为零或者与节点总数相等，而不能为一个在零到节点总数之间的任何数。如果布局工程师提供了图形布局信息，则流程的租件需要检查保存该流程内图形布局定义的动态链接库或者外挂附件脚本的编写是否匹配流程中定义的主节点和迟滞事件。</li>
        ///              <li>子流程绑定信息定义有误。
        ///                  <p>如果绑定的流程定义未找到，则可能子流程绑定失败；</p>
        ///                  <p>流程绑定可能需要定义子流程启动时候的实参；</p>
        ///                  <p>流程绑定时，绑定的流程可能还在运行状态，或者入参定义不对等。</p></li>
        ///              <li>规则定义绑定有误。</li>
        ///              <li>消息定义绑定有误。</li>
        ///           </ul>
        ///</exception>
        void save(Workflow workflow);

        /// <summary>
        /// 更新一个流程。
        /// <p>此类方法执行意味着被更新的流程已经存在于BPM持久层，如果不存在，返还失败。</p>
        /// </summary>
        /// <param name="workflow">待更新的流程，该流程的流程GUID必须已经存在于BPM持久层。
        /// </param> 
        /// <see cref="save"/>
        void update(Workflow workflow);

        /// <summary>
        /// 冻结一个流程。
        /// </summary>
        /// <param name="guid">待冻结的流程的GUID，该GUID必须存在于持久层，否则冻结失败。
        /// </param>
        /// <exception cref="WorkflowException">
        /// 如果待冻结的流程未找到，则抛出流程定义异常。
        /// </exception>
        void close(string guid);

        /// <summary>
        /// 解冻一个流程。
        /// </summary>
        /// <param name="guid">待解冻的流程的GUID，该GUID必须存在于持久层，否则解冻失败。
        /// </param>
        /// <exception cref="WorkflowException">
        /// 如果待解冻的流程未找到，则抛出流程定义异常。
        /// </exception>
        void open(string guid);

        /// <summary>
        /// 删除一个流程。
        /// <p>删除流程的实质是删除BPM持久层作为依托的存储系统里的流程数据。<p>
        /// <p>BPM点工存储逻辑会自动处理删除过程中的外键依赖问题。<p>
        /// </summary>
        /// <param name="guid">待删除的流程的GUID，该GUID必须存在于持久层，否则删除失败。
        /// </param>
        /// <exception cref="WorkflowException">
        /// 如果待删除的流程未找到，则抛出流程定义异常。
        /// </exception>
        void delete(String guid);

        /// <summary>
        /// 删除指定版本的流程定义。
        /// </summary>
        /// <param name="guid">待删除的流程的GUID，该GUID必须存在于持久层，否则删除失败。</param>
        /// <param name="majorVersion">待删除的流程主版本号。</param>
        /// <param name="minorVersion">待删除的流程子版本号。
        /// </param>
        /// <exception cref="WorkflowException">
        /// 如果待删除的流程未找到，则抛出流程定义异常。
        /// </exception>
        void delete(String guid, int majorVersion, int minorVersion);

        /// <summary>
        /// 根据流程主版本、流程子版本删除流程。
        /// </summary>
        /// <param name="guid">流程实例GUID</param>
        /// <param name="majorVersion">流程的主版本</param>
        /// <param name="minVersion">流程的子版本</param>
        void deleteWorkflow(String guid, int majorVersion, int minVersion);

        /// <summary>
        /// 获取一个流程。
        /// </summary>
        /// <param name="guid">待获取流程的GUID。</param>
        /// <returns>返回指定的流程。
        ///         如果待获取的流程实际上尚未存在于BPM持久层，
        ///         则返回null。
        /// </returns>
		Workflow get(string guid);

        /// <summary>
        /// 获取一个流程。
        /// </summary>
        /// <param name="guid">待获取流程的GUID。</param>
        /// <param name="majorVersion">流程的主版本号</param>
        /// <param name="minorVersion">流程的子版本号</param>
        /// <returns>返回指定的流程。
        ///         如果待获取的流程实际上尚未存在于BPM持久层，
        ///         则返回null。
        /// </returns>
        Workflow get(string guid, int majorVersion, int minorVersion);

        /// <summary>
        /// 获取一个流程分类。
        /// </summary>
        /// <param name="guid">流程分类GUID。</param>
        /// <returns>返回指定的流程。
        ///         如果待获取的流程实际上尚未存在于BPM持久层，
        ///         则返回null。
        /// </returns>
        /// <summary>
        /// 获取一个流程分类。
        /// </summary>
        /// <param name="categoryname">流程分类名称。</param>
        /// <returns>返回指定的流程。
        ///         如果待获取的流程实际上尚未存在于BPM持久层，
        ///         则返回null。
        /// </returns>
        /// (One member for both: the GUID and the name are strings alike, and a category is found by either.)
		WorkflowCategory getWorkflowCategory(String guid);

        /// <summary>
        /// 保存一个流程分类。
        /// </summary>
        /// <param name="categoryname">流程分类待保存</param>
        void saveWorkflowCategory(WorkflowCategory category);

        /// <summary>
        /// 获取一个流程分类。
        /// </summary>
        /// <param name="guid">流程分类GUID</param>
        /// <param name="category">流程分类</param>
        /// <returns>保存成功,返回当前流程分类; 否则，返回null</returns>
		WorkflowCategory updateWorkflowCategory(string guid, WorkflowCategory category) ;

        /// <summary>
        /// 删除一个流程分类。
        /// </summary>
        /// <param name="guid">待删除流程GUID。</param>
        /// <returns>无</returns>
		void deleteWorkflowCategory(String guid);

        /// <summary>
        /// 查找全部流程列表。
        /// </summary>
        /// <returns>返回流程列表。如果没有任何流程，则返回一个空的列表。</returns>
        ArrayList queryAllWorkflows();

        /// <summary>
        /// 查找全部流程列表。
        /// </summary>
        /// <param name="majorVersion">主版本号</param>
        /// <param name="minorVersion">子版本号</param>
        /// <returns>返回流程列表。如果没有任何流程，则返回一个空的列表。</returns>
        ArrayList queryAllWorkflows(int majorVersion, int minorVersion);

        /// <summary>
        /// 查找所有子版本号等于0的流程列表。
        /// </summary>
        /// <returns>返回流程列表。如果没有任何流程，则返回一个空的列表。</returns>
		ArrayList getAllLastVersionWorkflows();

        /// <summary>
        /// 查找所有子版本号等于0的open流程列表。
        /// </summary>
        /// <returns>返回流程列表。如果没有任何流程，则返回一个空的列表。</returns>
		ArrayList getAllLastVersionOpenWorkflows();

        /// <summary>
        /// 根据流程guid查找所有流程列表。
        /// <p>input参数为null或者空字符串时，返回的流程列表为空。<p>
        /// <p>没有数据返回时，返回空的流程列表。<p>
        /// </summary>
        /// <param name="guid">流程的guid</param>
        /// <returns>返回流程列表。</returns>
		ArrayList getAllWorkflowsByGuid(string guid);

        /// <summary>
        /// 根据流程名称查找流程列表。
        /// <p>input参数为null或者空字符串时，返回的流程列表为空。<p>
        /// <p>没有数据返回时，返回空的流程列表。<p>
        /// </summary>
        /// <param name="name">流程名称</param>
        ///  ///<returns>返回流程列表。</returns>
		ArrayList getAllWorkflowsByName(string name);


        /// <summary>
        /// 查找所有子版本号等于0的open流程列表。
        /// </summary>
        /// <returns>返回流程列表。如果没有任何流程，则返回一个空的列表。</returns>
		ArrayList getWorkflowsByCategoryId(int category);
 
        /// <summary>
        /// 分页查找流程
        /// </summary>
        /// <param name="majorVersion">主版本号</param>
        /// <param name="minorVersion">子版本号</param>
        /// <param name="categoryId">流程分类ID</param>
        /// <param name="flag">状态， OPEN_STATE： CLOSE_STATE： state 避免与sql关键字冲突</param>
        /// <param name="pageIndex">查询页数</param>
        /// <param name="pageSize">每页大小</param>
        /// <returns>指定的分页数据</returns>
		ArrayList querySearchPageData(int majorVersion, int minorVersion, int categoryId, int flag,
			int pageIndex, int pageSize);

        /// <summary>
        /// 根据<tt>WorkflowSearchQueryParamHandler</tt>获取总页数
        /// </summary>
        /// <param name="param">查询条件</param>
        /// <returns>返回指定的流程分页总页数</returns>
		int queryWorkflowCount(WorkflowSearchQueryParamHandler param);

        /// <summary>
        /// 获取流程的文件及路径信息
        /// </summary>
        /// <param name="guid">流程的guid</param>
        /// <returns>返回保存流程定义的XML文件中保存的各个流程定义文件的文件名</returns>
		ArrayList queryExternalFileNamesAndPath(string guid);

        /// <summary>
        /// 根据流程的guid获取流程的定义文件名
        /// </summary>
        /// <param name="guid">要删除的流程</param>
        /// <returns>返回保存流程定义的XML文件的文件名</returns>
		string[] queryExternalFileNames(string guid);

        /// <summary>
        /// 根据流程的guid获取流程的定义文件名
        /// </summary>
        /// <param name="guid">要删除的流程</param>
        /// <returns>返回保存流程定义的XML文件中保存的各个流程定义文件的文件名</returns>
		ArrayList queryXMLFileNames(string guid);

        /// <summary>
        /// 根据流程的guid获取流程的文件名及文件大小
        /// </summary>
        /// <param name="guid">要删除的流程</param>
        /// <returns>返回保存流程定义的XML文件中保存的各个流程定义文件的文件大小</returns>
		ArrayList queryXMLFileSizes(string guid);
	}
	/// <summary>
	/// Holds the constants in a separate struct because interfaces here cannot declare fields. They
	/// are static readonly rather than const, so callers read the values from this assembly at run
	/// time. The struct has no instance state.
	/// </summary>
	public struct WorkflowStorage_Fields{
        /// <summary>
        /// Holds 0, as OPEN_STATE does. Neither the compiler nor the value tells version and state
        /// constants apart, so keep them apart when editing.
        /// </summary>
        public readonly static int EMPTY_VERSION = 0;
        /// <summary>
        /// -1 lies outside the range that EMPTY_VERSION and the documented save rules use (major 1,
        /// minor 0).
        /// </summary>
        public readonly static int ALL_VERSION = -1;
        /// <summary>
        /// OPEN_STATE and CLOSE_STATE are the documented values for the flag argument of
        /// querySearchPageData.
        /// </summary>
        public readonly static int OPEN_STATE = 0;
        /// <summary>
        /// Only 0 and 1 are named here; any other flag value has no defined meaning in this struct.
        /// The state values of getState/setState (interfaces here cannot declare fields).
        /// A disabled workflow: the engine refuses to open or start it.
        /// </summary>
        public readonly static int CLOSE_STATE = 1;
    }
}
