/*
 * Holds named parameters for placeholder substitution. The abstract base lowercases every key
 * before it reaches `GetInternal` or `SetInternal`. The dictionary-backed subclass stores values
 * wrapped in `ParameterValue`, and that wrapper unwraps a passed-in wrapper so wrappers are not
 * nested. The indexer never returns null: a missing key yields a wrapper around null.
 */
using System;
using System.Collections.Generic;

namespace AppLibrary.Localization
{
    public abstract class ParameterSet
    {
        public ParameterValue this[string key]
        {
            get
            {
                // Both get and set lowercase with invariant rules, so "Amount" and "AMOUNT" reach
                // the same entry "amount".
                key = key.ToLowerInvariant();
                var result = this.GetInternal(key);
                // A missing key returns a new wrapper whose `Value` is null, so callers can read
                // `.Value` without a null check.
                if (result == null)
                    return ParameterValue.Wrap(null);
                return result;
            }
            set
            {
                key = key.ToLowerInvariant();
                this.SetInternal(key, value);
            }
        }

        /// <summary>
        /// Returns the raw object, or null when the key is missing.
        /// </summary>
        public object GetObject(string key)
        {
            var parameterValue = this[key];
            if (parameterValue == null)
                return null;
            return parameterValue.Value;
        }

        public void SetObject(string key, object value)
        {
            this[key] = ParameterValue.Wrap(value);
        }

        public abstract IEnumerable<string> Keys
        {
            get;
        }

        /// <summary>
        /// Receives the key exactly as passed, without the lowercasing the indexer applies.
        /// </summary>
        public abstract bool Contains(string key);

        protected abstract ParameterValue GetInternal(string key);

        protected abstract void SetInternal(string key, ParameterValue value);
    }

    public class DicitionaryParameterSet : ParameterSet
    {
        /// <summary>
        /// Keys here are already lowercased by the base indexer.
        /// </summary>
        private IDictionary<string, ParameterValue> _values;

        public DicitionaryParameterSet()
        {
            this._values = new Dictionary<string, ParameterValue>();
        }

        /// <summary>
        /// Each entry goes through `SetObject`, so keys are lowercased and values wrapped. Two
        /// source keys that differ only in case collapse into one, and the later one wins.
        /// </summary>
        public DicitionaryParameterSet(IDictionary<string, object> values) : this()
        {
            foreach (var pair in values)
                this.SetObject(pair.Key, pair.Value);
        }

        public override IEnumerable<string> Keys
        {
            get
            {
                return this._values.Keys;
            }
        }

        public override bool Contains(string key)
        {
            // Uses the dictionary's default case-sensitive comparison against the stored lowercase
            // keys, so "Amount" does not match an entry set as "Amount".
            return this._values.ContainsKey(key);
        }

        protected override ParameterValue GetInternal(string key)
        {
            if (!this._values.TryGetValue(key, out var value))
                return null;
            return value;
        }

        protected override void SetInternal(string key, ParameterValue value)
        {
            this._values[key] = value;
        }


        /// <summary>
        /// Lets a `Dictionary&lt;string, object&gt;` be used wherever a `DicitionaryParameterSet`
        /// is expected. The cast selects the `IDictionary` constructor.
        /// </summary>
        public static implicit operator DicitionaryParameterSet(Dictionary<string, object> dict)
        {
            return new DicitionaryParameterSet((IDictionary<string, object>)dict);
        }
    }

    public class ParameterValue
    {
        public object Value
        {
            get;
            set;
        }

        public ParameterValue(object value)
        {
            // Wrapping a wrapper copies its inner value, so `Value` does not hold another
            // `ParameterValue` from this path.
            if (value is ParameterValue otherParameterValue)
            {
                this.Value = otherParameterValue.Value;
            }
            else
            {
                this.Value = value;
            }
        }

        /// <summary>
        /// Hook for subclasses. The base passes `formattedValue` through the encoder and nothing
        /// else.
        /// </summary>
        public virtual string Format(Func<string, string> stringEncoder, string formattedValue)
        {
            return stringEncoder(formattedValue);
        }

        /// <summary>
        /// Shallow copy, so `Value` still refers to the same object.
        /// </summary>
        public virtual ParameterValue Clone()
        {
            return (ParameterValue)this.MemberwiseClone();
        }

        public override string ToString()
        {
            // A null `Value` gives an empty string.
            return Format(x => x, this.Value?.ToString() ?? "");
        }

        public static ParameterValue Wrap(object value)
        {
            // An existing `ParameterValue` is returned itself, not copied; anything else gets a
            // new wrapper.
            return value as ParameterValue ?? new ParameterValue(value);
        }
    }
}
