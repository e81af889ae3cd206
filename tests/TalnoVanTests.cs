/*
 * Checks TalnoVan's rendered pager. The tests cover which page it reads from the request, how its
 * window of numbered links slides, which buttons it leaves out at the ends, the optional page
 * list, goto box, custom text and tag, the URL-rewrite pattern and custom layout, and the range
 * checks in its setters. Each test renders through Pages.Render and either matches exact markup or
 * reads PageIndex back afterwards.
 */
using System;
using System.Web.UI;
using Xunit;

namespace Obvilix.WebControl.Tests
{
    public class TalnoVanTests
    {
        /// <summary>
        /// Ten records per page with a window of five numbered buttons; the default of 95 records
        /// makes ten pages.
        /// </summary>
        static TalnoVan Pager(int recordCount = 95)
        {
            // Static client IDs make the div's id exactly "pager", so the markup can be matched
            // literally.
            return new TalnoVan { ID = "pager", ClientIDMode = ClientIDMode.Static, RecordCount = recordCount, PageSize = 10, NumericButtonCount = 5 };
        }

        [Fact]
        public void WritesLinksForThePageOfTheRequest()
        {
            var pager = Pager();
            string html = Pages.Render(pager, "page=4&cat=2");
            // Rendering sets PageIndex from the page parameter of the request.
            Assert.Equal(4, pager.PageIndex);
            // With page 4 of 10 and a window of five, the numbers run from 2 to 6 around the
            // current page. The back ellipsis goes to page 1, one before the window, and the
            // forward ellipsis goes to page 7, one after it. The page parameter keeps its place in
            // the query, and ampersands are not escaped.
            Assert.Contains("<div id=\"pager\"><a class=\"obvilix_pg_fp\" href=\"list.aspx?page=1&cat=2\">首页</a>"
                + "<a class=\"obvilix_pg_pp\" href=\"list.aspx?page=3&cat=2\">上一页</a>"
                + "<a href=\"list.aspx?page=1&cat=2\">&lt;...</a><a href=\"list.aspx?page=2&cat=2\">2</a><a href=\"list.aspx?page=3&cat=2\">3</a>"
                + "<a href=\"javascript:void(0)\" class=\"obvilix_pg_cur\">4</a><a href=\"list.aspx?page=5&cat=2\">5</a><a href=\"list.aspx?page=6&cat=2\">6</a>"
                + "<a href=\"list.aspx?page=7&cat=2\">...&gt;</a><a class=\"obvilix_pg_np\" href=\"list.aspx?page=5&cat=2\">下一页</a>"
                + "<a class=\"obvilix_pg_lp\" href=\"list.aspx?page=10&cat=2\">尾页</a></div>", html);
        }

        [Fact]
        public void WindowSlidesToTheEndsAndLeavesOutDeadButtons()
        {
            // Without a page parameter, page 1 is current and the first, previous and
            // back-ellipsis buttons are left out. The window is pages 1 to 5, the ellipsis goes to
            // page 6, and page is appended after the other parameters.
            string first = Pages.Render(Pager(), "cat=2");
            Assert.DoesNotContain("obvilix_pg_fp", first);
            Assert.DoesNotContain("obvilix_pg_pp", first);
            Assert.DoesNotContain("&lt;...", first);
            Assert.Contains("class=\"obvilix_pg_cur\">1</a><a href=\"list.aspx?cat=2&page=2\">2</a>", first);
            Assert.Contains("<a href=\"list.aspx?cat=2&page=5\">5</a><a href=\"list.aspx?cat=2&page=6\">...&gt;</a>", first);

            // On page 10 the window is pages 6 to 10, and the ellipsis goes back to page 5.
            string last = Pages.Render(Pager(), "page=10");
            Assert.DoesNotContain("obvilix_pg_np", last);
            Assert.DoesNotContain("obvilix_pg_lp", last);
            Assert.DoesNotContain("...&gt;", last);
            Assert.Contains("<a href=\"list.aspx?page=5\">&lt;...</a><a href=\"list.aspx?page=6\">6</a>", last);

            var always = Pager();
            // With this flag the dead buttons are still written, linked to javascript:void(0).
            always.AlwayShowPreviousNextFirstLast = true;
            Assert.Contains("<a class=\"obvilix_pg_np\" href=\"javascript:void(0)\">下一页</a><a class=\"obvilix_pg_lp\" href=\"javascript:void(0)\">尾页</a>", Pages.Render(always, "page=10"));
        }

        [Fact]
        public void NonNumericPageReadsAsFirstPageAndIsReplacedInLinks()
        {
            // 35 records make four pages. A page value that is not a number reads as page 1, and
            // the next link writes 2 in its place.
            var pager = Pager(35);
            string html = Pages.Render(pager, "page=abc&cat=1");
            Assert.Equal(1, pager.PageIndex);
            Assert.Contains("<a class=\"obvilix_pg_np\" href=\"list.aspx?page=2&cat=1\">", html);
        }

