using System;

namespace DALSAFEN.MVVM.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked element could be null sometimes,
    /// so the check for null is necessary before its usage
    /// </summary>
    /// <example><code>
    /// [CanBeNull] public object Test() { return null; }
    /// public void UseTest() {
    ///   var p = Test();
    ///   var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
    /// }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.GenericParameter)]
    internal sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the value of the marked element could never be null
    /// </summary>
    /// <example><code>
    /// [NotNull] public object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.GenericParameter)]
    internal sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the items of the marked collection, task or lazy value could never be null
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field)]
    internal sealed class ItemNotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the items of the marked collection, task or lazy value could be null sometimes
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field)]
    internal sealed class ItemCanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the marked parameter is a message template where placeholders are to be replaced by the following arguments
    /// in the order in which they appear
    /// </summary>
    /// <example><code>
    /// void TestMessage(string str, [StringFormatMethod("str")] string message, params object[] args) { }
    /// void Test() { 
    ///   TestMessage("{0} {1} {2}", "{3} world");
    ///                     // Warning: 'Foo(args)' has more arguments than there are placeholders in 'message'
    /// }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
    internal sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// Holds the name of the parameter that carries the format string, not the format string
        /// itself.
        /// </summary>
        private string m_formatParameterName;

        /// <summary>
        /// Tooling checks the arguments of the marked method against the placeholders in the
        /// parameter named here.
        /// </summary>
        public StringFormatMethodAttribute([NotNull] string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        [NotNull]
        public string FormatParameterName
        {
            get { return m_formatParameterName; }
            // Private setter, so the name can only be set through the constructor.
            private set { m_formatParameterName = value; }
        }
    }

    /// <summary>
    /// Indicates that the method raises PropertyChanged for the property named by its argument
    /// (or by the caller's name when none is given).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute() { }

        public NotifyPropertyChangedInvocatorAttribute([NotNull] string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }
}
