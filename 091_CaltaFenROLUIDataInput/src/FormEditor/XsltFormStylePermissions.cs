/*
 * Decides whether a form's XSLT style is blocked for a task: it reads that task's comma-separated
 * list of form codes and checks whether the given code is in it, ignoring case.
 */
using System;




using System.Data.Common;


using CaltaFen.ROL.DataAccess;




namespace CaltaFen.ROL.UI.DataInput.FormEditor

{
    public class XsltFormStylePermissions

    {

        /// <summary>
        /// Splits on both the ASCII comma and the full-width comma, so a list typed with either
        /// separator parses the same.
        /// </summary>
        private readonly Char[] _spliter = new Char[] { ',', '，' };



        /// <summary>

        /// 检查表单使用的xslt样式是不是被屏蔽

        /// </summary>

        public bool IsShieldXsltFormStyle(string currentFormCode, int taskId)

        {

            DataOptions dataOptions = new DataOptions(taskId);

            string ShieldXsltFormStyle = dataOptions.ShieldXsltFormStyle;

            if (!string.IsNullOrEmpty(ShieldXsltFormStyle))

            {

                // Empty entries from doubled or trailing commas are dropped; entries are not
                // trimmed, so with "A, B" the second entry is " B".
                string[] forms = ShieldXsltFormStyle.Split(_spliter, StringSplitOptions.RemoveEmptyEntries);

                foreach (string itemCode in forms)

                {

                    // The first match, ignoring case under the current culture, returns true.
                    if (itemCode.Equals(currentFormCode, StringComparison.CurrentCultureIgnoreCase))

                    {

                        return true;

                    }

                }

            }

            // A null or empty option, or no matching code, means the style is not blocked.
            return false;

        }

    }

}
