// Replacement for Infragistics.Documents.Reports (commercial, not served): texts and groups laid
// out down the page, published as PDF through PdfSharpCore, a row going to a new page when full.
using System;
using System.Collections.Generic;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;

namespace Infragistics.Documents.Reports.Graphics
{
	public enum FontStyle { Regular, Bold }

	public class Font
	{
		internal string m_name;
		internal float m_size;
		internal FontStyle m_style;

		public Font(string name, float size, FontStyle style)
		{
			m_name = name;
			m_size = size;
			m_style = style;
		}
	}

	public class Brush { }

	public static class Brushes
	{
		public static readonly Brush Black = new Brush();
	}
}

namespace Infragistics.Documents.Reports.Report.Text
{
	/// <summary>Font of a text; the text is drawn in black.</summary>
	public class Style
	{
		internal Graphics.Font m_font;
		public Style(Graphics.Font font, Graphics.Brush brush) { m_font = font; }
	}

	public interface IText
	{
		Width Width { get; set; }
		Height Height { get; set; }
		Style Style { get; set; }
		TextAlignment Alignment { get; }
		/// <summary>
		/// KeepSolid is stored but never read, and a text is never split across pages: one taller
		/// than a page runs past the bottom of a fresh page, whereas in the library a text without
		/// KeepSolid flows on to the next page.
		/// </summary>
		bool KeepSolid { get; set; }
		void AddContent(string text);
	}
}

namespace Infragistics.Documents.Reports.Report.Section
{
	public interface ISection
	{
		PageSize PageSize { get; set; }
		PageOrientation PageOrientation { get; set; }
		Margins PageMargins { get; }
		IText AddText();
		IGroup AddGroup();
	}
}

namespace Infragistics.Documents.Reports.Report
{
	public enum FileFormat { PDF }
	public enum PageOrientation { Portrait, Landscape }
	public enum Layout { Vertical, Horizontal }
	public enum Alignment { Left, Center, Right }

	public class TextAlignment
	{
		public Alignment Horizontal;
	}

	public class Margins
	{
		internal float m_left, m_top, m_bottom;
		public float Right;
		/// <summary>
		/// In a group only Right takes effect, as the gap after an item in a horizontal group; the
		/// left, top and bottom margins of a group move nothing, unlike the library, which pads the
		/// group by them.
		/// </summary>
		public float All { set { m_left = Right = m_top = m_bottom = value; } }
	}

	/// <summary>A page size in points.</summary>
	public class PageSize
	{
		public PageSize(float width, float height)
		{
			Width = width;
			Height = height;
		}
		public float Width { get; private set; }
		public float Height { get; private set; }
	}

	public static class PageSizes
	{
		public static readonly PageSize A4 = new PageSize(595, 842);
	}

	public abstract class Width { }
	public abstract class Height { }

	public class FixedWidth : Width
	{
		internal float m_value;
		public FixedWidth(float value) { m_value = value; }
	}

	public class FixedHeight : Height
	{
		internal float m_value;
		public FixedHeight(float value) { m_value = value; }
	}

	public interface IGroup
	{
		Layout Layout { get; set; }
		Margins Margins { get; }
		Width Width { get; set; }
		IGroup AddGroup();
		IText AddText();
	}

	/// <summary>Something placed on a page: gives its height for a width, and draws itself.</summary>
	abstract class Item
	{
		public Width Width { get; set; }
		internal Margins m_margins = new Margins();

		internal double WidthIn(double available)
		{
			FixedWidth width = Width as FixedWidth;
			return width != null ? width.m_value : available;
		}

		internal abstract double Place(XGraphics g, double x, double y, double available, bool draw);
	}

	class TextItem : Item, IText
	{
		string m_content = string.Empty;

		public TextItem() { Alignment = new TextAlignment(); }
		public Height Height { get; set; }
		public Style Style { get; set; }
		public TextAlignment Alignment { get; private set; }
		public bool KeepSolid { get; set; }
		public void AddContent(string text) { m_content += text; }

		internal override double Place(XGraphics g, double x, double y, double available, bool draw)
		{
			double width = WidthIn(available);
			Graphics.Font f = Style != null ? Style.m_font : new Graphics.Font("Arial", 10, Graphics.FontStyle.Regular);
			XFont font = new XFont(f.m_name, f.m_size, f.m_style == Graphics.FontStyle.Bold ? XFontStyle.Bold : XFontStyle.Regular);
			List<string> lines = Wrap(g, font, width);
			double lineHeight = font.GetHeight();
			for (int i = 0; draw && i < lines.Count; i++)
			{
				double free = width - g.MeasureString(lines[i], font).Width;
				double dx = Alignment.Horizontal == Reports.Report.Alignment.Center ? free / 2 : Alignment.Horizontal == Reports.Report.Alignment.Right ? free : 0;
				g.DrawString(lines[i], font, XBrushes.Black, x + dx, y + i * lineHeight, XStringFormats.TopLeft);
			}
			FixedHeight height = Height as FixedHeight;
			return height != null ? height.m_value : lines.Count * lineHeight;
		}

