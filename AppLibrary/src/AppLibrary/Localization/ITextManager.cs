/*
 * Interface for looking up text by key. The lookup is scoped either by a namespace string or by a
 * class type argument, and each form has an overload taking an explicit CultureInfo; all forms
 * accept trailing values.
 */
using System.Globalization;

namespace AppLibrary.Localization
{
    public interface ITextManager
    {
        CultureInfo CurrentCulture { get; set; }

        string Get<T>(string key, params object[] values) where T : class;
        string Get<T>(CultureInfo culture, string key, params object[] values) where T : class;
        string Get(string nameSpace, string key, params object[] values);
        string Get(CultureInfo culture, string nameSpace, string key, params object[] values);
    }
}
