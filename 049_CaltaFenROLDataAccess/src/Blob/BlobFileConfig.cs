/*
 * Describes where and how attached files are stored, and converts that description to and from
 * JSON with JavaScriptSerializer. GetBlobFileConfig deserializes a config string and accepts it
 * only if every entry in FieldTypes is FILE or PICTURE. These are the two members the static
 * constructor puts into the static fieldTypes set.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.DataAccess.Blob
{
    public class BlobFileConfig
    {
        public const string ConfigKey = "BlobFileConfig";
        /// <summary>
        /// 存放附件的根目录
        /// </summary>
        public string RootPath = null;
        /// <summary>
        /// 共享目录访问的用户名
        /// </summary>
        public string UserName = null;
        /// <summary>
        /// 共享目录访问的用户密码
        /// </summary>
        public string Password = null;
        /// <summary>
        /// 附件传输类型
        /// </summary>
        /// 0 -- webClient 方式， 1 -- Socket方式 
        public int BlobFileTransferType = 0;
        /// <summary>
        /// 附件指标类型
        /// </summary>
        public int[] FieldTypes = new int[]{(int)FieldType.FILE, (int)FieldType.PICTURE};
        public static HashSet<FieldType> fieldTypes = new HashSet<FieldType>();

        static BlobFileConfig() 
        {
            fieldTypes.Add(FieldType.PICTURE);
            fieldTypes.Add(FieldType.FILE);
        }

        public BlobFileConfig() 
        {
            // RootPath starts as an empty string rather than null.
            RootPath = string.Empty;
            BlobFileTransferType = 0;
        }

        public static string GetConfigString(BlobFileConfig blobFileConfig) 
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Serializes the public instance fields.
            return serializer.Serialize(blobFileConfig);
        }

        public static BlobFileConfig GetBlobFileConfig(string configString) 
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            BlobFileConfig blobFileConfig= serializer.Deserialize<BlobFileConfig>(configString);
            // Any entry other than FILE or PICTURE throws ArgumentException, and an empty array
            // passes.
            foreach (int fieldType in blobFileConfig.FieldTypes) 
            {
                if (!fieldTypes.Contains((FieldType)fieldType)) 
                {
                    throw new ArgumentException("配置指标类型错误。");
                }
            }
            return blobFileConfig;
        }
    }
}
