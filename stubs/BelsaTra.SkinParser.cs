// Stand-in for the maker's BelsaTra.SkinParser library (not available): reads the plain skin shipped
// under Skins/<name>/ (definition file <name>.ini with [sdf/section] blocks of key=value lines, images
// in one folder per component) and applies it to the views' controls. A missing section, key or
// file gives null/false, and the control is left as it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelsaTra.RSControls;
using BelsaTra.Types;

namespace BelsaTra.SkinParser
{
	/// <summary>
	/// A file of the skin: the component (resource folder) or definition name and the file name.
	/// </summary>
	public class CFileLocator
	{
		public readonly string Folder, File;

		private CFileLocator(string folder, string file)
		{
			Folder = folder;
			File = file;
		}

		public static CFileLocator MakeFileLocator(string sdfOrCmp, string file)
		{
			return new CFileLocator(sdfOrCmp, file);
		}
	}

	/// <summary>
	/// The keys of one section. Values: int, "x,y", "x,y,w,h", text or file name.
	/// </summary>
	public class CMeaningBuilder
	{
		private readonly Dictionary<string, string> values;

		internal CMeaningBuilder(Dictionary<string, string> values)
		{
			this.values = values;
		}

		public string GetText(string key)
		{
			string s;
			return values.TryGetValue(key, out s) ? s : null;
		}

		public int? GetInt(string key)
		{
			int[] n = GetInts(key, 1);
			return (n == null) ? (int?)null : n[0];
		}

		public XYType GetXY(string key)
		{
			int[] n = GetInts(key, 2);
			return (n == null) ? null : new XYType(n[0], n[1]);
		}

		public Int32Rect? Get4Ints(string key)
		{
			int[] n = GetInts(key, 4);
			return (n == null) ? (Int32Rect?)null : new Int32Rect(n[0], n[1], n[2], n[3]);
		}

