// Replacement for the maker's SoulEngine framework (not available here): reads a Resources CSV table keyed by its first column.
using System.Collections.Generic;
using UnityEngine;

namespace SoulEngine
{
    public static class CSVHelper
    {
        public static Dictionary<string, string[]> Read(string resourcesPath, char separator = ',')
        {
            var table = new Dictionary<string, string[]>();
            var lines = Resources.Load<TextAsset>(resourcesPath).text.Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                var line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0)
                    continue;
                var cells = line.Split(separator);
                table[cells[0]] = cells;
            }
            return table;
        }
    }
}
