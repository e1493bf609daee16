/*
 * Reads stored check-error explanations for a set of entity keys and a period from the
 * sys_check_errorexplain table and writes them out as a tab-separated text file.
 * ReadAllErrorExplainInfo loads the entity keys into a temporary table, joins on it, and builds
 * one ErrorExplainInfo per key combination, resolving the formula code, mapped expression, form
 * code and floating-row code. WriteErrorExplainToTxt then takes that dictionary, applies the
 * optional entity, formula and form mappings, and emits one line per entry. Progress and failures
 * are reported only through the RecordLog event, so nothing is shown or stored unless a handler is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using System.Collections;
using CaltaFen.ROL.ExpressionProvider.Entitys;
using CaltaFen.ROL.ExpressionProvider;
using CaltaFen.Nep.SDK;
using CaltaFen.Nep.SDK.DynamicObject;
using CaltaFen.Nep.SDK.DynamicObject.Entity;
using CaltaFen.Nep.SDK.DataExchange.Interfaces;
using CaltaFen.Nep.SDK.DataExchange.Entities;
using ROL.Nep.UI.Forms;
using System.IO.Compression;
using com.miletra.util;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
	public class ErrorExplainDown
	{
		#region

		/// <summary>
		/// Column names of sys_check_errorexplain; the select list and the dictionary reads below
		/// must use the same names.
		/// </summary>
		private const string DataKeyInfo = "DATAKEYINFO";
		private const string EntityKey = "ENTITY_KEY";
		private const string FmlId = "FML_ID";
		private const string ErrorDesc = "ERROR_DESC";
		private const string WildCardInfo = "WILDCARDNUMINFO";
		private const string AddTime = "ADDTIME";
		#endregion



		private IContext _rolContext = null;

		/// <summary>
		/// Optional entity code mapping set by the caller; when null or without entries, raw entity
		/// keys are written to the file.
		/// </summary>
		public EntityMappingData MapEntity = null;


		/// <summary>
		/// 模块名称，格式例如：EXPLAIN|CLASS.METHOD，用于记录映射日志时区分日志来自哪里
		/// </summary>
		private readonly string _moduleName;

		private string GetTableName()
		{
			return "sys_check_errorexplain";
		}

        public event RecordLogInfo RecordLog;

        /// <summary>
        /// Raising is skipped when no handler is attached, so every log entry in this class is
        /// dropped silently in that case.
        /// </summary>
        private void Log(LogInfoForShow logInfo)
        {
            if (RecordLog != null)
                RecordLog(this, logInfo);
        }

		public ErrorExplainDown(IContext rolContext, string moduleName)
		{
			_rolContext = rolContext;
			_moduleName = moduleName;
		}


		/// <summary>
		/// Creates a one-column table shaped like DW.DWZDM ("where 1=0" copies the structure with
		/// no rows), under a name made unique by OrderGenerator, and fills it with the given keys.
		/// </summary>
		private string CreateEntityTmpTable( ICollection<string> list )
		{
			var dao = _rolContext.Dao;

			IDdlOps idoDDL = dao.ForDdlOps();

			var lName = OrderGenerator.NewStringOrder();

			var tableName = "TmpEntity_" + lName;

			//创建数据库临时表
			idoDDL.DoCreate( "Create Table " + tableName + " as select DWZDM from DW where 1=0" );

			//新建一个对象跟随事务结束而自动Drop
			var dropper = new TempTableDropper( tableName );

			//设置该对象跟随事务结果而自动删除
			dropper.DropTempTablesOnTransactionCompleted( _rolContext.Dao );


			//如果没有需要插入的数据，则直接返回即可
			if( list == null || list.Count == 0 )
				return tableName;


			var insertSql = new StringBuilder();

			insertSql.Append( " insert into " );
			insertSql.Append( tableName );
			insertSql.Append( "( DWZDM ) values( :DWZDM )" );

			var values = new string[ list.Count ];

			values = list.ToArray();

			var valuesParams = new BulkValuesParameter[ 1 ];

			// One bulk parameter holding the whole array makes the insert run once per value,
			// giving one row per key.
			valuesParams[ 0 ] = new BulkValuesParameter( ":DWZDM", DbType.String, values );

			var bulkOps = dao.ForBulkOps();

			bulkOps.ExecuteNonQuery( insertSql.ToString(), valuesParams.ToArray() );

			return tableName;

		}

		/// <summary>
		/// 简单访问器
		/// </summary>
		private ISimpleAccess _simpleAccess;

		/// <summary>
		/// 简单访问器
		/// </summary>
		private ISimpleAccess SimpleAccess
		{
			get
			{
				// Created on first use and reused for the lifetime of this instance.
				if( _simpleAccess == null )
				{
					_simpleAccess = DefaultDataAccessProvider.NewSimpleAccess( _rolContext );
				}
				return _simpleAccess;
			}
		}

		/// <summary>
		/// Returns null, not an empty dictionary, when either the entity list or the form id list
		/// is empty; formIds is otherwise not used in the query.
		/// </summary>
		public Dictionary<string, ErrorExplainInfo> ReadAllErrorExplainInfo( ICollection<string> entityInfos, List<int> formIds, string periodSign, int taskId )
		{
			// 没有情报对象记录或公式对象，直接返回
			if( entityInfos == null || entityInfos.Count == 0 || formIds == null || formIds.Count == 0 )
				return null;

			var tableName = CreateEntityTmpTable( entityInfos );


        	var sqlSb = new StringBuilder();
            sqlSb.Append(" select ")
                .Append(DataKeyInfo).Append(",")
                .Append(EntityKey).Append(",")
                .Append(FmlId).Append(",")
                .Append(ErrorDesc).Append(",")
                .Append(WildCardInfo)
                .Append(" from ").Append(this.GetTableName()).Append(" where ");

            #region 通过entity_key进行过滤【通过临时表进行关联进行过滤】

            var insid_sb = new StringBuilder(" entity_key in (select DWZDM from  ");


            insid_sb.Append( tableName ).Append( ") " );
            #endregion

            #region 通过时间段进行过滤

            // Single quotes in periodSign are doubled before being embedded in the LIKE text, so
            // "P'1" becomes '%P''1%'; a null periodSign appends nothing and the pattern '%%'
            // matches every non-null row.
            sqlSb.Append(insid_sb).Append(" and datakeyinfo like '%").Append(periodSign == null ? null : periodSign.Replace("'", "''")).Append("%'").Append(" ORDER BY ").Append(AddTime).Append(" DESC");
            #endregion

            IFormulaDefinitionsController fdc2 = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

			IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            ErrorExplainTrans eet = new ErrorExplainTrans();

            Dictionary<string, ErrorExplainInfo> allErrorExplainDict = new Dictionary<string, ErrorExplainInfo>();
            // 初始化公式与表的信息
            FmlMapCache.Init( _rolContext );
            using (IDaReader reader = _rolContext.Dao.ExecuteReader(sqlSb.ToString()))
            {
                while (reader.Read())
                {
                    // A failure on one row is logged and the loop continues with the next row.
                    try
                    {
                        var tmpErrorInfo = new ErrorExplainInfo(false);

                        tmpErrorInfo.wildCardInfo = reader[WildCardInfo].ToString();
                        tmpErrorInfo.FmlId = Convert.ToInt32(reader[FmlId]);
                        tmpErrorInfo.DataKeyInfo = reader[DataKeyInfo].ToString();
                        tmpErrorInfo.ErrorInfo = reader[ErrorDesc].ToString();
                        tmpErrorInfo.EntityKey = reader[EntityKey].ToString();
                        tmpErrorInfo.Period = periodSign;

                        var tmpFd = fdc2.QueryFormulaDefine(tmpErrorInfo.FmlId);

                        // Rows whose formula no longer exists are logged as a warning and left out
                        // of the result.
                        if(tmpFd == null)
                        {
                            this.LogNoFindFormulaByQuery(_rolContext.GetRolContext().UserID, tmpErrorInfo.FmlId);
                            continue;
                        }


                        tmpErrorInfo.FmlCode = tmpFd.Code;


						// 根据这个公式ro表达式获取相应公式在目标系统中的表达式
						string nbExpr = string.Empty;

						// First choice is the expression mapped by formula id; when no mapping
						// exists the formula's own expression is used.
						if(!FmlMapCache.GetNbExprByFmlId(tmpFd.ID, out nbExpr, _rolContext))
						{
							// 没有匹配到（理论上不存在）
							nbExpr = tmpFd.Expression;
						}

						
						// 表或txt的方式导入映射
						if( !FmlMapCache.TbOrTxtIsExist( _rolContext ) && !FmlMapByExcelCache.GetNbExprByRoExpr( tmpFd.Expression, out nbExpr ) )
						{							
							nbExpr = tmpFd.Expression;
						}						

						// The chosen expression is combined with the row's wildcard info to
						// produce the expression that is exported.
						tmpErrorInfo.FmlExpr = eet.GetFmlInNb(nbExpr, tmpErrorInfo.wildCardInfo);

                        // A FormID of 0 marks a formula not tied to a form, which gets an empty
                        // form code and no FormId.
                        if (tmpFd.FormID != 0)
                        {
                            FormDefine tmpFormDefine = rtvc.QueryFormById(tmpFd.FormID);
                            tmpErrorInfo.FormId = tmpFormDefine.ID;
                            tmpErrorInfo.FormCode = tmpFormDefine.Code;
                        }
                        else
                        {
                            tmpErrorInfo.FormCode = string.Empty;
                        }
                        // Key is entity, data key info, wildcard info and rule id joined by "_".
                        // Fdhbm is filled only after the read loop, so the data key info, which
                        // carries the floating-row values, keeps rows of different floating rows apart.
                        var sTmpAllKey = string.Join("_", new String[] {
                            tmpErrorInfo.EntityKey, tmpErrorInfo.DataKeyInfo, tmpErrorInfo.wildCardInfo , tmpErrorInfo.FmlId.ToString()
                        });


                        // Rows arrive ordered by ADDTIME descending, so for duplicate keys the
                        // newest row is kept and older ones are dropped.
                        if (!allErrorExplainDict.ContainsKey(sTmpAllKey))
                        {
                            allErrorExplainDict.Add(sTmpAllKey, tmpErrorInfo);
                        }

                    }
                    catch (Exception ex)
                    {
                        LogGenerateErrorExplainWithEx(ex, _rolContext.GetRolContext().UserID);
                    }
                }
            }



            // 下面获取公式的浮动行维度如下内容
            StringBuilder fdhbmSb = new StringBuilder(32);

            // Entries are reference objects, so setting Fdhbm through ele.Value updates the
            // instance stored in the dictionary.
            for (int i = 0; i < allErrorExplainDict.Count; i++)
            {
                KeyValuePair<string, ErrorExplainInfo> ele = allErrorExplainDict.ElementAt(i);

                if (ele.Value == null)
                {
                    continue;
                }

                // Fields of the formula outside the master key; an empty or null list means no
                // floating-row code is computed and Fdhbm is left unset.
                List<FieldDefine> fdhLst = SimpleAccess.GetFormulaNonMasterKeyFields(ele.Value.FmlId, ele.Value.wildCardInfo);

                bool bIsUnTaskDhRow = false;

                if (fdhLst == null || fdhLst.Count == 0)
                {
                    bIsUnTaskDhRow = true;
                }
                else
                {
                    bIsUnTaskDhRow = false;
                }


                // 指定任务
                if (!bIsUnTaskDhRow)
                {
                    // The builder is reused across entries and must be cleared for each one.
                    fdhbmSb.Length = 0;

                    NameValueSet envorinment = new NameValueSet();

                    // DataKeyInfo is parsed as name/value pairs so each field's dimension value
                    // can be looked up by name.
                    envorinment.ParseString(ele.Value.DataKeyInfo);

                    foreach (FieldDefine fdObj in fdhLst)
                    {
                        // Fields with a Null value type contribute nothing to the code.
                        if (fdObj.ValueType == FieldValueType.Null)
                        {
                            continue;
                        }

                        string dimName = SimpleAccess.GetFieldDimensionName(fdObj);

                        // Values are concatenated without a separator in field order; for
                        // dimensions A=01 and B=x the result is "01x".
                        fdhbmSb.Append(envorinment[dimName]);
                    }

                    ele.Value.Fdhbm = fdhbmSb.ToString();

                }
            }



            return allErrorExplainDict;

		}

		/// <summary>
		/// Warning stored in the database only, not shown in the UI.
		/// </summary>
		private void LogNoFindFormulaByQuery( int userId, int fmlId )
		{
			var log = new LogInfoForShow( LogKind.Warning, ResErrorExplainTransfer.ErrorExplainTransfer, string.Format( ResErrorExplainTransfer.NoFindFml, fmlId ), this._moduleName, userId );

			log.IsLogToDb = true;
			log.IsShowInUi = false;
			this.Log( log );
		}
		/// <summary>
		/// Writes two entries: a short message shown in the UI, and the message with stack trace
		/// stored only in the database.
		/// </summary>
		private void LogGenerateErrorExplainWithEx( Exception exception, int userId )
		{
            var log = new LogInfoForShow(LogKind.Error, ResErrorExplainTransfer.ErrorExplainTransfer, string.Format(ResErrorExplainTransfer.GenerateErrorExpainWithEx, exception.Message), this._moduleName, userId);
            log.IsLogToDb = false;
            log.IsShowInUi = true;
            this.Log(log);

            log = new LogInfoForShow(LogKind.Error, ResErrorExplainTransfer.ErrorExplainTransfer, exception.Message + ";" + exception.StackTrace, this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            this.Log(log);
		}


		private void LogNoErrorExplain( int userId )
		{
			var log = new LogInfoForShow( LogKind.Warning, ResErrorExplainTransfer.ErrorExplainTransfer, ResErrorExplainTransfer.NoErrorExplain, this._moduleName, userId );

			log.IsLogToDb = true;
			log.IsShowInUi = true;

			this.Log( log );
		}

		private void LogGenerateErrorExplainFinished( TimeSpan timeSpan, int userId )
		{
			var log = new LogInfoForShow( LogKind.Detail, ResErrorExplainTransfer.ErrorExplainTransfer, string.Format( ResErrorExplainTransfer.GenerateErrorExplainFinished, LogInfoForShow.GetTimeSpanStr( timeSpan ) ), this._moduleName, userId );
			log.IsLogToDb = true;
			log.IsShowInUi = true;

			this.Log( log );

		}


		/// <summary>
		/// Entries are written in dictionary order as: entity code, form code, formula code,
		/// expression, floating-row code, error text.
		/// </summary>
		public void WriteErrorExplainToTxt( Dictionary<string, ErrorExplainInfo> errorExplainInfos, string fileName, FormulaMappingData formulaMappingData, IList<KeyValue> formMap )
		{

			// Null and empty input are treated alike: a warning is logged and no file is created.
			if( errorExplainInfos == null || errorExplainInfos.Count == 0 )
			{
				this.LogNoErrorExplain( _rolContext.GetRolContext().UserID );
				return;
			}



			DateTime dtbegin = DateTime.Now;


			Dictionary<string, string> formMapDict = null;


			if( formMap != null )
			{
				formMapDict = new Dictionary<string, string>( formMap.Count );

				foreach( var item in formMap )
				{
					// A duplicate key in formMap throws here, before the output file is opened.
					formMapDict.Add( item.Key, item.Value );
				}
			}


			string sLine = string.Empty;


			// The file is overwritten, not appended, and written in the system default ANSI code
			// page.
			using( StreamWriter sw = new StreamWriter( fileName, false, Encoding.Default ) )
			{
				var ecfg = EscapeStrConfigManager.NewInstance( true );

				// The ini file is reloaded so the escape settings in force at write time are used.
				ecfg.ReOpenIniFile();

				foreach( var item in errorExplainInfos )
				{
					try
					{
						var code = item.Value.EntityKey;

						// A mapped entity code replaces the original only when it is non-empty.
						if( this.MapEntity!=null && this.MapEntity.HasEntityMap )
						{
							var newCode = this.MapEntity.GetNbValue( code );
							if( !string.IsNullOrEmpty( newCode ) )
							{
								code = newCode;
							}
						}

						var fmlcode = item.Value.FmlCode;


						if( formulaMappingData!=null )
						{
							// The mapped formula code is looked up by form code and formula code;
							// a failed or empty lookup restores the original code.
							if( !formulaMappingData.TryGetMappingData( item.Value.FormCode, fmlcode, out fmlcode ) )
							{
								fmlcode = item.Value.FmlCode;
							}
							else if( string.IsNullOrEmpty( fmlcode ) )
							{
								fmlcode = item.Value.FmlCode;
							}
						}

						var taskCode = item.Value.FormCode;

						if( formMapDict != null )
						{
							// TryGetValue sets taskCode to null on a miss, so the original form
							// code has to be reassigned.
							if( !formMapDict.TryGetValue( taskCode, out taskCode ) )
							{
								taskCode = item.Value.FormCode;
							}
							else if( string.IsNullOrEmpty( taskCode ) )
							{
								taskCode = item.Value.FormCode;
							}
						}

						if( !string.IsNullOrEmpty( item.Value.ErrorInfo ) )
						{
							// The escape config chooses the replacement for control characters;
							// the escaped text is written back into the entry, so the caller's
							// dictionary holds the escaped form afterwards.
							if( ecfg.IsReplaceCcsm )
							{
								item.Value.ErrorInfo = ecfg.ReturnReEscapeStrWithTab( item.Value.ErrorInfo );

							}
							else
							{
								item.Value.ErrorInfo = ecfg.ReturnReEscapeStrUseEmpty( item.Value.ErrorInfo );
							}
						}

						// Fields are joined with tabs; escaping the error text first keeps its own
						// characters from breaking the column layout.
						sLine = string.Join( "\t", new string[] {
							code,taskCode,fmlcode,item.Value.FmlExpr,item.Value.Fdhbm,item.Value.ErrorInfo
						} );

						sw.WriteLine( sLine );
					}
					catch( Exception )
					{
						// Rows that throw are skipped without any log entry.
						continue;
					}
				}
			}

			// Elapsed time covers mapping, escaping and writing, and is logged even when some rows
			// were skipped.
			this.LogGenerateErrorExplainFinished( DateTime.Now - dtbegin, _rolContext.GetRolContext().UserID );
		}


	}
}
