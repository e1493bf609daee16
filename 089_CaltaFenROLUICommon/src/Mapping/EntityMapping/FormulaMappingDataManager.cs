/*
 * Static helpers that move FormulaMappingData to and from INI-formatted text and turn
 * page-relative grid coordinates into stored entries. When reading, each section is walked, each
 * key of the form "row:formCode" is split, and the trimmed value is stored under the section name.
 * The row helpers build a Page from the page size, ask the mapping data for the current page, and
 * let Page.GetIndex turn a row on that page into an overall index. Cell reads return the key or
 * the value directly, or, for column 0, look up the formula's expression through the runtime
 * definition managers.
 */
using System;
using System.IO;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping 
{
    public class FormulaMappingDataManager
    {
        #region IO
        /// <summary>
        /// 从文件获取数据
        /// </summary>
        public static FormulaMappingData GetDataFormFile(string filePath,int taskId)
        {
            // Unlike EntityMappingData, a missing file is reported as ArgumentException rather
            // than FileNotFoundException.
            if(!File.Exists(filePath))
            {
                throw new ArgumentException(string.Format("文件{0}不存在",filePath),"filePath");
            }

            // The reader is disposed once the stream overload has finished parsing.
            using (StreamReader stream = new StreamReader(filePath))
            {
                return GetDataFormFile(stream, taskId);
            }
            
        }

        /// <summary>
        /// 从映射信息保存到文件
        /// </summary>
        public static void SaveDataToFile(FormulaMappingData formulaMappingData,string filePath)
        {
            if(formulaMappingData == null)
            {
                throw new ArgumentNullException("formulaMappingData");
            }
            if(String.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }


            // StreamWriter with a path creates the file or overwrites an existing one, so the file
            // holds only the serialized text afterwards.
            using(StreamWriter stream = new StreamWriter(filePath))
            {
                stream.Write(formulaMappingData.GetStringInfo());
            }
        }

        /// <summary>
        /// The writer leaves mappingDataStream open, so the caller can read or seek it back
        /// afterwards.
        /// </summary>
        public static void SaveDataToFileStream(FormulaMappingData formulaMappingData, ref System.IO.MemoryStream mappingDataStream)
        {
            // Writes UTF-8 without a byte-order mark; the second argument makes invalid characters
            // throw instead of being replaced silently.
            using (var stream = new System.IO.StreamWriter(mappingDataStream, new System.Text.UTF8Encoding(false, true), 1024, true))
            {
                //1.序列化配置数据
                stream.Write(formulaMappingData.GetStringInfo());
            }
        }


        public static FormulaMappingData GetDataFormFile(StreamReader stream, int taskId)
        {
            IniReader iniReader = new IniReader(stream);

            FormulaMappingData formulaMappingData = new FormulaMappingData(taskId);

            //获取文件中全部有效字段
            var all = iniReader.ReturnAllValues();

            // An empty or unreadable section set still returns an empty data object tied to
            // taskId, not null.
            if(all == null || all.Count == 0) return formulaMappingData;

            // Keys are split on ':' with empty parts removed. For example, "3:F01" gives row 3 and
            // form code "F01", and "3::F01" parses the same way, while "F01" or "3:F01:x" is
            // skipped because it does not yield exactly two parts.
            char[] charsToTrim = { ':' };
            foreach(var kvValue in all)
            {
                //1.获取节点名称
                string section = kvValue.Key;

                //获得节点数据
                var keys = kvValue.Value.GetAllKeys();

                if(keys == null || keys.Count == 0) continue;

                foreach(var key in keys)
                {
                    //2.解析行号
                    var select = key.Split(charsToTrim, StringSplitOptions.RemoveEmptyEntries);
                    if(select.Length != 2) continue;
                    int row = 0;
                    // A non-numeric row part skips the key silently instead of failing the whole
                    // load.
                    if(!int.TryParse(select[0],out row)) continue;

                    //3.填入表单数据
                    var formCode = select[1].Trim();
                    var value = kvValue.Value.GetMappingValue(key).Trim();

                    // The INI section name is passed through as the first argument of
                    // SetMappingData.
                    formulaMappingData.SetMappingData(section,formCode,row,value);
                }
            }

            return formulaMappingData;


        }
        #endregion IO

        #region static method
        //检查参数
        private static void CheckArgument(FormulaMappingData mappingData, string formCode, int formulaSchemeId)
        {
             if(mappingData == null)
            {
                throw new ArgumentNullException("mappingData");
            }
            if(string.IsNullOrEmpty(formCode))
            {
                throw new ArgumentNullException("formCode");
            }

            if (formulaSchemeId < 0)
            {
                throw new ArgumentException("方案ID不能小于0", "formulaSchemeId");
            }
        }
        /// <summary>
        /// rowNum counts from the top of the current page. The stored index comes from
        /// Page.GetIndex, using the current page that the mapping data holds for this form and
        /// scheme.
        /// </summary>
        public static KeyValue GetRowValue(FormulaMappingData mappingData,int formulaShemeId, string formCode, int pageCount, int rowNum)
        {
            CheckArgument(mappingData,formCode,formulaShemeId);

            Page page = new Page(pageCount);

            var curPage = mappingData.GetCurrentPage(formCode,formulaShemeId);

            var index = page.GetIndex(curPage, rowNum);

            return mappingData.GetMappingData(formCode,formulaShemeId, index);
        }
        /// <summary>
        /// Mirrors GetRowValue: it resolves the same page-relative index and overwrites the entry
        /// there with formulaMappingData.
        /// </summary>
        public static void SetRowValues(FormulaMappingData mappingData,int formulaSchemeId,string formCode,int pageCount,int rowNum,KeyValue formulaMappingData)
        {
            CheckArgument(mappingData, formCode, formulaSchemeId);

            Page page = new Page(pageCount);

            var curPage = mappingData.GetCurrentPage(formCode,formulaSchemeId);

            var index = page.GetIndex(curPage,rowNum);

            mappingData.SetMappingData(formCode, formulaSchemeId, index, formulaMappingData);
        }

        /// <summary>
        /// Combines the total number of entries for this form and scheme with the current page
        /// through Page.GetPageCount, and returns that result.
        /// </summary>
        public static int RowNum(FormulaMappingData mappingData, int formulaSchemeId, string formCode, int pageCount)
        {
            CheckArgument(mappingData, formCode, formulaSchemeId);

            Page page = new Page(pageCount);

            var totalNum = mappingData.GetMappingDataCountInFormFormula(formCode, formulaSchemeId);

            var curPage = mappingData.GetCurrentPage(formCode, formulaSchemeId);

            return page.GetPageCount(totalNum,curPage);
        }

        /// <summary>
        /// 获取单元格数据（列和行从0开始）
        /// </summary>
        public static string GetCellValue(FormulaMappingData mappingData, int formulaSchemeId, string formCode, int taskId, int pageCount, int rowNum, int colNum)
        {
            // The column range is checked before the other arguments, so a bad column fails even
            // when the rest are also invalid.
            if (colNum    < 0 || colNum > 2)
                throw new ArgumentException("列数错误","colNum");

            CheckArgument(mappingData, formCode, formulaSchemeId);

            var curPage = mappingData.GetCurrentPage(formCode, formulaSchemeId);

            Page page = new Page(pageCount);

            var index = page.GetIndex(curPage,rowNum);

            var rowdata = mappingData.GetMappingData(formCode, formulaSchemeId, index);

            // Column 1 is the stored key, which is also the formula code used for the column 0
            // lookup; column 2 is the mapped value.
            if (colNum == 1) return rowdata.Key;
            if (colNum == 2) return rowdata.Value;


            if (colNum == 0)
            {
                //查找任务中的form
                var fromDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormByCodeInTask(taskId, formCode);

                if(fromDefine == null)
                {
                    throw new NullReferenceException("参数有误，无法查到任务：" + taskId + "，表单code为：" + formCode + "的表单");
                }

                var formulaDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().FindFormulaByCodeInForm(rowdata.Key, fromDefine.ID);

                if (formulaDefine == null)
                {
                    throw new NullReferenceException("参数有误，无法查到任务：" + taskId + "，表单：" + formCode + "下的公式Code为：" + rowdata.Key + "的公式");
                }
                else return formulaDefine.Expression;
            }


            throw new ArgumentException("列数错误","colNum");
        }

        /// <summary>
        /// 获取单元格数据（列和行从0开始）
        /// </summary>
        internal static string GetCellValue(FormulaMappingData mappingData, int formulaSchemeId, FormulaMappingConst.FormDefineInfo formDefineInfo, int pageCount, int rowNum, int colNum)
        {
            if (colNum < 0 || colNum > 2)
                throw new ArgumentException("列数错误", "colNum");

            if (formDefineInfo == null)
            {
                throw new ArgumentNullException("formDefine");
            }
            CheckArgument(mappingData, formDefineInfo.Code, formulaSchemeId);

            var curPage = mappingData.GetCurrentPage(formDefineInfo.Code,formulaSchemeId);

            Page page = new Page(pageCount);

            var index = page.GetIndex(curPage, rowNum);

            var rowdata = mappingData.GetMappingData(formDefineInfo.Code, formulaSchemeId, index);

            if (colNum == 1) return rowdata.Key;
            if (colNum == 2) return rowdata.Value;


            if (colNum == 0)
            {
                var formulaDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().FindFormulaByCodeInForm(rowdata.Key, formDefineInfo.Id);
                return formulaDefine.Expression;
            }


            throw new ArgumentException("列数错误", "colNum");
        }
        #endregion Static
    }
}
