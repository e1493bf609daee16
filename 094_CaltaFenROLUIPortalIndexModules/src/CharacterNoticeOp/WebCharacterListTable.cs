/*
 * Builds the paged notice list shown in the management table. GetScriptObjects reads a web path, a
 * node ID and an optional notice-type filter from the provider's Tag, loads all notices and keeps
 * the matching type. It yields the page count, then one WebCharacterItem per row of the current
 * page, and ends with the success marker. Each row carries move-up and move-down buttons whose
 * params hold the IDs and Order values of a row and its neighbour.
 */
using System.Web;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UserService;
using com.miletra.authority.actors;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// One table row; IsImportant, IsShow, UpImg and DownImg hold ready-made HTML fragments, not
    /// plain values.
    /// </summary>
    public class WebCharacterItem : WebTableItem
    {
        public int RowNum { get; set; }
        public int CharacterId { get; set; }
        public string Title { get; set; }
        public string CreateDate { get; set; }
        public string EditDate { get; set; }
        public string CharacterType { get; set; }
        public string Author { get; set; }
        public string CreateMember { get; set; }
        public CaltaFen.ROL.PortalIndexModules.CharacterProperty Property { get; set; }
        /// <summary>
        /// 用做记录是否置顶
        /// </summary>
        public string IsImportant { get; set; }
        /// <summary>
        /// 记录是否显示
        /// </summary>
        public string IsShow { get; set; }

        /// <summary>
        /// 上移操作
        /// </summary>
        public string UpImg { get; set; }
        /// <summary>
        /// 下移操作
        /// </summary>
        public string DownImg { get; set; }
    }

    /// <summary>
    /// 通知列表数据集
    /// </summary>
    [ModelAttribute]
    public class CharacterListDataSetModel : WebPageDataSet, IResultScriptModel                                                  
    {
        /// <summary>
        /// Rows per page.
        /// </summary>
        const int _pageCount = 18;
        public CharacterListDataSetModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope) { }
        public override IEnumerable<ResultData> GetScriptObjects()
        {   //绑定相关对象到javaScript类型
            // Without a Tag only the success marker is sent, with no page count and no rows.
            if (((IResultScriptModelProvider)Provider).Tag == null)
            {
                yield return ON_SUCCESS;
                yield break;
            }
            // Tag is read as a list of at least three items: [0] the web path, [1] the node ID,
            // and [2] the notice type value, where null or "0" means all types.
            var param = (IList)((IResultScriptModelProvider)Provider).Tag;

            string nodeId = param[1].ToString();
            string webPath = param[0].ToString();
            //分页
            IRunTimeCharacterNoticeController cNoticeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            List<CaltaFen.ROL.PortalIndexModules.CharacterNotice> characterNoticeList = cNoticeController.GetAllCharacterNotice();
            if ((param[2] != null) && (param[2].ToString() != "0"))
            {
                List<CaltaFen.ROL.PortalIndexModules.CharacterNotice> cNewList = new List<CharacterNotice>();
                CaltaFen.ROL.PortalIndexModules.CharacterNoticeType cType = (CaltaFen.ROL.PortalIndexModules.CharacterNoticeType)int.Parse(param[2].ToString());
                foreach (CaltaFen.ROL.PortalIndexModules.CharacterNotice cNotice in characterNoticeList)
                {
                    if (cNotice.NoticeType == cType)
                    {
                        CaltaFen.ROL.PortalIndexModules.CharacterNotice cNew = new CharacterNotice();
                        // Matching notices are copied into new objects with CopyFrom before going
                        // into the filtered list.
                        cNew.CopyFrom(cNotice);
                        cNewList.Add(cNew);
                    }
                }
                characterNoticeList = cNewList;
            }
            int dataCount = characterNoticeList.Count;
            // Ceiling division: 37 notices give 37/18 = 2 with remainder 1, so 3 pages, while 36
            // give exactly 2.
            yield return new PageCount((dataCount % _pageCount) == 0 ? dataCount / _pageCount : (dataCount / _pageCount) + 1);
            // PageIndex is zero-based, so page index 1 covers list indexes 18 to 35; end is
            // clamped so the last page stops at dataCount.
            int prevId = PageIndex * _pageCount;
            int end = (PageIndex + 1) * _pageCount;
            end = end > dataCount ? dataCount : end;
            string Up = ""; //当前的上移Order记录
            string Down = ""; //当前的下移Order记录
            for (int i = prevId; i < end; i++)
            {
                // Reset for each row so the last row of the list gets no Down pair.
                Down = "";
                CaltaFen.ROL.PortalIndexModules.CharacterNotice cNotice = characterNoticeList[i];
                // Built only for the first row of a page past the start of the list, when no Down
                // is carried over from an earlier row; here id is this row and ToId is the row
                // before it.
                if (i > 0 && string.IsNullOrEmpty(Up))
                {
                    CaltaFen.ROL.PortalIndexModules.CharacterNotice cNoticeb = characterNoticeList[i - 1];
                    Up = string.Format(@"""id"":""{0}"",""Order"":""{1}"",""ToId"":""{2}"",""ToOrder"":""{3}""", cNotice.ID, characterNoticeList[i].Order, cNoticeb.ID, cNoticeb.Order);
                }
                //i相加1后改变的记录数据还是之前的一条记录，只是order值变化
                if (i + 1 < dataCount)
                {
                    CaltaFen.ROL.PortalIndexModules.CharacterNotice cNoticeA = characterNoticeList[i + 1];
                    Down = string.Format(@"""id"":""{0}"",""Order"":""{1}"",""ToId"":""{2}"",""ToOrder"":""{3}""", cNotice.ID, characterNoticeList[i].Order, cNoticeA.ID, cNoticeA.Order);
                }
                WebCharacterItem mWebCharacter = new WebCharacterItem();
                // CharacterInfo decodes the stored property bytes for the flags below; the other
                // row values are the ones copied from cNotice.
                CharacterInfo cInfo = new CharacterInfo(cNotice);
                mWebCharacter.RowNum = i + 1;
                mWebCharacter.CharacterId = cInfo.ID;
                mWebCharacter.Title = cInfo.Title;
                mWebCharacter.CreateDate = cInfo.CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
                mWebCharacter.EditDate = cInfo.EditDate.ToString("yyyy-MM-dd HH:mm:ss");
                mWebCharacter.CharacterType = cInfo.NoticeType.ToString();
                mWebCharacter.Author = cInfo.Author;
                // Flags are rendered as coloured yes or no HTML text.
                mWebCharacter.IsImportant = cInfo.Characterproperty.IsImport? "<font color='green'>是</font>":"<font color='red'>否</font>";
                mWebCharacter.IsShow = cInfo.Characterproperty.IsShow ? "<font color='green'>是</font>" : "<font color='red'>否</font>";
                mWebCharacter.Property = cInfo.Characterproperty;
                // The creator is looked up per row through the user service; when no user is
                // found, the numeric creator ID is shown instead.
                UserManager userManager=UserServerProxy.CreateRoUserManager();
                User creator = userManager.queryUser(cNotice.CreateUserID);
                mWebCharacter.CreateMember = creator == null ? cNotice.CreateUserID.ToString() : creator.Title;
                // The web path is HTML-encoded for the src attribute; the node ID is
                // JavaScript-string-encoded and then HTML-encoded, since it sits in a quoted
                // script string inside an onclick attribute.
                string htmlWebPath = HttpUtility.HtmlEncode(webPath);
                string htmlNodeId = HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(nodeId));
                string Upstr = "<span class='querymodal_tablespan'><img src='" + htmlWebPath + "images/icon-shangyi.gif'   class='querymodal_tableimg' onclick=\"$.m('" + htmlNodeId + "').MoveNotice('Up',this);\" " + " params='{" + Up + "}' ></span>";//上移按钮
                string Downstr = "<span class='querymodal_tablespan' ><img src='" + htmlWebPath + "images/icon-xiayi.gif'   class='querymodal_tableimg' onclick=\"$.m('" + htmlNodeId + "').MoveNotice('Down',this);\"  " + " params='{" + Down + "}'></span>";//下移按钮
                string space = "<span class='querymodal_tablespan'>---</span>"; //没有按钮显示空白占位符
                // The first row of the whole list gets no up button and the last row no down
                // button; a dash placeholder is shown instead.
                mWebCharacter.UpImg = (i == 0) ? space : Upstr;
                mWebCharacter.DownImg = (i == dataCount - 1) ? space : Downstr;
                // Hands this row's Down pair to the next row's up button, so that button reuses
                // the pair with id as this row and ToId as the next row.
                Up = Down;
                yield return mWebCharacter;
            }
            yield return ON_SUCCESS;
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            
        }
    }
}
