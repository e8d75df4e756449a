/*
 * Typed wrapper over ParameterValue that casts the stored Value back to TValue and converts
 * implicitly to that type.
 */
namespace AppLibrary.Localization
{
    public class ParameterValue<TValue> : ParameterValue
    {
        public TValue TypedValue
        {
            get { return (TValue)Value; }
            set { Value = value; }
        }
        public ParameterValue(TValue value) : base(value) { }

        public static implicit operator TValue(ParameterValue<TValue> pv)
        {
            return pv.TypedValue;
        }
    }
}
