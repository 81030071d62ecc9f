// Stand-in for the Firebase Analytics SDK: logs each event with its parameters.
namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string name;
        readonly string value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + value;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Only logs here; the real call records the event in Firebase Analytics.
            UnityEngine.Debug.Log("[Firebase Analytics] " + name + " " + string.Join(", ", (object[])parameters));
        }
    }
}
