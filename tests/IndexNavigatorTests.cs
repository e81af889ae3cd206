/*
 * Checks the HTML that IndexNavigator writes by rendering it through Pages.Render against a
 * request whose query string and path each test chooses, then matching exact fragments of markup.
 * The tests cover links built from the query string, disabled buttons on the first and last pages,
 * zero records, and the URL-rewrite and English modes. The last test runs the example host as a
 * separate process to see both pagers on one real page.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Obvilix.WebControl.Tests
{
    public class IndexNavigatorTests
    {
        /// <summary>
        /// Ten records per page, so 45 records make five pages and 5 records make one.
        /// </summary>
        static IndexNavigator Navigator(int recordCount, int pageIndex)
        {
            return new IndexNavigator { RecordCount = recordCount, PageSize = 10, PageIndex = pageIndex };
        }

        [Fact]
        public void WritesSummaryListAndLinksByQueryString()
        {
            // With 45 records and page 2, the summary shows 45 records and page 2 of 5.
            string html = Pages.Render(Navigator(45, 2), "page=2&cat=1&rc=45");
            Assert.Contains("<span class=\"p_numb f_fl\">共45条&nbsp;|&nbsp;第2/5页</span>", html);
            // The select's script appends page= and the chosen value to the base link, whose
            // ampersands are written as &amp;.
            Assert.Contains("var pageFile='list.aspx?cat=1&amp;rc=45&amp;';var trgIdx=this.value;pageFile+='page='+trgIdx;", html);
            // Page 2 is marked selected and the options run up to the last page, 5.
            Assert.Contains("<option value='2' selected='selected'>2</option><option value='3' >3</option><option value='4' >4</option><option value='5' >5</option></select>", html);
            Assert.Contains("<a href='list.aspx?cat=1&amp;rc=45&amp;page=1'><div class=\"pageDown_btn f_fr\"><span class=\"p_prev \"  datahref=\"list.aspx?cat=1&amp;rc=45&amp;page=1\"  title='上一页'></span></a>", html);
            Assert.Contains("<a href='list.aspx?cat=1&amp;rc=45&amp;page=3'><span class=\"p_next \"  datahref=\"list.aspx?cat=1&amp;rc=45&amp;page=3\"  title='下一页'></span></div></a>", html);
            // The current page's own parameter must not appear in any link, since each link writes
            // its own page value.
            Assert.DoesNotContain("page=2", html);

            // other parameters are kept whole, whatever their names and values
            html = Pages.Render(Navigator(45, 2), "homepage=1&dir=a/b&rc=45&q={x}&src=s&pagesize=10&page=2");
            // The rc and page parameters are taken out of the query and written again at its end,
            // in that order. Names that merely contain "page", such as homepage and pagesize, stay
            // where they were.
            Assert.Contains("<a href='list.aspx?homepage=1&amp;dir=a/b&amp;q={x}&amp;src=s&amp;pagesize=10&amp;rc=45&amp;page=3'>", html);
            // When the request path is a folder ending in a slash, the links start with the query
            // alone.
            html = Pages.Render(Navigator(45, 2), "cat=1&page=2", "list/");
            Assert.Contains("<a href='?cat=1&amp;rc=45&amp;page=3'>", html);
        }

        [Fact]
        public void DisablesDeadEndsAndWritesNothingWithoutRecords()
        {
            // With an empty query the links still carry rc=45, so the navigator adds the record
            // count itself. On the last page the next button gets the disable class and no link.
            string last = Pages.Render(Navigator(45, 5), "");
            Assert.Contains("href='list.aspx?rc=45&amp;page=4'", last);
            Assert.Contains("<span class=\"p_next  disable \"  title='下一页'></span></div><!--IndexNavigator End-->", last);

            // A single page disables both buttons and writes no anchor at all.
            string one = Pages.Render(Navigator(5, 1), "");
            Assert.Contains("<span class=\"p_prev  disable \"  title='上一页'></span><span class=\"p_next  disable \"  title='下一页'></span>", one);
            Assert.DoesNotContain("<a ", one);

            // With zero records the output still ends with the navigator's closing comment.
            Assert.EndsWith("Version:v0.5(Apr. 19, 2015)--><!--IndexNavigator End-->", Pages.Render(Navigator(0, 1), ""));
        }

        [Fact]
        public void UrlRewriteModeBuildsLinksFromUrl()
        {
            var navigator = Navigator(45, 2);
            // In rewrite mode each link is Url with {0} replaced by the page number, and the
            // option values become those URLs instead of numbers.
            navigator.UrlRewrite = true;
            navigator.Url = "list-{0}.html";
            string html = Pages.Render(navigator, "");
            Assert.Contains("<a href='list-1.html'><div class=\"pageDown_btn f_fr\"><span class=\"p_prev \"  datahref=\"list-1.html\"  title='上一页'></span></a>", html);
            Assert.Contains("<a href='list-3.html'><span class=\"p_next \"  datahref=\"list-3.html\"  title='下一页'></span></div></a>", html);
            Assert.Contains("<option value='list-2.html' selected='selected'>2</option><option value='list-3.html' >3</option>", html);
            Assert.DoesNotContain("{0}", html);
            Assert.DoesNotContain("{1}", html);

            navigator = Navigator(45, 5);
            navigator.UrlRewrite = true;
            navigator.Url = "list-{0}.html";
            html = Pages.Render(navigator, "");
            // On the last page in rewrite mode, the disabled next button is wrapped in a gray
            // span.
            Assert.Contains("<span style='color:gray'><span class=\"p_next  disable \"  title='下一页'></span></div></span>", html);
            Assert.DoesNotContain("{1}", html);
        }

        [Fact]
        public void EnglishTextsShowTheCurrentPage()
        {
            var navigator = Navigator(45, 2);
            // English mode writes text links and shows the current page number in red.
            navigator.IsEnglish = true;
            string html = Pages.Render(navigator, "");
            Assert.Contains("Now at<span style='color:red;margin:0 2px'>2</span>", html);
            Assert.Contains("<a href='list.aspx?rc=45&amp;page=1'>Previous</a><a href='list.aspx?rc=45&amp;page=3'>Next</a>", html);
        }

        [Fact]
        public void ExamplePageShowsBothPagers()
        {
            // The built example host sits four folders above the test output and is run under mono
            // for page 4 of category 2.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/bin/Example.exe"));
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" Default.aspx \"page=4&cat=2\"") { RedirectStandardOutput = true, UseShellExecute = false };
            string html;
            using (var example = Process.Start(start))
            {
                // Standard output is read to the end before waiting for exit, so a full pipe
                // buffer cannot block the child process.
                html = example.StandardOutput.ReadToEnd();
                example.WaitForExit();
            }
            // The page must hold both the TalnoVan pager with id pager and the navigator's summary
            // for page 4 of 10.
            Assert.Contains("<div id=\"pager\">", html);
            Assert.Contains("class=\"obvilix_pg_cur\">4</a>", html);
            Assert.Contains("第4/10页", html);
        }
    }
}
