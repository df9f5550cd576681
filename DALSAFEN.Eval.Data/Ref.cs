/*
 * Mutable box that holds one value of T so it can be shared and reassigned by reference; it
 * converts implicitly back to T and prints as empty for a null value.
 */
namespace DALSAFEN.Eval.Data
{
    public sealed class Ref<T>
    {
        public Ref()
        {
        }

        public Ref(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator T(Ref<T> r)
        {
            return r.Value;
        }

        public static explicit operator Ref<T>(T value)
        {
            return new Ref<T>(value);
        }

        public override string ToString()
        {
            T value = this.Value;
            return value == null ? string.Empty : value.ToString();
        }
    }
}
