/*
 * Clears a web folder and writes one static HTML page per form into it. GeneratorAllFormHtml
 * empties the folder through DeleteAllFiles, then for each form points the inherited grid data
 * source at that form, loads its grid data into the converter and passes the converted text to
 * FormStyleProvider, which writes the page. Pages are named theme_formId.html, so theme "Default"
 * and form 12 give Default_12.html under path. SetformDataDefinitions and GetFieldDefs build a
 * per-region map of cell positions and field codes from the run-time view controller, which
 * GetFormDesc serialises to JSON.
 */
using System;using System.Collections.Generic;using CaltaFen.ROL.DataAccess;using CaltaFen.ROL.Definitions;using CaltaFen.ROL.UI.Controls.Grid;using System.Data;using CaltaFen.Library.Json;using System.Web.Configuration;using System.Text;using com.miletra.grid;using System.IO;using CaltaFen.ROL.UI.Model;using System.Web;using System.Web.UI;
namespace CaltaFen.ROL.BLL {
	public class FormHtmlGenerator : GridForm {
		public const string Theme = "Default";
		/// <summary>
		/// Each read calls the factory again, so no controller is kept in a field between uses.
		/// </summary>
		private IRunTimeViewController _runTimeViewControl{ 
			get{ return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();} 
		}
		/// <summary>
		/// Static, so every generator instance shares one lock and two runs clearing folders at the
		/// same time do not interleave their deletes.
		/// </summary>
		private static object _lockObj = new object();
		/// <summary>
		/// A missing folder is created and returned from empty. For an existing folder only its
		/// top-level files are deleted; subfolders and their contents stay. The existence check and
		/// the creation happen outside the lock.
		/// </summary>
		public void DeleteAllFiles(string path){
			if(!Directory.Exists(path)){
				Directory.CreateDirectory(path);
				return;
			}
			lock(_lockObj){
				string[] files=Directory.GetFiles(path);
				if(files!=null && files.Length>0){
					for(int i=0;i<files.Length;i++){
						// Checking again skips a file that was removed after the listing was
						// taken.
						if(File.Exists(files[i])){
							File.Delete(files[i]);
						}
				}
			}
			}
		}
		public void GeneratorAllFormHtml(string path,string theme,HttpContext context)
		{
			try
			{
				// Because the folder is emptied first, the existence check below normally finds no
				// page, so each qualifying form is written again.
				this.DeleteAllFiles(context.Server.MapPath(path));
				foreach(FormDefine form in _runTimeViewControl.QueryAllFormDefines())
				{
					// Flow and Miletra forms get no static page.
					if(form.FormType==FormType.FORM_TYPE_FLOW || form.FormType==FormType.FORM_TYPE_MILETRA)
					{
						continue;
					}
					// path is joined by plain concatenation, so it must end with a separator, as
					// in "~/html/" + "Default_12.html".
					string fileFullName = path+String.Format("{0}_{1}.html", theme, form.ID);
					string readPath=context.Server.MapPath(fileFullName);
					// The data source is replaced for each form before LoadGridData runs below.
					this.GridDataSource = new GridDataDaoSource(form.ID);
					this.GridDataSource.IsPermillage=DataOptions.UseGroupingForNumber;
					if(!File.Exists(readPath))
					{
						this._convertor.GridData=this.LoadGridData();
						FormStyle style=new FormStyle(form.ID.ToString(),this._convertor.ToString());
						using(StreamWriter writer=new StreamWriter(readPath))
						{
							FormStyleProvider.WriteFormStyle(context,style,theme,writer);
						}
					}
				}
			}
			catch
			{
				// Any failure ends the loop, so the remaining forms are skipped, and pages already
				// written stay on disk.
				throw(new FormFileAccessException("表单生成静态文件出错"));
			}
		}
		public FormHtmlGenerator()
		{
		}
		private string GetFormDesc(int fromId)
		{
			JsonManager jsonManager = new JsonManager();
			return jsonManager.SerializeWebExtensions(this.SetformDataDefinitions(fromId));    		
		}
		/// <summary>
		/// 把数据都写入到字典中返回
		/// </summary>
		/// <returns></returns>
		private Dictionary<string,object> SetformDataDefinitions(int formId)
		{
			// A form with no regions yields null, and GetFormDesc then serialises null.
			IList<DataRegionDefine> regions = _runTimeViewControl.GetAllRegionsInForm(formId);
			if(regions == null || regions.Count < 1)
			{
				return null;
			}
			Dictionary<string, FieldDefine> fieldDefs = GetFieldDefs(regions);
			FormData data = new FormData();
			foreach(DataRegionDefine region in regions)
			{
				//数据列 信息
				IList<DataLinkDefine> dataLinks = _runTimeViewControl.GetAllLinksInRegion(region.ID);
				if(dataLinks == null || dataLinks.Count < 1)
				{
					continue;
				}
				// Definitions are indexed by region ID and then by data link ID, both as strings.
				// The cells are fetched from data, so the changes land in the object that is
				// returned.
				FormDataFixed definitions = (FormDataFixed)data.Definitions;
				CellPropertys cp = (CellPropertys)definitions[region.ID.ToString()];
				foreach (DataLinkDefine dataLink in dataLinks)
				{
					CellProperty cell = cp[dataLink.ID.ToString()];

					FieldDefine field = null;
					// Keys have the form regionId_linkId, matching GetFieldDefs, so region 3 and
					// link 17 give "3_17". With no match only the row and column are set.
					fieldDefs.TryGetValue(dataLink.DataRegionID.ToString() + "_" + dataLink.ID.ToString(),out field);
					cell.RowNum = dataLink.RowNum.ToString();
					cell.ColNum = dataLink.ColNum.ToString();
					if(field != null)
					{
						cell.TableCode = field.TableName;
						cell.Code = field.Code;
						cell.Title = field.Title;
					}
				}
			}
			return data.Definitions;
		}
		/// <summary>
		/// Flattens the per-region field maps into one map. The region ID is part of each key, so
		/// links with the same ID in different regions do not collide.
		/// </summary>
		private Dictionary<string, FieldDefine> GetFieldDefs(IList<DataRegionDefine> DataRegions)
		{
			Dictionary<string, FieldDefine> fieldDefs = new Dictionary<string, FieldDefine>();
			foreach(DataRegionDefine region in DataRegions)
			{
				Dictionary<int, FieldDefine> fields = this._runTimeViewControl.GetFieldsDictionaryByLinksInRegion(region.ID);
				foreach (KeyValuePair<int, FieldDefine> field in fields)
				{
					fieldDefs[region.ID.ToString()+"_"+field.Key.ToString()] = field.Value;
				}
			}
			return fieldDefs;
		}
	}
}
