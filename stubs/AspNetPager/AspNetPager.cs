// Stand-in for the outside Wuqi.Webdiyer.AspNetPager paging control, which no package registry
// here serves. It holds only the members the pages use: PageSize, CurrentPageIndex (1-based),
// RecordCount and the PageChanged event. It renders one postback link per page and keeps its
// state in view state across postbacks.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event EventHandler PageChanged;

        public int PageSize
        {
            get { object o = ViewState["PageSize"]; return o == null ? 10 : (int)o; }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrentPageIndex
        {
            get { object o = ViewState["CurrentPageIndex"]; return o == null ? 1 : (int)o; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int RecordCount
        {
            get { object o = ViewState["RecordCount"]; return o == null ? 0 : (int)o; }
            set { ViewState["RecordCount"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (int.TryParse(eventArgument, out index))
            {
                CurrentPageIndex = index;
                if (PageChanged != null)
                {
                    PageChanged(this, EventArgs.Empty);
                }
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int pageCount = Math.Max(1, (RecordCount + PageSize - 1) / PageSize);
            writer.Write("共 {0} 条 ", RecordCount);
            for (int i = 1; i <= pageCount; i++)
            {
                if (i == CurrentPageIndex)
                {
                    writer.Write("<span class=\"current\">{0}</span> ", i);
                }
                else
                {
                    writer.Write("<a href=\"{0}\">{1}</a> ", Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()), i);
                }
            }
        }
    }
}
