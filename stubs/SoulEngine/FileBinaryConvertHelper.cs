// Replacement for the maker's SoulEngine framework (not available here): Base64 of UTF-8 text for the save file.
using System;
using System.Text;

namespace SoulEngine
{
    public static class FileBinaryConvertHelper
    {
        public static string EncodeBase64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        public static string DecodeBase64(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));
    }
}
