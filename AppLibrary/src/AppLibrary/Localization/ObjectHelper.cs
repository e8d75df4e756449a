using System.Collections.Generic;
using System.Linq;

namespace AppLibrary.Localization
{
    /// <summary>
    /// Turns the value object given to a text lookup into named values: a ParameterSet is used as
    /// it is, a dictionary gives its pairs and any other object its public properties.
    /// </summary>
    public static class ObjectHelper
    {
        public static ParameterSet ParamsToParameterSet(object values, bool includeNullValues)
        {
            if (values is ParameterSet set)
                return set;
            var pairs = values as IDictionary<string, object>
                ?? values?.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToDictionary(p => p.Name, p => p.GetValue(values))
                ?? new Dictionary<string, object>();
            return new DicitionaryParameterSet(pairs.Where(x => includeNullValues || x.Value != null).ToDictionary(x => x.Key, x => x.Value));
        }
    }
}
