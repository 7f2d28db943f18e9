/*
 * Holds localized strings loaded once from a JSON text asset and serves them by key, with optional
 * word wrapping and substring grouping. Until initialize succeeds, getText returns the key
 * prefixed with "!" and getTextArray returns null. The asset holds a "Lang" array whose entries
 * carry a "key" field plus one field per language, and only the column named by lang is kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Lang {
    private static TextAsset langFile;
    private static Dictionary<string, string> langDictionary;
    private static Dictionary<string, string[]> arrayMsgDictionary;

    private static string language = string.Empty;

    public static string getText(string key,int size) {
        // A key that is missing, or stored with a null value, is wrapped as "!key" instead.
        string text = lines("!" + key, size);
        if (langDictionary != null && langDictionary.ContainsKey(key) && langDictionary[key] != null)
        {
            text = lines(langDictionary[key], size);
        }
        return text;
    }
        
    /// <summary>
    /// Greedy wrap on single spaces: each word costs its length plus one against the width size,
    /// and a word whose cost reaches the remaining width starts a new line first. With size 10, "aa
    /// bbbb cccc" becomes "aa bbbb \ncccc "; every word keeps a trailing space, and a first word
    /// costing size or more yields a leading newline.
    /// </summary>
    private static string lines(string word, int size) {
        char[] splitter = { ' ' };
        string result = string.Empty;
        string[] splits = word.Split(splitter);

        int length = size;
        for (int i = 0; i < splits.Length; ++i) {
            // A standalone "\n" token forces a break and resets the width.
            if(splits[i].Equals("\n"))
            {
                length = size;
                result += "\n";
                continue;
            }
            if (1 + splits[i].Length >= length)
            {
                length = size;
                result += "\n";
            }
            result += (splits[i] + " ");
            length -= (1 + splits[i].Length);
        }
        return result;
    }
    public static string getText(string key) {
        string text = "!" + key;
        if (langDictionary != null && langDictionary.ContainsKey(key)) {
            // Unlike the wrapped overload, a key stored with a null value returns null here.
            text = langDictionary[key];
        }
        return text;
    }
    public static string[] getTextArray(string key) {
        if (langDictionary != null && arrayMsgDictionary != null)
        {
            if (arrayMsgDictionary.ContainsKey(key))
            {
                return arrayMsgDictionary[key];
            }

            // Collects the value of every key that contains the given text, in dictionary
            // enumeration order, and caches the array so later calls return that same instance.
            List<string> text = new List<string>();
            foreach (KeyValuePair<string, string> str in langDictionary)
            {
                if (str.Key.Contains(key))
                {
                    text.Add(str.Value);
                }
            }
            string[] ans = text.ToArray();
            arrayMsgDictionary[key] = ans;
            return ans;
        }
        return null;
    }

    public static void initialize(TextAsset langFile, string lang) {
        //초기화는 한번만 이뤄짐
        if (IsInit)
        {
            return;
        }
        if (langFile == null)
        {
            return;
        }

        arrayMsgDictionary = new Dictionary<string, string[]>();
        langDictionary = new Dictionary<string, string>();
        language = lang;

        Hashtable json = (Hashtable)JSONParser.JSON.JsonDecode(langFile.text);
        ArrayList langList = (ArrayList)json["Lang"];

        for (int i = 0; i < langList.Count; ++i)
        {
            Hashtable n = (Hashtable)langList[i];
            string key = (string)n["key"];
            string value = (string)n[lang];
            langDictionary[key] = value;
        }
    }

    public static bool IsInit {
        //langDictionary str) arrayMsgDictionary - is null check.
        get { return langDictionary != null && arrayMsgDictionary != null; }
    }
    public static string getLanguage() { return language; }
}
