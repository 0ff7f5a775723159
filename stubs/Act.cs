// Stand-in for the studio's config and log servers: ActData holds the values a host sets
// (0 or empty where unset); LogToServer prints what it would post.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Act
{
    public static class ActData
    {
        public static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key) => values.TryGetValue(key, out var value) ? value : string.Empty;

        public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;
    }
}

namespace ActTransmission
{
    public class PostData
    {
        public readonly string key;
        public readonly int value;

        public PostData(string key, int value) { this.key = key; this.value = value; }
    }

    public static class DataTransmission
    {
        public static IEnumerator LogToServer(PostData[] data)
        {
            Console.WriteLine("[post] " + string.Join(" ", data.Select(d => d.key + "=" + d.value)));
            yield return null;
        }
    }
}
