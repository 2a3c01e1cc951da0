/*
 * Loads one XML document, reads and edits its nodes by XPath under a configurable root element,
 * and writes it back under the app's persistent data folder. Load first tries the file there and
 * falls back to a text asset under Resources/XML. Either success sets m_Success, which every read,
 * create and save method checks first, so nothing works until a load has succeeded. Save always
 * writes to the persistent path, so a document first read from an asset is written as a file that
 * the next Load finds. Failed reads log an error and return an empty string or a one-element array
 * holding an empty string.
 */
using UnityEngine;
using System.Xml;

namespace Airport2015.Gameplay
{
	public class myXML
	{
		private XmlDocument m_XmlDoc;
		private string m_XmlRootName;	
		
		private string m_Extension;
		private string m_Folder;
		
		/// <summary>
		/// Set only by a successful load and never cleared.
		/// </summary>
		private bool m_Success;
		private string m_Filename;
		
		public myXML()
		{
			m_XmlRootName = "xml";
			m_Extension = "xml";
			m_Folder = "/Datas/";
		}
		
		public void SetRootName(string rootname)
		{
			// Empty names, and names holding any character from the list in IsSpecialCharacter,
			// are ignored and the previous root is kept.
			if(rootname.Length == 0) return;
			if(IsSpecialCharacter(rootname)) return;
			
			m_XmlRootName = rootname;
		}
		
		public void SetExtension(string extension)
		{
			if(extension.Length == 0) return;
			
			m_Extension = extension;
		}
		
		public void SetFolder(string folder)
		{
			if(folder.Length > 0)
			{
				// The folder is wrapped in slashes, so "Save" becomes "/Save/" between
				// persistentDataPath and the filename.
				m_Folder = "/"+folder+"/";
			}
			else
			{
				m_Folder = string.Empty;
			}
		}
		
		private bool IsSpecialCharacter(string str)
		{
			for(int i = 0; i < str.Length; i++)
			{
				if(IsSpecialCharacter(str[i]))
				{
					return true;
				}
			}
			
			return false;
		}
		
