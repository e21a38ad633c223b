/*
 * Loads localized UI texts from the languages XML file into one flat dictionary per view group,
 * then looks texts up by group, subgroup, node name and active language. LoadXML must run first:
 * it reads the language list, then walks every SubGroup section of each ViewGroup. Keys are built
 * by concatenating the element names along the path down to each text node. GetText builds the
 * same kind of key with the active language ID appended, and returns a shortened form of the key
 * when no text is found. The active language is picked by ID or name from the loaded list and
 * starts as English with ID EN.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;

namespace GalleNia
{
    //***********************************************************************
    public class Localizer
    {
        /// <summary>
        /// Top-level section names, used verbatim both in XPath queries and as key prefixes.
        /// </summary>
        public enum ViewGroup
        {
            Application,
            MainView,
            TerminalView,
            Dialogs
        };

        /// <summary>
        /// Second-level section names, also used verbatim. Every one is queried in every view
        /// group, and sections that are absent are skipped.
        /// </summary>
        public enum SubGroup
        {
            Menu,
            Global,
            Footer,
            GnssStatus,
            NovatelStatus,
            Settings,
            GeneralTerms,
            Licence,
            PortConfig,
            RegisterDemo,
            SaveLogFile,
            SendCommandFile
        };

        //*******************************************************************
        public class Language
        {
            public Language()
            {
            }

            public Language(string id, string name)
            {
                ID = id;
                Name = name;
            }

            /// <summary>
            /// GetText appends ID to every lookup key, and its fallback strips exactly two
            /// characters from the end of that key.
            /// </summary>
            public string ID { get; set; }
            public string Name { get; set; }
        };

        /// <summary>
        /// The trailing slash lets group names be appended directly, e.g.
        /// /EVVOZO-Terminal/MainView/Menu.
        /// </summary>
        private const string NODE_ROOT   = "/EVVOZO-Terminal/";

        // Dictionaries for localization (filled from the languages XML file)
        Dictionary<string, string> m_DictApplication = null;
        /// <summary>
        /// Each stays null until LoadXML has filled it; meanwhile GetText returns the shortened key
        /// for that group.
        /// </summary>
        Dictionary<string, string> m_DictMainView    = null;
        Dictionary<string, string> m_DictTerminalView= null;
        Dictionary<string, string> m_DictDialogs     = null;

        /// <summary>
        /// Loads the language list and all localized texts from the languages XML file.
        /// </summary>
        /// <returns>True on success, false if loading failed.</returns>
        public bool LoadXML()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(MainApp.LanguagesXmlPath);

                LoadLanguageList(xmlDoc);
                foreach (ViewGroup enType in Enum.GetValues(typeof(ViewGroup)))
                    LoadViewGroup(xmlDoc, enType);
                return true;
            }
            catch (Exception exc)
            {
                // Any exception, such as a missing file or malformed XML, is shown with its stack
                // trace and makes the method return false. Dictionaries filled before the failure
                // stay assigned.
                MessageBox.Show(exc.Message + "\n" + exc.StackTrace, Properties.Resources.APP_TITLE);
                return false;
            }
        }

        private void LoadLanguageList(XmlDocument xmlDoc)
        {
            // Each element child of /EVVOZO-Terminal/Languages with an id attribute becomes a
            // Language, with the element text as its Name. The list property is replaced even when
            // that node is missing, leaving it empty.
            List<Language> listLang = new List<Language>(2);
            XmlNode xmlLang = xmlDoc.SelectSingleNode(NODE_ROOT + "Languages");
            if (xmlLang != null)
            {
                foreach (XmlNode xmlNode in xmlLang.ChildNodes)
                {
                    if (xmlNode.NodeType == XmlNodeType.Element)
                    {
                        XmlAttributeCollection xmlAttr = xmlNode.Attributes;
                        if (xmlAttr != null && xmlAttr["id"] != null)
                        {
                            Language lang = new Language();
                            lang.Name = xmlNode.InnerText;
                            lang.ID = xmlAttr["id"].Value;
                            listLang.Add(lang);
                        }
                    }
                }
            }
            LanguageList = listLang;
        }

        private void LoadViewGroup(XmlDocument xmlDoc, Localizer.ViewGroup viewGroup)
        {
            // Each call assigns a fresh dictionary to the group's field, so loading again discards
            // the earlier texts.
            Dictionary<string, string> dict = null;
            switch (viewGroup)
            {
                case ViewGroup.Application : 
                    m_DictApplication = dict = new Dictionary<string, string>(10); break;
                case ViewGroup.MainView : 
                    m_DictMainView = dict = new Dictionary<string, string>(10); break;
                case ViewGroup.TerminalView : 
                    m_DictTerminalView = dict = new Dictionary<string, string>(10); break;
                case ViewGroup.Dialogs : 
                    m_DictDialogs = dict = new Dictionary<string, string>(10); break;
            }

            if (dict != null)
            {
                foreach (SubGroup enSub in Enum.GetValues(typeof(SubGroup)))
                {
                    // Key prefix; for MainView and Menu it is MainViewMenu, the same prefix
                    // GetText builds.
                    string group = viewGroup.ToString() + enSub.ToString();
                    XmlNode xmlView  = xmlDoc.SelectSingleNode(NODE_ROOT + viewGroup.ToString() + "/" + enSub.ToString());
                    if (xmlView != null)
                    {
                        foreach (XmlNode xmlNode in xmlView.ChildNodes)
                        {
                            // Elements without children are skipped; each remaining element's name
                            // is appended to the key.
                            if (xmlNode.NodeType == XmlNodeType.Element && xmlNode.HasChildNodes)
                                LoadSubList(xmlNode, group + xmlNode.Name, dict);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recurses into child elements, appending each element name, until it reaches a text node,
        /// then stores that text under the accumulated key. For
        /// &lt;Menu&gt;&lt;File&gt;&lt;EN&gt;File&lt;/EN&gt;&lt;/File&gt;&lt;/Menu&gt; under
        /// MainView, the key becomes MainViewMenuFileEN.
        /// </summary>
        private void LoadSubList(XmlNode xmlNode, string nodeName, Dictionary<string, string> dict)
        {
            foreach (XmlNode nodeResource in xmlNode.ChildNodes)
            {
                if (nodeResource.NodeType == XmlNodeType.Element && nodeResource.HasChildNodes)
                {
                    LoadSubList(nodeResource, nodeName + nodeResource.Name, dict);
                }
                else if (nodeResource.NodeType == XmlNodeType.Text)
                {
                    // A duplicate key is reported in a message box, and the first text is kept.
                    if (dict.ContainsKey(nodeName))
                    {
                        MessageBox.Show(Properties.Resources.ERR_DUP_LANG_KEY + " " + nodeName, Properties.Resources.APP_TITLE);
                    }
                    else
                    {
                        dict.Add(nodeName, nodeResource.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Used until ActiveLangID or ActiveLanguage matches an entry of LanguageList.
        /// </summary>
        private Language m_Language = new Language("EN", "English");

        public string ActiveLangID
        {
            get { return m_Language.ID; } 
            // An ID not found in the list, or a list not yet loaded, leaves the current language
            // unchanged.
            set {
                  if (LanguageList != null)
                  {
                    foreach (Language lang in LanguageList)
                    {
                        if (lang.ID.CompareTo(value) == 0) // set the right language
                        {
                            m_Language = lang;
                            break;
                        }
                    }
                  }
                }
        }

        public string ActiveLanguage
        {
            get { return m_Language.Name; }
            // Same lookup as ActiveLangID, but matched on the display name.
            set {
                if (LanguageList != null)
                {
                    foreach (Language lang in LanguageList)
                    {
                        if (lang.Name.CompareTo(value) == 0) // set the right language
                        {
                            m_Language = lang;
                            break;
                        }
                    }
                }
            }
        }

        public IList<Language> LanguageList { get; private set; }

        public string GetText(ViewGroup viewGroup, Localizer.SubGroup subGroup, string node)
        {
            string text;
            // Must match the keys built by LoadViewGroup and LoadSubList: group, subgroup, node
            // path names and language ID, concatenated without separators.
            string key = viewGroup.ToString() + subGroup.ToString() + node + m_Language.ID;
            switch (viewGroup)
            {
                case ViewGroup.Application : 
                    if (m_DictApplication != null)
                    {
                        if (m_DictApplication.TryGetValue(key, out text))
                            return TrimText(text);
                    }
                    break;
                case ViewGroup.Dialogs : 
                    if (m_DictDialogs != null)
                    {
                        if (m_DictDialogs.TryGetValue(key, out text))
                            return TrimText(text);
                    }
                    break;
                case ViewGroup.MainView : 
                    if (m_DictMainView != null)
                    {
                        if (m_DictMainView.TryGetValue(key, out text))
                            return TrimText(text);
                    }
                    break;
                case ViewGroup.TerminalView : 
                    if (m_DictTerminalView != null)
                    {
                        if (m_DictTerminalView.TryGetValue(key, out text))
                            return TrimText(text);
                    }
                    break;
            }

            // No localized text found: strip the language ID from the key
            // and return the key from its second last capital letter on.
            if (key.Length > 3)
            {
                key = key.Remove(key.Length - 2);//remove language i.e. EN,HU,ES
                int i;
                int count = 0;

                // For MainViewMenuFileEN, removing two characters gives MainViewMenuFile. Scanning
                // back, F is the first capital and the M of Menu the second, so MenuFile is
                // returned. Index 0 is never examined. With fewer than two capitals the whole
                // stripped key is returned, and keys of three characters or fewer are returned as
                // built.
                for (i = key.Length - 1; i > 0; i--)
                {
                    if (char.IsUpper(key[i]))
                    {
                        count++;

                        if (2 == count)
                        {
                            key = key.Remove(0, i);
                            break;
                        }
                    }
                }
            }

            return key;
        }

        // Trims the localized text and each of its lines,
        // dropping empty lines.
        private string TrimText(string value)
        {
            // For "  A \n\n  B " the result is "A\nB": the whole text is trimmed, then each line
            // is trimmed and blank lines are dropped. Trimming each line also removes a carriage
            // return before a line feed.
            string strResult = value.Trim();

            //look for line feed char
            if (strResult.Contains("\n"))
            {
                //split the string into substrings
                char[] separator = { '\n' };
                string[] substr;
                substr = strResult.Split(separator);

                //clear the input, we have the substrings
                strResult = string.Empty;

                //join the non-empty lines again with line feeds
                foreach (string s in substr)
                {
                    if (!string.IsNullOrWhiteSpace(s)) //if string was empty, skip
                    {
                        if (strResult.Length > 0)
                            strResult += "\n";

                        strResult += s.Trim();
                    }
                }
            }

            return strResult;
        }
    }
}
