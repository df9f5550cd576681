using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Xunit;

// What the module tests share, with WPF absent.
internal static class TestSupport
{
    // Runs the private method a command runs (Execute needs WPF's CommandManager).
    public static void Run(object target, string method, params object[] args)
    {
        try
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    // Messages carry a WPF MessageBoxResult, and a command's Execute asks WPF's CommandManager to
    // requery: with WPF absent both end in a FileNotFoundException for that assembly, the sign they
    // were reached.
    public static void AssertReachesWpf(string assembly, Action action)
    {
        var e = Record.Exception(action);
        if (e is TargetInvocationException)
            e = e.InnerException;
        Assert.True(e is FileNotFoundException && e.Message.Contains(assembly), "not reached: " + e);
    }
}
