/*
 * Extension methods let any object reach its members by path through the ObjectDataAccessor
 * singleton, adding typed reads, numeric coercion and swallowed failures. Reads either pass the
 * raw value through or coerce ints and floats. The numeric setters first read the current value to
 * decide whether an int or a float is written.
 */
using System;
using System.Collections.Generic;

namespace Lanbera.ObjectDataAccess
{
    public static class ObjectDataAccessorExtensions
    {
        public static T GetObjectData<T>(this object source, string text)
        {
            try
            {
                // Any exception, including a failed cast to T, yields default(T), so a missing
                // path and a genuine zero or null look the same.
                return (T)ObjectDataAccessor.Instance.Get(source, text);
            }
            catch
            {
                return default(T);
            }
        }

        public static object GetObjectData(this object source, string text)
        {
            try
            {
                return ObjectDataAccessor.Instance.Get(source, text);
            }
            catch
            {
                return null;
            }
        }

        public static void SetObjectData<T>(this object source, string text, T value)
        {
            ObjectDataAccessor.Instance.Set(source, text, value);
        }

        public static void SetObjectData(this object source, string text, object value)
        {
            ObjectDataAccessor.Instance.Set(source, text, value);
        }

        public static bool ExistsObjectData(this object source, string text, out string path)
        {
            return ObjectDataAccessor.Instance.Exists(source, text, out path);
        }

        public static List<string> GetAvailableObjectData(this object source, string text)
        {
            // text is not used; the member names are listed for source itself.
            return ObjectDataAccessor.Instance.GetMembers(source);
        }

        /// <summary>
        /// Floats are truncated toward zero, so 2.7 gives 2 and -2.7 gives -2. Any other type is
        /// logged and gives 0.
        /// </summary>
        public static int GetObjectDataAsInt(this object source, string text)
        {
            object objData = ObjectDataAccessor.Instance.Get(source, text);
            if (objData is int objInt)
            {
                return objInt;
            }

            if (objData is float objFloat)
            {
                return (int)objFloat;
            }

            DLogger.Error(724, $"{objData} could not be cast to an int.", ProcessTag.IGPSE);
            return 0;
        }

        public static float GetObjectDataAsFloat(this object source, string text)
        {
            object objData = ObjectDataAccessor.Instance.Get(source, text);
            if (objData is int objInt)
            {
                return objInt;
            }

            if (objData is float objFloat)
            {
                return objFloat;
            }

            DLogger.Error(725, $"{objData} could not be cast to a float.", ProcessTag.IGPSE);
            return 0f;
        }

        public static void SetObjectDataNumber(this object source, string text, int value)
        {
            // The current value must be non-null, since its runtime type chooses the conversion.
            // An int field receives value as is, and a float field receives it widened to float.
            Type fieldType = ObjectDataAccessor.Instance.Get(source, text).GetType();

            if (fieldType == typeof(float))
            {
                SetObjectData<float>(source, text, value);
                return;
            }

            if (fieldType == typeof(int))
            {
                SetObjectData<int>(source, text, value);
                return;
            }

            DLogger.Error(726, $"The field {text} couldn't be assigned to {value} since the type {fieldType} is unsupported for int conversions.", ProcessTag.IGPSE);
        }

        public static void SetObjectDataNumeric(this object source, string text, float value)
        {
            Type fieldType = ObjectDataAccessor.Instance.Get(source, text).GetType();

            if (fieldType == typeof(float))
            {
                SetObjectData<float>(source, text, value);
                return;
            }

            if (fieldType == typeof(int))
            {
                // The cast truncates, so writing 3.9 to an int field stores 3.
                SetObjectData<int>(source, text, (int)value);
                return;
            }

            DLogger.Error(727, $"The field {text} couldn't be assigned to {value} since the type {fieldType} is unsupported for float conversions.", ProcessTag.IGPSE);
        }
    }
}
