/*
 * Looks up string settings in the current application domain's configuration file. The constructor
 * stores the file's path, and each GetSetting call reloads the XML and searches the add elements
 * under configuration/appSettings by their key attribute.
 */
using System;
using System.Xml;

namespace zaldaria {
	public partial class AppSettings {
		protected String _configFileName;

		public AppSettings() {
			InitializeConfigFile();
		}

		public String GetSetting(String key) {
			XmlNode node = null;
			XmlDocument doc = new XmlDocument();
			doc.Load(_configFileName);

			XmlNodeList nodes = doc.DocumentElement.SelectNodes("/configuration/appSettings/add");
			foreach (XmlNode candidate in nodes) {
				XmlNode keyAttr = candidate.Attributes.GetNamedItem("key");
				// Keys are compared exactly and are case-sensitive, and the first matching element
				// wins, so later duplicates are ignored.
				if (keyAttr != null && keyAttr.Value == key) {
					node = candidate;
					break;
				}
			}

			return node == null ? null : node.Attributes.GetNamedItem("value").Value;
		}

		public String getConfigFileName() { return _configFileName; }

		protected void InitializeConfigFile() {
			_configFileName = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
		}
	};

}
