using System;
using System.Xml;
using System.Windows;

namespace GalleNia
{
    /// <summary>
    /// Holds one settings XmlDocument. Getters look up an XPath and return the default when the
    /// node is missing or unparsable. Setters create the missing path first and skip writing when
    /// the path does not fit the root element.
    /// </summary>
    public class SettingsBase
    {
        /*
         * ctor
         */
        public SettingsBase()
        {
            // create empty settings XmlDocument
            m_XmlDoc = new XmlDocument();
        }

        /*
         * Load settings XML data from file
         */
        public virtual bool Load(string configPath, bool showErrMsg)
        {
            // Load errors are not thrown. With showErrMsg false they stay silent, and the result
            // depends only on whether the document has content afterwards.
            try
            {
                m_XmlDoc.Load(configPath);
            }
            catch (Exception e)
            {
                if (showErrMsg)
                {
                    MessageBox.Show(e.Message, Properties.Resources.APP_TITLE);
                }
            }
            // No content means nothing was loaded. An XML declaration is added so a later Save
            // writes a well-formed header, and false tells the caller that defaults apply.
            if (m_XmlDoc.FirstChild == null)
            {
                // If no loading was done, create an empty document
                var declareXml = m_XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                m_XmlDoc.AppendChild(declareXml);
                return false;
            }
            return true;
        }

        /*
         * Save settings XML data to file
         */
        public virtual void Save(string configPath)
        {
            try
            {
                // A failed save is only shown to the user; the caller cannot detect it.
                m_XmlDoc.Save(configPath);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.APP_TITLE);
            }
        }

        /*
         * Create XML node for given path e.g. /parentTag/myTag/... 
         * according to paths that already exist in document
         * and insert text
         */
        protected XmlNode GetNewXmlNode(string xPath)
        {
            // The first non-empty segment must name the root element. With no root it becomes the
            // root; with a different root the path is rejected with null. Each further segment
            // reuses the first matching child or appends one. Example: "DOCUMENT/OPTIONS/X" on an
            // empty document builds DOCUMENT, OPTIONS and X and returns X. An empty path returns
            // null.
            XmlNode parent = null;
            XmlNode node = null;
            // names of tags are delimited by '/'
            string[] names = xPath.Split('/');
            // we iterate through pathes
            foreach (string item in names)
            {
                // if item is not an empty string we handle it (multiple '//' are resulting in empty strings)
                if (item.Length > 0)
                {
                    if (parent == null)
                    {
                        // first iteration
                        parent = m_XmlDoc.DocumentElement;
                        if (parent == null)
                        {
                            // create new document element
                            parent = m_XmlDoc.AppendChild(m_XmlDoc.CreateElement(item));
                        }
                        else if (parent.Name != item)
                        {
                            // different document element - not compatible - so return
                            return null;
                        }
                    }
                    else
                    {
                        // Each segment is evaluated as an XPath expression relative to the current
                        // node; of duplicate children only the first is used.
                        node = parent.SelectSingleNode(item);
                        if (node == null)
                        {
                            //create node since not found
                            node = parent.AppendChild(m_XmlDoc.CreateElement(item));
                        }
                        parent = node;
                    }
                }
            }
            return parent;
        }

        /*
         * Find XML node specified by path
         */
        protected XmlNode GetXmlNode(string path)
        {
            return m_XmlDoc.SelectSingleNode(path);
        }

        /*
         * Remove XML node specified by path
         */
        protected void RemoveXmlNode(string path)
        {
            XmlNode node = m_XmlDoc.SelectSingleNode(path);
            if (node != null)
            {
                // RemoveAll drops children and attributes but keeps the node itself, so later
                // getters find an empty node. A string getter then returns "" rather than its
                // default, while the bool and integer getters fall back to their defaults.
                node.RemoveAll();
            }
        }

        /* 
         * helper: get boolean value from Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/IS_CONNECTED"
         */
        protected bool GetBooleanValue(string nodeName, bool defaultValue)
        {
            bool bVal;
            // it is possible that the XML doc is not complete because of older version
            // we need to substitute missing nodes (or all) with the default value
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            // The text is trimmed and parsed without regard to case, so " true " and "TRUE" both
            // read as true; anything else yields the default.
            if ((node == null) || !bool.TryParse(node.InnerText.Trim(), out bVal))
            {
                bVal = defaultValue;
            }

            return bVal;
        }

