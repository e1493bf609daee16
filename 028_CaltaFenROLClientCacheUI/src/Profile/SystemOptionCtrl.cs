/*
 * Fetches system option values for a batch of keys from the ModelNSystemOptionCache model and
 * turns each value into a SystemOptionAttribute where needed. GetOptions puts the keys in the
 * bound Keys property, runs the GetOptions operation through Action, and then rewrites
 * ResultOptionValues in place. For each key, the number of '|'-separated parts decides what
 * happens to its value.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.CS.Cache;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.UI.EntityTree.New;
using System.Collections;
using CaltaFen.ROL.UI.Window.Core;


namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    public partial class SystemOptionCtrl : UIControl
    {
        public SystemOptionCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        ///  1、本参数应与代码参数 keys 的结构保持相同
        ///  2、本参数的元素个数与代码参数 keys 的元素个数保持相同
        ///  3、本参数的每一个元素值均对应于代码参数 keys 中相同位置的元素值
        /// </summary>
        public string[] Keys { get; set; }

        /// <summary>
        /// 本元素与代码参数 keys 中相同位置的元素对应
        /// 当对应位置的元素实质为系统选项对象时，本值返回相同的系统选项对象
        /// </summary>
        public Object[] ResultOptionValues { get; set; }

        /// <summary>
        /// Both slots are cleared so that results from an earlier call are not processed again if
        /// the operation leaves ResultOptionValues unset.
        /// </summary>
        void Reset()
        {
            ResultOptionValues = null;
            Keys = null;
        }

        public Object[] GetOptions(String[] keys)
        {
            Reset();

            Keys = keys;
            Action("ModelNSystemOptionCache.GetOptions");

            if (ResultOptionValues != null)
            {
                // Index i addresses both arrays, so the result must not have more entries than
                // keys.
                for (int i = 0; i < ResultOptionValues.Length; i++)
                {
                    String filterStr = keys[i];
                    string[] keyItems = filterStr.Split('|');
                    // A two-part key such as "Opt|Ext" keeps a value that is already a
                    // SystemOptionAttribute. Any other value is wrapped using the name "Opt", the
                    // full key, the ext "Ext", the raw value and 0.
                    if (keyItems.Length == 2)
                    {
                        if (ResultOptionValues[i] is SystemOptionAttribute)
                        {

                        }
                        else
                        {
                            String optionName = keyItems[0];
                            String optionExtID = keyItems[1];
                            SystemOptionAttribute sysAttire = new SystemOptionAttribute(optionName, keys[i], optionExtID, ResultOptionValues[i], 0);
                            sysAttire.InternalSetValue(ResultOptionValues[i]);
                            ResultOptionValues[i] = sysAttire;
                        }
                    }
                    else if (keyItems.Length == 3)
                    {
                        // With three parts, ArrayList and SystemOptionAttribute values pass
                        // through unchanged. Other values are wrapped as in the two-part case, and
                        // the third part is not used in the wrap.
                        if (ResultOptionValues[i] is ArrayList)
                        {

                        }
                        else if (ResultOptionValues[i] is SystemOptionAttribute)
                        {

                        }
                        else
                        {
                            String optionName = keyItems[0];
                            String optionExtID = keyItems[1];
                            SystemOptionAttribute sysAttire = new SystemOptionAttribute(optionName, keys[i], optionExtID, ResultOptionValues[i], 0);
                            sysAttire.InternalSetValue(ResultOptionValues[i]);
                            ResultOptionValues[i] = sysAttire;
                        }
                    }
                    else
                    {
                        // Any other part count, such as a key with no '|', throws here, and
                        // entries before it have already been replaced in the array.
                        throw new NotImplementedException("不支持当前类型的系统选项：" + keys[i]);
                    }
                }
            }
            // The returned array is the same one held by ResultOptionValues, with the wrapped
            // entries in place.
            return ResultOptionValues;
        }
    }

}
