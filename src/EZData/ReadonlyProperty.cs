/*
 * The public SetValue is ignored; only same-assembly code can change the value, through
 * InternalSetValue.
 */
namespace EZData
{
    public class ReadonlyProperty<T> : Property<T>
    {
        public override void SetValue(T value)
        {
        }

        internal void InternalSetValue(T value)
        {
            base.SetValue(value);
        }
    }
}
