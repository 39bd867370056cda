using System;
using System.IO;
using System.Reflection;
using Xunit.Sdk;

[assembly: LoadSetConfig]

/// <summary>
/// Loads set.config before the first test touches a class whose type initializer reads it (ReqHelper, Updater,
/// RecentLogin): under the Mono test host AppDomain.BaseDirectory lacks its trailing separator, so AppConfig's own
/// load misses the file.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class LoadSetConfigAttribute : BeforeAfterTestAttribute
{
    public override void Before(MethodInfo methodUnderTest) { Load(); }

    /// <summary>Also called by fixtures that test classes' constructors use, which run before Before.</summary>
    public static void Load()
    {
        lock (typeof(LoadSetConfigAttribute))
            if (Simple.Config.AppConfig.Default == null)
                Simple.Config.AppConfig.LoadDefaultConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "set.config"));
    }
}
