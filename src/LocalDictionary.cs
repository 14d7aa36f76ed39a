/*
 * Holds the text table for the current language. Setting CurrentLanguage clears the table, loads
 * Resources/<language>/dictionary (or English if that is missing) and adds each key=value line,
 * trimmed; lines without = are skipped, and a repeated key makes Add throw.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalDictionary
{
    public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    static string currentLanguage;

    static TextAsset ta;

    public static string CurrentLanguage { get => currentLanguage; set { dictionary.Clear(); currentLanguage = value; ta = Resources.Load<TextAsset>(currentLanguage + "/dictionary"); if (ta == null) { currentLanguage = SystemLanguage.English.ToString(); ta = Resources.Load<TextAsset>(currentLanguage + "/dictionary"); } string[] rows = ta.text.Split('\r'); for (int i = 0; i < rows.Length; i++) { string[] row = rows[i].Split('='); if (row.Length < 2) continue; dictionary.Add(row[0].Trim(), row[1].Trim()); } } }
}
