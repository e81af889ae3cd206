using System.IO;
using System.Web;
using System.Web.UI;

namespace Obvilix.WebControl.Tests
{
    static class Pages
    {
        // Renders the control as a page would, for a request to list.aspx with the given query string.
        public static string Render(Control control, string query)
        {
            HttpContext.Current = new HttpContext(new HttpRequest("list.aspx", "http://localhost/list.aspx" + (query.Length > 0 ? "?" + query : ""), query), new HttpResponse(new StringWriter()));
            var html = new StringWriter();
            control.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }
    }
}
