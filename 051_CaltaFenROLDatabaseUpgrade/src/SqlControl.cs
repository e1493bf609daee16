/*
 * A Windows Forms user control that runs the embedded upgrade scripts from Manage.GetSql against
 * Oracle through one DataOperation. Each statement's outcome is appended to a read-only rich text
 * box, with failures in red. The full box text is then written as a sys_event log entry. Unlike
 * Manage it does not filter scripts by database type and creates the tracking table by checking
 * Oracle's tabs view.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace CaltaFen.ROL.DatabaseUpgrade
{
    public partial class SqlControl : UserControl
    {
        public SqlControl()
        {
            InitializeComponent();
        }

        public void Upgrade(string connectionString)
        {
            // The using block closes the connection when the run ends, including when a statement
            // outside the try/catch throws.
            using (DataOperation com = new DataOperation(connectionString))
            {
                // The tabs view lists the current user's tables, so a count of 0 means the
                // tracking table must be created.
                if (Convert.ToInt32(com.ExecuteScalar("select count(*) from tabs where table_name ='SYS_DATABASEUPGRADE'")) == 0)
                {
                    com.ExecuteNonQuery("CREATE TABLE \"SYS_DATABASEUPGRADE\" (\"FILENAME\" VARCHAR2(100) NOT NULL ENABLE, \"LINE\" NUMBER(10,0) DEFAULT 0 NOT NULL ENABLE, \"UPDATETIME\" TIMESTAMP (3) DEFAULT sysdate NOT NULL ENABLE, CONSTRAINT \"PK_SYS_DA_FILENAME\" PRIMARY KEY (\"FILENAME\"))");
                }

                //首先获取库中最后一次执行的情况
                //如果没有记录，就是第一次执行，名称和行号都是null
                //如果不为null，就说明已经执行过升级。从该名称（对应上次的文件）的行号LINE开始执行升级
                //而且dict是按排好的顺序排列的
                DataTable dtUpgrade = com.ExecuteDataTable("select * from sys_databaseupgrade");
                foreach (var item in Manage.GetSql())
                {
                    DataRow[] dr = dtUpgrade.Select(string.Format("filename='{0}'", item.Key));
                    int start = 0;
                    if (dr.Length == 0)
                    {
                        com.ExecuteNonQuery(string.Format("insert into sys_databaseupgrade (filename) values('{0}')", item.Key));
                    }
                    else
                    {
                        start = Convert.ToInt32(dr[0]["line"]);
                    }
                    //根据起始行开始执行剩下的SQL
                    foreach (var t in item.Value.Where(t => t.Key > start))
                    {
                        try
                        {
                            // The statement runs as parsed, with its lines still joined by "\r\n".
                            com.ExecuteNonQuery(t.Value);
                            AddText(string.Format("{0}：{1}\r\n{2} 执行成功\r\n", item.Key, t.Key, t.Value));
                        }
                        catch (Exception ex)
                        {
                            AddText(string.Format("{0}：{1}\r\n{2} 执行失败，错误：{3}\r\n", item.Key, t.Key, t.Value, ex.Message), Color.Red);
                        }
                        //记录执行结果
                        com.ExecuteNonQuery(string.Format("update sys_databaseupgrade set line={0},updatetime=sysdate where filename='{1}'", t.Key, item.Key));
                    }
                }

                // Something is logged only if at least one statement was attempted, since only
                // attempts add text to the box.
                if (!string.IsNullOrEmpty(richTextBox.Text))
                {
                    // The box's Text separates lines with "\n", so they are turned back into
                    // "\r\n" before storing.
                    com.WriteLog(richTextBox.Text.Replace("\n", "\r\n"));
                }
            }
        }

        void AddText(string text)
        {
            AddText(text, Color.Black);
        }

        /// <summary>
        /// Colours only the newly appended text. If the box held 10 characters and 5 are appended,
        /// the range from 10 of length 5 is selected and recoloured, then the view scrolls to the
        /// caret.
        /// </summary>
        void AddText(string text, Color color)
        {
            int p = richTextBox.Text.Length;
            richTextBox.AppendText(text);
            richTextBox.Select(p, richTextBox.Text.Length - p);
            richTextBox.SelectionColor = color;
            richTextBox.ScrollToCaret();
        }
    }
}
