// Replacement for the maker's SoulEngine framework (not available here): the log, through Unity's Debug.
namespace SoulEngine
{
    public static class Log
    {
        public static void Debug(object message) => UnityEngine.Debug.Log(message);

        public static void Info(object message) => UnityEngine.Debug.Log(message);

        public static void Warning(object message) => UnityEngine.Debug.LogWarning(message);

        public static void Error(object message) => UnityEngine.Debug.LogError(message);
    }
}
