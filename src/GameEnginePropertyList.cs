/*
 * Stores string-keyed values in nested dictionaries and reads and writes them as XML property list
 * text. Reads go through GetValueForPath, which walks the path one dict at a time and returns the
 * default on any missing step. Writes go through SetValueForPath, which creates the missing
 * levels. The typed getters convert the stored value with the invariant culture. LoadFromString
 * clears the list and then parses into it. SaveToString writes the whole list back as a dict
 * inside a plist element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Key/value store kept as an XML property list (dict, array, string, integer, real, true/false,
/// date, data). A dict value is a GameEnginePropertyList, an array an ArrayList. Keys may be paths
/// such as "Newsfeed/Pacing", which walk nested dicts.
/// </summary>
public class GameEnginePropertyList
{
	/// <summary>
	/// Entries of this level only; a nested level is another GameEnginePropertyList stored as a
	/// value here.
	/// </summary>
	Dictionary<string, object> dict = new Dictionary<string, object>();

	public GameEnginePropertyList()
	{
	}

	public object GetValueForPath(string path, object defaultValue = null)
	{
		GameEnginePropertyList list = this;
		string[] keys = path.Split('/');
		// For "Newsfeed/Pacing" the loop runs once and moves into the Newsfeed dict, where Pacing
		// is then looked up; if Newsfeed is missing or is not a dict, defaultValue is returned.
		for (int i = 0; i < keys.Length - 1; i++)
		{
			object next;
			if (!list.dict.TryGetValue(keys[i], out next))
				return defaultValue;
			list = next as GameEnginePropertyList;
			if (list == null)
				return defaultValue;
		}

		object value;
		// A stored null counts as absent, so ContainsKey and every getter treat it like a missing
		// key.
		if (!list.dict.TryGetValue(keys[keys.Length - 1], out value) || value == null)
			return defaultValue;
		return value;
	}

	void SetValueForPath(string path, object value)
	{
		GameEnginePropertyList list = this;
		string[] keys = path.Split('/');
		for (int i = 0; i < keys.Length - 1; i++)
		{
			object next;
			list.dict.TryGetValue(keys[i], out next);
			GameEnginePropertyList sub = next as GameEnginePropertyList;
			// A missing step, or one holding a non-dict value such as a string, is replaced by a
			// new empty dict, and the old value is lost.
			if (sub == null)
			{
				sub = new GameEnginePropertyList();
				list.dict[keys[i]] = sub;
			}
			list = sub;
		}
		list.dict[keys[keys.Length - 1]] = value;
	}

	public bool ContainsKey(string key)
	{
		return GetValueForPath(key) != null;
	}

	public string getString(string key, string def = null)
	{
		object value = GetValueForPath(key);
		return value == null ? def : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public int getInt(string key, int def = 0)
	{
		object value = GetValueForPath(key);
		// Convert rounds a real to the nearest even integer, so 2.5 gives 2, and a long outside
		// the int range throws OverflowException.
		return value == null ? def : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public float getFloat(string key, float def = 0)
	{
		object value = GetValueForPath(key);
		return value == null ? def : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	public bool getBool(string key, bool def = false)
	{
		object value = GetValueForPath(key);
		return value == null ? def : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
	}

	public DateTime getDate(string key, DateTime def)
	{
		object value = GetValueForPath(key);
		return value == null ? def : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
	}

	public void setString(string key, string v)
	{
		SetValueForPath(key, v);
	}

	public void setInt(string key, int v)
	{
		SetValueForPath(key, v);
	}

	public void addInt(string key, int value)
	{
		// A missing key counts as 0, so addInt("Wins", 3) on an empty list stores 3.
		setInt(key, getInt(key, 0) + value);
	}

	public void setBool(string key, bool v)
	{
		SetValueForPath(key, v);
	}

	public void setDate(string key, DateTime v)
	{
		SetValueForPath(key, v);
	}

	// Loading

	public void LoadFromString(string text)
	{
		// Cleared first, so a failed parse leaves the list empty rather than holding the old
		// entries.
		dict.Clear();
		try
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			XmlReaderSettings settings = new XmlReaderSettings();
			// The doctype that SaveToString writes is skipped, and no external resource is fetched
			// while reading.
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
			{
				document.Load(reader);
			}

			XmlElement root = document.DocumentElement;
			// Accepts a plist root that wraps the dict, or a bare dict root; any other root leaves
			// the list empty.
			XmlElement rootDict = root != null && root.Name == "plist" ? FirstElement(root) : root;
			if (rootDict != null && rootDict.Name == "dict")
				ReadDict(rootDict, this);
		}
		catch (XmlException e)
		{
			Debug.Log("GameEnginePropertyList: failed to parse property list, " + e.Message);
		}
	}

	// The file is a plain property list; the secret is not applied to it.
	public void LoadFromFile(string path, string secret)
	{
		// Clearing before the existence check means a missing file also leaves the list empty.
		dict.Clear();
		if (!File.Exists(path))
			return;
		LoadFromString(File.ReadAllText(path, Encoding.UTF8));
	}

	static XmlElement FirstElement(XmlNode node)
	{
		foreach (XmlNode child in node.ChildNodes)
		{
			if (child is XmlElement)
				return (XmlElement)child;
		}
		return null;
	}

	static void ReadDict(XmlElement element, GameEnginePropertyList list)
	{
		string key = null;
		foreach (XmlNode child in element.ChildNodes)
		{
			XmlElement e = child as XmlElement;
			if (e == null)
				continue;
			// Keys and values alternate: a value without a pending key is skipped, a second key
			// before any value replaces the first, and a repeated key keeps its later value.
			if (e.Name == "key")
			{
				key = e.InnerText;
			}
			else if (key != null)
			{
				list.dict[key] = ReadValue(e);
				key = null;
			}
		}
	}

	static object ReadValue(XmlElement e)
	{
		switch (e.Name)
		{
		case "dict":
			GameEnginePropertyList list = new GameEnginePropertyList();
			ReadDict(e, list);
			return list;
		case "array":
			ArrayList array = new ArrayList();
			foreach (XmlNode child in e.ChildNodes)
			{
				if (child is XmlElement)
					array.Add(ReadValue((XmlElement)child));
			}
			return array;
		case "integer":
			// Parsed as a long and narrowed only when it fits, so 5000000000 stays a long while 42
			// becomes an int.
			long l = long.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture);
			if (l >= int.MinValue && l <= int.MaxValue)
				return (int)l;
			return l;
		case "real":
			return double.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture);
		case "true":
			return true;
		case "false":
			return false;
		case "date":
			// Read as UTC and returned in local time; WriteValue converts back to UTC, so the
			// instant survives a round trip.
			return DateTime.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
		case "data":
			return Convert.FromBase64String(e.InnerText.Trim());
		default:
			// The string tag and any unknown tag both give the element's text.
			return e.InnerText;
		}
	}

	// Saving

	string SaveToString()
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.IndentChars = "\t";
		// Without a byte order mark, the returned string does not begin with a stray BOM
		// character.
		settings.Encoding = new UTF8Encoding(false);

		using (MemoryStream stream = new MemoryStream())
		{
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
				writer.WriteStartElement("plist");
				writer.WriteAttributeString("version", "1.0");
				WriteValue(writer, this);
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	// The file is a plain property list; the secret is not applied to it.
	public void SaveToFile(string path, string secret)
	{
		GameEngineStorage.WriteToFileAtomically(path, Encoding.UTF8.GetBytes(SaveToString()));
	}

	static void WriteValue(XmlWriter writer, object value)
	{
		if (value is GameEnginePropertyList)
		{
			writer.WriteStartElement("dict");
			foreach (KeyValuePair<string, object> pair in ((GameEnginePropertyList)value).dict)
			{
				writer.WriteElementString("key", pair.Key);
				WriteValue(writer, pair.Value);
			}
			writer.WriteEndElement();
		}
		else if (value is string)
		{
			writer.WriteElementString("string", (string)value);
		}
		else if (value is bool)
		{
			writer.WriteStartElement((bool)value ? "true" : "false");
			writer.WriteEndElement();
		}
		else if (value is int || value is long)
		{
			writer.WriteElementString("integer", Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else if (value is float || value is double)
		{
			// The "R" format keeps full precision; a float is widened to double here and comes
			// back as a double.
			writer.WriteElementString("real", Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is DateTime)
		{
			// Only whole seconds are written, so any fractional part of the time is lost.
			writer.WriteElementString("date", ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
		}
		else if (value is byte[])
		{
			writer.WriteElementString("data", Convert.ToBase64String((byte[])value));
		}
		else if (value is IList)
		{
			writer.WriteStartElement("array");
			foreach (object item in (IList)value)
				WriteValue(writer, item);
			writer.WriteEndElement();
		}
	}
}
