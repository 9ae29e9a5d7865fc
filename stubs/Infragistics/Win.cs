// Replacement for Infragistics.Win (commercial, not served): appearances, defaultable booleans
// and the UI elements a creation filter sees; only what the callers use.
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win
{
	public enum DefaultableBoolean { Default, True, False }

	public class FontData
	{
		public float SizeInPoints;
	}

	public class Appearance
	{
		public Image Image;
		public Color BackColor = Color.Empty;
		public Color ForeColor = Color.Empty;
		public FontData FontData = new FontData();
	}

	/// <summary>A piece of a control's surface; a creation filter may change its children.</summary>
	public class UIElement
	{
		List<UIElement> m_children = new List<UIElement>();

		public List<UIElement> ChildElements
		{
			get { return m_children; }
		}
	}

	public interface IUIElementCreationFilter
	{
		void AfterCreateChildElements(UIElement parent);
		bool BeforeCreateChildElements(UIElement parent);
	}
}
