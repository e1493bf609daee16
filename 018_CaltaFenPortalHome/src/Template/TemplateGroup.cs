/*
 * Stores a tree of template groups in SYS_HOMETEMPLATEGROUP, where each row points to its parent
 * through HTG_GROUPID. The controller does flat lookups, and resursiveGetChildren loads the whole
 * table once and walks it in memory to gather a group and all its descendants.
 * TemplateDefineControler uses that walk to select templates across a subtree. CreatDict and
 * Generrate map between the object and the columns, and Generrate rejects rows without an id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep;

namespace CaltaFen.Portal.Home.Template
{
	/// <summary>
	/// 主页模板组
	/// </summary>
	public class TemplateGroup
	{
		#region 基本信息设定
		/// <summary>
		/// 构造函数
		/// </summary>
		public TemplateGroup()
		{ }
		/// <summary>
		/// 主页模板组--- 默认Key值（表示已经添加了主页根）
		/// </summary>
		public const string HomeRootKey = "HomeRoot";
		/// <summary>
		/// 函数模板组--- 默认Key值（表示已经添加了函数根）
		/// </summary>
		public const string BlockRootKey = "BlockRoot";
		/// <summary>
		/// 内容模板组--- 默认Key值（表示已经添加了内容根）
		/// </summary>
		public const string ContentRootKey = "ContentRoot";
		/// <summary>
		/// 元素模板组--- 默认Key值（表示已经添加了元素根）
		/// </summary>
		public const string ItemRootKey = "ItemRoot";
		#endregion

		#region 字段
		/// <summary>
		/// 主页模板组标识
		/// </summary>
		public string Id
		{
			set;
			get;
		}
		/// <summary>
		/// 主页模板组名称
		/// </summary>
		public string Title
		{
			set;
			get;
		}
		/// <summary>
		/// 主页模板组描述信息
		/// </summary>
		public string Description
		{
			set;
			get;
		}
		/// <summary>
		/// 主页模板组顺序
		/// </summary>
		public string Order
		{
			set;
			get;
		}
		/// <summary>
		/// 主页模板组所属组标识
		/// </summary>
		public string ParentGroupId
		{
			set;
			get;
		}
		#endregion
	}
	/// <summary>
	/// 模板组管理
	/// </summary>
	public class TemplateGroupControler : ControlerBase
	{
		internal TemplateGroupControler(IContext context)
			: base(context)
		{ }
		/// <summary>
		/// 获取组的数量
		/// </summary>
		/// <returns>组的数量</returns>
		public int FindCount()
		{
			// Goes straight to context.Dao instead of the inherited helpers. Convert.ToInt32 turns
			// a null scalar into 0.
			object obj= base.context.Dao.ExecuteScalar("select count(*) from SYS_HOMETEMPLATEGROUP");
			return Convert.ToInt32(obj);
		}
		/// <summary>
		/// 按编号查找页面模板组定义信息
		/// </summary>
		/// <param name="id">编号</param>
		/// <returns>页面模板组定义信息</returns>
		public TemplateGroup FindById(string id)
		{
			TemplateGroup content = null;
			// When ids repeat, the last row read is returned; when nothing matches, the result is
			// null.
			using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATEGROUP where HTG_ID={0} order by HTG_ORDER", id))
			{
				while (dr.Read())
				{
					content = Generrate(dr);
				}
			}
			return content;
		}

		/// <summary>
		/// 按名称查找页面模板组定义信息
		/// </summary>
		/// <param name="title">名称</param>
		/// <returns>页面模板组定义集合</returns>
		public List<TemplateGroup> FindByTitle(string title)
		{
			List<TemplateGroup> contents = new List<TemplateGroup>();
			using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATEGROUP where HTG_TITLE={0} order by HTG_ORDER", title ?? ""))
			{
				while (dr.Read())
				{
					contents.Add(Generrate(dr));
				}
			}
			return contents;
		}

		/// <summary>
		/// 查找所有的模板组对象
		/// </summary>
		/// <returns>组对象集合</returns>
		public List<TemplateGroup> FindAll()
		{
			List<TemplateGroup> contents = new List<TemplateGroup>();
			using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATEGROUP order by HTG_ORDER"))
			{
				while (dr.Read())
				{
					contents.Add(Generrate(dr));
				}
			}
			return contents;
		}

		/// <summary>
		/// 根据组ID查找子组对象
		/// </summary>
		/// <param name="id">组ID</param>
		/// <returns>组对象集合</returns>
		public List<TemplateGroup> FindChildById(string id)
		{
			List<TemplateGroup> contents = new List<TemplateGroup>();
			// Returns only direct children; use resursiveGetChildren for the full subtree.
			using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATEGROUP where HTG_GROUPID={0} order by HTG_ORDER", id))
			{
				while (dr.Read())
				{
					contents.Add(Generrate(dr));
				}
			}
			return contents;
		}

		#region 递归查询方法
		/// <summary>
		/// 递归获取指定模板组的子模板组
		/// </summary>
		/// <param name="groupId">模板组id</param>
		/// <returns>模板组集合</returns>
		internal List<TemplateGroup> resursiveGetChildren(string groupId)
		{
			StringBuilder strSql = new StringBuilder();
			List<TemplateGroup> groups = new List<TemplateGroup>();
			strSql.Append(" select * from SYS_HOMETEMPLATEGROUP ");
			// The whole table is read in one query, so the recursion below needs no further
			// database round trips.
			using (IDataReader dr = this.ExecuteReader(strSql.ToString()))
			{
				while (dr.Read())
				{
					groups.Add(Generrate(dr));
				}
			}
			//递归查询
			List<TemplateGroup> tempList = resurseGroup(groups, groupId);

			//去重
			List<TemplateGroup> returnList = new List<TemplateGroup>();
			foreach (TemplateGroup item in tempList)
			{
				// TemplateGroup does not override Equals, so Contains compares references and only
				// drops an instance that was added more than once. The empty-Id test removes the
				// blank placeholders that resurseGroup adds for leaf groups.
				if (!returnList.Contains(item)
					&& !string.IsNullOrEmpty(item.Id))
				{
					returnList.Add(item);
				}
			}
			return returnList;
		}

		/// <summary>
		/// 递归查询组下面子组织
		/// </summary>
		/// <param name="templateGroups">所有组织集合</param>
		/// <param name="groupId">指定组Id</param>
		/// <returns>组下面子组织</returns>
		private List<TemplateGroup> resurseGroup(IEnumerable<TemplateGroup> templateGroups, string groupId)
		{
			// A fresh visited set per call lets the walk stop at cycles in the parent links.
			return resurseGroup(templateGroups, groupId, new HashSet<string>());
		}

		private List<TemplateGroup> resurseGroup(IEnumerable<TemplateGroup> templateGroups, string groupId, HashSet<string> visited)
		{
			List<TemplateGroup> lgroup = new List<TemplateGroup>();
			// HashSet.Add returns false for an id already seen, so a group reached a second time
			// (a cycle or a repeated parent link) adds nothing. A null id is recorded as an empty
			// string.
			if (!visited.Add(groupId ?? string.Empty))
			{
				return lgroup;
			}
			int childNum = 0;
			TemplateGroup tempGroup = new TemplateGroup();
			foreach (TemplateGroup group in templateGroups)
			{
				// A row whose parent is itself is skipped, so it does not recurse into its own id.
				if (group.ParentGroupId == groupId
					&& group.Id != groupId)
				{
					lgroup.AddRange(resurseGroup(templateGroups, group.Id, visited));
					childNum++;
				}
				// The group itself is added when the scan reaches its own row. Example: rows A,
				// B(parent A), C(parent A), scanned from A, give [A, B, blank, C, blank].
				if (group.Id == groupId)
				{
					lgroup.Add(group);
				}
			}
			// A group with no children adds a blank TemplateGroup whose Id is null;
			// resursiveGetChildren filters it out.
			if (childNum == 0)
			{
				lgroup.Add(tempGroup);
			}
			return lgroup;
		}

		#endregion
		/// <summary>
		/// 保存页面模板组定义信息
		/// </summary>
		/// <param name="content">页面模板组定义信息</param>
		/// <returns>编号</returns>
		public string Insert(TemplateGroup content)
		{
			Dictionary<String, Object> dict = CreatDict(content);

			//自动创建组织ID
			if (string.IsNullOrEmpty(content.Id))
			{
				content.Id = GenerrateKey();
			}
			dict["HTG_ID"] = content.Id;
			Insert("SYS_HOMETEMPLATEGROUP", dict);
			return dict["HTG_ID"] as string;
		}

		/// <summary>
		/// 更新页面模板组定义信息
		/// </summary>
		/// <param name="content">页面模板组定义信息</param>
		public void Update(TemplateGroup content)
		{
			Dictionary<String, Object> dict = CreatDict(content);
			// The Id is taken from the object as it stands, next to a null ROWGUID entry.
			dict["ROWGUID"] = null;
			dict["HTG_ID"] = content.Id;
			Update("SYS_HOMETEMPLATEGROUP", dict);
		}

		/// <summary>
		/// 更新ID
		/// </summary>
		/// <param name="oldId">旧ID</param>
		/// <param name="newId">新ID</param>
		public void UpdateId(string oldId, string newId)
		{

			// The group row and its child groups are changed; templates that hold the old id keep
			// it.
			ExecuteQuery(
				"update SYS_HOMETEMPLATEGROUP set HTG_ID={0} where HTG_ID={1}",
				newId, oldId
				);
			// Child groups that named oldId as their parent now point at newId, so the tree walk
			// still finds them under the renamed group.
			ExecuteQuery(
				"update SYS_HOMETEMPLATEGROUP set HTG_GROUPID={0} where HTG_GROUPID={1}",
				newId, oldId
				);

		}

		/// <summary>
		/// 删除页面模板组定义信息
		/// </summary>
		/// <param name="id">编号</param>
		public void Delete(string id)
		{
			// Only the named row is deleted; its child groups keep their HTG_GROUPID value.
			this.ExecuteQuery("delete from SYS_HOMETEMPLATEGROUP  where HTG_ID={0}", id);
		}



		/// <summary>
		/// 创建字典
		/// </summary>
		/// <param name="content">页面模板组定义信息</param>
		/// <returns>字段字典</returns>
		static Dictionary<String, Object> CreatDict(TemplateGroup content)
		{
			Dictionary<String, Object> dict = new Dictionary<String, Object>();
			dict["HTG_TITLE"] = content.Title;
			dict["HTG_DESCRIPTION"] = content.Description;
			dict["HTG_ORDER"] = content.Order;
			// ParentGroupId is stored in HTG_GROUPID, the column that FindChildById and the tree
			// walk match on.
			dict["HTG_GROUPID"] = content.ParentGroupId;
			return dict;
		}

		/// <summary>
		/// 生成实例
		/// </summary>
		/// <param name="dr">数据源</param>
		/// <returns>实例</returns>
		static TemplateGroup Generrate(IDataReader dr)
		{
			//实体化组件
			TemplateGroup content = new TemplateGroup();

			//生成实例属性
			content.Id = ObjToString(dr["HTG_ID"]);
			// A row without a key raises NullReferenceException and stops the whole read,
			// including the full-table load in resursiveGetChildren.
			if (string.IsNullOrEmpty(content.Id))
			{
				throw new NullReferenceException("主键不能为空");
			}
			content.Title = ObjToString(dr["HTG_TITLE"]);
			content.Description = ObjToString(dr["HTG_DESCRIPTION"]);
			content.Order = ObjToString(dr["HTG_ORDER"]);
			content.ParentGroupId = ObjToString(dr["HTG_GROUPID"]);

			//返回实体值
			return content;
		}

	}
}
