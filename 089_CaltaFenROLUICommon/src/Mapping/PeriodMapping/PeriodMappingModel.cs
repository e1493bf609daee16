/*
 * Imports, exports, saves and clears a period-code mapping for the current task. OnLoad subscribes
 * OnFileUpLoad to upload messages. An upload meant for this window is parsed by
 * IniReader.CheckIniFileRight and then checked by CheckIni against the task's period codes. If it
 * passes, the pairs go to session through PeriodGridArguments and the grid model named by
 * PeriodGridModelName is told to refresh. If it fails, the error text and the pairs that did pass
 * are written to files sharing one new Guid, and a log window is opened. Command dispatches the
 * toolbar actions by Provider.CommandName, mostly saving grid data first and refreshing the grid
 * afterwards.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

using CaltaFen.ROL.UI.Common.UpLoad;
using CaltaFen.ROL.UI.Common.DownLoad;
using System.IO;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.ROL.UI.Controls;
#endregion

namespace CaltaFen.ROL.UI.Common.Mapping.PeriodMapping 
{
	[Model.Common.ModelAttribute]
	public class PeriodMappingModel : WebForm<IPeriodMappingProvider> 
	{
		#region Public

		public void AlertMessage(string msg) 
		{
			this.Provider.AlertMessage = msg;
		}

		private int GetTaskId() // 任务ID
		{
			return PeriodGridArguments.GetTaskId();
		}

		#endregion
		#region	被构造

		public PeriodMappingModel(string name, Model.Model.ScopeCode scope) : base(name, scope) {}

		#endregion

		#region 继承Override模型事件

        /// <summary>
        /// 模型装载
        /// </summary>
		public override void OnLoad(HttpContext context) 
		{
            // Upload messages reach every registered model, so the handler filters them by id
            // itself.
            this.Register<MsgUpLoad>(this.OnFileUpLoad);// 文件导入
		}

		private void OnFileUpLoad(object sender,MsgUpLoad msg) 
		{
			// InputFile opens the upload form with this.Name as its id, so only uploads started
			// from this window pass this check.
			if (msg.Id != this.Name) 
			{//不是本窗口发送的上传请求
				return;
			}
			if (msg.FileSection == null || msg.FileSection.DataStream == null) 
			{
				this.AlertMessage("请选择上传文件");
				return;
			}

			using (Stream dataStream = msg.FileSection.DataStream)
            using (StreamReader reader = new StreamReader(msg.FileSection.DataStream)) //ini文件读入
            {
                string errmsg = string.Empty;
                List<object> eachLine = null;
                bool isHasError = false;

				bool isLegal;
				List<KeyValue> retDic = null;

				// A format error skips CheckIni entirely, so retDic stays null and the log gets
				// only the format messages.
				if (IniReader.CheckIniFileRight(reader, out errmsg, out eachLine))
				{
                    retDic = this.CheckIni(eachLine, this.GetTaskId(), this.Context, out isLegal, out errmsg);
					if (isLegal && retDic!= null) 
					{//没有问题
						// The keys cannot collide here, because CheckIni builds retDic from a
						// dictionary.
						var dict = new Dictionary<string, string>(retDic.Count);
						foreach (var keyValue in retDic) 
						{
							dict.Add(keyValue.Key, keyValue.Value);
						}                       
						// The session is updated before the refresh message is sent.
						PeriodGridArguments.SetPeriodGridArgument2Session(this.GetTaskId(), dict);
						this.SendMessage(new MsgRefreshTable(PeriodGridArguments.PeriodGridModelName));
					}
					else 
					{
						isHasError = true;
					}
				}
				else 
				{
					isHasError = true;
				}

				if (isHasError) 
				{
					// Covers the format-error path, where CheckIni never ran; an empty section is
					// written instead.
					if (retDic == null) 
					{
						retDic = new List<KeyValue>();
					}
					// The same id names the value file and the log file and is passed to GetUrl.
					Guid id = Guid.NewGuid();
					string path = MappingConst.GetImportValuePath(id);
					string errPath = MappingConst.GetImportLogPath(id);
					System.IO.File.WriteAllText(errPath, errmsg);
					// The pairs that survived checking are written under the single section
					// PeriodGridArguments.Section.
					var outDic = new Dictionary<string, Dictionary<string, string>>(1);
					var innerDic = new Dictionary<string, string>(retDic.Count);
					foreach (var reValue in retDic) 
					{
						innerDic.Add(reValue.Key, reValue.Value);
					}
					outDic.Add(PeriodGridArguments.Section, innerDic);
                 
					IniWrite.WriteAllValuesToFile(outDic, path);					
					
					string url = MappingImportLogModel.GetUrl(this.Domain.Id, id, PeriodGridArguments.Type);
					MappingImportLogModel.PopWindow(this, url, "时期映射导入提示");
				}
            }
		}

		// 检测内容是否有重复的
        private List<KeyValue> CheckIni(List<object> eachLine, int taskId, IContext rolContext, out bool isLegal, out string errorMsg)
        {
			// 默认是没有问题的
			isLegal = true;
			// Every entry is checked first, and the error text is built at the end; isLegal is set
			// from that text.
			errorMsg = string.Empty;

			// Key是绑定平台字段，value是智能表字段
			Dictionary<string, string> key_Values = new Dictionary<string, string>(eachLine.Count);
			// Key是智能表字段 value是绑定平台字段
			Dictionary<string, string> value_Keys = new Dictionary<string, string>(eachLine.Count);


			// keyRpeaters collects lines whose field was already accepted, and valueRpeaters
			// collects lines whose title was already taken.
			List<BaseMappingConst.IniIndex> keyRpeaters = new List<BaseMappingConst.IniIndex>();
		    List<BaseMappingConst.IniIndex> valueRpeaters = new List<BaseMappingConst.IniIndex>();

			// Fields already found not to exist are remembered, so a repeat of one is reported
			// again without another lookup.
			HashSet<string> notExitFields = new HashSet<string>();
			
			// section系列

			List<BaseMappingConst.IniIndex> sectionRpeaters = new List<BaseMappingConst.IniIndex>();
			HashSet<string> sections = new HashSet<string>();
			
			StringBuilder errLine = new StringBuilder(255);
			int row = 0;

			// The task definition is used only for its Title in the not-found message.
			TaskDefine intfaceDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
			string periodCode = "时期代码";

            // 获取平台的字段Field-对应的列Title
			var periodCode2Title = PeriodGridArguments.GetPeriodCode2Title(GetTaskId(), this.Context);
			// Blank lines arrive as IniNull entries and still advance row, so row equals the
			// 1-based line number in the uploaded text.
			foreach (var content in eachLine) 
			{
				row++;
				if (content is IniIdles)
				{
					var item = (IniIdles)content;

					// 平台字段
					var field = item.Key;
					// 智能表列头
					var title = item.Value;

					// Only the first matching case is recorded for a line. For example, "a=X"
					// accepted, then "a=Y" is a field repeat and "b=X" is a title repeat.
					if (key_Values.ContainsKey(field))
					{
                        keyRpeaters.Add(new BaseMappingConst.IniIndex(item, row));
					}
					else if (value_Keys.ContainsKey(title))
					{
                        valueRpeaters.Add(new BaseMappingConst.IniIndex(item, row));
					}
					else if (notExitFields.Contains(field))
					{
						sectionRpeaters.Add(new BaseMappingConst.IniIndex(item, row));
					}
					else if (!periodCode2Title.ContainsKey(field))
					{
						sectionRpeaters.Add(new BaseMappingConst.IniIndex(item, row));
						notExitFields.Add(field);
					}
					else 
					{
						// An accepted pair enters both maps, so later repeats on either side are
						// caught.
						key_Values.Add(field, title);
						value_Keys.Add(title, field);
					}
				}
				else if (content is IniSections)
				{
					// Sections are only checked for repeats; pairs from all sections are pooled
					// together.
					string item = ((IniSections)content).Section;
					if (sections.Contains(item))
					{
						errLine.Append("第").Append(row).Append("行有误，值").Append(item).Append("与前面的section值有重复").AppendLine();
					}
					else
					{
						sections.Add(item);
					}
				}
			}
			
			// Removing the repeated field also drops the pair first accepted for it, so a field
			// given twice leaves none of its pairs in the result.
			foreach (var item in keyRpeaters)
			{
			   errLine.Append("第").Append(item.Row).Append("行有误，").Append(periodCode).Append(item.Iniidles.Key).Append("在等式右边出现多次").AppendLine();
			   key_Values.Remove(item.Iniidles.Key);
			}
			foreach (var item in valueRpeaters)
			{
			   errLine.Append("第").Append(item.Row).Append("行有误，").Append("映射的平台").Append(periodCode).Append(item.Iniidles.Value).Append("在等式左边出现多次").AppendLine();
			   // This removes whatever accepted pair has the repeated line's field; the earlier
			   // pair that owns the title is kept.
			   key_Values.Remove(item.Iniidles.Key);
			}
			// Unknown fields are only reported; they were never added to key_Values.
			foreach (var item in sectionRpeaters)
			{
			   errLine.Append("第").Append(item.Row).Append("行有误，")
				   .Append(periodCode).Append("为").Append(item.Iniidles.Key)
				   .Append("在任务").Append(intfaceDefine.Title).Append("不存在").AppendLine();
			}
			List<KeyValue> retDic = new List<KeyValue>(key_Values.Count);
			foreach (var item in key_Values) 
			{
				retDic.Add(new KeyValue(item.Key, item.Value));
			}			
			errorMsg = errLine.ToString();
			// The surviving pairs are returned even when isLegal is false, so the caller can write
			// them to the log's value file.
			isLegal = errLine.Length == 0;
			return retDic;
		}

		#endregion
		#region Command

		public override void Command() 
		{
			// A command name that matches no case does nothing.
			switch (this.Provider.CommandName) 
			{//要进行校验
				case "OutputFile"://保存映射并开发保存文件
				{
                    // When saving the form data returns false, nothing is exported.
                    if (!PeriodMappingGridModel.SaveFormData(this.Domain))
                    {
                        return;
                    }					
					//这里不需要进行数据库的存储，只需要将数据域的数据获取到MappingSource里面进行存储即可
					string filePath = PeriodGridArguments.SaveMappingToFile();
					//刷新之后要删除掉刚才的文件
					DownloadUrlInfo info = new DownloadUrlInfo(filePath, string.Empty, DeleteType.DeleteFile);
					// The browser is sent to the download URL; the download info carries
					// DeleteType.DeleteFile for the generated file.
					this.Domain.AfterScript = string.Format("window.location='{0}'", this.ResolveUrl(DownLoadConst.GetDownLoadUrl(info,HttpContext.Current)));
				}
					break;
				case "ClearAllMapping"://清空映射--数据域数据直接删除--session数据直接删除--还要发送一个刷新非数据域数据的消息
				{
                    PeriodGridArguments.DelAllData(this.Domain);//直接通过删除数据域来删除映射
					this.SendMessage(new MsgRefreshTable(PeriodGridArguments.PeriodGridModelName));
				}
					break;
				case "InputFile"://模型导入
				{
					// Passing this.Name makes the resulting upload message match the id check in
					// OnFileUpLoad.
					UpLoadConst.PopUpLoadForm(this.Domain.Id, this, this.Name);
				}
					break;
				case "RefreshGrid":
				{
                    // Unlike the other save paths, the result is ignored, and the grid is
                    // refreshed either way.
                    PeriodMappingGridModel.SaveFormData(this.Domain);
					this.SendMessage(new MsgRefreshTable(PeriodGridArguments.PeriodGridModelName));
				}
					break;
				case "DelRows":
			    {//删除一行数据
				 //这里只要将数据域数据清空，当刷新的时候浏览器端就无法获取该数据就可以清空该行数据
					string[] rows = this.Provider.CommandArgs.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					List<int> tableRows = new List<int>(rows.Length);
					foreach (string item in rows)
					{
					   tableRows.Add(Convert.ToInt32(item));
					}
					PeriodMappingGridModel.DelRow(this.Domain, tableRows);
					this.SendMessage(new MsgRefreshTable(PeriodGridArguments.PeriodGridModelName));
				}
					break;
				case "SaveMapping":
			    {
                    if (!PeriodMappingGridModel.SaveFormData(this.Domain))
                    {
                        return;
                    }
					// SaveMapping expects a model registered as TaltalixConfigModel in the domain that
					// implements ISaveMapping; if there is none, taltalix is null.
					var taltalix = this.Domain["TaltalixConfigModel"] as ISaveMapping;
					string msg = string.Empty;
					// The value passed to SavePeriodToDb is whatever SaveMappingToFile returns,
					// the same value OutputFile uses as a download file path.
					string context = PeriodGridArguments.SaveMappingToFile();
					if (!taltalix.SavePeriodToDb(context, out msg)) 
					{
						this.Provider.AlertMessage = "保存出错：" + msg;
					}
					else 
					{
						this.Provider.AlertMessage = "时期映射保存成功";
					}
				}
					break;
			}
		}

		#endregion
	}
}
