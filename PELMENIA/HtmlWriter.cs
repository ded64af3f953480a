/*
 * Builds an HTML 4.01 page in memory. The constructor writes the doctype, a head with the title
 * and a fixed stylesheet of table and row classes, and the opening body tag. Callers then append
 * raw markup lines, and save appends the closing tags and writes the whole buffer to a file. clear
 * empties the buffer and starts again with a new header.
 */
using System.IO;
using System.Text;

namespace PELMENIA
{
	public class HtmlWriter
	{
		private StringBuilder _html = new StringBuilder();

		public HtmlWriter(string title)
		{
			appendHeader(title);
		}

		private void appendHeader(string title)
		{
			_html.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">");
			_html.AppendLine("<html>");
			_html.AppendLine("<head>");
			_html.AppendLine("<meta content=\"text/html; charset=UTF-8\" http-equiv=\"content-type\">");
			// The title is inserted verbatim, exactly as passed in.
			_html.AppendFormat("<title>{0}</title>\r\n", title);
			_html.AppendLine("<style type=\"text/css\">");
			_html.AppendLine("table.global { border-style: none; text-align: left; width: 100%; font-family: arial, verdana, helvetica, sans-serif; }");
			_html.AppendLine("table.common, td.common, td.hint { border-color: black; border-style: solid; }");
			_html.AppendLine("table.common { text-align: center; border-width: 1px 1px 0px 0px; border-spacing: 0; border-collapse: collapse; }");
			_html.AppendLine("td.common { border-width: 0px 0px 1px 1px; margin: 0; padding: 4px; vertical-align: middle; }");
			_html.AppendLine("tr.global_hdr { background-color: rgb(255, 255, 204); color: black; }");
			_html.AppendLine("td.global_hdr { text-align: center; height: 80px; font-weight: bold; font-size: x-large; border-style: none; }");
			_html.AppendLine("tr.table_hdr { background-color: rgb(51, 102, 255); color: white; }");
			_html.AppendLine("td.hint { border-width: 0px 0px 1px 1px; margin: 0; padding: 4px; vertical-align: middle; font-size: x-small; }");

			// These are row classes that appended tr elements can use; each one sets the text
			// colour and background and makes the row bold.
			_html.AppendLine("tr.default { color: black; background-color: white; font-weight: bold }");
			_html.AppendLine("tr.found_satellite { color: black; background-color: green; font-weight: bold }");
			_html.AppendLine("tr.alert { color: white; background-color: red; font-weight: bold }");
			_html.AppendLine("tr.lost_satellite { color: black; background-color: yellow; font-weight: bold }");
			_html.AppendLine("tr.sensors { color: black; background-color: orange; font-weight: bold }");
			_html.AppendLine("tr.parking { color: black; background-color: rgb(204, 204, 204); font-weight: bold }");
			_html.AppendLine("tr.zones { color: white; background-color: teal; font-weight: bold }");
			_html.AppendLine("tr.other { color: purple; background-color: white; font-weight: bold }");

			_html.AppendLine("</style>");
			_html.AppendLine("</head>");
			_html.AppendLine("<body>");
		}

		private void appendFooter()
		{
			_html.AppendLine("</body>");
			_html.AppendLine("</html>");
		}

		public void clear(string new_title)
		{
			// Setting Length to 0 drops all content, header included, so a new header must follow.
			_html.Length = 0;
			appendHeader(new_title);
		}

		public void append(string html_tag)
		{
			// Each call adds the given markup unchanged as one line.
			_html.AppendLine(html_tag);
		}

		public void save(string path)
		{
			// The footer goes into the buffer itself, so each further save adds another copy of
			// the closing tags; call clear before reusing the writer.
			appendFooter();
			// Passing false overwrites any existing file. StreamWriter writes UTF-8 by default,
			// which matches the charset declared in the meta tag.
			using (StreamWriter sw = new StreamWriter(path, false))
			{
				sw.Write(_html.ToString());
			}
		}
	}
}
