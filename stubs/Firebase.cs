// Stand-in for Firebase (app and analytics), which can't be had here: the dependency check answers
// Available and each analytics event is printed.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Console.WriteLine("analytics: " + name);
        public static void LogEvent(string name, string parameterName, float parameterValue) => Console.WriteLine($"analytics: {name} {parameterName}={parameterValue}");
        public static void LogEvent(string name, string parameterName, string parameterValue) => Console.WriteLine($"analytics: {name} {parameterName}={parameterValue}");
    }
}
