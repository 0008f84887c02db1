// Replacement for the maker's SoulEngine framework (not available here): the language setting and the text table.
using System.Collections.Generic;
using UnityEngine;

namespace SoulEngine
{
    // the text table's columns after the id, in order
    public enum LanguageType
    {
        ChineseSimplified = 0,
        English = 1,
        ChineseTraditional = 2
    }

    public static class MultiLanguageMgr
    {
        private static Dictionary<string, string[]> texts;

        public static LanguageType LType { get; set; } = Application.systemLanguage switch
        {
            SystemLanguage.Chinese or SystemLanguage.ChineseSimplified => LanguageType.ChineseSimplified,
            SystemLanguage.ChineseTraditional => LanguageType.ChineseTraditional,
            _ => LanguageType.English
        };

        public static string GetText(int id)
        {
            texts ??= CSVHelper.Read("Language/language", '\t');
            int column = (int)LType + 1;
            if (!texts.TryGetValue(id.ToString(), out var row) || column >= row.Length)
                return id.ToString();
            return row[column].Replace("\\n", "\n");
        }
    }
}
