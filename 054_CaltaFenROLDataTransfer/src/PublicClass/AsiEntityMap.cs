/*
 * Builds a two-way mapping between ro unit codes and nb unit codes from two sources, and records
 * any conflicting lines as text. The constructor first fills both dictionaries from a formula
 * named in an INI file. That formula is evaluated row by row over the DW table for one task,
 * period and data area. It then reads the [MapCompSec] section of a plain mapping file into
 * separate dictionaries and copies those entries over the formula results, so the file wins for
 * any code found in both. Each loader returns its duplicate report or an exception message instead
 * of throwing. After construction, lookups go through TryGetNbKey and TryGetRoKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.Impl;


namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class AsiEntityMap
    {
        #region 属性定义

        /// <summary>
        /// key：ro单位代码；value：nb单位代码
        /// </summary>
        private Dictionary<string, string> _mapEntityKeyWithRo;
        public Dictionary<string, string> MapEntityKeyWithRo
        {
            get { return _mapEntityKeyWithRo; }
        }

        /// <summary>
        /// key：nb单位代码；value：ro单位代码
        /// </summary>
        private Dictionary<string, string> _mapEntityKeyWithNb;
        public Dictionary<string, string> MapEntityKeyWithNb
        {
            get { return _mapEntityKeyWithNb; }
        }

        private const string errorBegin = "单位映射文件以下行存在重复：";
        /// <summary>
        /// Starts as the bare header text. The constructor replaces it with an empty string when
        /// neither loader reported anything, or otherwise with the header followed by the collected
        /// report text.
        /// </summary>
        public string ErrorEntityInfo = errorBegin;
        #endregion

        public AsiEntityMap(
            string filePath,
            string iniFilePath,
            int taskId,
            string period,
            string dataAreaCode,
            IContext rolContext)
        {
            _mapEntityKeyWithNb = new Dictionary<string, string>();
            _mapEntityKeyWithRo = new Dictionary<string, string>();
            StringBuilder desc = new StringBuilder();
            // Formula results go straight into the member dictionaries. Any exception inside this
            // loader comes back as its message text and is appended to the report like duplicate
            // lines.
            string retError = InitEntityMapByFormula(iniFilePath, ref _mapEntityKeyWithRo, ref _mapEntityKeyWithNb, taskId, period, dataAreaCode, rolContext);
            desc.Append(retError);

            Dictionary<string, string> tmpMapEntityKeyWithRo = new Dictionary<string, string>();
            Dictionary<string, string> tmpMapEntityKeyWithNb = new Dictionary<string, string>();
            // The file is read into fresh dictionaries, so its duplicates are checked only against
            // other file lines and not against formula entries. Unlike the formula loader, a
            // missing or unreadable mapping file throws out of the constructor.
            retError = InitEntityByMapFile(filePath, ref tmpMapEntityKeyWithRo, ref tmpMapEntityKeyWithNb);
            desc.Append(retError);

            // Indexer assignment replaces an existing ro key's nb code with the file's value. The
            // reverse dictionary is merged the same way in the next loop.
            foreach (var item in tmpMapEntityKeyWithRo)
            {
                _mapEntityKeyWithRo[item.Key] = item.Value;
            }

            foreach (var item in tmpMapEntityKeyWithNb)
            {
                _mapEntityKeyWithNb[item.Key] = item.Value;
            }

            if (desc.Length == 0)
            {
                ErrorEntityInfo = string.Empty;
            }
            else
            {
                desc.Insert(0, errorBegin);
                ErrorEntityInfo = desc.ToString();
            }
        }

        /// <summary>
        /// 根据单位映射文件初始化Key=nb单位代码；value=ro单位代码的字典
        /// </summary>
        /// <param name="filePath"></param>
        private string InitEntityByMapFile(string filePath, ref Dictionary<string, string> mapWithRo, ref Dictionary<string, string> mapWithNb)
        {
            char[] split = "=".ToCharArray();

            StringBuilder desc = new StringBuilder();

            if (mapWithRo == null)
            {
                mapWithRo = new Dictionary<string, string>();
            }

            if (mapWithNb == null)
            {
                mapWithNb = new Dictionary<string, string>();
            }

            // Encoding.Default decodes the file with the system's default code page.
            using (StreamReader sr = new StreamReader(filePath, Encoding.Default))
            {
                string line = string.Empty;
                // Skips lines up to and including the [MapCompSec] header. Blank lines before the
                // header are skipped as well; the skip ends early only at end of file.
                do
                {
                    line = sr.ReadLine();
                    if (line == null)
                    {
                        break;
                    }

                    line = line.Trim().Trim(new char[] { '\0' });
                } while (line != @"[MapCompSec]");

                // Parses key=value lines until the first blank line, end of file, or any line
                // containing '[', such as the next section header. Lines that do not split into
                // exactly two parts, or whose sides are empty after trimming, are skipped without
                // a report.
                while (true)
                {
                    line = sr.ReadLine();
                    if (!string.IsNullOrEmpty(line))
                    {
                        line = line.Trim().Trim(new char[] { '\0' });
                    }
                    if (string.IsNullOrEmpty(line))
                    {
                        break;
                    }

                    if (string.IsNullOrEmpty(line) || line.IndexOf(@"[") != -1)
                    {
                        break;
                    }

                    string[] a = line.Split(split);
                    if (a.Length == 2)
                    {
                        string roDm = a[0].Trim();
                        string nbDm = a[1].Trim();
                        if (!string.IsNullOrEmpty(roDm) && !string.IsNullOrEmpty(nbDm))
                        {
                            // The first occurrence wins. For example, lines A=X then A=Y keep A→X
                            // and add 'A=Y' then 'A=X' to the report. Y is still added below as
                            // Y→A, because it is new in the nb dictionary.
                            if (!mapWithRo.ContainsKey(roDm))
                            {
                                mapWithRo.Add(roDm, nbDm);
                            }
                            else
                            {
                                desc.Append(roDm).Append("=").AppendLine(nbDm);
                                desc.Append(roDm).Append("=").AppendLine(mapWithRo[roDm]);
                            }

                            // The nb side is checked on its own. Lines A=X then B=X keep X→A and
                            // report 'A=X' then 'B=X'.
                            if (!mapWithNb.ContainsKey(nbDm))
                            {
                                mapWithNb.Add(nbDm, roDm);
                            }
                            else
                            {
                                desc.Append(mapWithNb[nbDm]).Append("=").AppendLine(nbDm);
                                desc.Append(roDm).Append("=").AppendLine(nbDm);
                            }
                        }
                    }
                }
            }

            return desc.ToString();
        }

        /// <summary>
        /// 根据单位映射参数指定的Formula初始化Key=nb单位代码；value=ro单位代码的字典
        /// </summary>
        /// <param name="iniFilePath"></param>
        /// <param name="mapEntityKeyWithNb"></param>
        /// <param name="mapEntityKeyWithRo"></param>
        private string InitEntityMapByFormula(string iniFilePath, ref Dictionary<string, string> mapEntityKeyWithRo, ref Dictionary<string, string> mapEntityKeyWithNb
            , int taskId, string period, string dataArea, IContext rolContext)
        {
            try
            {
                // A missing INI file becomes an exception, which the catch below turns into the
                // returned message.
                if (string.IsNullOrEmpty(iniFilePath) || !File.Exists(iniFilePath))
                {
                    throw new System.IO.FileNotFoundException("配置文件没有找到", iniFilePath);
                }

                IniFiles iniFile = new IniFiles(iniFilePath);

                if (mapEntityKeyWithRo == null)
                {
                    mapEntityKeyWithRo = new Dictionary<string, string>();
                }

                if (mapEntityKeyWithNb == null)
                {
                    mapEntityKeyWithNb = new Dictionary<string, string>();
                }

                // An absent or empty Formula key in the [Formula] section means no formula
                // mapping. Both dictionaries stay as they were and nothing is reported.
                string formula = iniFile.ReadString("Formula", "Formula", string.Empty);
                if (string.IsNullOrEmpty(formula))
                {
                    return string.Empty;
                }

                #region 获取单位代码字段的定义
                XmlDataTransform.GetDwDwzdmFieldDefine(taskId, rolContext);
                #endregion

                // The query is scoped to the period through the 时期 master key, plus the data area
                // and task. Every DW field is added as a column so the unit-code and type column
                // indexes can be recorded as they are assigned.
                IDataQuery query = DefaultDataAccessProvider.NewDataQuery(rolContext);
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.MasterKeys[@"时期"] = period;
                query.DataAreaCode = dataArea;
                query.DefaultTaskId = taskId;

                IDataDefinitionsRuntimeController ctrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TableDefine table = XmlDataTransform.GetDwTableDefine(taskId, rolContext);
                if (table == null)
                {
                    throw new ApplicationException("参数有误！无法找到DW表");
                }

                ICollection<FieldDefine> fields = ctrl.GetAllFieldsInTable(table.ID);

                // Both indexes stay 0 if no DW field code matches the corresponding definition.
                int dwzdmCol = 0;
                int dwlxCol = 0;
                FieldDefine dwzdmDefine = XmlDataTransform.GetDwDwzdmFieldDefine(taskId, rolContext);
                FieldDefine dwlxDefine = XmlDataTransform.GetDwDwlxFieldDefine(taskId, rolContext);
                foreach (var field in fields)
                {
                    int index = query.AddColumn(field);
                    if (field.Code == dwzdmDefine.Code)
                    {
                        dwzdmCol = index;
                    }

                    if (field.Code == dwlxDefine.Code)
                    {
                        dwlxCol = index;
                    }
                } //end add sys columns

                // The formula is evaluated as an extra column per row, and its text value is taken
                // as the nb code.
                int formulaCol = query.AddExpressionColumn(formula);


                StringBuilder desc = new StringBuilder();
                using (IReadonlyTable odt = query.ExecuteReader(rolContext))
                {
                    for (int i = 0; i < odt.Count; i++)
                    {
                        IDataRow row = odt[i];
                        string dwlx = row.GetAsString(dwlxCol);
                        // Only rows whose type column reads exactly "0" contribute a mapping.
                        if (dwlx != @"0")
                        {
                            continue;
                        }

                        string ro = row.GetAsString(dwzdmCol);
                        string nbDm = row.GetAsString(formulaCol);
                        // Empty and single-character formula results are ignored. Duplicates are
                        // reported the same way as in the file loader.
                        if (!string.IsNullOrEmpty(nbDm) && nbDm.Length > 1)
                        {
                            if (!mapEntityKeyWithRo.ContainsKey(ro))
                            {
                                mapEntityKeyWithRo.Add(ro, nbDm);
                            }
                            else
                            {
                                desc.Append(ro).Append("=").AppendLine(nbDm);
                                desc.Append(ro).Append("=").AppendLine(mapEntityKeyWithRo[ro]);
                            }

                            if (!mapEntityKeyWithNb.ContainsKey(nbDm))
                            {
                                mapEntityKeyWithNb.Add(nbDm, ro);
                            }
                            else
                            {
                                desc.Append(mapEntityKeyWithNb[nbDm]).Append("=").AppendLine(nbDm);
                                desc.Append(ro).Append("=").AppendLine(nbDm);
                            }
                        }
                    }
                }

                return desc.ToString();
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
        }

        /// <summary>
        /// Tries the get nb key.
        /// </summary>
        /// <param name="roKey">The ro key.</param>
        /// <param name="nbKey">The nb key.</param>
        /// <returns></returns>
        public bool TryGetNbKey(string roKey, out string nbKey)
        {
            // On a miss, TryGetValue overwrites nbKey with null. The empty-string default survives
            // only when the dictionary itself is null.
            nbKey = string.Empty;
            if (_mapEntityKeyWithRo == null)
            {
                return false;
            }
            return _mapEntityKeyWithRo.TryGetValue(roKey, out nbKey);
        }


        /// <summary>
        ///尝试获取RO单位
        /// </summary>
        /// <param name="nbKey">The nb key.</param>
        /// <param name="roKey">The ro key.</param>
        /// <returns></returns>
        public bool TryGetRoKey(string nbKey, out string roKey)
        {
            // Same pattern as TryGetNbKey: a dictionary miss leaves roKey null, not empty.
            roKey = string.Empty;
            if (_mapEntityKeyWithNb == null)
            {
                return false;
            }
            return _mapEntityKeyWithNb.TryGetValue(nbKey, out roKey);
        }

        /// <summary>
        /// Drops the last character of the code; for example, "110101" becomes "11010". Null or
        /// empty input gives an empty string.
        /// </summary>
        public string GetRoQydm(string roDm)
        {
            if (string.IsNullOrEmpty(roDm))
            {
                return string.Empty;
            }

            return roDm.Substring(0, roDm.Length - 1);
        }

        /// <summary>
        /// Applies the same rule as GetRoQydm to an nb code.
        /// </summary>
        public string GetNbQydm(string nbDm)
        {
            if (string.IsNullOrEmpty(nbDm))
            {
                return string.Empty;
            }

            return nbDm.Substring(0, nbDm.Length - 1);
        }
    }
}
