/*
 * Exception for an unsupported enum value; its message names the value and the enum type.
 */
using System;

namespace Melmeren
{
    public class UnexpectedEnumValueException<T>:Exception
    {
        

        public UnexpectedEnumValueException(T value) : base(MessageFormat(value.ToString()))
        {
        }
        public static string MessageFormat(string value) => $"Value {value} of {nameof(Enum)} {typeof(T).Name} is not supported";
    }
}
