/*
 * Keeps the game's saved documents. A document is a named list of records, stored as one JSON
 * file in the application's data folder; a record is one PersistantObject's key/value table.
 * Select, Insert and Delete work on the documents in memory (read from their file on first use)
 * and PersistDocument writes one document back. Every access is locked, because Persist may run
 * on a worker thread while the main thread works on the same documents.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class PersistenceManager
{
	/// <summary>
	/// A stored object: a key/value table. Values are strings, bools, numbers, nested Hashtables
	/// and lists.
	/// </summary>
	public class PersistantObject
	{
		private Hashtable table = new Hashtable();

		internal Hashtable Table { get { return table; } }

		// Overwrites the value of an existing key.
		public void Add(string key, object value)
		{
			lock (table.SyncRoot) {
				table[key] = value;
			}
		}

		// Null for a missing key.
		public object Get(string key)
		{
			lock (table.SyncRoot) {
				return table[key];
			}
		}

		public virtual void Persist()
		{
		}

		public virtual List<PersistantObject> GetList()
		{
			return new List<PersistantObject>();
		}

		public virtual void Delete()
		{
		}
	}

	private static PersistenceManager instance;
	// Shared by every instance, so a reset waits for a write still running on another thread.
	private static readonly object syncRoot = new object();

	private string dataPath;
	private Dictionary<string, List<Hashtable>> documents = new Dictionary<string, List<Hashtable>>();

	private PersistenceManager()
	{
		// The engine's data path may only be read on the main thread.
		dataPath = Application.persistentDataPath;
	}

	public static PersistenceManager GetInstance()
	{
		lock (syncRoot) {
			if (instance == null) {
				instance = new PersistenceManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Drops the documents held in memory, so the next use reads them from storage again. Called
	/// on the main thread, which also takes the data path again.
	/// </summary>
	public static void ResetPersistenceManager()
	{
		lock (syncRoot) {
			instance = new PersistenceManager();
		}
	}

	/// <summary>
	/// Copies of the records the predicate matches (every record with a null predicate); an empty
	/// list when none does.
	/// </summary>
	public List<PersistantObject> Select(string fileName, Func<Hashtable, bool> predicate)
	{
		List<PersistantObject> found = new List<PersistantObject>();
		lock (syncRoot) {
			foreach (Hashtable record in GetDocument(fileName)) {
				if (predicate == null || predicate(record)) {
					PersistantObject obj = new PersistantObject();
					foreach (DictionaryEntry entry in record) {
						obj.Table[entry.Key] = CopyValue(entry.Value);
					}
					found.Add(obj);
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Puts a copy of the object's table in place of the records the predicate matches, or adds
	/// it when none does. Does not write the document.
	/// </summary>
	public void Insert(string fileName, PersistantObject obj, Func<Hashtable, bool> predicate)
	{
		Hashtable record;
		lock (obj.Table.SyncRoot) {
			record = (Hashtable)CopyValue(obj.Table);
		}

		lock (syncRoot) {
			List<Hashtable> document = GetDocument(fileName);
			int position = -1;
			for (int i = document.Count - 1; i >= 0; i--) {
				if (predicate == null || predicate(document[i])) {
					document.RemoveAt(i);
					position = i;
				}
			}
			if (position < 0) {
				document.Add(record);
			} else {
				document.Insert(position, record);
			}
		}
	}

	/// <summary>
	/// Removes the records the predicate matches. Does not write the document.
	/// </summary>
	public void Delete(string fileName, Func<Hashtable, bool> predicate)
	{
		lock (syncRoot) {
			GetDocument(fileName).RemoveAll((Hashtable record) => {
				return predicate == null || predicate(record);
			});
		}
	}

	/// <summary>
	/// Writes the document to its file in the data folder.
	/// </summary>
	public void PersistDocument(string fileName)
	{
		lock (syncRoot) {
			List<Hashtable> document = GetDocument(fileName);
			using (MemoryStream stream = new MemoryStream()) {
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
					WriteValue(writer, document);
				}
				Directory.CreateDirectory(dataPath);
				File.WriteAllBytes(GetFilePath(fileName), stream.ToArray());
			}
		}
	}

	private string GetFilePath(string fileName)
	{
		return Path.Combine(dataPath, fileName + ".json");
	}

	// The document in memory, read from its file the first time (empty when there is none).
	private List<Hashtable> GetDocument(string fileName)
	{
		List<Hashtable> document;
		if (!documents.TryGetValue(fileName, out document)) {
			document = new List<Hashtable>();
			string path = GetFilePath(fileName);
			if (File.Exists(path)) {
				using (JsonDocument json = JsonDocument.Parse(File.ReadAllBytes(path))) {
					foreach (JsonElement element in json.RootElement.EnumerateArray()) {
						document.Add((Hashtable)ReadValue(element));
					}
				}
			}
			documents[fileName] = document;
		}
		return document;
	}

	// Deep copy of tables and lists; other values are immutable and kept as they are.
	private static object CopyValue(object value)
	{
		if (value is IDictionary) {
			Hashtable copy = new Hashtable();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				copy[entry.Key] = CopyValue(entry.Value);
			}
			return copy;
		}
		if (value is IList) {
			ArrayList copy = new ArrayList();
			foreach (object item in (IList)value) {
				copy.Add(CopyValue(item));
			}
			return copy;
		}
		return value;
	}

	private static void WriteValue(Utf8JsonWriter writer, object value)
	{
		if (value == null) {
			writer.WriteNullValue();
		} else if (value is string) {
			writer.WriteStringValue((string)value);
		} else if (value is bool) {
			writer.WriteBooleanValue((bool)value);
		} else if (value is Enum) {
			writer.WriteNumberValue(Convert.ToInt64(value));
		} else if (value is float || value is double || value is decimal) {
			writer.WriteNumberValue(Convert.ToDouble(value));
		} else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.UInt64) {
			writer.WriteNumberValue(Convert.ToInt64(value));
		} else if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(entry.Key.ToString());
				WriteValue(writer, entry.Value);
			}
			writer.WriteEndObject();
		} else if (value is IEnumerable) {
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value) {
				WriteValue(writer, item);
			}
			writer.WriteEndArray();
		} else {
			writer.WriteStringValue(value.ToString());
		}
	}

	// Objects come back as Hashtables, arrays as ArrayLists, whole numbers as int (long when
	// too big) and other numbers as double.
	private static object ReadValue(JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject()) {
				table[property.Name] = ReadValue(property.Value);
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(ReadValue(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		case JsonValueKind.Number:
			int intValue;
			long longValue;
			if (element.TryGetInt32(out intValue)) {
				return intValue;
			}
			if (element.TryGetInt64(out longValue)) {
				return longValue;
			}
			return element.GetDouble();
		default:
			return null;
		}
	}
}
