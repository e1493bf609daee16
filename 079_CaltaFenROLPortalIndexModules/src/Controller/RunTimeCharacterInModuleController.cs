/*
 * Gives callers a controller for role-module configuration records that passes each call to one
 * data-access object created in the constructor. Each public method hands its arguments to the DAO
 * method of the same name and returns that result unchanged. The controller itself adds no checks,
 * caching or transactions. The private CheckList helper tests a batch for zero identifiers but
 * does not change the data.
 */
using System.Collections.Generic;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.PortalIndexModules.DAO;

namespace CaltaFen.ROL.PortalIndexModules.Controller
{
    /// <summary>
    /// 角色模块配置管理
    /// </summary>
    public class RunTimeCharacterInModuleController : IRunTimeCharacterInModuleController
    {
        /// <summary>
        /// Set once per controller instance and shared by every member, so all calls on one
        /// controller go through the same DAO object.
        /// </summary>
        private readonly ICharacterInModuleDAO _characterInModuleDao = null;

        /// <summary>
        /// 角色模块配置管理
        /// </summary>
        public RunTimeCharacterInModuleController()
        {
            // The concrete DAO type is fixed here, so each new controller builds its own DAO
            // rather than receiving one from outside.
            this._characterInModuleDao = new CharacterInModuleDAO();
        }

        #region ICharacterInModuleController 成员

        /// <summary>
        /// 插入一个角色模块配置对象
        /// </summary>
        /// <param name="characterInModule"></param>
        /// <returns>是否成功插入</returns>
        public bool InsertCharacterInModule(CharacterInModule characterInModule)
        {
            // The bool is whatever the DAO reports for the insert. This layer adds no check before
            // the record is passed on.
            return this._characterInModuleDao.InsertCharacterInModule(characterInModule);
        }

        /// <summary>
        /// 批量插入角色模块配置
        /// </summary>
        /// <param name="characterInModuleList"></param>
        /// <returns>插入条数</returns>
        public int InsertCharacterInModules(List<CharacterInModule> characterInModuleList)
        {
            // The returned count comes from the DAO, and the list goes through without the
            // CheckList test.
            return this._characterInModuleDao.InsertCharacterInModules(characterInModuleList);
        }

        /// <summary>
        /// 删除角色模块配置
        /// </summary>
        /// <param name="characterInModule"></param>
        /// <returns>是否成功删除</returns>
        public bool DeleteCharacterInModule(CharacterInModule characterInModule)
        {
            return this._characterInModuleDao.DeleteCharacterInModule(characterInModule);
        }

        /// <summary>
        /// 根据主键值删除角色模块配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns>是否成功删除</returns>
        public bool DeleteCharacterInModuleById(int id)
        {
            return this._characterInModuleDao.DeleteCharacterInModuleById(id);
        }

        /// <summary>
        /// 根据角色id删除角色模块配置数据
        /// </summary>
        /// <param name="characterId"></param>
        /// <returns>成功删除条数</returns>
        public int DeleteCharacterInModuleByCharacterId(int characterId)
        {
            // One character can own several module rows, so the result is a row count rather than
            // a bool.
            return this._characterInModuleDao.DeleteCharacterInModuleByCharacterId(characterId);
        }

        /// <summary>
        /// 根据模块id删除角色模块配置数据
        /// </summary>
        /// <param name="showModuleId"></param>
        /// <returns>成功删除条数</returns>
        public int DeleteCharacterInModuleByShowModuleId(int showModuleId)
        {
            return this._characterInModuleDao.DeleteCharacterInModuleByShowModuleId(showModuleId);
        }

        /// <summary>
        /// 根据角色id和模块id获取角色模块配置实体
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="showModuleId"></param>
        /// <returns>角色模块配置实体</returns>
        public CharacterInModule GetCharacterInModule(int characterId, int showModuleId)
        {
            // Looks up the single row matching both identifiers together, as opposed to the list
            // lookups below that match only one of them.
            return this._characterInModuleDao.GetCharacterInModule(characterId, showModuleId);
        }

        /// <summary>
        /// 根据主键值获取角色模块配置实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns>角色模块配置实体</returns>
        public CharacterInModule GetCharacterInModuleById(int id)
        {
            return this._characterInModuleDao.GetCharacterInModuleById(id);
        }

        /// <summary>
        /// 根据角色id获取角色模块配置实体列表
        /// </summary>
        /// <param name="characterId"></param>
        /// <returns>角色模块配置实体列表</returns>
        public List<CharacterInModule> GetCharacterInModuleByCharacterId(int characterId)
        {
            return this._characterInModuleDao.GetCharacterInModuleByCharacterId(characterId);
        }

        /// <summary>
        /// 根据模块id获取角色模块配置实体列表
        /// </summary>
        /// <param name="showModuleId"></param>
        /// <returns>角色模块配置实体列表</returns>
        public List<CharacterInModule> GetCharacterInModuleByShowModuleId(int showModuleId)
        {
            return this._characterInModuleDao.GetCharacterInModuleByShowModuleId(showModuleId);
        }

        #endregion

        /// <summary>
        /// Returns false as soon as any entry has CharacterID or ShowModuleID equal to 0, and true
        /// otherwise. A null list throws at the Count access.
        /// </summary>
        private bool CheckList(List<CharacterInModule> characterInModuleList)
        {
            // An empty list skips the loop and falls through to true.
            if (characterInModuleList.Count > 0)
            {
                foreach (CharacterInModule cim in characterInModuleList)
                {
                    // For example, an entry with CharacterID 5 and ShowModuleID 0 fails here and
                    // ends the scan with false.
                    if (cim.CharacterID == 0 || cim.ShowModuleID == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
