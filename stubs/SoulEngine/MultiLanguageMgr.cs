// Replacement for the maker's SoulEngine framework (not available here): the language setting and the text table.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SoulEngine
{
    public enum LanguageType
    {
        ChineseSimplified = 0,
        English = 1,
        ChineseTraditional = 2
    }

    public static class MultiLanguageMgr
    {
        private static string[] header;
        private static Dictionary<string, string[]> texts;

        public static LanguageType LType { get; set; } = Application.systemLanguage switch
        {
            SystemLanguage.Chinese or SystemLanguage.ChineseSimplified => LanguageType.ChineseSimplified,
            SystemLanguage.ChineseTraditional => LanguageType.ChineseTraditional,
            _ => LanguageType.English
        };

        public static string GetText(int id)
        {
            if (texts == null)
            {
                texts = new Dictionary<string, string[]>();
                var lines = Resources.Load<TextAsset>("Language/language").text.Split('\n');
                header = lines[0].TrimEnd('\r').Split('\t');
                for (int i = 1; i < lines.Length; i++)
                {
                    var cells = lines[i].TrimEnd('\r').Split('\t');
                    texts[cells[0]] = cells;
                }
            }
            int column = Array.IndexOf(header, LType.ToString());
            if (!texts.TryGetValue(id.ToString(), out var row) || column >= row.Length)
                return id.ToString();
            return row[column].Replace("\\n", "\n");
        }
    }
}
