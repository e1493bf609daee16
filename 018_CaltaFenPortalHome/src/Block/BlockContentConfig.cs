/*
 * A serializable class with no members of its own; BlockControler stores it, serialized, in each
 * block's HB_INFO column.
 */
using System;
using CaltaFen.Portal.Home.Config;

namespace CaltaFen.Portal.Home.Block
{
    /// <summary>
    /// 页面块配置
    /// </summary>
    [Serializable]
    public class BlockContentConfig
    {
        public BlockContentConfig()
        {
        }
    }
}
