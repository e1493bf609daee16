namespace CaltaFen.ROL.Portal.Modules.PastDataQuery {
    
    
    public partial class FormChooseCtrl {
        
        /// <summary>
        /// FormTreeDataSet 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::CaltaFen.ROL.UI.Controls.View.WebDataSetControl FormTreeDataSet;
        
        /// <summary>
        /// Label1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Label1;
    }
}