        [Fact]
        public void WritesPageListGotoBoxCustomTextAndPagerTag()
        {
            var pager = Pager();
            pager.ShowPageIndexList = true;
            pager.ShowGotoBox = true;
            pager.ShowCustomizeText = true;
            pager.CustomizeText = "<b>95</b>";
            pager.PagerTagName = "p";
            string html = Pages.Render(pager, "page=2");
            // By default the custom text comes first, and the links are wrapped in the chosen tag
            // with the class obvilix_pg_main.
            Assert.Contains("<div id=\"pager\"><b>95</b><p class=\"obvilix_pg_main\"><a class=\"obvilix_pg_fp\"", html);
            // The list's script keeps {0} in the link and replaces it with the chosen value in the
            // browser.
            Assert.Contains("<select onchange=\"location.href='list.aspx?page={0}'.replace('{0}',this.value);\"><option value=\"1\">1</option><option value=\"2\" selected=\"selected\">2</option>", html);
            Assert.Contains("<input class=\"obvilix_pg_txt\" type=\"text\"", html);
            // The goto box's script takes the absolute value of the typed page and accepts it only
            // up to the page count, 10.
            Assert.Contains("Math.abs(obvilix_pg_t_i)<=10&&", html);
            Assert.Contains("location.href='list.aspx?page={0}'.replace('{0}',Math.abs(obvilix_pg_t_i));", html);
            Assert.Contains("</select><input", html);
            Assert.Contains("</p></div>", html);

            pager = Pager();
            pager.ShowPageIndexList = true;
            pager.ShowGotoBox = true;
            html = Pages.Render(pager, "cat=a'b&homepage=1&page=2");
            Assert.Contains("<select onchange=\"location.href='list.aspx?cat=a\\u0027b&amp;homepage=1&amp;page={0}'.replace('{0}',this.value);\">", html);
            Assert.Contains("location.href='list.aspx?cat=a\\u0027b&amp;homepage=1&amp;page={0}'.replace('{0}',Math.abs(obvilix_pg_t_i));", html);

            var right = Pager();
            right.ShowCustomizeText = true;
            // Right alignment moves the custom text after the links, just before the closing div.
            right.CustomizeTextAlign = TalnoVan.CustomizeTextAlignEnum.Right;
            right.CustomizeText = "<b>95</b>";
            Assert.Contains("</a><b>95</b></div>", Pages.Render(right, "page=2"));
        }

        [Fact]
        public void UrlRewriteModeBuildsLinksFromThePattern()
        {
            var pager = Pager();
            // In rewrite mode the links come from the pattern alone, so the query's cat=2 appears
            // nowhere. The PageIndex set here stays 3, as the previous link to page 2 shows.
            pager.EnableUrlRewrite = true;
            pager.UrlRewritePattern = "list_{0}.html";
            pager.PageIndex = 3;
            string html = Pages.Render(pager, "cat=2");
            Assert.Contains("<a class=\"obvilix_pg_pp\" href=\"list_2.html\">", html);
            Assert.Contains("<a href=\"list_5.html\">5</a>", html);
            Assert.Contains("<a class=\"obvilix_pg_lp\" href=\"list_10.html\">", html);
            Assert.DoesNotContain("cat=2", html);
        }

        [Fact]
        public void CustomLayoutFillsPlaceholders()
        {
            var pager = Pager();
            pager.EnableCustomizeLayout = true;
            pager.CustomizeText = "95 in all";
            // Each {$...$} placeholder is replaced by one part: the custom text, the previous
            // button, the back ellipsis, the numbered links, the forward ellipsis and the next
            // button.
            pager.CustomizeLayoutFormatString = "[{$text$}]{$pre$}|{$pre_more$}|{$num$}|{$next_more$}|{$next$}";
            string html = Pages.Render(pager, "page=4");
            Assert.Contains("[95 in all]<a class=\"obvilix_pg_pp\" href=\"list.aspx?page=3\">上一页</a>|<a href=\"list.aspx?page=1\">&lt;...</a>|<a href=\"list.aspx?page=2\">2</a>", html);
            Assert.Contains(">6</a>|<a href=\"list.aspx?page=7\">...&gt;</a>|<a class=\"obvilix_pg_np\" href=\"list.aspx?page=5\">下一页</a>", html);

            var unset = Pager();
            unset.EnableCustomizeLayout = true;
            // Custom layout with no format string set throws ArgumentNullException during
            // rendering.
            Assert.Throws<ArgumentNullException>(() => Pages.Render(unset, "page=4"));
        }

        [Fact]
        public void SettersRefuseValuesOutOfRange()
        {
            // A page size or page index of 0 and a record count of -1 are each rejected with
            // ArgumentException.
            var pager = new TalnoVan();
            Assert.Throws<ArgumentException>(() => pager.PageSize = 0);
            Assert.Throws<ArgumentException>(() => pager.PageIndex = 0);
            Assert.Throws<ArgumentException>(() => pager.RecordCount = -1);
        }
    }
}
