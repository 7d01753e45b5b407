/*
 * Reads and writes the program settings as attributes of one XML element. Load starts from the
 * field defaults and overwrites them from the file when the file exists. Save always writes every
 * attribute and creates the folder first. Callers load, change a few fields and save, so values
 * they did not touch are carried over from the file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SyvoNix
{
    /// <summary>
    /// The program's settings: one XML element in the user's application-data folder. Path may be
    /// pointed elsewhere (a test uses a temporary folder).
    /// </summary>
    internal class AppSettings
    {
        public static string Path = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CytaRo", "settings.xml");

        public bool IsMOVisible, IsMPFolded, IsTabFolded, IsPPQVisible;
        public int PPQHeight = 150;
        /// <summary>
        /// NaN stands for no saved position or height, and the window then keeps its own value.
        /// </summary>
        public double Left = double.NaN, Top = double.NaN, Height = double.NaN;
        public int CloseButtonAction;
        public string Skin = "Default";
        public string ActiveView = "";

        public static AppSettings Load()
        {
            AppSettings s = new AppSettings();
            // Without a file, every field keeps its default.
            if (!File.Exists(Path))
                return s;
            XmlDocument doc = new XmlDocument();
            doc.Load(Path);
            XmlElement e = doc.DocumentElement;
            // A flag is true only for the text "1"; a missing attribute reads as false.
            s.IsMOVisible = e.GetAttribute("mo") == "1";
            s.IsMPFolded = e.GetAttribute("mpFolded") == "1";
            s.IsTabFolded = e.GetAttribute("tabFolded") == "1";
            s.IsPPQVisible = e.GetAttribute("ppqVisible") == "1";
            int.TryParse(e.GetAttribute("ppqHeight"), out s.PPQHeight);
            s.Left = ReadDouble(e, "left");
            s.Top = ReadDouble(e, "top");
            s.Height = ReadDouble(e, "height");
            int.TryParse(e.GetAttribute("closeButtonAction"), out s.CloseButtonAction);
            // A missing skin attribute keeps "Default", while an empty one gives an empty name.
            if (e.HasAttribute("skin"))
                s.Skin = e.GetAttribute("skin");
            // GetAttribute returns an empty string for a missing attribute, so ActiveView is then
            // "".
            s.ActiveView = e.GetAttribute("view");
            return s;
        }

        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("settings");
            doc.AppendChild(e);
            e.SetAttribute("mo", IsMOVisible ? "1" : "0");
            e.SetAttribute("mpFolded", IsMPFolded ? "1" : "0");
            e.SetAttribute("tabFolded", IsTabFolded ? "1" : "0");
            e.SetAttribute("ppqVisible", IsPPQVisible ? "1" : "0");
            e.SetAttribute("ppqHeight", PPQHeight.ToString(CultureInfo.InvariantCulture));
            // A NaN value is written as "NaN" under the invariant culture, which ReadDouble parses
            // back to NaN.
            e.SetAttribute("left", Left.ToString(CultureInfo.InvariantCulture));
            e.SetAttribute("top", Top.ToString(CultureInfo.InvariantCulture));
            e.SetAttribute("height", Height.ToString(CultureInfo.InvariantCulture));
            e.SetAttribute("closeButtonAction", CloseButtonAction.ToString(CultureInfo.InvariantCulture));
            e.SetAttribute("skin", Skin);
            e.SetAttribute("view", ActiveView);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            doc.Save(Path);
        }

        private static double ReadDouble(XmlElement e, string name)
        {
            double d;
            // The invariant culture makes "12.5" read as 12.5 whatever the user's locale.
            return double.TryParse(e.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : double.NaN;
        }
    }
}