        /*
         * helper: set boolean value in Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/IS_CONNECTED"
         */
        protected void SetBooleanValue(string nodeName, bool value)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                // Written as "True" or "False", which the getter reads back.
                node.InnerText = value.ToString();
            }
        }

        /*
         * helper: set double value in Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/PLAYBACK_SPEED"
         */
        protected void SetDoubleValue(string nodeName, double value, int precision)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                node.InnerText = NumFormat.FormatDouble(value, precision); 
            }
        }

        /*
        * helper: get double value from Xml
        * nodeName is delimited by '/' e.g. "DOCUMENT/S/ELECTRIC/MA/BRAKE_DIFFERENTIAL"
        */
        protected double GetDoubleValue(string nodeName, double defaultValue)
        {
            double dVal = defaultValue;
            // it is possible that the XML doc is not complete because of older version
            // we need to substitute missing nodes (or all) with the default value
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            // As in the other getters, a missing node or empty or unparsable text yields the
            // default; the text is read with NumFormat's invariant provider.
            if ((node == null) || !double.TryParse(node.InnerText, System.Globalization.NumberStyles.Any, NumFormat.NumFmtProvider, out dVal))
            {
                dVal = defaultValue;
            }
            return dVal;
        }

        /*
        * helper: get char value from Xml
        * nodeName is delimited by '/' e.g. "DOCUMENT/S/ELECTRIC/MA/BRAKE_DIFFERENTIAL"
        */
        protected char GetCharValue(string nodeName, char defaultValue)
        {
            char cVal = defaultValue;
            // it is possible that the XML doc is not complete because of older version
            // we need to substitute missing nodes (or all) with the default value
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            // The text is not trimmed and only its first character is kept, so "ab" reads as 'a'
            // and " a" as a space. Empty text yields the default.
            if ((node != null) && (node.InnerText.Length > 0))
            {
                cVal = node.InnerText[0];
            }

            return cVal;
        }

        /*
         * helper: set char value into Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/S/ELECTRIC/MA/BRAKE_DIFFERENTIAL"
         */
        protected void SetCharValue(string nodeName, char value)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                node.InnerText = value.ToString();
            }
        }

        /*
         * helper: get string value from Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/S/ELECTRIC/MA/HOLD_BRAKE_ON_TIME"
         */
        protected string GetStringValue(string nodeName, string defaultValue)
        {
            string sVal = defaultValue;
            // it is possible that the XML doc is not complete because of older version
            // we need to substitute missing nodes (or all) with the default value
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            if (node != null)
            {
                // take text from node
                sVal = node.InnerText.Trim();

                // reduce multiple spaces to a single one
                while (sVal.IndexOf("  ") > 0) sVal = sVal.Replace("  ", " ");
                if (sVal.IndexOf('\n') > 0) sVal = sVal.Replace("\n ", "\n");
            }

            return sVal;
        }

        /*
         * helper: set string value into Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/S/ELECTRIC/MA/HOLD_BRAKE_ON_TIME"
         */
        protected void SetStringValue(string nodeName, string value)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                // Null is stored as an empty string, and surrounding whitespace is trimmed.
                node.InnerText = value == null ? string.Empty : value.Trim();
            }
        }

        /*
        * helper: get guint16 value from Xml
        * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/ELECTRIC/MA/LS_BRAKE_ON"
        */
        protected UInt16 GetUInt16Value(string nodeName, UInt16 defaultValue)
        {
            UInt16 iVal;
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            // Out-of-range or negative text, e.g. "70000" or "-1", yields the default rather than
            // an error.
            if ((node == null) || !UInt16.TryParse(node.InnerText, out iVal))
            {
                iVal = defaultValue;
            }

            return iVal;
        }

        /*
         * helper: set guint16 value into Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/ELECTRIC/MA/LS_BRAKE_ON"
         */
        protected void SetUInt16Value(string nodeName, UInt16 value)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                node.InnerText = value.ToString();
            }
        }

        /*
        * helper: get guint32 value from Xml
        * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/HOLD_BRAKE_ON_TIME"
        */
        protected UInt32 GetUInt32Value(string nodeName, UInt32 defaultValue)
        {
            UInt32 iVal;
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            // Same rules for the UInt32 range, up to 4294967295.
            if ((node == null) || !UInt32.TryParse(node.InnerText, out iVal))
            {
                iVal = defaultValue;
            }

            return iVal;
        }

        /*
         * helper: set guint32 value into Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/HOLD_BRAKE_ON_TIME"
         */
        protected void SetUInt32Value(string nodeName, UInt32 value)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                node.InnerText = value.ToString();
            }
        }

        /*
        * helper: get int value from Xml
        * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/HOLD_BRAKE_ON_TIME"
        */
        protected int GetIntValue(string nodeName, int defaultValue)
        {
            int iVal;
            XmlNode node = m_XmlDoc.SelectSingleNode(nodeName);
            // Text outside the int range also yields the default.
            if ((node == null) || !int.TryParse(node.InnerText, out iVal))
            {
                iVal = defaultValue;
            }

            return iVal;
        }

        /*
         * helper: set int value into Xml
         * nodeName is delimited by '/' e.g. "DOCUMENT/SETTINGS/OPTIONS/HOLD_BRAKE_ON_TIME"
         */
        protected void SetIntValue(string nodeName, int value)
        {
            XmlNode node = GetNewXmlNode(nodeName);
            if (node != null)
            {
                node.InnerText = value.ToString();
            }
        }

        // settings complete XML Document object
        protected XmlDocument m_XmlDoc;
    }
}
