// Stand-in for the Firebase Analytics SDK: each event is logged with its parameters instead of
// being sent; while collection is turned off, events are dropped (and the drop logged).
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string ParameterValue = "value";

        private static volatile bool s_CollectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            s_CollectionEnabled = enabled;
            Debug.Log("[Analytics] collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder line = new StringBuilder("[Analytics] ");
            if (!s_CollectionEnabled)
            {
                line.Append("(collection disabled, dropped) ");
            }
            line.Append(name);
            foreach (Parameter parameter in parameters)
            {
                line.Append(' ').Append(parameter.Name).Append('=').Append(parameter.Value);
            }
            Debug.Log(line.ToString());
        }
    }

    public class Parameter
    {
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
