// Stand-in for MiniJSON (headless): parses with System.Text.Json into MiniJSON's object kinds.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Deserialize gives Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, double (every number,
    /// so integers keep their value), bool or null; invalid text gives null.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                    return Convert(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var x in e.EnumerateArray()) l.Add(Convert(x));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
