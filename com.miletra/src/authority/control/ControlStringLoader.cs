using System.Collections;

namespace com.miletra.authority.control
{
    /// <summary>
    /// 控制串的读取：按参与者、按资源、按参与者与资源的组合取控制串，
    /// 以及取某操作被允许或被拒绝的资源。资源类别经 ControlStringLoader 属性使用它，子类可换上自己的加载器。
    /// </summary>
    public interface ControlStringLoader
    {
        /// <summary>参与者对资源的控制串，没有设置时为 null</summary>
        string getControlString(int actorKey, object resourceKey);

        /// <summary>参与者对资源的控制串；getInheritedOnly 时只取继承来的部分</summary>
        string getControlString(int actorKey, object resourceKey, bool getInheritedOnly);

        /// <summary>参与者设置过的所有资源的控制串（资源键 → 控制串）</summary>
        void getControlStringsByActor(int actorKey, Hashtable resourceCtrlStrings);

        /// <summary>资源上所有参与者的控制串（参与者键 → 控制串）</summary>
        void getControlStringsByResource(object resKey, SortedList resourceCtrlStrings);

        /// <summary>各参与者对各资源的控制串（有设置的才加入）</summary>
        void getControlStrings(IList actorsKey, IList resourcesKey, IList controlStrings);

        /// <summary>参与者们被允许执行该操作的资源</summary>
        void getAllowActResources(IList actorsKey, int operationID, IList resourcesKey);

        /// <summary>参与者们被拒绝执行该操作的资源</summary>
        void getForbidActResources(IList actorsKey, int operationID, IList resourcesKey);
    }
}
