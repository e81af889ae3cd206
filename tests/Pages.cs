using System.IO;
using System.Web;
using System.Web.UI;

namespace Obvilix.WebControl.Tests
{
    static class Pages
    {
        // Renders the control as a page would, for a request to list.aspx (or the given path) with the given query string.
        public static string Render(Control control, string query, string path = "list.aspx")
        {
            // Controls read the request through HttpContext.Current, so it must be set before
            // rendering. An empty query leaves the "?" off the URL, and the response writer is
            // never read.
            HttpContext.Current = new HttpContext(new HttpRequest(path, "http://localhost/" + path + (query.Length > 0 ? "?" + query : ""), query), new HttpResponse(new StringWriter()));
            var html = new StringWriter();
            control.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }
    }
}
