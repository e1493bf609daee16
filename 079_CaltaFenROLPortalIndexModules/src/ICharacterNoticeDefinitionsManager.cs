using com.miletra.authority.impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using System.Collections.Generic;
using CaltaFen.Framework;

namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 公告定义管理器；
    /// </summary>
    public interface ICharacterNoticeDefinitionsManager
    {
        /// <summary>
        /// 返回本类会话对象，该会话对象中拥有调用定义语句的全部方法，通过调用该会话中相关方法来实现对基础数据的操作；
        /// </summary>
        IRunTimeCharacterNoticeController GetRuntimeCharacterNoticeController();

        /// <summary>
        /// 对会话对象进行释放；
        /// </summary>
        void ReleaseRunController();

        /// <summary>
        /// 创建所有所有创建序列
        /// </summary>
        void CreateAllCharacterNoticeSequence();

        /// <summary>
        /// 创建所有表
        /// </summary>
        void CreateAllCharacterNoticeTable();
    }

    /// <summary>
    /// 系统的公告会话控制接口
    /// </summary>
    public interface IRunTimeCharacterNoticeController
    {
        #region  系统公告

        /// <summary>
        /// 创建公告查询定义
        /// </summary>
        /// <returns>公告查询定义实例</returns>
        CharacterNotice CreateQueryModalDefine();

        /// <summary>
        /// 插入CharacterNotice
        /// </summary>
        /// <param name="characterNotice">CharacterNotice</param>
        /// <returns>CharacterNoticeId</returns>
        int InsertCharacterNotice(CharacterNotice characterNotice);

        /// <summary>
        ///  根据公告类型获取CharacterNotice名称集合
        /// </summary>
        /// <param name="type">CharacterNoticeType</param>
        /// <returns>获取CharacterNotice集合</returns>
        List<CharacterNotice> GetCharacterNoticeByType(CharacterNoticeType type);

        /// <summary>
        ///  获取全部CharacterNotice
        /// </summary>
        /// <returns>获取CharacterNotice集合</returns>
        List<CharacterNotice> GetAllCharacterNotice();
        /// <summary>
        /// 更新CharacterNotice
        /// </summary>
        /// <param name="characterNotice">CharacterNotice</param>
        void UpdateCharacterNotice(CharacterNotice characterNotice);

        /// <summary>
        /// 更新CharacterNotice排序
        /// </summary>
        /// <param name="noticeId">CharacterNoticeId</param>
        /// <param name="order">CharacterNotice位置排序</param>
        void UpdateNoticeOrder(int noticeId, string order);

        /// <summary>
        /// 删除CharacterNotice
        /// </summary>
        /// <param name="characterNoticeId">CharacterNoticeId</param>
        void DeleteCharacterNotice(int characterNoticeId);

        /// <summary>
        /// 获取下一个查询CharacterNotice
        /// </summary>
        /// <param name="characterId">查询对象</param>
        /// <returns>查询对象集合</returns>
        CharacterNotice GetNextCharacter(int characterId);

        /// <summary>
        /// 获取上一个查询CharacterNotice
        /// </summary>
        /// <param name="characterid">查询对象</param>
        /// <returns>查询对象集合</returns>
        CharacterNotice GetPrevCharacter(int characterid);

        /// <summary>
        /// 根据ID获取CharacterNotice
        /// </summary>
        /// <param name="characterNoticeId">主键ID</param>
        /// <returns>对象</returns>
        CharacterNotice QueryOneCharacterNotice(int characterNoticeId);

        #endregion

        #region 用户公告管理

        /// <summary>
        /// 创建公告查询定义
        /// </summary>
        /// <returns>公告查询定义实例</returns>
        CharacterNotice CreateUserQueryModalDefine();

        /// <summary>
        /// 插入CharacterNotice
        /// </summary>
        /// <param name="characterNotice">CharacterNotice</param>
        /// <returns>CharacterNoticeId</returns>
        int InsertUserCharacterNotice(CharacterNotice characterNotice);

        /// <summary>
        /// 根据公告类型获取用户CharacterNotice
        /// </summary>
        /// <param name="type">CharacterNoticeType</param>
        /// <returns>CharacterNotice集合</returns>
        List<CharacterNotice> GetUserCharacterNoticeByType(CharacterNoticeType type);

        /// <summary>
        /// 根据userID获取CharacterNotice
        /// </summary>
        /// <param name="userID">userID</param>
        /// <returns>CharacterNotice集合</returns>
        List<CharacterNotice> GetUserCharacterNoticeByUserID(string userID);

        /// <summary>
        /// 根据userID获取CharacterNotice
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="winId">窗口ID</param>
        /// <returns>CharacterNotice集合</returns>
        List<CharacterNotice> GetCharacterNoticeByUserIDAndWinID(string userId, int winId);

        /// <summary>
        /// 根据公告类型和窗口ID获取CharacterNotice
        /// </summary>
        /// <param name="type">CharacterNoticeType</param>
        /// <param name="winId">窗口ID</param>
        /// <returns>CharacterNotice集合</returns>
        List<CharacterNotice> GetCharacterNoticeByTypeAndWinID(CharacterNoticeType type, int winId);

        /// <summary>
        /// 获取全部
        /// </summary>
        /// <returns>CharacterNotice集合</returns>
        List<CharacterNotice> GetUserAllCharacterNotice();

        /// <summary>
        /// 更新CharacterNotice
        /// </summary>
        /// <param name="characterNotice">CharacterNotice</param>
        void UpdateUserCharacterNotice(CharacterNotice characterNotice);

        /// <summary>
        /// 删除CharacterNotice
        /// </summary>
        /// <param name="characterNoticeId">CharacterNoticeId</param>
        void DeleteUserCharacterNotice(int characterNoticeId);

        /// <summary>
        /// 根据userId获取CharacterNotice
        /// </summary>
        /// <param name="characterId">CharacterNotice</param>
        /// <param name="UserId">UserId</param>
        /// <returns>CharacterNotice</returns>
        CharacterNotice GetNextUserCharacter(int characterId, string UserId);

        /// <summary>
        /// 根据userId获取CharacterNotice
        /// </summary>
        /// <param name="characterid">CharacterNoticeId</param>
        /// <param name="UserId">UserId</param>
        /// <returns>CharacterNotice</returns>
        CharacterNotice GetPrevUserCharacter(int characterid, string UserId);

        /// <summary>
        /// 根据characterNoticeId获取CharacterNotice
        /// </summary>
        /// <param name="characterNoticeId">CharacterNotice</param>
        /// <returns>CharacterNotice</returns>
        CharacterNotice QueryOneUserCharacterNotice(int characterNoticeId);

        #endregion

        #region  布局配置

        #region  LayoutScheme管理接口

        /// <summary>
        /// 插入LayoutScheme
        /// </summary>
        /// <param name="layoutScheme">LayoutScheme</param>
        /// <returns>LayoutScheme主键ID</returns>
        int InsertLayoutScheme(LayoutScheme.LayoutScheme layoutScheme);

        /// <summary>
        /// 更新LayoutScheme
        /// </summary>
        /// <param name="layoutScheme">LayoutScheme</param>
        void UpdateLayoutScheme(LayoutScheme.LayoutScheme layoutScheme);

        /// <summary>
        /// 删除LayoutScheme
        /// </summary>
        /// <param name="layoutSchemeId">LayoutSchemeId</param>
        void DeleteLayoutScheme(int layoutSchemeId);

        /// <summary>
        /// 获取全部LayoutScheme
        /// </summary>
        /// <returns>LayoutScheme集合</returns>
        List<LayoutScheme.LayoutScheme> GetAllLayoutScheme();

        /// <summary>
        /// 获取全部用户LayoutScheme
        /// </summary>
        /// <returns>LayoutScheme集合</returns>
        List<LayoutScheme.LayoutScheme> GetUserAllLayoutScheme();

        /// <summary>
        /// 切换布局
        /// </summary>
        /// <param name="frontLayoutSchemeId">前台使用的LayoutSchemeId</param>
        /// <param name="backLayoutSchemeId">后台使用的LayoutSchemeId</param>
        void ExchangeLayoutScheme(int frontLayoutSchemeId, int backLayoutSchemeId);

        /// <summary>
        /// 获取一个LayoutScheme
        /// </summary>
        /// <param name="layoutSchemeId">LayoutSchemeId</param>
        /// <returns>LayoutScheme</returns>
        LayoutScheme.LayoutScheme GetOneLayoutScheme(int layoutSchemeId);

        /// <summary>
        /// 获取一个LayoutScheme
        /// </summary>
        /// <param name="title">Title</param>
        /// <returns>LayoutScheme</returns>
        LayoutScheme.LayoutScheme GetOneLayoutSchemeByTitle(string title);

        #endregion

        #region  布局窗体属性接口
        /// <summary>
        /// 插入布局窗体属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <param name="layoutSchemeProperty">布局窗体属性</param>
        /// <returns>布局窗体属性ID</returns>
        int InsertLayoutSchemeProperty(int layoutSchemeId, LayoutSchemeProperty layoutSchemeProperty);

        /// <summary>
        ///  更新布局窗体属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <param name="layoutSchemeProperty">布局窗体属性</param>
        void UpdateLayoutSchemeProperty(int layoutSchemeId, LayoutSchemeProperty layoutSchemeProperty);

        /// <summary>
        /// 根据ID删除布局窗体属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <param name="id">布局窗体属性主键</param>
        void DeleteLayoutSchemeProperty(int layoutSchemeId, int id);

        /// <summary>
        /// 根据ID获取布局窗体属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <param name="id">布局窗体属性主键</param>
        /// <returns>布局窗体属性</returns>
        LayoutSchemeProperty GetLayoutSchemeProperty(int layoutSchemeId, int id);
         
        #endregion

        #region  布局文件属性接口

        /// <summary>
        ///  插入布局文件属性
        /// </summary>
        /// <param name="layoutSchemeWindowProperty">布局文件属性</param>
        /// <returns>布局文件属性ID</returns>
        int InsertLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty);

        /// <summary>
        ///更新布局文件属性
        /// </summary>
        /// <param name="layoutSchemeWindowProperty">布局文件属性</param>
        void UpdateLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty);

        /// <summary>
        /// 删除布局文件属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <param name="id">布局文件属性主键ID</param>
        void DeleteLayoutSchemeWindowProperty(int layoutSchemeId, int id);

        /// <summary>
        ///  根据ID获取布局文件属性
        /// </summary>
        /// <param name="layoutSchemeWindowPropertyid">布局文件属性ID</param>
        /// <returns>布局文件属性</returns>
        LayoutSchemeWindowProperty GetLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyid);

        /// <summary>
        ///  根据LayoutSchemeId获取布局文件属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutSchemeId</param>
        /// <returns>布局文件属性集合</returns>
        List<LayoutSchemeWindowProperty> GetLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeId);

        /// <summary>
        /// 根据LayoutSchemeId删除布局文件属性
        /// </summary>
        /// <param name="layoutSchemeId">LayoutSchemeId</param>
        void DeleteLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeId);
        #endregion

        /// <summary>
        /// 保存LayoutScheme
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <param name="windowProperties">布局文件属性</param>
        void SaveLayoutScheme(int layoutSchemeId, LayoutSchemeWindowProperty[] windowProperties);

        #endregion

        #region  下载文件管理接口

        /// <summary>
        ///  插入下载文件
        /// </summary>
        /// <param name="fileDataDownLoad">下载文件</param>
        /// <returns>下载文件ID</returns>
        int InsertFileDataDownLoad(FileDataDownLoad fileDataDownLoad);

        /// <summary>
        /// 更新下载文件
        /// </summary>
        /// <param name="fileDataDownLoad">下载文件</param>
        void UpdateFileDataDownLoad(FileDataDownLoad fileDataDownLoad);

        /// <summary>
        /// 更新下载文件次数
        /// </summary>
        /// <param name="fileDataDownLoad">下载文件ID</param>
        void UpdateFileDataDownLoadCount(int fileDataDownLoad);

        /// <summary>
        /// 删除下载文件
        /// </summary>
        /// <param name="fileDataDownLoadId">下载文件ID</param>
        void DeleteFileDataDownLoad(int fileDataDownLoadId);

        /// <summary>
        ///  查询下载文件
        /// </summary>
        /// <returns>下载文件集合</returns>
        List<FileDataDownLoad> GetAllFileDataDownLoad();

        /// <summary>
        /// 查询下载文件
        /// </summary>
        /// <param name="fileDataDownLoadId">下载文件ID</param>
        /// <returns>下载文件</returns>
        FileDataDownLoad GetOneFileDataDownLoad(int fileDataDownLoadId);

        /// <summary>
        /// 根据名称查询下载文件
        /// </summary>
        /// <param name="title">名称</param>
        /// <returns>下载文件</returns>
        FileDataDownLoad GetOneFileDataDownLoadByTitle(string title);

        /// <summary>
        /// 查询下载文件
        /// </summary>
        /// <param name="fileDataDownLoadId">下载文件ID</param>
        /// <returns>下载文件</returns>
        FileDataDownLoad GetNextFileDataDownLoad(int fileDataDownLoadId);

        /// <summary>
        /// 查询下载文件
        /// </summary>
        /// <param name="fileDataDownLoadId">下载文件ID</param>
        /// <returns>下载文件</returns>
        FileDataDownLoad GetPrevFileDataDownLoad(int fileDataDownLoadId);

        /// <summary>
        /// 获取下载文件内容
        /// </summary>
        /// <param name="fileDataDownLoadId">下载文件ID</param>
        /// <returns>下载文件</returns>
        FileDataDownLoad GetFileDataStream(int fileDataDownLoadId);
         
        #endregion
        /// <summary>
        /// 获取SeqForNextByCharacterNotice
        /// </summary>
        /// <returns>CharacterNotice其中最大的</returns>
        int GetSeqForNextByCharacterNotice();

        /// <summary>
        /// 获取SeqForNextByLayoutScheme
        /// </summary>
        /// <returns>LayoutScheme的最大值</returns>
        int GetSeqForNextByLayoutScheme();

        /// <summary>
        ///  获取SeqForNextByLayoutSchemeWindowProperty
        /// </summary>
        /// <returns>SchemeWindowProperty的最大值</returns>
        int GetSeqForNextByLayoutSchemeWindowProperty();

        /// <summary>
        /// Registers layout scheme resources with the given authority integration within the
        /// supplied ROL context.
        /// </summary>
        void RegistLayoutSchemeResource(AuthorityIntegration integration, ROLContext rolContext);
    }
}
