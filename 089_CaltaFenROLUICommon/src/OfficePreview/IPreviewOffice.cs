/*
 * Two preview contracts for Office files. IPreviewOffice returns a URL string and accepts either a
 * file path with a flag for deleting the original, or a file name with its raw bytes.
 * IPreviewOffice2 accepts the same two input forms but returns nothing. Instead it receives a
 * Model together with the window's width and height.
 */
namespace CaltaFen.ROL.UI.Common.OfficePreview
{
	/// <summary>
	/// 把Office文件转换成HTML并显示
	/// </summary>
	public interface IPreviewOffice
	{
		/// <summary>
		/// 预览Office文件，按照一定规则转换位HTML，以ifram方式预览
		/// </summary>
		/// <param name="officePath">要预览的Office文件路径</param>
		/// <param name="delOriginal">是否删除原始文件</param>
		/// <returns>预览后的URL</returns>
        string Preview(string officePath, bool delOriginal);

        string Preview(string fileName, byte[] fileBt);
	}

    public interface IPreviewOffice2
    {
        void Preview(CaltaFen.ROL.UI.Model.Common.Model model, string officePath, bool delOriginal, int windowWidth, int windowHeight);

        void Preview(CaltaFen.ROL.UI.Model.Common.Model model, string fileName, byte[] fileBt, int windowWidth, int windowHeight);
    }
}
