/*
 * Keeps the background task runner's persisted state in one XML file. The file holds a ThreadState
 * element whose State attribute is the run state, an ExecutingTask list of option elements with
 * RuningId and TaskId, and a RetryTask list of option elements with TaskId and RetryCount.
 * FilePath resolves the file under SettingsEngine.Current.RootPath and creates it with that
 * skeleton when missing. Every other method takes LockFlag, loads the whole file, edits it in
 * memory and saves it back, so their file edits do not interleave. GetExecutePlanTasks and
 * GetRetryPlanTasks check stored task IDs against the runtime controller.
 */
using System;
using CaltaFen.Framework.Asm.Settings;
using CaltaFen.Framework.Component.Exceptions;
using System.Xml;
using CaltaFen.Framework.Asm;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Data.Common;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 功能：xml文件操作类
    /// </summary>
    public class XmlOperateMethod
    {
       //创建对象(线程锁对象)
       private static readonly Object LockFlag = new Object();

        /// <summary>
        /// TaskSetting.xml文件路径
        /// </summary>
        private static string _filePath;

        /// <summary>
        /// 获取TaskSetting.xml文件路径（如果该文件不存在，则创建该文件）。
        /// </summary>
        public static string FilePath
        {
            // The path is cached in _filePath before the existence check, so the check and the
            // file creation run only while the cache is empty. This getter takes no lock of its
            // own.
            get
            {
                    if (string.IsNullOrEmpty(_filePath))
                    {
                        string rootPath = SettingsEngine.Current.RootPath;
                        _filePath = rootPath + @"/Modules/TaskSetting/TaskSetting.xml";//采用相对路径
                        if (!File.Exists(_filePath))
                        {
                            //创建文档对象
                            XmlDocument document = new XmlDocument();
                            //创建xml声明节点
                            XmlNode xmldenode = document.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                            //append xml声明节点到对象中
                            document.AppendChild(xmldenode);
                            //创建根节点
                            XmlElement rootelement = document.CreateElement("TaskSetting");
                            //append 根节点
                            document.AppendChild(rootelement);
                            //选择根节点
                            XmlNode rootnode = document.SelectSingleNode("descendant::TaskSetting");
                            if (rootnode == null)
                            {
                                throw new Exception("TaskSetting.xml创建失败！");
                            }
                            //创建线程状态节点
                            XmlElement stateElement = document.CreateElement("ThreadState");
                            // A new file starts in the Stop state with empty ExecutingTask and
                            // RetryTask lists, the layout the other methods look up by name.
                            stateElement.SetAttribute("State", "Stop");
                            rootnode.AppendChild(stateElement);
                            //创建正在执行的信息节点
                            XmlElement runElement = document.CreateElement("ExecutingTask");
                            rootnode.AppendChild(runElement);
                            //创建重试的信息节点
                            XmlElement retryElement = document.CreateElement("RetryTask");
                            rootnode.AppendChild(retryElement);
                            //保存文档对象
                            document.Save(_filePath);
                        }
                    }
                    return _filePath;
            }
        }


        /// <summary>
        /// 功能：从XML文件获取后台线程的开启状态（还原：由于往XML里写入文件时，文档可能没有保存，因此就会出现线程正在运行，但从XML文件读取信息时却发现线程为开启状态。这样用户如不重启程序则无法开启后台线程。）
        /// </summary>
        /// <returns>返回声明后台线程开启的状态</returns>
        public static string GetThreadState()
        {
            // retStr stays empty if no ThreadState start element with attributes is found, and the
            // method then falls back to Stop.
            string retStr = string.Empty;
            lock (LockFlag)
            {
                // A forward-only XmlReader is enough here because only the first ThreadState
                // element is read; the other methods load the full document because they modify
                // it.
                XmlReader xmlReader = XmlReader.Create(FilePath);
                while (xmlReader.Read())
                {
                    if (xmlReader.Name == "ThreadState" && xmlReader.IsStartElement() && xmlReader.HasAttributes)
                    {
                        // If State is absent, MoveToAttribute leaves the reader on the element,
                        // whose Value is empty, which also leads to the Stop fallback.
                        xmlReader.MoveToAttribute("State");
                        retStr = xmlReader.Value;
                        break;
                    }
                }
                xmlReader.Close();
            }
            if (!string.IsNullOrEmpty(retStr))
            {
                return retStr;
            }
            return "Stop";
        }

        /// <summary>
        /// 功能：设置后台线程的开启状态
        /// </summary>
        /// <param name="value">声明后台线程开启的状态</param>
        public static void SetThreadState(string value)
        {
            lock (LockFlag)
            {
                //创建文档对象
                XmlDocument document = new XmlDocument();
                // Clearing XmlResolver stops Load from fetching external resources such as DTDs
                // referenced by the file; the other loading methods do the same.
                document.XmlResolver = null;
                //加载指定文件
                document.Load(FilePath);
                //选择线程状态节点
                XmlNode node = document.SelectSingleNode("descendant::ThreadState");
                // A file lacking ThreadState throws here; the element is not recreated.
                if (node == null)
                {
                    throw new Exception("获取后台线程的开启状态出错！");
                }
                ((XmlElement)node).SetAttribute("State", value);
                //保存文档对象
                document.Save(FilePath);
            }
        }

        /// <summary>
        /// 功能：增加XML数据节点
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="taskIds">任务ID（多个id以“,”隔开）</param>
        /// <param name="param">实例ID（或重试的次数）</param>
        public static void AddXmlOption(string nodeName, string taskIds,string param)
        {
            lock (LockFlag)
            {
                //其他方法中也多处用到了线程锁
                bool flag = false;
                //创建文档对象
                var document = new XmlDocument();
                document.XmlResolver = null;
                //加载指定文件
                document.Load(FilePath);
                //选择节点
                XmlNode node = document.SelectSingleNode("descendant::" + nodeName);
                // nodeName is pasted into a descendant:: XPath, so it must be a plain element
                // name, and the first match anywhere in the document is used.
                if (node == null)
                {
                    throw new Exception("添加节点出错！");
                }
                // Under ExecutingTask every call appends a new option, so the same run ID added
                // twice yields two entries; DeleteXmlOption later matches them by RuningId.
                if (nodeName == "ExecutingTask")
                {
                    //创建一个属性为runid的节点
                    XmlElement el = document.CreateElement("option");
                    el.SetAttribute("RuningId", param);//指定属性名称并添加该属性
                    el.SetAttribute("TaskId", taskIds);//指定属性名称并添加该属性
                    node.AppendChild(el);
                }
                else if (nodeName == "RetryTask")
                {
                    //获取节点“RetryTask”中的所有子节点
                    XmlNodeList childNodes = node.ChildNodes;
                    // Under RetryTask the TaskId string is compared whole, so "1,2" and "2,1" are
                    // separate entries. A match only has its RetryCount overwritten, which keeps
                    // one option per TaskId string as long as all writes go through here.
                    foreach (XmlNode xn in childNodes)
                    {
                        var xe1 = (XmlElement)xn;
                        if (xe1.GetAttribute("TaskId") == taskIds)
                        {
                            flag = true;
                            xe1.SetAttribute("RetryCount", param);
                            break;
                        }
                    }
                    // No existing option matched, so a new one is appended. A nodeName other than
                    // the two lists is accepted if the element exists; nothing is added, but the
                    // file is still rewritten.
                    if (!flag)
                    {
                        //创建一个属性为taskid和retryCount的节点
                        XmlElement el = document.CreateElement("option");
                        el.SetAttribute("TaskId", taskIds);//指定属性名称并添加该属性
                        el.SetAttribute("RetryCount", param);//指定属性名称并添加该属性
                        node.AppendChild(el);
                    }
                }

                //保存文档对象
                document.Save(FilePath);
            }
        }

        /// <summary>
        /// 功能：删除XML数据节点
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="param">实例ID（或任务ID）</param>
        public static void DeleteXmlOption(string nodeName, string param)
        {
            lock (LockFlag)
            {
                //创建文档对象
                var document = new XmlDocument();
                document.XmlResolver = null;
                //加载指定文件
                document.Load(FilePath);
                //选择节点
                XmlNode node = document.SelectSingleNode("descendant::" + nodeName);
                if (node == null)
                {
                    throw new Exception("删除节点出错！");
                }
                //获取所有子节点集合
                XmlNodeList childNodeList = node.ChildNodes;
                foreach (XmlNode xn in childNodeList)
                {
                    // Each child is cast to XmlElement here and in the other loops, so a
                    // non-element child such as a comment makes the cast throw.
                    var xe = (XmlElement)xn;

                    // Matching uses RuningId under ExecutingTask and TaskId under RetryTask. For
                    // any other node name no child matches and the file is saved unchanged.
                    if (nodeName == "ExecutingTask" && xe.GetAttribute("RuningId") == param)
                    {
                        //删除节点
                        node.RemoveChild(xe);
                    }
                    else if (nodeName == "RetryTask" && xe.GetAttribute("TaskId") == param)
                    {
                        //删除节点
                        node.RemoveChild(xe);
                    }
                }
                //保存文档对象
                document.Save(FilePath);
            }
        }

        /// <summary>
        /// 功能：清空节点
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        public static void ClearXmlOption(string nodeName)
        {
            lock (LockFlag)
            {
                //创建文档对象
                var document = new XmlDocument();
                document.XmlResolver = null;
                //加载指定文件
                document.Load(FilePath);
                //重置节点
                XmlNode node = document.SelectSingleNode("descendant::" + nodeName);
                if (node == null)
                {
                    throw new Exception("清空节点出错！");
                }
                // RemoveAll drops attributes as well as children. Used on ThreadState, it removes
                // State; GetThreadState then reports Stop, and SetThreadState adds the attribute
                // again.
                node.RemoveAll();
                //保存文档对象
                document.Save(FilePath);
            }
        }


        /// <summary>
        /// 功能：更新重试次数
        /// </summary>
        /// <param name="taskIds">任务ID（多个id以“,”隔开）</param>
        public static void UpdateXmlRetryCount(string taskIds)
        {
            lock (LockFlag)
            {
                //创建文档对象
                var document = new XmlDocument();
                document.XmlResolver = null;
                //加载指定文件
                document.Load(FilePath);
                //选择重试节点
                XmlNode node = document.SelectSingleNode("descendant::RetryTask");
                if (node == null)
                {
                    throw new Exception("更新节点出错！");
                }
                //获取所有子节点集合
                XmlNodeList childNodeList = node.ChildNodes;
                foreach (XmlNode xn in childNodeList)
                {
                    var xe = (XmlElement)xn;
                    // Only options with this exact TaskId string and a positive count are
                    // decremented, so a count never goes below zero: for example 3 becomes 2 and 0
                    // stays 0. A RetryCount that is missing or not an integer makes int.Parse
                    // throw when the TaskId matches.
                    if (xe.GetAttribute("TaskId") == taskIds && int.Parse(xe.GetAttribute("RetryCount")) > 0)
                    {
                        int count = int.Parse(xe.GetAttribute("RetryCount")) - 1;
                        xe.SetAttribute("RetryCount", count.ToString());
                    }
                }
                //保存文档对象
                document.Save(FilePath);
            }
        }

        /// <summary>
        /// 功能：后台线程启动后，清除执行失效（因服务问题或重启而中断的任务）的计划项，并返回数据库中使对应任务状态为执行中但任务中断的方案ID（也可为空）
        /// </summary>
        /// <returns>返回数据库中使对应任务状态为执行中但任务中断的方案ID（也可为空）</returns>
        public static IList<string> GetExecutePlanTasks()
        {
            lock (LockFlag)
            {
                var retString = new List<string>();
                var document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(FilePath);
                XmlNode node = document.SelectSingleNode("descendant::ExecutingTask");
                if (node == null)
                {
                    throw new Exception("获取上次服务中断时正在执行的任务信息时出错！");
                }
                XmlNodeList childList = node.ChildNodes;

                foreach (XmlNode xn in childList)
                {
                    var xe = (XmlElement)xn;
                    //判断计划项是否已经失效
                    string taskIds = xe.GetAttribute("TaskId");
                    bool flag = false;
                    // TaskId holds comma-separated integer IDs, and an option is returned only if
                    // every ID is found by the runtime controller. For "5,7" with plan task 7
                    // missing, the entry is dropped. An empty or non-numeric ID makes int.Parse
                    // throw, and the call fails before anything is cleared.
                    foreach (string taskId in taskIds.Split(','))
                    {
                        if (ManagerFactory.NewInstance().getRuntimeController().GetPlanTaskById(int.Parse(taskId)) == null)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        retString.Add(taskIds);
                    }
                }

                //清空执行失效的计划项
                node.RemoveAll();//从当前节点中删除所有子节点和/或属性全部
                // All options, returned or not, were removed just above, so after this save the
                // ExecutingTask list is empty and only the returned list still holds those IDs.
                document.Save(FilePath);

                //返回数据库中使对应任务状态为执行中但任务中断的方案Id
                return retString;
            }
        }

        /// <summary>
        /// 功能：后台线程启动后，清除执行失效（因服务问题或重启而中断的任务）的计划项，并返回数据库中使对应任务重试的计划项（Dict,KEY=taskIds,VALUE=Count）
        /// </summary>
        /// <returns>返回数据库中使对应任务重试的计划项（Dict,KEY=taskIds,VALUE=Count）</returns>
        public static Dictionary<string, int> GetRetryPlanTasks()
        {
            lock (LockFlag)
            {
                var retDict = new Dictionary<string, int>();
                var document = new XmlDocument();//创建文档对象
                document.XmlResolver = null;
                document.Load(FilePath);//加载指定文件
                XmlNode node = document.SelectSingleNode("descendant::RetryTask");
                if (node == null)
                {
                    throw new Exception("更新节点出错！");
                }
                XmlNodeList childNodeList = node.ChildNodes;
                foreach (XmlNode xn in childNodeList)
                {
                    var xe = (XmlElement)xn;
                    string taskIds = xe.GetAttribute("TaskId");
                    // RetryCount is parsed before the count check, so a missing or non-numeric
                    // value throws for any option here.
                    int count = int.Parse(xe.GetAttribute("RetryCount"));
                    // Options with a count of zero or less are deleted rather than returned, so
                    // only tasks with retries left come back.
                    if (count > 0)
                    {
                        //判断计划项是否已经失效
                        bool flag = false;
                        // As in GetExecutePlanTasks, an option is kept only if all of its
                        // comma-separated IDs resolve; otherwise it is deleted from the file.
                        foreach (string taskId in taskIds.Split(','))
                        {
                            if (ManagerFactory.NewInstance().getRuntimeController().GetPlanTaskById(int.Parse(taskId)) == null)
                            {
                                flag = true;
                                // DeleteXmlOption takes LockFlag again on the same thread, which
                                // the re-entrant C# lock allows. It reloads and saves the file
                                // itself, while the document loaded here is only read and never
                                // saved.
                                DeleteXmlOption("RetryTask", taskIds);
                                break;
                            }
                        }
                        if (!flag)
                        {
                            // Dictionary.Add throws if two options carry the same TaskId string.
                            retDict.Add(taskIds, count);
                        }
                    }
                    else
                    {
                        //计算次数为0的计划项
                        DeleteXmlOption("RetryTask", taskIds);
                    }
                }
                return retDict;//返回数据库中使对应任务重试的计划Id
            }
        }
   }
}
