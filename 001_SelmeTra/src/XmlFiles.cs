/*
 * Wraps an XML document loaded from a file at construction and adds XPath lookups. FindNode
 * returns null when nothing matches. GetNodeValue and GetNodeList dereference the match directly,
 * so they throw when nothing matches.
 */
using System.Xml;

namespace SelmeTra
{
    public class XmlFiles : XmlDocument
    {

        private string _xmlFileName="";
        public string XmlFileName
        {
            get
            {
                return _xmlFileName;
            }
            set
            {
                _xmlFileName=value;
            }
        }


        public XmlFiles(string xmlFile)
        {
            XmlFileName=xmlFile;
            // Load throws if the file is missing or is not well-formed XML.
            Load(xmlFile);
        }


        public System.Xml.XmlNode FindNode(string xPath)
        {
            return SelectSingleNode(xPath);
        }


        public string GetNodeValue(string xPath)
        {
            XmlNode xmlNode = SelectSingleNode(xPath);
            return xmlNode.InnerText;
        }

        public XmlNodeList GetNodeList(string xPath)
        {
            return SelectSingleNode(xPath).ChildNodes;
        }

    }
}
