/*
 * Parses a delimited text stream into rows of converted values using an IFormTemplate. Each line
 * is split on the template's separator and must yield exactly FieldsCount items. Each item is
 * converted by the template's GetValue with its row and column, and the values are stored under
 * the row index. Both GetValue accessors check their bounds and then return the stored objects.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 解析表单数据
    /// </summary>
    public class FormReader
    {
        /// <summary>
        /// Row index to converted values. Keys run from 0 to RowCount-1 in read order.
        /// </summary>
        private Dictionary<int, object[]> __Datas;

        /// <summary>
        /// 获取或设置表单模版
        /// </summary>
        public IFormTemplate FormTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// 构建表单数据读取类
        /// </summary>
        /// <param name="formTemplate">表单模版</param>
        public FormReader(IFormTemplate formTemplate)
        {
            FormTemplate = formTemplate;
            __Datas = new Dictionary<int, object[]>();
        }

        /// <summary>
        /// 构建表单数据读取类
        /// </summary>
        /// <param name="formTemplate">表单模版</param>
        /// <param name="stream">表单数据流</param>
        public FormReader(IFormTemplate formTemplate, Stream stream)
            : this(formTemplate)
        {
            LoadFormStream(stream);
        }

        /// <summary>
        /// Row numbering restarts at 0 on every call. After a load that read rows, a second call
        /// throws ArgumentException when it re-adds row 0.
        /// </summary>
        public bool LoadFormStream(Stream stream)
        {
            if (stream == null)
            {
                throw new InputOutputFileException("流为空");
            }

            StreamReader reader = new StreamReader(stream);
            string line = null;
            int i = 0;
            int j = 0;
            // Reading stops at end of stream or at the first empty line. For example, the lines
            // "a,b", "", "c,d" give one row.
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                string[] items = line.Split(new char[] { FormTemplate.FieldSperator });
                if (items.Length != FormTemplate.FieldsCount)
                {
                    // The message numbers rows from 1. For example, a bad third line reports 3.
                    throw new InputOutputFileException("行" + (i + 1) + "数据不对!");
                }

                object[] values = new object[items.Length];
                for (int k = 0; k < items.Length; k++)
                {
                    j = k;
                    values[k] = FormTemplate.GetValue(i, j, items[k]);
                }

                __Datas.Add(i, values);
                i++;
            }

            return true;
        }

        /// <summary>
        /// 数据行数
        /// </summary>
        public int RowCount
        {
            get
            {
                return __Datas.Keys.Count;
            }
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <typeparam name="TType">返回类型</typeparam>
        /// <param name="rowIndex">行索引</param>
        /// <param name="colIndex">列索引</param>
        /// <returns>返回类型的值</returns>
        public TType GetValue<TType>(int rowIndex, int colIndex)
        {
            // The row must lie in 0..RowCount-1 and the column in 0..FieldsCount-1, checked
            // against the current template.
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                throw new InputOutputFileException("行号不对");
            }

            if (colIndex < 0 || colIndex >= FormTemplate.FieldsCount)
            {
                throw new InputOutputFileException("列号不对");
            }

            return (TType)__Datas[rowIndex][colIndex];
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <param name="colIndex">列索引</param>
        /// <returns></returns>
        public object GetValue(int rowIndex, int colIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                throw new InputOutputFileException("行号不对");
            }

            if (colIndex < 0 || colIndex >= FormTemplate.FieldsCount)
            {
                throw new InputOutputFileException("列号不对");
            }

            return __Datas[rowIndex][colIndex];
        }
    }
}
