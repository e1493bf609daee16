/*
 * Drives the version tree model. On a first, non-postback load, or on a refresh message, it writes
 * the view id and the dated-version flag into the provider, queues a client script that passes the
 * version to window.entitysdata, and reloads a sibling EntityTreeModel. That sibling is looked up
 * in the domain as the provider's ModelNameBase plus "Model", so both models must be registered
 * under matching names. The version comes from the provider: a parsed date when dated versions are
 * supported, otherwise the period string.
 */
using System;
using System.Web;
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;

using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.UI.EntityTree
{
	/// <summary>  
	/// ROL netTier 界面Model VersionEntityTree<br></br>
	/// 时点树树型
	/// </summary>
	[CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
	public class VersionEntityTree 
	 : CaltaFen.ROL.UI.Model.Model< IVersionEntityTreeProvider>, IVersionEntityTree
	{
		/// <summary>  
		/// Model事件子类
		/// </summary>    
		public override void OnInit(HttpContext context)
		{
			base.OnInit(context);
			// Registering in OnInit, after base initialisation, lets messages sent later in the
			// request reach OnRefreshTree.
			base.Register<MSGRefreshVersionEntityTree>(new MessageListener<MSGRefreshVersionEntityTree>(OnRefreshTree));
		}

		/// <summary>  
		/// 自动绑定的发送者
		/// 自动绑定事件MSGRefreshVersionEntityTree
		/// 刷新时点树
		/// </summary>    
		private void OnRefreshTree(object sender,MSGRefreshVersionEntityTree msg)
		{
			Provider.EntityViewId = msg.EntityVeiwId;
			EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);
			TableDefine tableDefine = EntityUtil.GetTableDefine(entityViewDefine.TableID);
			// The flag must be stored before GetQueryVersionDate is called, because that method
			// reads it; when it is false the date falls back to TableDefine.DateVersionForAll.
			Provider.SupportDatedVersion = tableDefine.SupportDatedVersion;
			if (tableDefine.SupportDatedVersion)
			{
				// The date is formatted yyyy-MM-dd to match the 'yy-mm-dd' pattern given to
				// datepicker.parseDate, where yy stands for a four-digit year.
				Domain.AfterScript += @"window.entitysdata.setVersion($.datepicker.parseDate('yy-mm-dd', '" + GetQueryVersionDate().ToString("yyyy-MM-dd") + "'));";
			}
			else 
			{
			    if (!string.IsNullOrEmpty(GetVersionPeriod()))
			    {
			        // The period is encoded for a JavaScript string because it is placed inside
			        // single quotes in the script.
			        Domain.AfterScript += @"window.entitysdata.setVersion('" + HttpUtility.JavaScriptStringEncode(GetVersionPeriod()) + "');";
			    }
			    else 
			    {
                    // With no period, setVersion is called without an argument.
                    Domain.AfterScript += @"window.entitysdata.setVersion();";			        
			    }
			}
			ResetEntityTree(msg.SelectedKeys,msg.UnfoldedKeys, msg.EvalScript, GetQueryVersionDate(), GetVersionPeriod());
		}

		/// <summary>  
		/// ModelBind
		/// </summary>    
		public override void OnLoad(HttpContext context)
		{
			base.OnLoad(context);
			if (!this.IsPostBack)
			{
			    // Only a positive view id triggers the initial build; zero or a negative id leaves
			    // the tree unbuilt until a message or Refresh arrives.
			    if (Provider.EntityViewId > 0)
			    {
			        MSGRefreshVersionEntityTree msg = new MSGRefreshVersionEntityTree();
			        msg.EntityVeiwId = Provider.EntityViewId;
			        msg.EvalScript = (string)new WebDataSet.Reload();
			        OnRefreshTree(this, msg);
			    }
			}
		}

		/// <summary>        
		/// 出发模型调用Reload方法刷新树型
		/// </summary>    
		public void Refresh()
		{
			// Unlike the message path, Refresh passes no selected or unfolded keys.
			ResetEntityTree(null,null, (string)new WebDataSet.Reload(), GetQueryVersionDate(), GetVersionPeriod());
		}

		/// <summary>  
		/// 重建树型数据
		/// </summary>    
		public void ResetEntityTree(Dictionary<string, string[]> selectedKeys, string[] unfoldKeys, string evalScript, DateTime queryVersionDate, string periodDate)
		{
			string modelName = this.Provider.ModelNameBase + "Model";
			EntityTreeModel m = (EntityTreeModel)this.Domain[modelName];
			// The authority value is copied onto the tree model's provider before Reload is
			// called.
			m.Provider.AuthorityOperations = Provider.AuthorityOperations;
			m.Reload(Provider.EntityViewId, queryVersionDate, null, selectedKeys, unfoldKeys, evalScript, -1, periodDate, null);
		}

		/// <summary>
		/// 获取周期类型的查询日期
		/// </summary>
		/// <returns>周期查询日期</returns>
		public string GetVersionPeriod()
		{
			// A null or empty period both yield null, so callers test only for null or empty.
			if (!string.IsNullOrEmpty(Provider.VersionPeriod))
			{
				try
				{
					return Provider.VersionPeriod;
				}
				catch (Exception)
				{
				}
			}
			return null;
		}

		/// <summary>
		/// 获取查询历史日期
		/// </summary>
		/// <returns>历史版本日期</returns>
		public DateTime GetQueryVersionDate()
		{
			if (Provider.SupportDatedVersion)
			{
				try
				{
					// A parse failure is swallowed and falls through to DateVersionForAll, the
					// same result as when dated versions are off.
					return DateTime.Parse(Provider.QueryVersionDate);
				}
				catch (Exception)
				{
				}
			}
			return TableDefine.DateVersionForAll;
		}
	}
}
