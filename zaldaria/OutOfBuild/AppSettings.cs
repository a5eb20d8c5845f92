/*
 * Looks up values in the appSettings section of an XML config file; each GetSetting call reloads
 * the file from disk, so edits to it are seen on the next call.
 */
using System;
using System.Xml;
namespace zaldaria
{
	/// <summary>
	/// Summary description for AppSettings.
	/// </summary>
	public partial class AppSettings 
	{
		protected String _configFileName;

		public AppSettings()
		{
			InitializeConfigFile();
		}

		public String GetSetting(String key)
		{
			XmlDocument configDoc = new XmlDocument();
			configDoc.Load(_configFileName);
			String xmlKey = "/configuration/appSettings/add[@key=\""+key+"\"]";
			XmlNode matchingChild = configDoc.DocumentElement.SelectSingleNode(xmlKey);
			if(matchingChild != null)
			{
				XmlAttributeCollection attrs = matchingChild.Attributes;
				XmlNode valnode = attrs.GetNamedItem("value");
				String val = valnode.Value;
				return val;
			}
			else
			{
				// No add element has that key, so the caller gets null rather than an exception.
				return null;
			}
		}

		public String getConfigFileName()
		{
			return _configFileName;
		}
	}
}
