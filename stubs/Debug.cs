// Stand-in for Unity's Debug log, written for this project: it writes to the console and keeps
// what it wrote so a host or a test can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static readonly List<string> Messages = new List<string>();

        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);

        private static void Write(string level, object message)
        {
            string line = $"[{level}] {message}";
            Messages.Add(line);
            Console.WriteLine(line);
        }
    }
}
