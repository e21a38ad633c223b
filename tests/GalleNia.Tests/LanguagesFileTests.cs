/*
 * Loads the shipped languages XML, found by climbing up from the test output directory, and fills
 * a Localizer's private language list and its per-view-group dictionaries by reflection. It then
 * checks English lookups, switches ActiveLangID to "DE", and checks German lookups across several
 * view groups and sub groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using GalleNia;
using Xunit;

namespace GalleNia.Tests
{
    // J4: the shipped languages file gives English and German texts through Localizer.GetText.
    public class LanguagesFileTests
    {
        // Localizer.LoadSubList shows a MessageBox on duplicates, so it can't run here; this walk builds
        // the same keys (view group, sub group, element names, language ID).
        static void Fill(XmlNode node, string key, Dictionary<string, string> dict)
        {
            // Each nested element name is appended to the key, and a text node stores the key
            // built so far. Elements without child nodes, and nodes that are neither elements nor
            // text, are skipped. dict.Add throws on a repeated key, so a duplicate fails the test.
            foreach (XmlNode child in node.ChildNodes)
                if (child.NodeType == XmlNodeType.Element && child.HasChildNodes)
                    Fill(child, key + child.Name, dict);
                else if (child.NodeType == XmlNodeType.Text)
                    dict.Add(key, child.InnerText);
        }

        [Fact]
        public void ShippedFileHasEnglishAndGermanTexts()
        {
            string dir = AppContext.BaseDirectory;
            // Climbs one parent directory per pass until the file is found. At the root
            // GetDirectoryName returns null, and Path.Combine then throws ArgumentNullException.
            while (!File.Exists(Path.Combine(dir, "002_GalleNia", "evvozo-terminal.languages.xml")))
                dir = Path.GetDirectoryName(dir);
            var doc = new XmlDocument();
            doc.Load(Path.Combine(dir, "002_GalleNia", "evvozo-terminal.languages.xml"));

            var loc = new Localizer();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // LoadLanguageList is not public, so it is called by reflection. It must produce
            // exactly two languages.
            typeof(Localizer).GetMethod("LoadLanguageList", flags).Invoke(loc, new object[] { doc });
            Assert.Equal(2, loc.LanguageList.Count);
            foreach (Localizer.ViewGroup vg in Enum.GetValues(typeof(Localizer.ViewGroup)))
            {
                // There is one dictionary per view group for all its sub groups, since every key
                // starts with the view group and sub group names. Sub groups absent under a view
                // group are skipped.
                var dict = new Dictionary<string, string>();
                foreach (Localizer.SubGroup sg in Enum.GetValues(typeof(Localizer.SubGroup)))
                {
                    XmlNode node = doc.SelectSingleNode("/EVVOZO-Terminal/" + vg + "/" + sg);
                    if (node != null)
                        Fill(node, vg.ToString() + sg, dict);
                }
                // The field name is "m_Dict" plus the enum name, for example m_DictMainView.
                typeof(Localizer).GetField("m_Dict" + vg, flags).SetValue(loc, dict);
            }

            // Before ActiveLangID is set, these lookups must give the English texts.
            Assert.Equal("Settings", loc.GetText(Localizer.ViewGroup.MainView, Localizer.SubGroup.Menu, "FileItemsSettings"));
            Assert.Equal("Cancel", loc.GetText(Localizer.ViewGroup.Application, Localizer.SubGroup.Global, "ButtonsCancel"));
            // The same keys now resolve to the German texts.
            loc.ActiveLangID = "DE";
            Assert.Equal("Einstellungen", loc.GetText(Localizer.ViewGroup.MainView, Localizer.SubGroup.Menu, "FileItemsSettings"));
            Assert.Equal("Pufferüberlauf", loc.GetText(Localizer.ViewGroup.TerminalView, Localizer.SubGroup.NovatelStatus, "BufferOverrun"));
            Assert.Equal("Verbinden", loc.GetText(Localizer.ViewGroup.Dialogs, Localizer.SubGroup.PortConfig, "ButtonsConnect"));
        }
    }
}
