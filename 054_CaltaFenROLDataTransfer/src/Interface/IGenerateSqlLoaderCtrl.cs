using System.IO;
using CaltaFen.ROL.DataTransfer.Impl;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 创建sql加载控制文件的接口
    /// </summary>
    public interface IGenerateSqlLoaderCtrl
    {
        /// <summary>
        /// 指定xml配置文件的地址及文件名，生成对应的sql加载控制文件
        /// </summary>
        /// <param name="tableInfo">xml配置文件中的Table_info节点对象</param>
        /// <param name="format">加载控制文件文需要的格式</param>
        /// <param name="fileName">创建的sql加载控制文件的文件名</param>
        void GenerateSqlLoaderCtrl(ServerTableInfo tableInfo,
            ISqlLoadFormat format, string fileName);

        /// <summary>
        /// 指定xml配置文件的地址及文件名，生成对应的sql加载控制文件
        /// </summary>
        /// <param name="tableInfo">客户端解析对象</param>
        /// <param name="format">加载控制文件文需要的格式</param>
        /// <param name="fileStream">创建的sql加载控制文件的文件流</param>
        void GenerateSqlLoaderCtrl(ServerTableInfo tableInfo,
            ISqlLoadFormat format, Stream fileStream);

        /// <summary>
        /// 按照指定的格式创建sql控制文件。
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <param name="format"></param>
        /// <param name="fileData"></param>
        void GenerateSqlLoaderCtrl(ServerTableInfo tableInfo,
            ISqlLoadFormat format, byte[] fileData);
    }
}
