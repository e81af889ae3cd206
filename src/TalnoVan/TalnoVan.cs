/*
 * Renders a numbered pager for ASP.NET Web Forms as HTML links, computed from RecordCount,
 * PageSize and the current PageIndex. The current page comes from the query string unless it is
 * set in code. Links are built by filling a cached "{0}" URL template: the current query string
 * with the page parameter swapped out, or a URL rewrite pattern. Render first runs InitObjects to
 * fix the window of numbered buttons in StartIndex and EndIndex, which the button builders then
 * read. It then writes either the fixed layout (ProcessPagerMain) or a placeholder template
 * (ProcessCustomizeLayout). Both write into the shared SbMainHtml buffer.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obvilix.WebControl
{
    [ToolboxData("<{0}:TalnoVan runat=server></{0}:TalnoVan>")]
    public class TalnoVan : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Oran翻页器清理前缀。
        /// </summary>
        private const string CLEAR_PREFIX = "obvilix_pg_";
        #region 内部缓存对象
        /// <summary>
        /// First and last page numbers of the numbered-button window. InitObjects fills these, and
        /// GetNumericButtonHtml and the "more" buttons read them, so InitObjects must run before
        /// any of those.
        /// </summary>
        int StartIndex;
        int EndIndex;
        /// <summary>
        /// Number of numbered buttons actually shown: the smaller of NumericButtonCount and
        /// PageCount.
        /// </summary>
        int MaxNumBtnCount;
        /// <summary>
        /// Buffer for the inner pager HTML. ProcessPagerMain appends to it, while
        /// ProcessCustomizeLayout replaces it with a new builder seeded from the template.
        /// </summary>
        StringBuilder SbMainHtml = new StringBuilder();
        #endregion

        #region 公共设置
        /// <summary>
        /// 是否总是显示翻页器。
        /// </summary>
        public bool AlwayShow
        {
            get { return _AlwayShow; }
            set { _AlwayShow = value; }
        }
        private bool _AlwayShow = true;
        /// <summary>
        /// 总是显示上一页、下一页、首页、末页。
        /// </summary>
        public bool AlwayShowPreviousNextFirstLast
        {
            get { return _AlwayShowPreviousNextFirstLast; }
            set { _AlwayShowPreviousNextFirstLast = value; }
        }
        bool _AlwayShowPreviousNextFirstLast;
        /// <summary>
        /// 页码跳转文本框的 CSS 类。
        /// </summary>
        public string GotoBoxTextBoxCssClass
        {
            get { return _GotoBoxTextBoxCssClass; }
            set { _GotoBoxTextBoxCssClass = value; }
        }
        string _GotoBoxTextBoxCssClass = "obvilix_pg_txt";
        /// <summary>
        /// 页码跳转按钮的 CSS 类。
        /// </summary>
        public string GotoBoxButtonCssClass
        {
            get { return _GotoBoxButtonCssClass; }
            set { _GotoBoxButtonCssClass = value; }
        }
        string _GotoBoxButtonCssClass = "obvilix_pg_btn";
        /// <summary>
        ///页码列表的css类。
        /// </summary>
        public string PageListCssClass
        {
            get { return _PageListCssClass; }
            set { _PageListCssClass = value; }
        }
        string _PageListCssClass;
        /// <summary>
        /// 翻页器总容器的标签名。
        /// </summary>
        public string TagName
        {
            get { return _TagName; }
            set { _TagName = value; }
        }
        string _TagName = "div";
        /// <summary>
        /// 生成指向包含翻页器页面的超链接所需的 URL 的参数名称。
        /// </summary>
        public string PageUrlParameter
        {
            get { return _PageUrlParameter; }
            set { _PageUrlParameter = value; }
        }
        string _PageUrlParameter = "page";
        #endregion

        #region 记录集相关
        /// <summary>
        /// 每页显示的记录数，默认为 20。
        /// </summary>
        public int PageSize
        {
            get
            {
                return _PageSize;
            }
            set
            {
                if (value < 1)
                    throw new ArgumentException("参数 PageSize（页大小）必须为正整数。");
                _PageSize = value;
            }
        }
        int _PageSize = 20;
        /// <summary>
        /// 当前页码，如果没有指定则取自 PageUrlParameter 参数。
        /// </summary>
        public int PageIndex
        {
            get
            {
                if (!_PageIndex.HasValue)
                {
                    // Read lazily on the first get only. A missing or empty parameter, or text
                    // that int.TryParse rejects (e.g. "abc"), yields 1. A parsed number such as
                    // "0" or "-3" is stored as is, without the setter's range check.
                    string p = HttpContext.Current.Request.QueryString[PageUrlParameter];
                    if (string.IsNullOrEmpty(p))
                    {
                        _PageIndex = 1;
                    }
                    else
                    {
                        int result;
                        if (int.TryParse(p, out result))
                        {
                            _PageIndex = result;
                        }
                        else
                        {
                            _PageIndex = 1;
                        }
                    }
                }
                // Once cached, later changes to the query string are not seen. A value set through
                // the setter is never overwritten by the query string.
                return _PageIndex.Value;
            }
            set
            {
                if (value < 1)
                    throw new ArgumentException("参数 PageIndex（当前页码）必须为正整数。");
                _PageIndex = value;
            }
        }
        int? _PageIndex;
        /// <summary>
        /// 记录集总数。
        /// </summary>
        public int RecordCount
        {
            get
            {
                return _RecordCount;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentException("参数 RecordCount（记录总数）必须为非负整数。");
                _RecordCount = value;
            }
        }
        int _RecordCount;
        /// <summary>
        /// 页数。
        /// </summary>
        public int PageCount
        {
            get
            {
                // The value is computed only once, on the first read, and kept; RecordCount and
                // PageSize must be set before anything reads PageCount. Example: RecordCount 45
                // and PageSize 20 give ceil(2.25) = 3, and RecordCount 0 gives 0.
                if (_PageCount < 0)
                {
                    _PageCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(RecordCount) / Convert.ToDouble(PageSize)));
                }
                return _PageCount;
            }
        }
        int _PageCount = -1;
        #endregion

        #region 文本
        /// <summary>
        /// 上一页的文本，默认为“上一页”。
        /// </summary>
        public string PreviousPageText
        {
            get { return _PreviousPageText; }
            set { _PreviousPageText = value; }
        }
        string _PreviousPageText = "上一页";
        /// <summary>
        /// 是否显示上一页按钮。
        /// </summary>
        public bool ShowPreviousPage
        {
            get { return _ShowPreviousPage; }
            set { _ShowPreviousPage = value; }
        }
        bool _ShowPreviousPage = true;
        /// <summary>
        /// 下一页的文本，默认为“下一页”。
        /// </summary>
        public string NextPageText
        {
            get { return _NextPageText; }
            set { _NextPageText = value; }
        }
        string _NextPageText = "下一页";
        /// <summary>
        /// 是否显示下一页按钮。
        /// </summary>
        public bool ShowNextPage
        {
            get { return _ShowNextPage; }
            set { _ShowNextPage = value; }
        }
        bool _ShowNextPage = true;
        /// <summary>
        /// 首页的文本，默认为“首页”。
        /// </summary>
        public string FirstPageText
        {
            get { return _FirstPageText; }
            set { _FirstPageText = value; }
        }
        string _FirstPageText = "首页";
        /// <summary>
        /// 页码跳转按钮的文本。
        /// </summary>
        public string GotoButtonText
        {
            get { return _GotoButtonText; }
            set { _GotoButtonText = value; }
        }
        string _GotoButtonText = "Go";
        /// <summary>
        /// 是否显示首页按钮。
        /// </summary>
        public bool ShowFirstPage
        {
            get { return _ShowFirstPage; }
            set { _ShowFirstPage = value; }
        }
        bool _ShowFirstPage = true;
        /// <summary>
        /// 尾页的文本，默认为“尾页”。
        /// </summary>
        public string LastPageText
        {
            get { return _LastPageText; }
            set { _LastPageText = value; }
        }
        string _LastPageText = "尾页";
        /// <summary>
        /// 是否显示尾页按钮。
        /// </summary>
        public bool ShowLastPage
        {
            get { return _ShowLastPage; }
            set { _ShowLastPage = value; }
        }
        bool _ShowLastPage = true;
        #endregion

        #region 样式表
        /// <summary>
        /// 首页所在超链接应用的 CSS 类。
        /// </summary>
        public string FirstPageCssClass
        {
            get { return _FirstPageCssClass; }
            set { _FirstPageCssClass = value; }
        }
        string _FirstPageCssClass = "obvilix_pg_fp";
        /// <summary>
        /// 上一页所在超链接应用的 CSS 类。
        /// </summary>
        public string PreviousPageCssClass
        {
            get { return _PreviousPageCssClass; }
            set { _PreviousPageCssClass = value; }
        }
        string _PreviousPageCssClass = "obvilix_pg_pp";
        /// <summary>
        /// 下一页所在超链接应用的 CSS 类。
        /// </summary>
        public string NextPageCssClass
        {
            get { return _NextPageCssClass; }
            set { _NextPageCssClass = value; }
        }
        string _NextPageCssClass = "obvilix_pg_np";
        /// <summary>
        /// 尾页所在超链接应用的 CSS 类。
        /// </summary>
        public string LastPageCssClass
        {
            get { return _LastPageCssClass; }
            set { _LastPageCssClass = value; }
        }
        string _LastPageCssClass = "obvilix_pg_lp";
        #endregion

        #region 数字导航按钮
        /// <summary>
        /// 数字导航按钮的数目，默认为 10。
        /// </summary>
        public int NumericButtonCount
        {
            get { return _NumericButtonCount; }
            set { _NumericButtonCount = value; }
        }
        int _NumericButtonCount = 10;
        /// <summary>
        /// 数字导航按钮所对应的格式化字符串。
        /// </summary>
        public string NumericButtonTextFormatString
        {
            get { return _NumericButtonTextFormatString; }
            set { _NumericButtonTextFormatString = value; }
        }
        string _NumericButtonTextFormatString = "<a href=\"{0}\">{1}</a>";
        /// <summary>
        /// 当前页码所处的数字导航按钮所应用的 CSS 类。
        /// </summary>
        public string CurrentNumericButtonCssClass
        {
            get { return _CurrentNumericButtonCssClass; }
            set { _CurrentNumericButtonCssClass = value; }
        }
        string _CurrentNumericButtonCssClass = "obvilix_pg_cur";
        /// <summary>
        /// 是否显示数字导航按钮。
        /// </summary>
        public bool ShowNumericButton
        {
            get { return _ShowNumericButton; }
            set { _ShowNumericButton = value; }
        }
        bool _ShowNumericButton = true;
        /// <summary>
        /// 之前循环数字导航按钮的文本。
        /// </summary>
        public string MorePreviousNumericButtonText
        {
            get { return _MorePreviousNumericButtonText; }
            set { _MorePreviousNumericButtonText = value; }
        }
        string _MorePreviousNumericButtonText = "&lt;...";
        /// <summary>
        /// 之后的循环数字导航按钮的文本。
        /// </summary>
        public string MoreNextNumericButtonText
        {
            get { return _MoreNextNumericButtonText; }
            set { _MoreNextNumericButtonText = value; }
        }
        string _MoreNextNumericButtonText = "...&gt;";
        /// <summary>
        /// 是否显示循环数字导航按钮。
        /// </summary>
        public bool ShowMoreNumericButton
        {
            get { return _ShowMoreNumericButton; }
            set { _ShowMoreNumericButton = value; }
        }
        bool _ShowMoreNumericButton = true;
        #endregion

        #region 页码跳转栏
        /// <summary>
        /// 是否显示页码跳转文本框及按钮。
        /// </summary>
        public bool ShowGotoBox
        {
            get { return _ShowGotoBox; }
            set { _ShowGotoBox = value; }
        }
        bool _ShowGotoBox;
        /// <summary>
        /// 启用页码跳转列表。
        /// </summary>
        public bool ShowPageIndexList
        {
            get { return _ShowPageIndexList; }
            set { _ShowPageIndexList = value; }
        }
        bool _ShowPageIndexList;
        #endregion

        #region 翻页器自身属性
        /// <summary>
        /// 翻页器（不含页码列表或页码跳转栏）外层容器的标签名。
        /// </summary>
        public string PagerTagName
        {
            get { return _PagerTagName; }
            set { _PagerTagName = value; }
        }
        string _PagerTagName;
        /// <summary>
        /// 翻页器（不含页码列表或页码跳转栏）外层标签的 CSS 类。
        /// </summary>
        public string PagerCssClass
        {
            get { return _PagerCssClass; }
            set { _PagerCssClass = value; }
        }
        string _PagerCssClass = "obvilix_pg_main";
        #endregion

        #region 自定义文字区域
        /// <summary>
        /// 自定义文字区域，默认为空。
        /// </summary>
        public string CustomizeText
        {
            get { return _CustomizeText; }
            set { _CustomizeText = value; }
        }
        string _CustomizeText = string.Empty;

        /// <summary>
        /// 获取或设置是否显示自定义文本。
        /// </summary>
        public bool ShowCustomizeText
        {
            get { return _ShowCustomizeText; }
            set { _ShowCustomizeText = value; }
        }
        bool _ShowCustomizeText;
        /// <summary>
        /// 自定义文本对齐方式。
        /// </summary>
        public CustomizeTextAlignEnum CustomizeTextAlign
        {
            get { return _CustomizeTextAlign; }
            set { _CustomizeTextAlign = value; }
        }
        CustomizeTextAlignEnum _CustomizeTextAlign;
        /// <summary>
        /// 自定义文本对齐方式。
        /// </summary>
        public enum CustomizeTextAlignEnum
        {
            /// <summary>
            /// 显示在翻页器左边。
            /// </summary>
            Left,
            /// <summary>
            /// 显示在翻页器右边。
            /// </summary>
            Right
        }
        #endregion

        #region 自定义翻页器布局
        /// <summary>
        /// 翻页器 URL 重写表达式。
        /// </summary>
        public string UrlRewritePattern
        {
            get { return _UrlRewritePattern; }
            set { _UrlRewritePattern = value; }
        }
        string _UrlRewritePattern = string.Empty;
        /// <summary>
        /// 是否启用 URL 重写模式。
        /// </summary>
        public bool EnableUrlRewrite
        {
            get { return _EnableUrlRewrite; }
            set { _EnableUrlRewrite = value; }
        }
        bool _EnableUrlRewrite = false;
        /// <summary>
        /// 获取或设置包含翻页器页面的文件名。
        /// 如果不指定，则自动取当前页面文件名。
        /// </summary>
        public string UrlPathFilename
        {
            get
            {
                if (_UrlPathFilename == null)
                {
                    #region 取得当前的页面路径

                    // Keeps only the last path segment, so "/news/list.aspx" gives "list.aspx" and
                    // the generated links stay relative to the current directory.
                    string UrlPath = HttpContext.Current.Request.Url.AbsolutePath;
                    int lsIndex = UrlPath.LastIndexOf('/');
                    if (lsIndex == -1)
                        _UrlPathFilename = UrlPath;
                    else _UrlPathFilename = UrlPath.Substring(lsIndex + 1);

                    return _UrlPathFilename;

                    #endregion
                }
                return _UrlPathFilename;
            }
            set { _UrlPathFilename = value; }
        }
        string _UrlPathFilename;
        /// <summary>
        /// 保存页码链接的查询字符串要使用的格式化的模式、字符串。
        /// </summary>
        string QueryFormatString
        {
            get
            {
                // Built on the first read and cached, so every link in one render shares the same
                // template.
                if (_QueryFormatString != null) return _QueryFormatString;
                if (EnableUrlRewrite)
                {
                    // In rewrite mode the pattern itself is the format string, so it must contain
                    // "{0}" where the page number goes.
                    _QueryFormatString = this.UrlRewritePattern;
                    return _QueryFormatString;
                }
                else
                {
                    #region 取查询字符串

                    // Request.Url.Query includes the leading '?' when a query is present, and is
                    // empty otherwise.
                    string qString = HttpContext.Current.Request.Url.Query; //查询字符串

                    if (HttpContext.Current.Request.QueryString[PageUrlParameter] != null)
                    {
                        // The lookbehind matches the parameter only right after '?' or '&', so
                        // "subpage=2" is left alone while "page=5" becomes "page={0}". Example:
                        // "?cat=3&page=5" becomes "?cat=3&page={0}".
                        qString = System.Text.RegularExpressions.Regex.Replace(qString, "(?<=[?&])" + PageUrlParameter + "=[^&]*", PageUrlParameter + "={0}");
                    }
                    else
                    {
                        // A '?' here means other parameters already exist, so the page parameter
                        // is joined with '&'. For example "?cat=3" becomes "?cat=3&page={0}", and
                        // an empty query becomes "page={0}".
                        if (qString.IndexOf('?') != -1)
                        {
                            qString += "&";
                        }
                        qString = qString + PageUrlParameter + "={0}";
                    }
                    // The leading '?' is stripped so that the format below adds exactly one.
                    // Result example: "list.aspx?cat=3&page={0}".
                    qString = System.Text.RegularExpressions.Regex.Replace(qString, "^\\?", string.Empty); //查询字符串
                    _QueryFormatString = string.Format("{0}?{1}", UrlPathFilename, qString);
                    return _QueryFormatString;

                    #endregion
                }
            }
            set { _QueryFormatString = value; }
        }

        string _QueryFormatString;
        /// <summary>
        /// 翻页器自定义布局格式化字符串。
        /// 支持的项目占位符有：first, pre, num, next, last, text, goto, pre_more, next_more, list。
        /// </summary>
        public string CustomizeLayoutFormatString
        {
            get { return _CustomizeFormatString; }
            set { _CustomizeFormatString = value; }
        }
        string _CustomizeFormatString;
        /// <summary>
        /// 是否启用自定义布局模式。
        /// </summary>
        public bool EnableCustomizeLayout
        {
            get { return _EnableCustomizeLayout; }
            set { _EnableCustomizeLayout = value; }
        }
        bool _EnableCustomizeLayout;
        #endregion

        #region 辅助方法
        /// <summary>
        /// 返回指定页码的链接。
        /// </summary>
        /// <param name="targetIndex">要得到链接的页码。</param>
        /// <returns>页码链接。</returns>
        string GetPageLink(int targetIndex)
        {
            // Fills the "{0}" slot of the cached template with the page number. For example page 4
            // gives "list.aspx?cat=3&page=4".
            return String.Format(QueryFormatString, targetIndex);
        }
        /// <summary>
        /// 返回指定相对页码的链接。
        /// </summary>
        /// <param name="relativePage">相对页码。</param>
        /// <returns>相对页码链接。</returns>
        string GetRelativePageLink(int relativePage)
        {
            return GetPageLink(PageIndex + relativePage);
        }
        /// <summary>
        /// 返回指定相对页码。
        /// </summary>
        /// <param name="relativePage">相对页码。</param>
        /// <returns>相对页码。</returns>
        int GetRelativePageIndex(int relativePage)
        {
            return PageIndex + relativePage;
        }
        /// <summary>
        /// 返回可写入 HTML 属性内脚本字符串的页码链接格式化字符串。
        /// </summary>
        /// <returns>编码后的格式化字符串。</returns>
        string GetScriptQueryFormatString()
        {
            // The template is placed inside a JavaScript string literal that itself sits in an
            // HTML attribute. It is therefore escaped for JavaScript first and for the attribute
            // second. The "{0}" survives both steps for the client-side replace.
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(QueryFormatString));
        }

        /// <summary>
        /// 返回页码跳转栏 HTML。
        /// </summary>
        /// <returns>翻页器页码跳转栏 HTML。</returns>
        string GetGotoHtml()
        {
            // Fixed script variable names built from the shared prefix, so that the inline
            // handlers use predictable identifiers.
            string varName = CLEAR_PREFIX + "t_i";
            string txtVarName = CLEAR_PREFIX + "txt";
            // The two inputs are written with nothing between them, because the handlers reach
            // each other through nextSibling and previousSibling. Enter in the text box clicks the
            // button. The button takes the absolute value of the parsed number (so "-3" goes to
            // page 3) and navigates only for values 1..PageCount. Otherwise it refocuses and
            // selects the text.
            string sb = @"<input{$text_class$} type=""text"" onmouseover=""this.focus();this.select();"" onkeyup='if(event.keyCode==13){this.nextSibling.click();}' /><input{$btn_class$} type=""button"" value=""{$goto_btn_text$}"" onclick=""var {$txt_var_name$}=this.previousSibling;var {$var_name$}=parseInt({$txt_var_name$}.value);if(!isNaN({$var_name$})&&Math.abs({$var_name$})<={$page_count$}&&Math.abs({$var_name$})!=0){location.href='{$url$}'.replace('{0}',Math.abs({$var_name$}));}else{{$txt_var_name$}.focus();{$txt_var_name$}.select();return;}"" />";
            // Each "{$...$}" token is swapped by plain string replacement. The class attributes
            // are left out entirely when their CSS class is null or empty.
            sb = sb.Replace("{$var_name$}", varName).Replace("{$page_count$}", PageCount.ToString()).Replace("{$url$}", GetScriptQueryFormatString()).Replace("{$txt_var_name$}", txtVarName).Replace("{$goto_btn_text$}", GotoButtonText).Replace("{$text_class$}", string.IsNullOrEmpty(GotoBoxTextBoxCssClass) ? string.Empty : string.Format(" class=\"{0}\"", GotoBoxTextBoxCssClass)).Replace("{$btn_class$}", string.IsNullOrEmpty(GotoBoxButtonCssClass) ? string.Empty : string.Format(" class=\"{0}\"", GotoBoxButtonCssClass));
            return sb;
        }
        /// <summary>
        /// 返回页码列表。
        /// </summary>
        /// <returns>页码列表HTML。</returns>
        string GetPageIndexList()
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(PageListCssClass))
            {
                // The doubled braces in "{{0}}" make AppendFormat emit a literal "{0}", which the
                // onchange script replaces with the selected option's value.
                sb.AppendFormat("<select onchange=\"location.href='{0}'.replace('{{0}}',this.value);\">", GetScriptQueryFormatString());
            }
            else
            {
                sb.AppendFormat("<select onchange=\"location.href='{0}'.replace('{{0}}',this.value);\" class=\"{1}\">", GetScriptQueryFormatString(), PageListCssClass);
            }
            // One option per page, with the current page preselected. When PageCount is 0 this
            // produces an empty select.
            for (int i = 1; i <= PageCount; i++)
            {
                if (i == PageIndex)
                {
                    sb.AppendFormat("<option value=\"{0}\" selected=\"selected\">{0}</option>", i);
                }
                else
                {
                    sb.AppendFormat("<option value=\"{0}\">{0}</option>", i);
                }
            }
            sb.Append("</select>");
            return sb.ToString();
        }

        /// <summary>
        /// 显示之前循环按钮HTML。
        /// </summary>
        /// <returns>之前循环按钮HTML。</returns>
        string GetMorePreviousNumericButton()
        {
            // Links to the page just before the window. For example, a window of 11..20 gives a
            // link to page 10.
            return string.Format(NumericButtonTextFormatString, string.Format(QueryFormatString, (StartIndex - 1)), MorePreviousNumericButtonText);
        }
        /// <summary>
        /// 显示之后循环按钮HTML。
        /// </summary>
        /// <returns>之后循环按钮HTML。</returns>
        string GetMoreNextNumericButton()
        {
            // Links to the page just after the window. For example, a window of 11..20 gives a
            // link to page 21.
            return string.Format(NumericButtonTextFormatString, string.Format(QueryFormatString, EndIndex + 1), MoreNextNumericButtonText);
        }
        /// <summary>
        /// 显示数字导航按钮HTML。
        /// </summary>
        /// <returns>数字导航按钮HTML。</returns>
        string GetNumericButtonHtml()
        {
            StringBuilder sb = new StringBuilder();
            //显示之前循环数字按按钮
            if (StartIndex != 1 && this.ShowMoreNumericButton && !EnableCustomizeLayout)
            {
                sb.Append(GetMorePreviousNumericButton());
            }
            //显示数字按钮
            for (int i = StartIndex; i <= EndIndex; i++)
            {
                string tmpButton;
                if (i == this.PageIndex)
                {
                    // The current page gets no real link. The text passed into the href slot
                    // closes the href quote and adds a class attribute, which relies on the format
                    // string putting "{0}" inside a double-quoted attribute value.
                    tmpButton = string.Format(NumericButtonTextFormatString, "javascript:void(0)" + string.Format("\" class=\"{0}", CurrentNumericButtonCssClass), i);
                }
                else
                {
                    tmpButton = string.Format(NumericButtonTextFormatString, string.Format(this.QueryFormatString, i), i);
                }
                sb.Append(tmpButton);
            }
            //显示之后循环按钮
            if (this.EndIndex != this.PageCount && this.ShowMoreNumericButton && !EnableCustomizeLayout)
            {
                sb.Append(GetMoreNextNumericButton());
            }
            return sb.ToString();
        }

        /// <summary>
        /// 返回首页按钮HTML。
        /// </summary>
        /// <returns>首页按钮HTML。</returns>
        string GetFirstPageHtml()
        {
            string tmp;
            // On page 1 or below, the first-page link is written with a void href so it does
            // nothing when clicked. The same pattern is used for the other three edge buttons
            // below.
            if (PageIndex <= 1)
            {
                //不进行页码处理
                tmp = string.Format("<a{0} href=\"javascript:void(0)\">{1}</a>", FirstPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", FirstPageCssClass) : string.Empty, FirstPageText);
            }
            else
            {
                //进行页码处理
                tmp = string.Format("<a{0} href=\"{1}\">{2}</a>", FirstPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", FirstPageCssClass) : string.Empty, GetPageLink(1), FirstPageText);
            }
            return tmp;
        }
        /// <summary>
        /// 返回上一页按钮HTML。
        /// </summary>
        /// <returns>上一页按钮HTML。</returns>
        string GetPreviousPageHtml()
        {
            string tmp;
            // On page 1 this gives 0, which fails the check below and yields the inert link.
            int tmpIndex = GetRelativePageIndex(-1);
            if (tmpIndex > 0)
            {
                //进行页码处理
                tmp = string.Format("<a{0} href=\"{1}\">{2}</a>", PreviousPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", PreviousPageCssClass) : string.Empty, GetPageLink(tmpIndex), PreviousPageText);
            }
            else
            {
                //不进行页码处理
                tmp = string.Format("<a{0} href=\"javascript:void(0)\">{1}</a>", PreviousPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", PreviousPageCssClass) : string.Empty, PreviousPageText);
            }
            return tmp;
        }
        /// <summary>
        /// 返回下一页按钮HTML。
        /// </summary>
        /// <returns>下一页按钮HTML。</returns>
        string GetNextPageHtml()
        {
            string tmp;
            int tmpIndex = GetRelativePageIndex(1);
            // On the last page this gives PageCount + 1, which fails the check and yields the
            // inert link.
            if (tmpIndex <= PageCount)
            {
                //进行页码处理
                tmp = string.Format("<a{0} href=\"{1}\">{2}</a>", NextPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", NextPageCssClass) : string.Empty, GetPageLink(tmpIndex), NextPageText);
            }
            else
            {
                //不进行页码处理
                tmp = string.Format("<a{0} href=\"javascript:void(0)\">{1}</a>", NextPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", NextPageCssClass) : string.Empty, NextPageText);
            }
            return tmp;
        }
        /// <summary>
        /// 返回尾页按钮HTML。
        /// </summary>
        /// <returns>尾页按钮HTML。</returns>
        string GetLastPageHtml()
        {
            string tmp;
            // The >= also covers a PageIndex past the end, e.g. page 7 when PageCount is 5.
            if (PageIndex >= PageCount)
            {
                //不进行页码处理
                tmp = string.Format("<a{0} href=\"javascript:void(0)\">{1}</a>", LastPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", LastPageCssClass) : string.Empty, LastPageText);
            }
            else
            {
                //进行页码处理
                tmp = string.Format("<a{0} href=\"{1}\">{2}</a>", LastPageCssClass.Length > 0 ? string.Format(" class=\"{0}\"", LastPageCssClass) : string.Empty, GetPageLink(PageCount), LastPageText);
            }
            return tmp;
        }
        #endregion

        /// <summary>
        /// 初始化对象。
        /// </summary>
        private void InitObjects()
        {
            // When PageCount is no more than NumericButtonCount, every page gets a button and the
            // window is simply 1..PageCount. This includes PageCount 0, which gives StartIndex 1
            // and EndIndex 0 and so no buttons.
            MaxNumBtnCount = Math.Min(NumericButtonCount, PageCount); //有显示效果的数字页码按钮数量最大为数字页码按钮数量与页数的最小值
            //当前导航区间 

            //比对StaIndex和EndIndex是否包括数字页码按钮总数
            if (MaxNumBtnCount == this.PageCount)
            {
                StartIndex = 1;
                EndIndex = this.PageCount;
            }
            else
            {
                //数字分页按钮数量的一半
                int half = MaxNumBtnCount / 2;
                int earlier, later;
                // For an even count there is one button fewer before the current page than after
                // it. Count 10 gives 4 before and 5 after, and count 7 gives 3 on each side, so
                // the total always equals MaxNumBtnCount.
                if (MaxNumBtnCount % 2 == 0)
                {
                    earlier = half - 1;
                    later = half;
                }
                else
                {
                    earlier = half;
                    later = half;
                }
                StartIndex = PageIndex - earlier;
                EndIndex = PageIndex + later;
                // Shifts the window back inside 1..PageCount while keeping its width. Example:
                // count 10, PageIndex 2, PageCount 30 starts at -2..7. The start is below 1, so 3
                // moves from earlier to later, giving 1..10. With PageIndex 50 and PageCount 20,
                // the window starts at 46..55. The 35 overflow moves to earlier, giving 11..20.
                while (StartIndex < 1 || EndIndex > PageCount)
                {
                    if (StartIndex < 1)
                    {
                        later += Math.Abs(StartIndex) + 1;
                        earlier -= Math.Abs(StartIndex) + 1;
                    }
                    else if (EndIndex > this.PageCount)
                    {
                        earlier += EndIndex - PageCount;
                        later -= EndIndex - PageCount;
                    }
                    StartIndex = PageIndex - earlier;
                    EndIndex = PageIndex + later;
                }
            }
        }
        /// <summary>
        /// 处理主翻页器区域Html。
        /// </summary>
        /// <param name="RenderHtml">外部Html输出容器。</param>
        private void ProcessPagerMain(HtmlTextWriter RenderHtml)
        {
            if (!string.IsNullOrEmpty(TagName))
            {
                RenderHtml.WriteBeginTag(TagName);
                // The id is the control's ClientID, and the class comes from the CssClass property
                // of the base WebControl.
                RenderHtml.Write(string.Format(" id=\"{0}\"", this.ClientID));
                if (!string.IsNullOrEmpty(CssClass))
                {
                    RenderHtml.Write(" class=\"" + CssClass + "\"");
                }
                RenderHtml.Write(">");
            }
            //自定义文字区域
            if (ShowCustomizeText && CustomizeTextAlign == CustomizeTextAlignEnum.Left)
            {
                RenderHtml.Write(CustomizeText);
            }

            if (!string.IsNullOrEmpty(PagerTagName))
            {
                SbMainHtml.Append("<").Append(PagerTagName);
                if (!string.IsNullOrEmpty(PagerCssClass))
                {
                    SbMainHtml.AppendFormat(" class=\"{0}\"", PagerCssClass);
                }
                SbMainHtml.Append(">");
            }

            if (ShowFirstPage)
            {
                // Unless AlwayShowPreviousNextFirstLast is set, the first and previous buttons are
                // hidden on page 1. The next and last buttons below are likewise hidden on the
                // last page.
                if (AlwayShowPreviousNextFirstLast || PageIndex != 1)
                {
                    SbMainHtml.Append(GetFirstPageHtml());
                }
            }
            if (ShowPreviousPage)
            {
                if (AlwayShowPreviousNextFirstLast || PageIndex != 1)
                {
                    SbMainHtml.Append(GetPreviousPageHtml());
                }
            }
            //显示数字导航按钮
            if (ShowNumericButton)
            {
                SbMainHtml.Append(GetNumericButtonHtml());
            }
            if (ShowNextPage)
            {
                if (AlwayShowPreviousNextFirstLast || PageIndex != PageCount)
                {
                    SbMainHtml.Append(GetNextPageHtml());
                }
            }
            if (ShowLastPage)
            {
                if (AlwayShowPreviousNextFirstLast || PageIndex != PageCount)
                {
                    SbMainHtml.Append(GetLastPageHtml());
                }
            }
            //页码跳转菜单
            if (ShowPageIndexList)
            {
                SbMainHtml.Append(GetPageIndexList());
            }
            //页码跳转栏
            if (ShowGotoBox)
            {
                SbMainHtml.Append(GetGotoHtml());
            }
            if (!string.IsNullOrEmpty(PagerTagName))
            {
                SbMainHtml.AppendFormat("</{0}>", PagerTagName);
            }
            // The whole inner pager is written in one piece, so the right-aligned custom text
            // after it follows the container's closing tag.
            RenderHtml.Write(SbMainHtml.ToString());
            //自定义文字区域
            if (ShowCustomizeText && CustomizeTextAlign == CustomizeTextAlignEnum.Right)
            {
                RenderHtml.Write(CustomizeText);
            }

            if (!string.IsNullOrEmpty(TagName))
            {
                RenderHtml.WriteEndTag(TagName);
            }
        }
        /// <summary>
        /// 处理自定义主翻页器布局Html。
        /// </summary>
        /// <param name="RenderHtml">外部Html输出容器</param>
        private void ProcessCustomizeLayout(HtmlTextWriter RenderHtml)
        {
            // Custom layout mode requires a template. A null template throws, while an empty one
            // writes nothing.
            if (this.CustomizeLayoutFormatString == null)
            {
                throw new ArgumentNullException("启用自定义布局时，参数 CustomizeLayoutFormatString（自定义布局格式化字符串）不能为 null。");
            }
            if (this.CustomizeLayoutFormatString.Length == 0) return;
            SbMainHtml = new StringBuilder(CustomizeLayoutFormatString);
            // Each placeholder is looked up in the original template and replaced in the buffer.
            // Custom text is inserted here even when ShowCustomizeText is false.
            if (CustomizeLayoutFormatString.IndexOf("{$text$}") != -1)
            {
                SbMainHtml.Replace("{$text$}", CustomizeText);
            }
            if (CustomizeLayoutFormatString.IndexOf("{$first$}") != -1)
            {
                SbMainHtml.Replace("{$first$}", GetFirstPageHtml());
            }
            if (CustomizeLayoutFormatString.IndexOf("{$pre$}") != -1)
            {
                SbMainHtml.Replace("{$pre$}", GetPreviousPageHtml());
            }
            if (CustomizeLayoutFormatString.IndexOf("{$num$}") != -1)
            {
                SbMainHtml.Replace("{$num$}", GetNumericButtonHtml());
            }
            if (CustomizeLayoutFormatString.IndexOf("{$next$}") != -1)
            {
                SbMainHtml.Replace("{$next$}", GetNextPageHtml());
            }
            if (CustomizeLayoutFormatString.IndexOf("{$last$}") != -1)
            {
                SbMainHtml.Replace("{$last$}", GetLastPageHtml());
            }
            if (CustomizeLayoutFormatString.IndexOf("{$pre_more$}") != -1)
            {
                // These placeholders become empty when the window already touches the first or the
                // last page.
                SbMainHtml.Replace("{$pre_more$}", (StartIndex != 1 ? GetMorePreviousNumericButton() : string.Empty));
            }
            if (CustomizeLayoutFormatString.IndexOf("{$next_more$}") != -1)
            {
                SbMainHtml.Replace("{$next_more$}", (EndIndex != PageCount ? GetMoreNextNumericButton() : string.Empty));
            }
            if (CustomizeLayoutFormatString.IndexOf("{$list$}") != -1)
            {
                SbMainHtml.Replace("{$list$}", GetPageIndexList());
            }
            if (CustomizeLayoutFormatString.IndexOf("{$goto$}") != -1)
            {
                SbMainHtml.Replace("{$goto$}", GetGotoHtml());
            }
            RenderHtml.Write(SbMainHtml);
        }
        /// <summary>
        /// 重写翻页器Html。
        /// </summary>
        /// <param name="writer">Html容器。</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // A fixed HTML comment opens the output, paired with the end marker written last, so
            // the pager's markup can be found in the page source.
            writer.Write("<!--TalnoVan:start\nDeveloped By Sam Rivers(pager-dev#example.com)\nVersion:1.1.0.9\nAug. 28, 2009\nAll rights reserved.-->\n");
            //输出翻页器
            if (this.PageCount > 0 || (this.PageCount < 1 && this.AlwayShow))
            {
                // This must come before either layout method, because both read the StartIndex and
                // EndIndex it computes.
                InitObjects();
                if (EnableCustomizeLayout)
                {
                    ProcessCustomizeLayout(writer);
                }
                else
                {
                    ProcessPagerMain(writer);
                }
            }
            writer.Write("\n<!--TalnoVan:end-->\n");
        }
    }
}
