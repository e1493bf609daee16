/*
 * Builds and reads an XML format file that describes how a task's forms map onto CSV data files.
 * CreateFormatFile looks up the task, its cover form and the tables of each selected form through
 * the runtime view and data-definition controllers. It turns each table's fields into column
 * entries with the definition-based GetColumns and writes the Project tree through
 * SerializableObj. LoadFormatFile walks such a file with LINQ to XML, keeps the unitcat and report
 * nodes whose codes the caller selected, and builds their columns with the element-based
 * GetColumns. Both sides use the XmlAttribute and XmlElement names declared on Project and its
 * node classes, so a name changed on one side has to change on the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.Definitions;
using System.Xml.Serialization;
using System.IO;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.MultiStageDeploy;
using com.miletra.field;
using com.miletra.field.helper;
using System.Xml.Linq;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    public class FormatFile
    {
        /// <summary>
        /// 数据格式文件生成
        /// </summary>
        /// <param name="importExportPara">导入导出参数</param>
        public static void CreateFormatFile(ImportPara importExportPara)
        {
            // filePath is read before the try so that the catch can delete a partly written file
            // at the same path.
            string filePath = importExportPara.FilePath;
            try
            {
                // Both checks sit inside the try, so a failed check also reaches the catch, which
                // deletes any file already at filePath before it rethrows.
                if (importExportPara.Forms == null || importExportPara.Forms.Count <= 0)
                {
                    throw new DataImportException("业务表不能为空");
                }
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new DataImportException("路径不能为空");
                }
                //如果文件存在，则删除该文件.
                if (File.Exists(filePath))
                {
                    // The old file has to go first because SerializableObj opens the path with
                    // FileMode.CreateNew, which fails when the file already exists.
                    File.Delete(filePath);
                }

                IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                #region 数据格式文件生成

                int taskId = importExportPara.TaskId;
                // formIds is the same list object as importExportPara.Forms, so removing the cover
                // form from it below also removes it from the caller's parameter.
                List<int> formIds = importExportPara.Forms;
                TaskDefine taskDefine = runtimeViewController.QueryTaskDefine(taskId);
                // When no task definition is found, nothing is written and the method returns
                // without an exception, and no file is left at filePath because it was deleted
                // above.
                if (taskDefine != null)
                {
                    #region 创建项目接点
                    //创建项目接点
                    Project project = new Project();
                    project.Code = taskDefine.TaskSign;
                    project.Period = importExportPara.Period;
                    // The period string is parsed once here: its year becomes TaskYear, and its
                    // type is converted to a code whose text becomes TaskType.
                    com.miletra.period.PeriodWrapper pw = new com.miletra.period.PeriodWrapper(importExportPara.Period);
                    project.TaskYear = pw.Year;
                    project.TaskType = com.miletra.period.PeriodConsts.typeToCode(pw.Type).ToString();



                    // These root settings are fixed values, not read from the task; LoadFormatFile
                    // reads them back from the same attribute and element names.
                    project.StatUnit = "";
                    project.StatUnitName = "";
                    project.UnitTotal = 3;
                    project.External = 1;
                    project.SplitSym = ",";
                    // The verbatim literal holds two double-quote characters, and the LineSym
                    // literal below holds the four characters backslash, r, backslash, n rather
                    // than a real line break.
                    project.EncloseSym = @"""""";
                    project.LineSym = @"\r\n";
                    project.DateFormat = "yyyy-mm-dd HH24:mi:ss";

                    //单位表格
                    IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    FormDefine coverFormDefine = CaltaFen.ROL.BLL.DataInputCommon.GetCoverFormInTask(taskId);
                    // The cover form becomes the unitcat node only if the caller selected it; it
                    // is then removed from formIds so the report loop does not list it a second
                    // time.
                    if (coverFormDefine != null && importExportPara.Forms.Contains(coverFormDefine.ID))
                    {
                        unitcat unitcat = new unitcat();
                        unitcat.Code = coverFormDefine.Code;
                        // The data file name is built from the task sign and the form code with a
                        // .csv extension, the same pattern the reports below use.
                        unitcat.DataFile = Until.Utility.GetFormatFileName(project.Code, coverFormDefine.Code, ".csv");
                        unitcat.Description = coverFormDefine.Description;
                        ICollection<TableDefine> tableDefines = runTimeController.QueryTableDefineByForm(coverFormDefine.ID);
                        if (tableDefines != null)
                        {
                            // Only the first table of the cover form supplies columns; if the
                            // query returns an empty collection, First throws, and the catch
                            // deletes the file and rethrows.
                            TableDefine tableDefine = tableDefines.First();
                            unitcat.Column = FormatFile.GetColumns(coverFormDefine, tableDefine.ID);
                        }
                        project.unitcat = unitcat;

                        //计算除单位表外的其他所有表
                        formIds.Remove(coverFormDefine.ID);
                    }

                    //数据报表
                    int tableId = 0;
                    // Collects one Report for each remaining selected form, in the order of
                    // formIds.
                    List<Report> reprotList = new List<Report>();
                    IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    foreach (var ID in formIds)//获取默认导出表
                    {
                        var formDefine = rtvc.QueryFormById(ID);

                        Report report = new Report();
                        report.Code = formDefine.Code;
                        report.Name = formDefine.Title;
                        report.Description = formDefine.Description;
                        report.UnitCount = 0;

                        var regionDefines = runtimeViewController.GetAllRegionsInForm(ID);
                        //基础表
                        if (regionDefines != null)
                        {

                            // The base table is the table of the first simple data region with a
                            // table id above zero; a form without such a region gets no basetable
                            // node.
                            DataRegionDefine dataRegionDefine = regionDefines.Where(d => d.RegionKind == DataRegionKind.DATA_REGION_SIMPLE && d.SingleTableID > 0).FirstOrDefault();
                            if (dataRegionDefine != null)
                            {
                                // tableId is declared outside the loop and assigned only here, so
                                // the subtable filter below excludes whatever id it holds at that
                                // point.
                                tableId = dataRegionDefine.SingleTableID;

                                TableDefine baseDefine = runTimeController.QueryTableDefine(dataRegionDefine.SingleTableID);
                                if (baseDefine != null)
                                {
                                    basetable basetable = new basetable();

                                    basetable.Code = baseDefine.Code;
                                    // The base table and every subtable of a form get the same
                                    // data file name, because each is built only from the task
                                    // sign and the form code.
                                    basetable.DataFile = CaltaFen.ROL.DataTransfer.DataImportExport.Until.Utility.GetFormatFileName(project.Code, formDefine.Code, ".csv");
                                    basetable.Description = baseDefine.Description;
                                    basetable.Column = FormatFile.GetColumns(formDefine, baseDefine.ID);
                                    report.basetable = basetable;
                                }
                            }
                        }
                        //副表
                        ICollection<TableDefine> tableDefines = runTimeController.QueryTableDefineByForm(ID);
                        if (tableDefines != null && tableDefines.Count > 0)
                        {
                            // Every table of the form other than tableId becomes a subtable; for
                            // example, tables 10, 11 and 12 with tableId 10 give subtables 11 and
                            // 12.
                            var td = from t in tableDefines
                                     where t.ID != tableId
                                     select t;
                            List<TableDefine> list = td.ToList();
                            List<subtable> subtables = new List<subtable>();
                            foreach (var t in list)
                            {
                                subtable subtable = new subtable();
                                subtable.Code = t.Code;
                                subtable.DataFile = CaltaFen.ROL.DataTransfer.DataImportExport.Until.Utility.GetFormatFileName(project.Code, formDefine.Code, ".csv");
                                subtable.Description = t.Description;
                                subtable.Column = FormatFile.GetColumns(formDefine, t.ID);
                                subtables.Add(subtable);
                            }
                            // When the form has no tables, report.subtable stays null and no
                            // subtable elements are written for this report.
                            report.subtable = subtables;
                        }

                        reprotList.Add(report);
                    }

                    project.report = reprotList;

                    // The whole tree is written in one call; a failure inside SerializableObj
                    // arrives here as a DataImportException and passes through the catch below.
                    FormatFile.SerializableObj(filePath, project);
                    #endregion
                }
                #endregion
            }
            catch (Exception e)
            {
                // Removes whatever was written so that a failed run leaves no file at the path,
                // then rethrows the same exception object to the caller.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                throw e;
            }
        }

        /// <summary>
        /// 读取数据格式文件
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="formCodes">表CODE</param>
        /// <returns>格式文件内容</returns>
        public static Project LoadFormatFile(string path, List<string> formCodes)
        {
            // Every failure ends in the catch, and the method then returns null instead of
            // throwing; this includes a missing file, malformed XML, a missing required attribute
            // or an unparsable number.
            XDocument document;
            Project project;
            try
            {
                document = XDocument.Load(path);
                project = new Project();
                // The root must be named Project, which is the element name XmlSerializer gives
                // the Project class; any other root gives back an empty Project with no fields
                // set.
                XElement rootElement = document.Element("Project");
                if (rootElement != null)
                {
                    // Optional attributes are copied only when present; numeric ones are parsed
                    // only when non-empty, and a non-numeric value throws, which makes the method
                    // return null.
                    XAttribute attribute = rootElement.Attribute("code");
                    if (attribute != null)
                    {
                        project.Code = attribute.Value;
                    }
                    attribute = rootElement.Attribute("period");
                    if (attribute != null)
                    {
                        project.Period = attribute.Value;
                    }
                    attribute = rootElement.Attribute("TaskYear");
                    if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                    {
                        project.TaskYear = int.Parse(attribute.Value);
                    }
                    attribute = rootElement.Attribute("TaskType");
                    if (attribute != null)
                    {
                        project.TaskType = attribute.Value;
                    }
                    attribute = rootElement.Attribute("statunit");
                    if (attribute != null)
                    {
                        project.StatUnit = attribute.Value;
                    }
                    attribute = rootElement.Attribute("statunitname");
                    if (attribute != null)
                    {
                        project.StatUnitName = attribute.Value;
                    }
                    attribute = rootElement.Attribute("unittotal");
                    if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                    {
                        project.UnitTotal = int.Parse(attribute.Value);
                    }
                    attribute = rootElement.Attribute("external");
                    if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                    {
                        project.External = int.Parse(attribute.Value);
                    }
                    attribute = rootElement.Attribute("description");
                    if (attribute != null)
                    {
                        project.Description = attribute.Value;
                    }
                    XElement xElementSs = rootElement.Element("splitsym");
                    if (xElementSs != null)
                    {
                        project.SplitSym = xElementSs.Value;
                    }
                    XElement xElementEs = rootElement.Element("enclosesym");
                    if (xElementEs != null)
                    {
                        project.EncloseSym = xElementEs.Value;
                    }
                    XElement xElementLs = rootElement.Element("linesym");
                    if (xElementLs != null)
                    {
                        project.LineSym = xElementLs.Value;
                    }
                    // Unlike the other settings, dateformat is required: Element returns null when
                    // it is missing, reading Value then throws, and the method returns null.
                    project.DateFormat = rootElement.Element("dateformat").Value;
                    #region 单位代码
                    unitcat unitcat = null;
                    XElement unitcatElement = rootElement.Element("unitcat");
                    if (unitcatElement != null)
                    {
                        // The code and datafile attributes must exist on unitcat; description is
                        // optional.
                        string code = unitcatElement.Attribute("code").Value;
                        // formCodes must not be null once the file holds a unitcat or report
                        // element, since calling Contains on null throws and the result becomes
                        // null.
                        if (formCodes.Contains(code))//判断导入表是否选中
                        {
                            unitcat = new unitcat();
                            unitcat.Code = code;
                            attribute = unitcatElement.Attribute("description");
                            if (attribute != null)
                            {
                                unitcat.Description = attribute.Value;
                            }
                            unitcat.DataFile = unitcatElement.Attribute("datafile").Value;
                            unitcat.Column = GetColumns(unitcatElement.Elements("Column"));
                        }
                    }
                    // unitcat stays null when the element is missing or its code was not selected.
                    project.unitcat = unitcat;
                    #endregion

                    #region 数据报表
                    List<Report> reporst = null;
                    // Elements never returns null, so reporst is always a list, and it is empty
                    // when no report code is in formCodes.
                    var entreprises = rootElement.Elements("report");
                    if (entreprises != null)
                    {
                        reporst = new List<Report>();
                        foreach (var entreprise in entreprises)
                        {
                            string code = entreprise.Attribute("code").Value;
                            if (formCodes.Contains(code))//判断导入表是否选中
                            {
                                Report report = new Report();
                                report.Code = code;

                                attribute = entreprise.Attribute("description");
                                if (attribute != null)
                                {
                                    report.Description = attribute.Value;
                                }
                                // name is required on each selected report, as are code and
                                // datafile on each basetable and subtable below.
                                report.Name = entreprise.Attribute("name").Value;

                                XElement countXElement = entreprise.Element("unitcount");
                                if (countXElement != null)
                                {
                                    // unitcount is taken from a child element of that name when
                                    // one exists; otherwise UnitCount stays 0.
                                    report.UnitCount = int.Parse(entreprise.Element("unitcount").Value);
                                }

                                #region 基础表
                                basetable basetable = null;
                                XElement basetableXElement = entreprise.Element("basetable");
                                if (basetableXElement != null)
                                {
                                    basetable = new basetable();
                                    basetable.Code = basetableXElement.Attribute("code").Value;
                                    attribute = basetableXElement.Attribute("description");
                                    if (attribute != null)
                                    {
                                        basetable.Description = attribute.Value;
                                    }

                                    basetable.DataFile = basetableXElement.Attribute("datafile").Value;
                                    basetable.Column = GetColumns(basetableXElement.Elements("Column"));
                                }
                                // basetable stays null when the report has no basetable child.
                                report.basetable = basetable;
                                #endregion

                                #region 副表
                                List<subtable> subtables = null;
                                var subtableXElements = entreprise.Elements("subtable");
                                if (subtableXElements != null)
                                {
                                    // As with reports, Elements never returns null, so subtable is
                                    // always a list, and it is empty when there are no subtable
                                    // children.
                                    subtables = new List<subtable>();
                                    foreach (var subtableElement in subtableXElements)
                                    {
                                        subtable subtable = new subtable();
                                        subtable.Code = subtableElement.Attribute("code").Value;
                                        attribute = subtableElement.Attribute("description");
                                        if (attribute != null)
                                        {
                                            subtable.Description = attribute.Value;
                                        }
                                        subtable.DataFile = subtableElement.Attribute("datafile").Value;
                                        subtable.Column = GetColumns(subtableElement.Elements("Column"));
                                        subtables.Add(subtable);
                                    }
                                }
                                report.subtable = subtables;
                                #endregion

                                reporst.Add(report);
                            }

                        }
                    }

                    project.report = reporst;
                    #endregion

                    #region 指标体系
                    // Categorys always gets a new, empty category, whatever the file contains.
                    category category = new category();
                    XElement CategorysElement = document.Element("Categorys");
                    project.Categorys = category;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                project = null;
            }

            return project;
        }

        #region 数据处理函数
        //读取XML中的column数据
        protected static List<column> GetColumns(IEnumerable<XElement> elements)
        {
            // Builds one column for each Column element, in document order; every attribute is
            // optional, and a missing one leaves its property at the default value.
            List<column> columns = new List<column>();
            foreach (var element in elements)
            {
                column column = new column();
                XAttribute attribute = element.Attribute("code");
                if (attribute != null)
                {
                    column.Code = attribute.Value;
                }
                attribute = element.Attribute("description");
                if (attribute != null)
                {
                    column.Description = attribute.Value;
                }
                attribute = element.Attribute("index");
                if (attribute != null)
                {
                    // index and Length are parsed with int.Parse, so a non-numeric value throws
                    // out of this method.
                    column.Index = int.Parse(attribute.Value);
                }
                attribute = element.Attribute("name");
                if (attribute != null)
                {
                    column.Name = attribute.Value;
                }
                attribute = element.Attribute("type");
                if (attribute != null)
                {
                    // The type is matched to a DjbDataType name without regard to case; an unknown
                    // name throws ArgumentException, which LoadFormatFile turns into a null
                    // result.
                    column.Type = (DjbDataType)Enum.Parse(typeof(DjbDataType), attribute.Value, true);
                }
                attribute = element.Attribute("Length");
                if (attribute != null)
                {
                    column.Length = int.Parse(attribute.Value);
                }
                attribute = element.Attribute("Unit");
                if (attribute != null)
                {
                    column.Unit = attribute.Value;
                }
                attribute = element.Attribute("EnumItem");
                if (attribute != null)
                {
                    column.EnumItem = attribute.Value;
                }
                attribute = element.Attribute("Exp");
                if (attribute != null)
                {
                    column.Exp = attribute.Value;
                }
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// Builds column entries for one table's fields from the data definitions, numbering them
        /// 0, 1, 2 and so on in the order GetAllFieldsInTable returns them.
        /// </summary>
        protected static List<column> GetColumns(FormDefine formDefine, int tableId)
        {
            IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            List<column> columns = new List<column>();
            ICollection<FieldDefine> fieldDefines = runTimeController.GetAllFieldsInTable(tableId);
            int i = 0;
            foreach (var f in fieldDefines)
            {
                column column = new column();
                column.Index = i++;
                column.Code = f.Code;
                column.Name = f.FieldName;
                column.Type = FormatFile.ConvertToDjbDataType(f.Type);
                column.Length = f.Size;
                column.Description = f.Description;
                // Every column takes the form's measure unit, so all columns of one table share
                // the same Unit value.
                column.Unit = formDefine.MeasureUnit;
                // EnumItem and Exp are empty strings rather than null, so the serializer writes
                // them as empty attributes instead of leaving them out.
                column.EnumItem = "";
                column.Exp = "";

                columns.Add(column);
            }
            return columns;
        }

        private static DjbDataType ConvertToDjbDataType(FieldType type)
        {
            // A field type that no case below matches falls through and comes back as ft_Error.
            DjbDataType djbDataType = DjbDataType.ft_Error;
            switch (type)
            {
                case FieldType.ftBoolean:
                    djbDataType = DjbDataType.b;
                    break;
                case FieldType.ftInteger:
                    djbDataType = DjbDataType.n;
                    break;
                case FieldType.ftString:
                    djbDataType = DjbDataType.v;
                    break;
                case FieldType.ftFloat:
                    djbDataType = DjbDataType.f;
                    break;
                case FieldType.ftTimeStamp:
                    djbDataType = DjbDataType.timeStamp;
                    break;
                case FieldType.ftDecimal:
                    djbDataType = DjbDataType.dec;
                    break;
                case FieldType.ftDate:
                    djbDataType = DjbDataType.date;
                    break;
                case FieldType.ftDateTime:
                    djbDataType = DjbDataType.datetime;
                    break;
            }
            return djbDataType;
        }
        #endregion

        protected static void SerializableObj(string filePath, object obj)
        {
            try
            {
                // CreateNew makes this throw when the file already exists, which is why
                // CreateFormatFile deletes it first.
                using (FileStream stream = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write))
                {
                    Type t = obj.GetType();
                    //创建序列化工具实例
                    XmlSerializer serializer = new XmlSerializer(t);
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Registering only an empty prefix and namespace stops XmlSerializer from
                    // adding its default xsi and xsd namespace declarations to the root.
                    ns.Add("", "");
                    //序列化输出到流
                    serializer.Serialize(stream, obj, ns);
                }
            }
            catch (Exception e)
            {
                // Only the message is carried over; the original exception is not attached as an
                // inner exception.
                throw new DataImportException(e.Message);
            }

        }
    }
}
