namespace com.telriren.modelframework.utils
{
	using System;
	using System.Resources;
	using System.Xml;

	/// <summary>
	/// The settings of an XML configuration file. Keys are XPath expressions evaluated
	/// against the root element, e.g. "//TEMPLATE_DIR_PATH" or "APP_VERSION".
	/// </summary>
	public class PropertyResourceBundle
	{
		private XmlElement root;

		private PropertyResourceBundle(XmlElement inRoot)
		{
			root = inRoot;
		}

		#region Methods

		// load the configuration file
		public static PropertyResourceBundle GetBundle(String inFilePath)
		{
			if(!System.IO.File.Exists(inFilePath))
			{
				throw new MissingManifestResourceException("Configuration file " + inFilePath + " cannot be found.");
			}

			XmlDocument theDocument = new XmlDocument();
			theDocument.Load(inFilePath);

			return new PropertyResourceBundle(theDocument.DocumentElement);
		}

		// the text of the node the key selects
		public virtual String GetString(String inKey)
		{
			XmlNode theNode = root.SelectSingleNode(inKey);

			if(theNode == null)
			{
				throw new MissingManifestResourceException("Key " + inKey + " cannot be found.");
			}

			return theNode.InnerText;
		}

		#endregion
	}
}
