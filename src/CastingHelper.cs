using System;
using System.Globalization;

namespace Lanbera.ObjectDataAccess
{
    public class CastingHelper
    {
        public static CastingHelper Instance { get; } = new CastingHelper();

        /// <summary>
        /// The value itself where it already is of the type; an enum from its name or number;
        /// otherwise Convert.ChangeType with the invariant culture. A value that can't be
        /// converted throws.
        /// </summary>
        public object GetValueAsType(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, Convert.ToString(value, CultureInfo.InvariantCulture));
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