		private bool IsSpecialCharacter(char c)
		{
			string specialCharacter = "/><\\,;=][|+!@#$%^&*()*";
			
			for(int i = 0; i < specialCharacter.Length; i++)
			{
				if(specialCharacter[i] == c)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public void Load(string filename)
		{
			Debug.Log ("Loading Xml : "+filename);
			string path = GetPath(filename);
			
			if(System.IO.File.Exists(path))
			{
				m_XmlDoc = new XmlDocument();
				// Clearing the resolver stops the document from fetching external resources such
				// as DTDs while parsing.
				m_XmlDoc.XmlResolver = null;
				m_XmlDoc.Load(path);
				m_Filename = filename;
				m_Success = true;
				
				Debug.Log("Loading Xml Success: "+filename);
			}
			else
			{	
				Debug.LogWarning("Loading Xml Failed ! "+filename+" not found ! Trying to load xml from asset");
				// A missing file only logs a warning; the asset under Resources/XML is tried next,
				// and that method sets m_Filename.
				LoadFromAsset(filename);
			}
		}
		
		public void LoadFromAsset(string filename)
		{
			m_Filename = filename;
			Debug.Log("Loading Xml from asset : "+filename);
			
			TextAsset xmlTextAsset = (TextAsset)Resources.Load("XML/"+filename, typeof(TextAsset));
			
			if(xmlTextAsset != null)
			{
				m_XmlDoc = new XmlDocument();
				m_XmlDoc.XmlResolver = null;
				m_XmlDoc.LoadXml(xmlTextAsset.text);	
				m_Success = true;
				
				Debug.Log("Loading Xml from asset Success: "+filename);	
			}
			else
			{
				Debug.LogError("Loading Xml from asset Failed ! "+filename+" not found !");	
			}
		}
		
		public XmlNode GetNode(string nodename)
		{
			if(m_Success)
			{
				// nodename is an XPath path relative to the root, so "a/b" reaches a grandchild of
				// the root element.
				XmlNode n = m_XmlDoc.SelectSingleNode(m_XmlRootName+"/"+nodename);
				
				if(n != null)
				{
					return n;
				}
			}
			
			return null;
		}
		
		public XmlNodeList GetNodeList(string nodename)
		{
			if(m_Success)
			{
				XmlNodeList nl = m_XmlDoc.SelectNodes(m_XmlRootName+"/"+nodename);
			
				if(nl != null)
				{
					return nl;	
				}
			}
			
			return null;
		}
		
		public string GetNodeValue(string nodename)
		{
			if(m_Success)
			{
				XmlNode n = GetNode(nodename);
				
				if(n != null)
				{
					// Returns the value of the node's first child; for <name>text</name> this is
					// "text".
					return n.FirstChild.Value;
				}
				else
				{
					Debug.LogError("Node <"+nodename+"> not found !");	
				}
			}
			
			return string.Empty;
		}
		
		public string GetNodeAttributes(string nodename, string attributename)
		{
			if(m_Success)
			{
				XmlNode n = GetNode(nodename);
				
				if(n != null)
				{
					if(n.Attributes[attributename] != null)
					{
						return n.Attributes[attributename].Value;
					}
					else
					{
						Debug.LogError("Node <"+nodename+">.Attributes["+attributename+"] not found !");	
					}
				}
				else
				{
					Debug.LogError("Node <"+nodename+"> not found !");	
				}
			}
			
			return string.Empty;
		}
		
		public string[] GetNodesValues(string nodename)
		{	
			if(m_Success)
			{
				XmlNodeList nl = GetNodeList(nodename);
				
				if((nl != null) && (nl.Count > 0))
				{
					string[] tempStr = new string[nl.Count];	
					
					for(int i = 0; i < nl.Count; i++)
					{
						tempStr[i] = nl.Item(i).FirstChild.Value;
					}
					
					return tempStr;
				}
				else
				{
					Debug.LogError("Node <"+nodename+"> not found !");	
				}
			}
			
			// Failure yields one empty entry rather than an empty array, so callers always get a
			// length of at least 1.
			string[] r = {string.Empty};
			return r;
		}
		
		public string[] GetNodesAttributes(string nodename, string attributename)
		{	
			if(m_Success)
			{
				XmlNodeList nl = GetNodeList(nodename);
				
				if(nl != null && nl.Count > 0)
				{
					string[] tempStr = new string[nl.Count];	
					
					for(int i = 0; i < nl.Count; i++)
					{
						if(nl.Item(i).Attributes[attributename] != null)
						{
							tempStr[i] = nl.Item(i).Attributes[attributename].Value;
						}
						else
						{
							// A missing attribute keeps its slot with an empty string, so indexes
							// still match the node list.
							tempStr[i] = string.Empty;
							Debug.LogWarning("Node <"+nodename+">["+i+"].Attributes["+attributename+"] not found");
						}
					}
					
					return tempStr;
				}
				else
				{
					Debug.LogError("Node <"+nodename+"> not found !");	
				}
			}
			
			string[] s = {string.Empty};
			return s;
		}
		
		private XmlNode CreateNode(string nodename, string nodevalue, XmlNodeType type)
		{
			if(m_Success)
			{		
				XmlNode node = m_XmlDoc.CreateNode(type, nodename, null);
				node.InnerText = nodevalue;
				return node;
			}
			
			return null;
		}
		
		public void CreateNode(string nodename, string nodevalue, string attributesname, string attributes)
		{
			if(m_Success)
			{
			XmlNode node = CreateNode(nodename, nodevalue, XmlNodeType.Element);
			
			CreateAttributes(node, attributesname, attributes);
			
			m_XmlDoc.DocumentElement.AppendChild(node);	
			}
		}
		
		public void CreateNode(string nodename, string nodevalue, string[] attributesname, string[] attributes)
		{
			if(m_Success)
			{		
				XmlNode node = CreateNode(nodename, nodevalue, XmlNodeType.Element);
				
				// Names and values are paired by index up to the shorter array; extra entries are
				// dropped.
				for(int i = 0; i < attributesname.Length && i < attributes.Length; i++)
				{
					CreateAttributes(node, attributesname[i], attributes[i]);	
				}
				
				m_XmlDoc.DocumentElement.AppendChild(node);	
			}
		}
		
		public void CreateAttributes(XmlNode node, string attributesname, string attributes)
		{
			if(m_Success && (node != null))
			{	
				// The attribute node made by CreateNode gets its value from InnerText, and
				// SetNamedItem replaces any existing attribute of the same name.
				XmlNode type = CreateNode(attributesname, attributes, XmlNodeType.Attribute);
				
				node.Attributes.SetNamedItem(type);
			}
		}
		
		public void SetNodeValue(string nodename, string nodevalue)
		{
			if(m_Success)
			{
				XmlNode node = GetNode(nodename);
					
				if(node != null)
				{
					node.FirstChild.Value = nodevalue;
				}
			}
		}
		
		public void SetNodeListValue(string nodename, string[] nodevalue)
		{		
			if(m_Success)
			{
				XmlNodeList nodeList = GetNodeList(nodename);
				
				if(nodeList != null)
				{
					// nodevalue needs at least as many entries as there are matching nodes, or
					// indexing it throws.
					for(int i = 0; i < nodeList.Count; i++)
					{
						nodeList.Item(i).FirstChild.Value = nodevalue[i];
					}
				}
			}
		}
		
		public void Save()
		{
			if(m_Success)
			{
				m_XmlDoc.Save(GetPath(m_Filename));
			}
		}

		private string GetPath(string filename)
		{
			return DEFAULT_DATA_PATH + filename + "." + m_Extension;
		}

		public string DEFAULT_DATA_PATH
		{
			get
			{
				string path = Application.persistentDataPath + m_Folder;
				
				// The getter creates the folder if it is missing, so Save can write even before
				// any file exists there.
				if(!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
				
				return Application.persistentDataPath + m_Folder;
			}
		}
	}
}
