using System;

namespace CaltaFen.ROL.DataState.CSModel
{
    /// <summary>
    /// 上报页签：键与标题（DataUploadTab 每项建一个页签，Name 为键，Text 为标题）。
    /// </summary>
    [Serializable]
    public class TabItem
    {
        /// <summary>页签键</summary>
        public string Name { get; set; }

        /// <summary>页签标题</summary>
        public string Text { get; set; }
    }
}
