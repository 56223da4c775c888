/*
 * Builds a name-to-text table for one language from an XML document whose root holds one element
 * per language, each with child entries carrying a name attribute. The source is a Resources asset
 * or a supplied XML string. getString reads from that table.
 */
using System.Collections;
using System.Xml;
using System.IO;
using UnityEngine;

public class Lang  
{
	private Hashtable Strings;

	public Lang(string path, string language, bool web = false){
		if (!web)
			this.setLanguage (path, language);
		else
			this.setLanguageWeb (path, language);
	}
	public void setLanguage(string path, string language)
	{
		TextAsset xmlWordsTextAsset = (TextAsset)Resources.Load(string.Format("XML/{0}",path));
		XmlDocument xmlWordsDocument = new XmlDocument ();
		xmlWordsDocument.LoadXml( xmlWordsTextAsset.text );
		Strings = new Hashtable ();
		// The indexer returns the root's first child element named after the language. If no such
		// child exists, the table stays empty and every lookup returns an empty string. A repeated
		// name attribute makes Hashtable.Add throw.
		XmlElement root = (XmlElement)xmlWordsDocument.DocumentElement[language];
		if (root != null)
		{
			IEnumerator elemEnum = root.GetEnumerator();
			while (elemEnum.MoveNext())
			{
				XmlElement langElement = (XmlElement)elemEnum.Current;
				Strings.Add (langElement.GetAttribute ("name"), langElement.InnerText);
			}
		}
	}
	public void setLanguageWeb(string xmlText, string language){
		XmlDocument xmlWordsDocument = new XmlDocument ();
		// With no resolver, the document loads without fetching external DTDs or entities.
		xmlWordsDocument.XmlResolver = null;
		xmlWordsDocument.Load (new StringReader(xmlText));
		Strings = new Hashtable ();
		XmlElement root = (XmlElement)xmlWordsDocument.DocumentElement[language];
		if (root != null)
		{
			IEnumerator elemEnum = root.GetEnumerator();
			while (elemEnum.MoveNext())
			{
				XmlElement langElement = (XmlElement)elemEnum.Current;
				Strings.Add (langElement.GetAttribute ("name"), langElement.InnerText);
			}
		}
	}

	public string getString(string name)
	{
		if(!Strings.ContainsKey(name))
			return string.Empty;
		return (string)Strings[name];
	}
}