		private int[] GetInts(string key, int count)
		{
			string s = GetText(key);
			if (s == null) return null;
			string[] parts = s.Split(',');
			if (parts.Length != count) return null;
			int[] result = new int[count];
			for (int i = 0; i < count; i++)
				if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]))
					return null;
			return result;
		}
	}

	/// <summary>
	/// The parsed definition file: sections named "sdf/section".
	/// </summary>
	public class CSkinParser
	{
		private readonly Dictionary<string, Dictionary<string, string>> sections =
			new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		internal CSkinParser(string definitionFile)
		{
			Dictionary<string, string> current = null;
			foreach (string raw in System.IO.File.ReadAllLines(definitionFile))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith(";")) continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					string name = line.Substring(1, line.Length - 2).Trim();
					if (!sections.TryGetValue(name, out current))
						sections[name] = current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				}
				else if (current != null && line.IndexOf('=') > 0)
				{
					int eq = line.IndexOf('=');
					current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
		}

		public CMeaningBuilder GetMeaningfulSection(string sdf, string section)
		{
			return GetSection(sdf + "/" + section);
		}

		internal CMeaningBuilder GetSection(string name)
		{
			Dictionary<string, string> values;
			return sections.TryGetValue(name, out values) ? new CMeaningBuilder(values) : null;
		}
	}

	/// <summary>
	/// The skin's files, each in the folder of its component.
	/// </summary>
	public class CSkinResources
	{
		private readonly string templatePath;

		internal CSkinResources(string templatePath)
		{
			this.templatePath = templatePath;
		}

		private string PathOf(CFileLocator fl)
		{
			return Path.Combine(templatePath, fl.Folder, fl.File);
		}

		public bool GetBytes(CFileLocator fl, out byte[] data, out long size)
		{
			data = null;
			size = 0;
			string path = PathOf(fl);
			if (!System.IO.File.Exists(path)) return false;
			data = System.IO.File.ReadAllBytes(path);
			size = data.LongLength;
			return true;
		}

		public ImageSource GetImage(CFileLocator fl)
		{
			string path = PathOf(fl);
			if (!System.IO.File.Exists(path)) return null;
			BitmapImage image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.UriSource = new Uri(Path.GetFullPath(path));
			image.EndInit();
			image.Freeze();
			return image;
		}
	}

	/// <summary>
	/// Named colours "#RRGGBB" (or "#AARRGGBB") of the section [colors], or [sdf/colors].
	/// </summary>
	public class CSkinColors
	{
		private readonly CSkinParser parser;

		internal CSkinColors(CSkinParser parser)
		{
			this.parser = parser;
		}

		public Color? GetColor(string sdf, string key)
		{
			CMeaningBuilder mb = (sdf == null) ? parser.GetSection("colors") : parser.GetMeaningfulSection(sdf, "colors");
			return CSkin.ParseColor((mb == null) ? null : mb.GetText(key));
		}
	}

	/// <summary>
	/// One loaded skin: &lt;templatePath&gt;/&lt;skinName&gt;.ini plus its image folders. Control
	/// sections may hold: size (w,h), pos (x,y; placed from the top left, moved by the caller's
	/// offset), bitmap (face), bitmap_on (checked face), bitmap_state0..n (faces of a multi-state
	/// button), color and font_size (text), scrollbar_width.
	/// </summary>
	public class CSkin
	{
		private readonly string templatePath, skinName;
		private readonly CSkinParser parser;
		private readonly CSkinResources resources;
		private readonly CSkinColors colors;

		public CSkin(string templatePath, string skinName)
		{
			this.templatePath = templatePath;
			this.skinName = skinName;
			parser = new CSkinParser(Path.Combine(templatePath, skinName + ".ini"));
			resources = new CSkinResources(templatePath);
			colors = new CSkinColors(parser);
		}

		public CSkinParser GetSkinParser() { return parser; }
		public CSkinResources GetSkinResources() { return resources; }
		public CSkinColors GetSkinColors() { return colors; }
		public string GetTemplatePath() { return templatePath; }
		public string GetSkinName() { return skinName; }

		/// <summary>The image named by section/key, loaded from the component's folder.</summary>
		public BitmapImage GetSkinImage(string sdf, string cmp, string section, string key)
		{
			CMeaningBuilder mb = parser.GetMeaningfulSection(sdf, section);
			string file = (mb == null) ? null : mb.GetText(key);
			if (string.IsNullOrEmpty(file)) return null;
			return resources.GetImage(CFileLocator.MakeFileLocator(cmp, file)) as BitmapImage;
		}

		private static Brush Face(BitmapImage image)
		{
			return (image == null) ? null : new ImageBrush(image);
		}

		public void ApplyBackgroundImage(Panel panel, string sdf, string cmp, string section, string key)
		{
			Brush face = Face(GetSkinImage(sdf, cmp, section, key));
			if (face != null) panel.Background = face;
		}

		/// <summary>Size and position from the section; false if it is missing.</summary>
		public bool SetSizeAndPosition(FrameworkElement element, string sdf, string cmp, string name, XYType xy)
		{
			CMeaningBuilder mb = parser.GetMeaningfulSection(sdf, name);
			if (mb == null) return false;
			XYType size = mb.GetXY("size");
			if (size != null)
			{
				element.Width = size.x;
				element.Height = size.y;
			}
			XYType pos = mb.GetXY("pos");
			if (pos != null)
			{
				element.HorizontalAlignment = HorizontalAlignment.Left;
				element.VerticalAlignment = VerticalAlignment.Top;
				element.Margin = new Thickness(pos.x + ((xy == null) ? 0 : xy.x), pos.y + ((xy == null) ? 0 : xy.y), 0, 0);
			}
			return true;
		}

		public void MakeSimpleButton(ButtonBase button, string sdf, string cmp, string name, XYType xy = null)
		{
			if (!SetSizeAndPosition(button, sdf, cmp, name, xy)) return;
			Brush face = Face(GetSkinImage(sdf, cmp, name, "bitmap"));
			if (face != null) button.Background = face;
		}

		/// <summary>Two faces: bitmap (off / state 0) and bitmap_on (on / state 1).</summary>
		public void MakeOnOffButton(ButtonBase button, string sdf, string cmp, string name, XYType xy)
		{
			if (!SetSizeAndPosition(button, sdf, cmp, name, xy)) return;
			Brush off = Face(GetSkinImage(sdf, cmp, name, "bitmap"));
			Brush on = Face(GetSkinImage(sdf, cmp, name, "bitmap_on"));
			MMSButton mms = button as MMSButton;
			if (mms != null)
				mms.SetStateFaces(new Brush[] { off, on });
			else if (button is ToggleButton)
				SetToggleFaces((ToggleButton)button, off, on);
			else if (off != null)
				button.Background = off;
		}

		public void MakeToggleButton(ToggleButton button, string sdf, string cmp, string name, XYType xy)
		{
			MakeOnOffButton(button, sdf, cmp, name, xy);
		}

		private static void SetToggleFaces(ToggleButton button, Brush off, Brush on)
		{
			Style style = new Style(button.GetType());
			if (off != null) style.Setters.Add(new Setter(Control.BackgroundProperty, off));
			if (on != null)
			{
				Trigger checkedTrigger = new Trigger { Property = ToggleButton.IsCheckedProperty, Value = true };
				checkedTrigger.Setters.Add(new Setter(Control.BackgroundProperty, on));
				style.Triggers.Add(checkedTrigger);
			}
			button.ClearValue(Control.BackgroundProperty);
			button.Style = style;
		}

		/// <summary>
		/// Faces bitmap_state0, bitmap_state1, ... in state order; stretch false keeps their pixel size.
		/// </summary>
		public void MakeMMSButton(MMSButton button, string sdf, string cmp, string name, bool stretch, XYType xy)
		{
			if (!SetSizeAndPosition(button, sdf, cmp, name, xy)) return;
			List<Brush> faces = new List<Brush>();
			BitmapImage image;
			while ((image = GetSkinImage(sdf, cmp, name, "bitmap_state" + faces.Count)) != null)
				faces.Add(new ImageBrush(image) { Stretch = stretch ? Stretch.Fill : Stretch.None });
			button.SetStateFaces(faces);
		}

		/// <summary>Size, position, color and font_size; wrap turns on text wrapping.</summary>
		public void MakeTextBlock(TextBlock text, string sdf, string cmp, string name, XYType xy, bool wrap)
		{
			if (!SetSizeAndPosition(text, sdf, cmp, name, xy)) return;
			CMeaningBuilder mb = parser.GetMeaningfulSection(sdf, name);
			Color? color = ParseColor(mb.GetText("color"));
			if (color != null) text.Foreground = new SolidColorBrush(color.Value);
			int? fontSize = mb.GetInt("font_size");
			if (fontSize != null) text.FontSize = fontSize.Value;
			if (wrap) text.TextWrapping = TextWrapping.Wrap;
		}

		internal static Color? ParseColor(string s)
		{
			if (string.IsNullOrEmpty(s)) return null;
			try { return (Color)ColorConverter.ConvertFromString(s); }
			catch (FormatException) { return null; }
		}

		/// <summary>The section's scrollbar_width sets the width of the viewer's scroll bars.</summary>
		public void MakeScrollViewer(ScrollViewer viewer, string sdf, string cmp, string section, XYType xy)
		{
			if (viewer == null) return;
			CMeaningBuilder mb = parser.GetMeaningfulSection(sdf, section);
			int? width = (mb == null) ? null : mb.GetInt("scrollbar_width");
			if (width == null) return;
			viewer.Resources[SystemParameters.VerticalScrollBarWidthKey] = (double)width.Value;
			viewer.Resources[SystemParameters.HorizontalScrollBarHeightKey] = (double)width.Value;
		}

		public void MakeSlider(Slider slider, string sdf, string cmp, string name, XYType xy)
		{
			if (!SetSizeAndPosition(slider, sdf, cmp, name, xy)) return;
			Brush face = Face(GetSkinImage(sdf, cmp, name, "bitmap"));
			if (face != null) slider.Background = face;
		}

		public void MakeSearchProposalControl(SearchProposalUserControl control, string sdf, string cmp, string name)
		{
			SetSizeAndPosition(control, sdf, cmp, name, null);
		}
	}
}
