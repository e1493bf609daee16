/*
 * Builds an XML description of an upload or download task in one in-memory XmlDocument: a root
 * element with task settings, table elements named by table code with their field elements,
 * constraint elements, and entity elements. Each Create or Insert method makes one element from a
 * Server info object, sets its attributes, and hands it to XmlNodeOper with a target path from
 * ServerXmlNode. Field elements are placed under the path of their table's code, so a table's
 * element is made before its fields. TaskId has to be set before CreateTableInfo runs, because
 * that method reads it. The finished markup is read through CreateXml or ToString, or written to
 * disk with SaveXmlIntoFile.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using System.Text;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    public class CreateServerXml : ICreateServerXml
    {
        /// <summary>
        /// The single document that every creator method adds to; nothing in this class clears it
        /// between calls, so one instance builds one XML output over its whole life.
        /// </summary>
        private XmlDocument xmlDoc;

        /// <summary>
        /// -1 marks that no task ID has been set; the TaskId getter throws while the field holds
        /// this value.
        /// </summary>
        private int _taskId = -1;

        #region 属性

        /// <summary>
        /// 当前所操作的单位代码
        /// </summary>
        public string FmdmCode
        { get; set; }

        #endregion

        #region 构造

        public CreateServerXml()
        {
            xmlDoc = new XmlDocument();
        }

        #endregion

        #region 创建

        /// <summary>
        /// 插入一个表
        /// </summary>
        /// <param name="tableInfo">表信息</param>
        public void InsertTableInfo(int index, ServerTableInfo tableInfo)
        {
            CreateCache(tableInfo, null, CreateXmlType.TableInfo);

            //添加指定的表节点
            XmlElement tableNode = xmlDoc.CreateElement(tableInfo.Code);

            //添加属性
            tableNode.SetAttribute("primary", tableInfo.Primary);
            // The table code becomes the element name, so it has to be a valid XML name; these
            // attributes carry the primary key, the database table name, the data name and the
            // temporary table name.
            tableNode.SetAttribute("dbTableName", tableInfo.DbTableName);
            tableNode.SetAttribute("dataName", tableInfo.DataName);
            tableNode.SetAttribute("dbTempTableName", tableInfo.DbTempTableName);

            // The type attribute is written only for tables that are not Normal, as the enum's
            // integer value, so a missing t means Normal.
            if (tableInfo.TableType != UpLoadFormType.Normal)
            {
                tableNode.SetAttribute("t", ((int)tableInfo.TableType).ToString());
            }

            // Unlike CreateTableInfo, this puts the table at the given index among the table nodes
            // and adds no sq or dwzdm attributes, so it never reads TaskId and works before a task
            // ID is set.
            XmlNodeOper.InsertChild(ServerXmlNode.GetTablesPath(), tableNode, xmlDoc, index);
        }

        /// <summary>
        /// 创建一个表
        /// </summary>
        /// <param name="tableInfo">表信息</param>
        public void CreateTableInfo(ServerTableInfo tableInfo)
        {
            // TaskId is read further down, so if no task ID was set a DataUpDownLoadException is
            // thrown before the node is added to the document.
            CreateCache(tableInfo, null, CreateXmlType.TableInfo);

            //添加指定的表节点
            XmlElement tableNode = xmlDoc.CreateElement(tableInfo.Code);

            //添加属性
            tableNode.SetAttribute("primary", tableInfo.Primary);
            tableNode.SetAttribute("dbTableName", tableInfo.DbTableName);
            tableNode.SetAttribute("dataName", tableInfo.DataName);
            tableNode.SetAttribute("dbTempTableName", tableInfo.DbTempTableName);

            // Same type rule as InsertTableInfo: only non-Normal tables get t.
            if (tableInfo.TableType != UpLoadFormType.Normal)
            {
                tableNode.SetAttribute("t", ((int)tableInfo.TableType).ToString());
            }

            //为要采集的表加上sq等于字段代码
            var dwzdmBizKey = XmlDataTransform.GetDwzdmBizKey(tableInfo, this.TaskId);
            
            // The lookup result maps the keys 时期 and DWZDM to field definitions; a missing key
            // just leaves out the sq or dwzdm attribute, and a found one writes the field's code,
            // not its name.
            CaltaFen.ROL.Definitions.FieldDefine fieldDefine = null;
            //加上时期
            if (dwzdmBizKey.TryGetValue("时期", out fieldDefine))
            {
                tableNode.SetAttribute("sq", fieldDefine.Code);
            }
            //加上单位标识
            if (dwzdmBizKey.TryGetValue("DWZDM", out fieldDefine))
            {
                tableNode.SetAttribute("dwzdm", fieldDefine.Code);
            }
            
            XmlNodeOper.AppendChild(ServerXmlNode.GetTablesPath(), tableNode, xmlDoc, false);
        }

        /// <summary>
        /// 创建多个表信息
        /// </summary>
        /// <param name="tableInfos">表信息</param>
        public void CreateTableInfo(List<ServerTableInfo> tableInfos, IContext rolContext)
        {
            // Each table's element is added before its fields, because CreateFieldInfo finds the
            // parent through the table code; every field is appended with the insert-before-first
            // flag off.
            foreach (ServerTableInfo t in tableInfos)
            {
                CreateTableInfo(t);
                foreach (ServerFieldInfo f in t.Fields)
                {
                    CreateFieldInfo(f, t.Code, false);                    
                }
            }
        }

        /// <summary>
        /// 创建属性
        /// </summary>
        /// <param name="fieldInfo">字段对应的对象</param>
        /// <param name="tableCode">表编码</param>
        /// <param name="isInsertBeforeFirst">是否在第一个大字段上插入字段信息</param>
        public void CreateFieldInfo(ServerFieldInfo fieldInfo, string tableCode,bool isInsertBeforeFirst)
        {
            CreateCache(fieldInfo, tableCode, CreateXmlType.FieldInfo);
            //创建字段
            XmlElement field = xmlDoc.CreateElement("fd");
            //添加属性
            field.SetAttribute("v", fieldInfo.FieldFullName);
            // The relation name is written only when it is neither null nor empty.
            if (!string.IsNullOrEmpty(fieldInfo.RelationFieldFullName))
            {
                field.SetAttribute("r", 
                    fieldInfo.RelationFieldFullName);
            }
            // Boolean flags are written as "1" or "0"; for example a nullable, non-unique field
            // gets N="1" and U="0".
            field.SetAttribute("l", fieldInfo.Len.ToString());
            field.SetAttribute("N", fieldInfo.CanNull ? "1" : "0");
            // The database type is stored as the string that FieldInfoDbType.DbTypeToString gives
            // for it.
            field.SetAttribute("T",
                FieldInfoDbType.DbTypeToString(fieldInfo.DbType));
            field.SetAttribute("U", fieldInfo.Unique ? "1" : "0");
            field.SetAttribute("dv", fieldInfo.DefaultValue);
            if (!string.IsNullOrEmpty(fieldInfo.Precise))
            {
                field.SetAttribute("precise", fieldInfo.Precise);
            }
            // p appears only on primary-key fields; other fields omit it instead of writing "0".
            if (fieldInfo.IsPrimary)
            {
                field.SetAttribute("p", "1");
            }
            // Enum-linked fields also record the show-content setting from TransferConfig and the
            // enum file name.
            if (fieldInfo.IsEnumContentRelation)
            {
                field.SetAttribute("em",
                    TransferConfig.EnumShowContent);
                field.SetAttribute("emf",
                    fieldInfo.EnumFileName);
            }
            // The parent path is the tables path, the XieXian separator, then the table code,
            // which points at the element that CreateTableInfo or InsertTableInfo made for that
            // code.
            StringBuilder sbNodePath = new StringBuilder(ServerXmlNode.GetTablesPath());
            sbNodePath.Append(ServerXmlNode.XieXian).Append(tableCode);
            XmlNodeOper.AppendChild(sbNodePath.ToString(), field, xmlDoc, isInsertBeforeFirst);
        }

        /// <summary>
        /// 创建一个表间约束
        /// </summary>
        /// <param name="entityConstraint">表间约束对象</param>
        public void CreateEntityConstraint(ServerEntityConstraint entityConstraint)
        {
            CreateCache(entityConstraint, null, CreateXmlType.EntityContraintInfo);

            // An entitys element under the root path holds the two DWZDM settings as CDGC and GC.
            XmlElement tableConstraintNode = xmlDoc.CreateElement("entitys");

            tableConstraintNode.SetAttribute("CDGC", entityConstraint.DWZDMCDGC);
            tableConstraintNode.SetAttribute("GC", entityConstraint.DWZDMGC);

            XmlNodeOper.AppendChild(ServerXmlNode.GetRootPath(), tableConstraintNode, xmlDoc, false);
        }

        /// <summary>
        /// 创建一个表内约束
        /// </summary>
        /// <param name="tableConstraint">表内约束对象</param>
        public void CreateTableConstraint(ServerTableConstraintImpl tableConstraint)
        {
            CreateCache(tableConstraint, null, CreateXmlType.TableConstraintInfo);

            // A tables element under the root path holds only the primary split value.
            XmlElement tableConstraintNode = xmlDoc.CreateElement("tables");
            //主表主键列名
            tableConstraintNode.SetAttribute("primarySplit", tableConstraint.PrimarySplit);
            XmlNodeOper.AppendChild(ServerXmlNode.GetRootPath(), tableConstraintNode, xmlDoc, false);
        }

        /// <summary>
        /// 创建根节点的属性  
        /// </summary>
        /// <param name="loadRootInfo">根参数对象</param>
        public void CreateLoadRootInfo(ServerRootInfo loadRootInfo)
        {
            CreateCache(loadRootInfo, null, CreateXmlType.RootInfo);

            // The root element carries the task's period, sign, split, enclose and date format
            // settings; IsErrorCheck is stored as "1" or "0".
            XmlElement rootNode = xmlDoc.CreateElement("root");

            rootNode.SetAttribute("period", loadRootInfo.Period);
            rootNode.SetAttribute("taskSign", loadRootInfo.TaskSign);
            rootNode.SetAttribute("split", loadRootInfo.Split);
            rootNode.SetAttribute("enclose", loadRootInfo.Enclose);
            rootNode.SetAttribute("dateFormat", loadRootInfo.DateFormat);
            rootNode.SetAttribute("IsErrorCheck", loadRootInfo.IsErrorCheck ? "1" : "0");            
            // Data area, encoding and task prefix are optional: a null or empty value leaves its
            // attribute out.
            if (!String.IsNullOrEmpty(loadRootInfo.DataAreaCode))
            {
                rootNode.SetAttribute("dataAreaCode", loadRootInfo.DataAreaCode);
            }
            if (!String.IsNullOrEmpty(loadRootInfo.DataFileEncodingName))
            {
                rootNode.SetAttribute("encoding", loadRootInfo.DataFileEncodingName);
            }
            if (!String.IsNullOrEmpty(loadRootInfo.TaskPrefix))
            {
                rootNode.SetAttribute("taskPrefix", loadRootInfo.TaskPrefix);
            }
            // Passes a null path, where every other creator passes a path from ServerXmlNode.
            XmlNodeOper.AppendChild(null, rootNode, xmlDoc, false);
        }

        /// <summary>
        /// 创建实体属性
        /// </summary>
        /// <param name="entityInfo">实体内容</param>
        public void CreateEntityInfo(ServerEntityInfo entityInfo)
        {
            CreateCache(entityInfo, null, CreateXmlType.EntityInfo);

            //创建实体属性
            XmlElement entity = xmlDoc.CreateElement("E");
            entity.SetAttribute("s", entityInfo.DWZDM);
            entity.SetAttribute("entityStatus", entityInfo.EntityStatus);
            // Only a null client value is skipped; an empty string is still written as v="",
            // unlike the IsNullOrEmpty checks in CreateLoadRootInfo.
            if (entityInfo.ClientEntityValue != null)
            {
                entity.SetAttribute("v", entityInfo.ClientEntityValue);
            }

            XmlNodeOper.AppendChild(ServerXmlNode.GetEntitysPath(), entity, xmlDoc, false);
        }

        /// <summary>
        /// 创建实体属性
        /// </summary>
        /// <param name="entityDetailInfo">实体内容</param>
        public void CreateEntityInfo(ServerEntityDetailInfo entityDetailInfo)
        {
            CreateCache(entityDetailInfo, null, CreateXmlType.EntityInfo);

            //创建实体属性
            XmlElement entity = xmlDoc.CreateElement("E");
            entity.SetAttribute("s", entityDetailInfo.DWZDM);
            entity.SetAttribute("entityStatus", entityDetailInfo.EntityStatus);
            // The detail variant always writes the title, and writes the parent code p only when
            // it is not null.
            entity.SetAttribute("t", entityDetailInfo.EntityTitle);
            if (entityDetailInfo.ClientEntityValue != null)
            {
                entity.SetAttribute("v", entityDetailInfo.ClientEntityValue);
            }
            if (entityDetailInfo.ParentDwzdm != null)
            {
                entity.SetAttribute("p", entityDetailInfo.ParentDwzdm);
            }

            XmlNodeOper.AppendChild(ServerXmlNode.GetEntitysPath(), entity, xmlDoc, false);
        }

        /// <summary>
        /// 返回创建好的xml信息
        /// </summary>
        public string CreateXml
        {
            get
            {
                // Returns the current markup as a string without writing to disk; it is the same
                // text that ToString gives.
                return xmlDoc.InnerXml;
            }
        }

        #endregion

        #region 操作的缓存信息

        private enum CreateXmlType
        {
            TableInfo,
            FieldInfo,
            TableConstraintInfo,
            EntityContraintInfo,
            RootInfo,
            EntityInfo,
        }

        private void CreateCache(object createObj, object otherCreateInfo, CreateXmlType createXmlType)
        {
        }

        #endregion

        #region Xml方法

        /// <summary>
        /// 上传XML文件保存至路径
        /// </summary>
        /// <param name="fileName">上传文件的文件名（带后缀）</param>
        public void SaveXmlIntoFile(string fileName)
        {
            // Any failure, such as a bad path or denied access, is rethrown as a
            // DataUpDownLoadException whose message names the file and includes the original
            // message; the original exception is not attached as the inner exception.
            try
            {
                xmlDoc.Save(fileName);
            }
            catch (Exception ex)
            {
                StringBuilder sbMsg = new StringBuilder("xml文件保存至");
                sbMsg.Append(fileName).Append("出错!").Append(ex.Message);
                throw new DataUpDownLoadException(sbMsg.ToString());
            }
        }

        public int TaskId
        {
            get
            {
                // Setting -1 again puts the property back into the unset state, and the getter
                // throws once more.
                if (_taskId == -1)
                {
                    throw new DataUpDownLoadException("没有设置任务ID");
                }
                return _taskId;
            }
            set
            {
                _taskId = value;
            }
        }

        #endregion

        /// <summary>
        /// 输出XML字符串
        /// </summary>
        public override string ToString()
        {
            string returnXml = xmlDoc.InnerXml;
            return returnXml;
        }
    }
}
