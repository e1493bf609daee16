using System.Collections.Generic;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// 有关人物通知的DAO接口
    /// </summary>
    public interface ICharacterNoticeDAO
    {
        /// <summary>
        /// 插入人物通知
        /// </summary>
        int InsertCharacterNotice(CharacterNotice characterNotice);

        /// <summary>
        /// 依通知类型查询一批通知
        /// </summary>
        List<CharacterNotice> GetCharacterNoticeByType(CharacterNoticeType type);
        /// <summary>
        /// 通过UserId查询相关的通知
        /// </summary>
        List<CharacterNotice> GetCharacterNoticeByUserID(string UserID);

        /// <summary>
        /// 获取某个UserId、在某个窗口上的通知
        /// </summary>
        List<CharacterNotice> GetCharacterNoticeByUserIDAndWinID(string userId, int winId);

        /// <summary>
        /// 获取某个类型的、在某个窗口上的通知
        /// </summary>
        List<CharacterNotice> GetCharacterNoticeByTypeAndWinID(CharacterNoticeType type, int winId);

        /// <summary>
        /// 查询一组公共性质的通告
        /// </summary>
        List<CharacterNotice> GetAllCharacterNotice();

        /// <summary>
        /// 查询一组个人性质的通告
        /// </summary>
        List<CharacterNotice> GetUserAllCharacterNotice();

        /// <summary>
        /// 更新一个通知
        /// </summary>
        void UpdateCharacterNotice(CharacterNotice characterNotice);
        
        /// <summary>
        /// 更新公告的序号
        /// </summary>
        void UpdateNoticeOrder(int noticeId, string order);

        /// <summary>
        /// 删除一个通知
        /// </summary>
        void DeleteCharacterNotice(int characterNoticeId);

        /// <summary>
        /// 获取一个通告信息
        /// </summary>
        CharacterNotice QueryOneCharacterNotice(int characterNoticeId);

        /// <summary>
        /// 获取后一个通告
        /// </summary>
        CharacterNotice GetNextCharacter(int characterNoticeId);

        /// <summary>
        /// 获取前一个通告
        /// </summary>
        CharacterNotice GetPrevCharacter(int characterNoticeId);

        /// <summary>
        /// 获取用户的后一个通告
        /// </summary>
        CharacterNotice GetNextUserCharacter(int characterNoticeId, string UserID);

        /// <summary>
        /// 获取用户的前一个通告
        /// </summary>
        CharacterNotice GetPrevUserCharacter(int characterNoticeId, string UserID);
    }
}