		/// <summary>Breaks the content into lines that fit the width, at spaces or else inside a word.</summary>
		List<string> Wrap(XGraphics g, XFont font, double width)
		{
			List<string> lines = new List<string>();
			foreach (string paragraph in m_content.Replace("\r", string.Empty).Split('\n'))
			{
				string line = string.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					string longer = line.Length == 0 ? word : line + " " + word;
					if (g.MeasureString(longer, font).Width <= width)
					{
						line = longer;
						continue;
					}
					if (line.Length > 0)
						lines.Add(line);
					line = word;
					while (line.Length > 1 && g.MeasureString(line, font).Width > width)
					{
						int n = line.Length - 1;
						while (n > 1 && g.MeasureString(line.Substring(0, n), font).Width > width)
							n--;
						lines.Add(line.Substring(0, n));
						line = line.Substring(n);
					}
				}
				lines.Add(line);
			}
			return lines;
		}
	}

	class Group : Item, IGroup
	{
		internal List<Item> m_items = new List<Item>();

		public Layout Layout { get; set; }
		public Margins Margins { get { return m_margins; } }

		public IGroup AddGroup()
		{
			Group group = new Group();
			m_items.Add(group);
			return group;
		}

		public IText AddText()
		{
			TextItem text = new TextItem();
			m_items.Add(text);
			return text;
		}

		/// <summary>Horizontal: the items side by side, each followed by its right margin; else stacked.</summary>
		internal override double Place(XGraphics g, double x, double y, double available, bool draw)
		{
			double width = WidthIn(available);
			double height = 0;
			double left = x;
			foreach (Item item in m_items)
			{
				if (Layout == Layout.Horizontal)
				{
					double itemWidth = item.WidthIn(x + width - left);
					height = Math.Max(height, item.Place(g, left, y, itemWidth, draw));
					left += itemWidth + item.m_margins.Right;
				}
				else
					height += item.Place(g, x, y + height, width, draw);
			}
			return height;
		}
	}

	class PageSection : Group, ISection
	{
		public PageSection()
		{
			PageSize = PageSizes.A4;
		}
		public PageSize PageSize { get; set; }
		public PageOrientation PageOrientation { get; set; }
		public Margins PageMargins { get { return m_margins; } }
	}

	/// <summary>PdfSharpCore's system fonts; a family missing there (Arial, Courier New) becomes DejaVu Sans (Mono).</summary>
	class FontMap : PdfSharpCore.Utils.FontResolver
	{
		public override FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			NullIfFontNotFound = true;
			FontResolverInfo info = base.ResolveTypeface(familyName, isBold, isItalic)
				?? base.ResolveTypeface(familyName.StartsWith("Courier") ? "DejaVu Sans Mono" : "DejaVu Sans", isBold, isItalic);
			NullIfFontNotFound = false;
			return info ?? base.ResolveTypeface(familyName, isBold, isItalic);
		}
	}

	public class Report
	{
		List<PageSection> m_sections = new List<PageSection>();

		static Report()
		{
			GlobalFontSettings.FontResolver = new FontMap();
		}

		public ISection AddSection()
		{
			PageSection section = new PageSection();
			m_sections.Add(section);
			return section;
		}

		/// <summary>Writes the sections as PDF, each item below the last, on a new page when it doesn't fit.</summary>
		public void Publish(string file, FileFormat format)
		{
			// The format argument is never read; every report is written as PDF through
			// PdfSharpCore.
			PdfDocument document = new PdfDocument();
			foreach (PageSection section in m_sections)
			{
				bool landscape = section.PageOrientation == PageOrientation.Landscape;
				double pageWidth = landscape ? section.PageSize.Height : section.PageSize.Width;
				double pageHeight = landscape ? section.PageSize.Width : section.PageSize.Height;
				Margins m = section.PageMargins;
				double width = pageWidth - m.m_left - m.Right;
				XGraphics g = null;
				double y = 0;
				foreach (Item item in section.m_items)
				{
					double height = g != null ? item.Place(g, m.m_left, y, width, false) : 0;
					if (g == null || (y + height > pageHeight - m.m_bottom && y > m.m_top))
					{
						if (g != null)
							g.Dispose();
						PdfPage page = document.AddPage();
						page.Width = pageWidth;
						page.Height = pageHeight;
						g = XGraphics.FromPdfPage(page);
						y = m.m_top;
					}
					y += item.Place(g, m.m_left, y, width, true);
				}
				if (g != null)
					g.Dispose();
			}
			document.Save(file);
		}
	}
}
