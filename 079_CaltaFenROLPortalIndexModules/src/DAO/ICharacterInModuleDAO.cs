using System.Collections.Generic;


namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// 与人物相关的应用DAO接口
    /// </summary>
    interface ICharacterInModuleDAO
    {
        /// <summary>
        /// 添加一个与人物相关的应用对象
        /// </summary>
        /// <param name="characterInModule">与人物相关的应用对象</param>
        /// <returns>是否添加成功</returns>
        bool InsertCharacterInModule(CharacterInModule characterInModule);

        /// <summary>
        /// 添加一组与人物相关的应用对象
        /// </summary>
        /// <param name="characterInModuleList">与人物相关的应用对象List</param>
        /// <returns>影响数</returns>
        int InsertCharacterInModules(List<CharacterInModule> characterInModuleList);

        /// <summary>
        /// 删除一个与人物相关的应用对象
        /// </summary>
        /// <param name="characterInModule">与人物相关的应用对象</param>
        /// <returns>是否删除成功</returns>
        bool DeleteCharacterInModule(CharacterInModule characterInModule);

        /// <summary>
        /// 删除一个与人物相关的应用对象
        /// </summary>
        /// <param name="id">与人物相关的应用对象ID</param>
        /// <returns>是否删除成功</returns>
        bool DeleteCharacterInModuleById(int id);
        
        /// <summary>
        /// 删除一组与人物相关的应用对象
        /// </summary>
        /// <param name="characterId">人员ID</param>
        /// <returns>影响行数</returns>
        int DeleteCharacterInModuleByCharacterId(int characterId);
        
        /// <summary>
        /// 删除一组与人物相关的应用对象
        /// </summary>
        /// <param name="showModuleId">展现模块ID</param>
        /// <returns>影响行数</returns>
        int DeleteCharacterInModuleByShowModuleId(int showModuleId);
        
        /// <summary>
        /// 获取一个与人物相关的应用对象
        /// </summary>
        /// <param name="characterId">人员ID</param>
        /// <param name="showModuleId">展现模块ID</param>
        /// <returns>与人物相关的应用对象</returns>
        CharacterInModule GetCharacterInModule(int characterId, int showModuleId);

        /// <summary>
        /// 获取一个与人物相关的应用对象
        /// </summary>
        /// <param name="id">与人物相关的应用对象ID</param>
        /// <returns>与人物相关的应用对象</returns>
        CharacterInModule GetCharacterInModuleById(int id);

        /// <summary>
        /// 获取一组与人物相关的应用对象
        /// </summary>
        /// <param name="characterId">人员ID</param>
        /// <returns>一组与人物相关的应用对象</returns>
        List<CharacterInModule> GetCharacterInModuleByCharacterId(int characterId);

        /// <summary>
        /// 获取一组与人物相关的应用对象
        /// </summary>
        /// <param name="showModuleId">展现模块ID</param>
        /// <returns>一组与人物相关的应用对象</returns>
        List<CharacterInModule> GetCharacterInModuleByShowModuleId(int showModuleId);
    }
}
