/*
 * Keeps string settings in an XML document: each key is a child element of a root element named by
 * rootName, and the value is that element's text. The document comes from the caller or from a
 * file that exists, or it starts with only an XML declaration. The root element is added on first
 * access and setting elements on first write. Changes stay in memory until Save writes the whole
 * document, to the constructor's path or to one given.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using X.CommLib.Office;

namespace X.CommLib.Miscellaneous
{
    public class XMLValuesCore
    {
        private readonly string _filePath;
        private readonly string _rootName;
        private readonly XmlDocument _xmlDocument;

        public XMLValuesCore(XmlDocument xmlDocument, string rootName)
        {
            _rootName = rootName;
            // A supplied document is used unchanged; only a null one is replaced with a new
            // document holding a declaration.
            if (xmlDocument == null)
            {
                _xmlDocument = new XmlDocument();
                InitXml();
            }
            else
            {
                _xmlDocument = xmlDocument;
            }
        }

        /// <summary>
        /// The empty path always leads to InitXml, so Save() without a path throws for documents
        /// made this way.
        /// </summary>
        public XMLValuesCore(string rootName) : this("", rootName) { }

        public XMLValuesCore(string filePath, string rootName)
        {
            _filePath = filePath;
            _rootName = rootName;
            _xmlDocument = new XmlDocument();
            // With no resolver, loading does not fetch external resources the file refers to.
            _xmlDocument.XmlResolver = null;

            // A missing file is not an error; the document starts fresh and a later Save() creates
            // the file.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                _xmlDocument.Load(filePath);
            }
            else
            {
                InitXml();
            }
        }

        public string this[string key]
        {
            get { return GetProperty(key); }
            set { AddProperty(key, value); }
        }

        public virtual void AddProperty(string key, string value)
        {
            XmlNode settingNode = CreateSettingPropertyNode(key);
            // InnerText escapes markup, so a value like "a<b>c" is stored as text and read back
            // unchanged.
            settingNode.InnerText = value;

            if (OnPropertyValueChangedEvent != null) OnPropertyValueChangedEvent(this, new PropertyValueChangedEventArgs(key));
        }

        public virtual string GetProperty(string key)
        {
            return GetProperty(key, null);
        }

        public virtual string GetProperty(string key, string defaultValue)
        {
            // Reading also creates the root element in memory if it is missing, though not a
            // setting element.
            XmlNode settingNode = GetSettingPropertyNode(key);
            if (settingNode == null)
            {
                return defaultValue;
            }

            return settingNode.InnerText;
        }

        public event EventHandler<PropertyValueChangedEventArgs> OnPropertyValueChangedEvent;

        public void Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                // An empty path, including the one from the rootName-only constructor, raises
                // FileNotFoundException.
                throw new FileNotFoundException(Properties.Resources.XMLValuesCore_Save_ProfilePathNotDefined);
            }

            string directoryName = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            // The given path is not remembered; Save() keeps using the constructor's path.
            _xmlDocument.Save(filePath);
        }

        public void Save()
        {
            Save(_filePath);
        }

        public override string ToString()
        {
            var sb = new StringBuilder(256);
            using (var textWriter = new StringWriter(sb))
            {
                _xmlDocument.Save(textWriter);
            }

            var s = sb.ToString();
            Contract.Ensures(s != null);
            return s;
        }

        private static void Test()
        {
            var core = new XMLValuesCore(@"C:\Users\devuser\Desktop\Settings.xml", "settings");
            core.OnPropertyValueChangedEvent += (sender, e) =>
            {
                
            };
            var value =
                "aldfjas<a href='test'>aaaad</a>fjasfd";

            core["testValue"] = value;
            core.Save();
        }

        private XmlNode CreateSettingPropertyNode(string key)
        {
            return TryGetSettingPropertyNode(key, true);
        }

        private XmlNode GetRootNode()
        {
            // rootName is an XPath evaluated from the document node, so it matches only a
            // top-level element with that name.
            XmlNode root = _xmlDocument.SelectSingleNode(_rootName);
            if (root == null)
            {
                root = _xmlDocument.CreateElement(_rootName);
                _xmlDocument.AppendChild(root);
            }

            return root;
        }

        private XmlNode GetSettingPropertyNode(string key)
        {
            return TryGetSettingPropertyNode(key);
        }

        private void InitXml()
        {
            // The declaration is appended before any root element, so it stays first in the
            // document.
            XmlNode xdeclaration = _xmlDocument.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);

            _xmlDocument.AppendChild(xdeclaration);
        }

        private XmlNode TryGetSettingPropertyNode(string key, bool create = false)
        {
            XmlNode rootNode = GetRootNode();
            // The key is used as an XPath, so a key like "a/b" reads a nested element. Creating an
            // element with that key fails, because CreateElement rejects names that are not valid
            // XML names.
            XmlNode settingNode = rootNode.SelectSingleNode(key);
            if (settingNode != null)
            {
                return settingNode;
            }

            if (!create)
            {
                return null;
            }

            settingNode = _xmlDocument.CreateElement(key);
            // New settings are appended after the existing ones.
            rootNode.AppendChild(settingNode);
            return settingNode;
        }
    }
}
