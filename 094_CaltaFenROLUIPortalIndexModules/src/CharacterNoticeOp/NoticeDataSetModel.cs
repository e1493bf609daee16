/*
 * Builds the notice items for one page window. It reads options from the JSON text in Provider.Tag
 * and loads either the current user's notices or notices of one type. It walks the last pagecount
 * entries of that list from newest index to oldest and yields one CharacterNoticeItem per visible
 * notice, at most nine in all. The first two yielded items get IsShowImg set. ON_SUCCESS always
 * comes last.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Types;
using System.Web;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class NoticeDataSetModel : WebDataSet
    {
        public override IEnumerable<CaltaFen.ROL.UI.Model.ResultData> GetScriptObjects()
        {
            IRunTimeCharacterNoticeController cn = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            if (Provider.Tag != null)
            {
                // The Tag's string form goes through JsonObject's explicit conversion.
                JsonObject jo = (JsonObject)Provider.Tag.ToString();
                if (jo != null)
                {
                    // Each option falls back to a default when its key is missing or null:
                    // noticetype 1, pagecount 6, windowid 0.
                    int noticeType = jo.ContainsKey("noticetype")&&jo["noticetype"]!=null? Convert.ToInt32(jo["noticetype"]) : 1;
                    int showCount = jo.ContainsKey("pagecount") && jo["pagecount"] != null ? Convert.ToInt32(jo["pagecount"]) : 6;
                    int WinId = jo.ContainsKey("windowid") && jo["windowid"] != null ? Convert.ToInt32(jo["windowid"]) : 0;
                    // Type 4 selects by the current user's id; any other number is cast to
                    // CharacterNoticeType and selects by type, always scoped to WinId.
                    List<CharacterNotice> CharacterNoticeList=noticeType==4?cn.GetCharacterNoticeByUserIDAndWinID( AppUtils.CurrentContext.GetRolContext().UserID.ToString(),WinId):cn.GetCharacterNoticeByTypeAndWinID((CharacterNoticeType)noticeType,WinId);
                    int forCount = 0;
                    int count = 0;
                    // Walks backwards over at most showCount indices, stopping at 0. Example: with
                    // Count 10 and showCount 6, i runs 9 down to 4; with Count 3, i runs 2 down to
                    // 0. Hidden notices still use up a slot in this window, so fewer than
                    // showCount items can result.
                    for (int i = CharacterNoticeList.Count - 1; i >= CharacterNoticeList.Count - showCount && i >= 0; i--)
                    {
                        CharacterInfo ch = new CharacterInfo(CharacterNoticeList[i]);
                        bool flag = false;
                        // IsScroll stays true until CreateDate plus ShowDataCount days has passed.
                        // A notice created on day 1 with ShowDataCount 3 scrolls until the same
                        // time on day 4. It is false when IsNew is off.
                        if(ch.Characterproperty != null && ch.Characterproperty.IsNew)
                            flag = ch.CreateDate.AddDays(ch.Characterproperty.ShowDataCount)>DateTime.Now;
                        // Notices with no properties or with IsShow false are skipped and do not
                        // advance count.
                        if (ch.Characterproperty != null && ch.Characterproperty.IsShow)
                        {
                            CharacterNoticeItem cni;
                            // count only rises for yielded items, so the first two visible notices
                            // in newest-first order get the image.
                            if (count < 2)
                            {
                                cni = new CharacterNoticeItem()
                                {
                                     Title = ch.Title
                                    ,TitleStyle=ch.Characterproperty.TitleStyle
                                    , Id = CharacterNoticeList[i].ID
                                    , IsImport = ch.Characterproperty.IsImport
                                    , EditDate = ch.EditDate.ToString("yyyy-MM-dd HH:mm:ss")
                                    , IsScroll =flag
                                    , IsShowImg = true
                                    , SumCount = CharacterNoticeList.Count
                                };
                            }
                            else
                            {
                                cni = new CharacterNoticeItem()
                                {
                                     Title = ch.Title
                                    ,TitleStyle=ch.Characterproperty.TitleStyle
                                    , Id = CharacterNoticeList[i].ID
                                    , IsImport = ch.Characterproperty.IsImport
                                    , EditDate = ch.EditDate.ToString("yyyy-MM-dd HH:mm:ss")
                                    , IsScroll = flag
                                    , IsShowImg = false
                                    , SumCount = CharacterNoticeList.Count
                                };
                            }

                            // Caps the output at nine items; the cap only bites when pagecount is
                            // above nine.
                            if (forCount < 9)
                            {
                                forCount++;
                                count++;
                                yield return cni;
                            }
                            else {
                                break;
                            }
                        }
                    }

                }
            }
            // Reached on every path, including a null Tag, so the client always gets the success
            // marker.
            yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
        }
        public override void OnLoad(System.Web.HttpContext context)
        {
        }
        public NoticeDataSetModel(string name, ScopeCode scope) : base(name, scope) { }         
    }
    /// <summary>
    /// Data carrier serialized to the client; EditDate is already formatted as "yyyy-MM-dd
    /// HH:mm:ss".
    /// </summary>
    public class CharacterNoticeItem : DataItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string TitleStyle { get; set; }
        public string EditDate { get; set; }
        public bool IsImport { get; set; }
        public bool IsScroll { get; set; }
        public bool IsShowImg { get; set; }
        public int SumCount { get; set; }
    }
}
