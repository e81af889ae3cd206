/*
 * Renders an ASP.NET pager as raw HTML: a label with the record count and current/total pages,
 * previous and next buttons, and an optional page drop-down. The host assigns RecordCount,
 * PageSize and PageIndex. PageCount is derived from the first two and kept after its first read.
 * Url, unless assigned, is built once from the current request and then reused. Render picks one
 * of two builders: with UrlRewrite the Url is itself a format string whose {0} receives the page
 * number, otherwise a page= query parameter is appended to it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Obvilix.WebControl
{
    /// <summary>
    /// 分页控件
    /// </summary>
    [ToolboxData("<{0}:IndexNavigator runat=server></{0}:IndexNavigator>")]
    public class IndexNavigator : System.Web.UI.WebControls.WebControl
    {
        private string _firstPage = "";
        private string _lastPage = "";
        /// <summary>
        /// Passed as the {0} class fragment of the previous/next templates to mark a button as
        /// inactive; active buttons get an empty string instead.
        /// </summary>
        private string _noClick = " disable ";
        /// <summary>
        /// Fills the {1} slot of the previous/next templates, so an active button's span also
        /// carries its target URL in a datahref attribute.
        /// </summary>
        private string _datahref = @" datahref=""{0}"" ";
        /// <summary>
        /// The previous template opens a wrapping div and this one closes it, so every render path
        /// emits both, previous first.
        /// </summary>
        private string _nextPage = @"<span class=""p_next {0}"" {1} title='下一页'></span></div>";
        private string _previousPage = @"<div class=""pageDown_btn f_fr""><span class=""p_prev {0}"" {1} title='上一页'></span>";
        private string _nowAtFmt = @"<span class=""p_numb f_fl"">共{0}条&nbsp;|&nbsp;第{1}/{2}页</span>";
        private string _goToStr = "";
        private string _totalRcdFmt = "{0}|";
        private string _url=string.Empty;
        private string _separator = "";
        private string _invalidLinkFmt = @"<span style='color:gray'>{0}</span>";
        private string _style4Ddl=string.Empty;
        private int _pageSz=20;
        /// <summary>
        /// Defaults to -1 and nothing in this class reads it from the request, so the host must
        /// assign the current page before rendering.
        /// </summary>
        private int _pageIdx=-1;
        private int _pageCnt=-1;
        private bool _isShowIdxList = true;
        private bool _usingDft = true;
        private int _rcdCnt = 0;
        private bool _isEnglish = false;
        private bool _urlRewrite = false;

        /// <summary>
        /// 正在使用默认的配置字符串。如果值为true且IsEnglish为true，则功能按钮上的文字将设置为英文字符，如：Previous。
        /// </summary>
        public bool UsingDefaultString { get { return _usingDft; } set { _usingDft=value; } }

        /// <summary>
        /// 使用英文字符输出，如果为true，则功能按钮上的文字将是Previous、Next等。
        /// </summary>
        public bool IsEnglish { get { return _isEnglish; } set { _isEnglish = value;}}
        
        /// <summary>
        /// 首页
        /// </summary>
        public string FirstPage {get { return _firstPage; } set { _firstPage = value; }}
        
        /// <summary>
        /// 尾页
        /// </summary>
        public string LastPage {  get {  return _lastPage; }  set {  _lastPage=value; } }

        /// <summary>
        /// 下一页
        /// </summary>
        public string NextPage {  get {  return _nextPage; } set { _nextPage=value; }}

        /// <summary>
        /// 上一页
        /// </summary>
        public string PreviousPage {get { return _previousPage; } set { _previousPage=value; }}

        /// <summary>
        /// 当前页的格式
        /// </summary>
        public string NowAtFormat {  get {  return _nowAtFmt; } set { _nowAtFmt=value; }}

        /// <summary>
        /// 转到
        /// </summary>
        public string GotoString {get { return _goToStr; } set { _goToStr=value; }}

        /// <summary>
        /// 总记录数的格式
        /// </summary>
        public string TotalRecordFormat {get { return _totalRcdFmt; } set { _totalRcdFmt=value; }}

        /// <summary>
        /// 当前想要输出的URL地址
        /// </summary>
        public string Url
        {
            get
            {
                //取得当前请求对象
                if (_url.Trim().Length == 0&&System.Web.HttpContext.Current!=null)
                {
                    // Keeps only the file name and query after the last '/', giving a relative
                    // link; the slash is searched in the part before '?' so slashes inside the
                    // query are ignored.
                    var url=System.Web.HttpContext.Current.Request.Url.ToString();
                    var idx=url.Split('?')[0].LastIndexOf('/');
                    var fileAndQuery = url.Substring(idx + 1);
                    var queryIdx = fileAndQuery.IndexOf('?');
                    if (queryIdx < 0)
                    {
                        _url = fileAndQuery + "?rc=" + _rcdCnt.ToString();
                    }
                    else
                    {
                        _url = fileAndQuery.Substring(0, queryIdx);
                        // Strips any existing page and rc parameters before rc is re-added.
                        // Example: "list.aspx?cat=5&page=3" leaves qs "?cat=5", so _url becomes
                        // "list.aspx?cat=5&rc=" followed by RecordCount.
                        var qs = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(fileAndQuery.Substring(queryIdx), @"&?(?<=[?&])page=?\w*(?=&|$)", string.Empty), @"&?(?<=[?&])rc=?\w*(?=&|$)", string.Empty);
                        bool noQuery = qs.Length <= 0;
                        _url += qs + (noQuery?"?":"&") + "rc=" + RecordCount;
                    }
                }
                // The computed value is stored in _url, so later reads skip the request and return
                // the same string.
                return _url;
            }
            set{_url=value;}
        }

        /// <summary>
        /// 分割字符
        /// </summary>
        public string Separator { get{return _separator;} set{_separator=value;}}

        /// <summary>
        /// 无效链接的格式
        /// </summary>
        public string InvalidLinkFormat {get{return _invalidLinkFmt;}set {_invalidLinkFmt=value;} }

        /// <summary>
        /// 页码导航选择框的格式
        /// </summary>
        public string PageListStyle {get{return _style4Ddl;} set{_style4Ddl=value;} }
        
        /// <summary>
        /// 总记录数
        /// </summary>
        public int RecordCount {get{return _rcdCnt;} set {_rcdCnt=value;}}

        /// <summary>
        /// 每页显示的记录数
        /// </summary>
        public int PageSize {get{return _pageSz;} set{_pageSz=value;}}  

        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex {get{return _pageIdx;} set{_pageIdx=value;}}

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
                { 
                    get
                    {
                       // Rounds up: RecordCount 45 with PageSize 20 gives 2 full pages plus 1. The
                       // result is kept, so RecordCount or PageSize set after the first read no
                       // longer changes it. A PageSize of zero throws DivideByZeroException here.
                       if(_pageCnt<0)
                         _pageCnt=(RecordCount%PageSize==0)?RecordCount/PageSize:RecordCount/PageSize+1;
                       return _pageCnt;
                    }
                }

        /// <summary>
        /// 显示页码列表
        /// </summary>
        public bool IsShowPageList {get { return _isShowIdxList; } set { _isShowIdxList=value; }}

        /// <summary>
        /// 是否采用URL地址分页。如果为true，则将不再使用URL作为查询参数：如：page=12的形式。
        /// </summary>
        public bool UrlRewrite { get { return _urlRewrite; } set { _urlRewrite = value; } }
        
        /// <summary>
        /// 处理显示内容
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Overwrites the button and label texts on every render while both flags are true,
            // replacing any custom values. The English texts have no {0}/{1} slots, and
            // string.Format ignores the extra arguments.
            if (_isEnglish && _usingDft)
            {
                _firstPage = "";
                _goToStr = "";
                _lastPage = "";
                _nextPage = "Next";
                _nowAtFmt = ("Now at<span style='color:red;margin:0 2px'>{1}</span>");
                _previousPage = "Previous";
                _totalRcdFmt = ("<span style='color:red;margin:0 2px'>{0}</span> Entry(s)");
            }
            writer.Write("<!--IndexNavigator Start\nDeveloped by: Sample Author(author####mail.example)\nVersion:v0.5(Apr. 19, 2015)-->");
            // Each builder returns an empty string when RecordCount is below 1, so only the two
            // marker comments are written.
            writer.Write(UrlRewrite ? GetPageHtmlByFormat() : GetPagerHtml());
            writer.Write("<!--IndexNavigator End-->");
        }

        /// <summary>
        /// Url must contain a {0} placeholder, which receives the target page number. Previous/next
        /// links are appended to the builder before the drop-down; backText is filled only in the
        /// single-page case.
        /// </summary>
        private string GetPageHtmlByFormat()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            string backText = "";

            if (_rcdCnt < 1)
                return builder.ToString();
            
            //输出当前页、总页数、总记录数
            builder.Append(Separator);
            // The label template gets RecordCount as {0}, PageIndex as {1} and PageCount as {2}.
            builder.Append(string.Format(NowAtFormat,RecordCount,PageIndex,PageCount));
            builder.Append(Separator);

            //上一页、下一页链接
            if (PageCount==1)//只有一页
            {
                // With one page both buttons are inactive and are held in backText, so they are
                // written after the drop-down.
                backText = string.Format(PreviousPage,_noClick,"") 
                    + Separator 
                    + string.Format(NextPage,_noClick,"")
                    + Separator;
            }
            else
            {
                // The encoded Url becomes part of this format string, so its {0} is filled with
                // the page number passed as the first argument and {1} with the button markup.
                string linkFormat = "<a href='" + HttpUtility.HtmlAttributeEncode(Url) + "'>{1}</a>";
                // In this mode an inactive previous button on page 1 is also wrapped in
                // InvalidLinkFormat.
                if (PageIndex == 1)//是首页
                    builder.Append(string.Format(InvalidLinkFormat,string.Format(PreviousPage,_noClick,"")));
                else
                    builder.Append(string.Format(linkFormat, PageIndex - 1, string.Format(PreviousPage,"",string.Format(_datahref,HttpUtility.HtmlAttributeEncode(string.Format(Url,PageIndex - 1))))));

                builder.Append(Separator);

                // Equal indexes mean the current page is the last one, so next becomes inactive.
                if(PageIndex<PageCount)
                    builder.Append(string.Format(linkFormat, PageIndex + 1, string.Format(NextPage,"",string.Format(_datahref,HttpUtility.HtmlAttributeEncode(string.Format(Url,PageIndex + 1))))));
                else
                    builder.Append(string.Format(InvalidLinkFormat, string.Format(NextPage,_noClick,"")));              
            }

            //页码列表
            if (IsShowPageList)
            {                
                builder.Append(Separator);
                builder.Append(GotoString);
                builder.Append("<select class='pageList_btn' ");
                if (PageListStyle.Length > 0) { builder.Append(" style='"); builder.Append(PageListStyle); builder.Append("'"); }
                // Option values here are complete URLs, so choosing one navigates straight to it.
                builder.Append(" onchange=\"location.href=this.value;\"");
                builder.Append(">");
                
                // Options run from 1 to PageCount; the option equal to PageIndex is preselected,
                // and none is if PageIndex is still -1.
                for (int i = 1; i <= PageCount; i++)
                    builder.AppendFormat("<option value='{0}' {1}>{2}</option>", HttpUtility.HtmlAttributeEncode(string.Format(Url, i)), i == PageIndex ? "selected='selected'" : string.Empty, i);

                builder.Append("</select>");
            }

            builder.Append(backText);

            return builder.ToString();
        }

        /// <summary>
        /// Query-string mode: the page number is added as a page= parameter. Both buttons are
        /// gathered in backText and written after the drop-down.
        /// </summary>
        private string GetPagerHtml()
        {
            bool IsFirstPara = true;
            //如果存在“?”，则不用加“？”，否则加“?”
            if (Url.IndexOf('?') != -1) IsFirstPara = false;

            // Shared by the link format and the drop-down script, so both produce the same
            // parameter.
            const string pageParaName = "page";
            //采用?作为参数的引导            

            string pageUrl = (Url + (IsFirstPara ? "?" : "&")).Replace("?&","?");

            // pageUrl always ends in '?' or '&'. Example: "list.aspx?cat=5&rc=120" becomes
            // "list.aspx?cat=5&rc=120&", ready for "page=N".
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            string backText = "";
            // The empty return happens after Url was read above, so the Url getter may still have
            // run and stored its value.
            if (_rcdCnt < 1)
                return builder.ToString();

            //输出当前页、总页数、总记录数
            builder.Append(Separator);
            builder.Append(string.Format(NowAtFormat, RecordCount, PageIndex, PageCount));
            builder.Append(Separator);

            //上一页、下一页链接
            if (PageCount == 1)//只有一页
            {
                backText = string.Format(PreviousPage, _noClick,"")
                    + Separator
                    + string.Format(NextPage, _noClick,"")
                    + Separator;
            }
            else
            {
                // Braces in the URL are doubled because the string is used as a format pattern,
                // and "page={0}" is the only real placeholder.
                string url = pageUrl.Replace("{", "{{").Replace("}", "}}") + pageParaName + "={0}";
                // HtmlAttributeEncode leaves the {0}/{1} placeholders intact, so string.Format can
                // still fill them after encoding.
                string linkFormat = "<a href='" + HttpUtility.HtmlAttributeEncode(url) + "'>{1}</a>";
                if (PageIndex == 1)//是首页
                    backText += string.Format(PreviousPage, _noClick,"");
                else
                {
                    // Unlike the rewrite mode, an inactive previous button here is not wrapped in
                    // InvalidLinkFormat.
                    backText+=string.Format(linkFormat, PageIndex - 1, string.Format(PreviousPage,"", string.Format(_datahref, HttpUtility.HtmlAttributeEncode(string.Format(url,PageIndex-1))))); 
                }
                    

                if (PageIndex < PageCount)
                {
                    backText+=string.Format(linkFormat, PageIndex + 1, string.Format(NextPage,"",string.Format(_datahref,HttpUtility.HtmlAttributeEncode(string.Format(url,PageIndex + 1)))));
                }
                else
                { 
                    backText += string.Format(NextPage, _noClick,"");
                }
            }

            //页码列表
            if (IsShowPageList)
            {
                builder.Append(Separator);
                builder.Append(GotoString);
                builder.Append("<select class='pageList_btn' ");
                if (PageListStyle.Length > 0) { builder.Append(" style='"); builder.Append(PageListStyle); builder.Append("'"); }
                builder.Append(" onchange=\"var pageFile='");
                // The URL is escaped for a JavaScript string first and then for the HTML attribute
                // that holds the script, in that order because the attribute is decoded before the
                // script runs.
                builder.Append(HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(pageUrl)));
                builder.Append("';var trgIdx=this.value;pageFile+='page='+trgIdx;location=pageFile;\"");
                builder.Append(">");

                // Option values here are bare page numbers, which the onchange script appends
                // after "page=".
                for (int i = 1; i <= PageCount; i++)
                    builder.Append(string.Format("<option value='{0}' {1}>{0}</option>",i, i == PageIndex ? "selected='selected'" : string.Empty));

                builder.Append("</select>");
            }

            // backText holds the previous/next pair, so in this mode the buttons always follow the
            // drop-down.
            builder.Append(backText);

            return builder.ToString();
        }
    }
}
