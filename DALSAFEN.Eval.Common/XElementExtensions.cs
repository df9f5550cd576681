using System;
using System.Globalization;
using System.Xml.Linq;

namespace DALSAFEN.Eval.Common
{
    /// <summary>
    /// Reads the values of project, profile and licence files. Text is read in the invariant
    /// culture, enumerations by name; a missing child or attribute gives null or the default.
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// The value of the named child element, or null when there is no such child.
        /// </summary>
        public static string GetChildElementValue(this XElement element, string name)
        {
            return element?.Element(name)?.Value;
        }

        public static T GetChildElementValue<T>(this XElement element, string name)
        {
            return ConvertValue(GetChildElementValue(element, name), default(T));
        }

        /// <summary>
        /// The value of the named attribute, or null when there is no such attribute.
        /// </summary>
        public static string GetAttributeValue(this XElement element, string name)
        {
            return element?.Attribute(name)?.Value;
        }

        public static T GetAttributeValue<T>(this XElement element, string name)
        {
            return GetAttributeValue(element, name, default(T));
        }

        public static T GetAttributeValue<T>(this XElement element, string name, T defaultValue)
        {
            return ConvertValue(GetAttributeValue(element, name), defaultValue);
        }

        private static T ConvertValue<T>(string value, T defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), value);
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
