/*
 * Serializable record that links a character ID to a show module ID and carries an integer primary
 * key. The two-argument constructor leaves ID at its default of 0. The three-argument constructor
 * sets all three values, and the parameterless one sets nothing.
 */
using System;

namespace CaltaFen.ROL.PortalIndexModules
{
    [Serializable]
    public class CharacterInModule
    {

        /// <summary>
        /// 主键
        /// </summary>		
        public int ID { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>		
        public int CharacterID { get; set; }

        /// <summary>
        /// 模块Id
        /// </summary>		
        public int ShowModuleID { get; set; }

        #region 构造
        public CharacterInModule() { }
        public CharacterInModule(int characterId, int showModuleId)
        {
            CharacterID = characterId;
            ShowModuleID = showModuleId;
        }

        public CharacterInModule(int id, int characterId, int showModuleId)
        {
            ID = id;
            CharacterID = characterId;
            ShowModuleID = showModuleId;
        }
        #endregion
    }
}
