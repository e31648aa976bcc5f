using System;
using System.Reflection;

namespace Lanbera.ObjectDataAccess
{
    public static class utility
    {
        static Random random = new Random();

        /// <summary>
        /// A random int from min to max, both included.
        /// </summary>
        public static int RandomRange(int min, int max)
        {
            return random.Next(min, max + 1);
        }
    }

    public static class UtilityReflection
    {
        /// <summary>
        /// The value of a field or property, static ones too; null for any other kind of member.
        /// </summary>
        public static object GetFieldValueOrDefault(MemberInfo memberInfo, object obj)
        {
            if (memberInfo is FieldInfo fieldInfo)
            {
                return fieldInfo.GetValue(obj);
            }

            if (memberInfo is PropertyInfo propertyInfo)
            {
                return propertyInfo.GetValue(obj);
            }

            return null;
        }

        /// <summary>
        /// Writes a field or property; any other kind of member throws.
        /// </summary>
        public static void SetField(MemberInfo memberInfo, object obj, object value)
        {
            if (memberInfo is FieldInfo fieldInfo)
            {
                fieldInfo.SetValue(obj, value);
                return;
            }

            if (memberInfo is PropertyInfo propertyInfo)
            {
                propertyInfo.SetValue(obj, value);
                return;
            }

            throw new Exception($"{memberInfo.Name} on {obj?.GetType()?.Name ?? "null"} is neither a field nor a property.");
        }
    }
}
