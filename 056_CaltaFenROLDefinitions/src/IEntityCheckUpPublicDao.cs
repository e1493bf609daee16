namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 实体表校核公共选项的数据库操作接口.
	/// </summary>
	public interface IEntityCheckUpPublicDao
	{
		/// <summary>
		/// 保存一个实体表校核公共选项到数据库中,记录被保存到<code>enumSetObject</code>表和所
		/// 属<code>TaskDefine</code>的<code>entityCheckUpPublic</code>属性存储的文件中
		/// </summary>
		/// <param name="options">实体表校核公共选项</param>
		/// <returns>通过返回true，否则返回false.</returns>
		bool Save(EntityCheckUpPublic options);

		/// <summary>
		/// 更新一个实体表校核公共选项到数据库中,记录被保存到<code>enumSetObject</code>表和所
		/// 属<code>TaskDefine</code>的<code>entityCheckUpPublic</code>属性存储的文件中
		/// </summary>
		/// <param name="options">实体表校核公共选项</param>
		/// <returns>通过返回true，否则返回false.</returns>
		bool Update(EntityCheckUpPublic options);

		/// <summary>
		/// 从数据库中删除与指定的<code>TaskDefine</code>关联的一个实体表校核公共选项
		/// </summary>
		/// <param name="taskid">实体表校核公共选项所在的任务ID，即<code>TaskDefine</code>的主键</param>
		/// <returns>通过返回true，否则返回false.</returns>
		bool Delete(int taskid);

		/// <summary>
		/// 按任务指定全部查询.
		/// </summary>
		/// <param name="taskid">实体表校核公共选项所在的任务ID，即<code>TaskDefine</code>的主键</param>
		/// <returns>实体表校核公共选项，如果当前任务没有则返回<code>null</code>.</returns>
		EntityCheckUpPublic QueryPublicOptionByTask(int taskid);

		/// <summary>
		/// 查询数据库中所有的公共选项.
		/// </summary>
		/// <returns>所有的公共选项</returns>
		EntityCheckUpPublic[] QueryAllPublicOptions();
	}
}
