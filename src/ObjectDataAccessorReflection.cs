/*
 * Registers a reflection-based accessor as the singleton at Unity startup, and its setup maps
 * every type to one shared TypeAccessorReflection instance.
 */
using UnityEngine;

namespace Lanbera.ObjectDataAccess
{
    public class ObjectDataAccessorReflection : ObjectDataAccessor
    {
        TypeAccessorReflection accessorReflection = new TypeAccessorReflection();

        [RuntimeInitializeOnLoadMethod]
        static void OnStartup()
        {
            ObjectDataAccessor.SetSingleton(new ObjectDataAccessorReflection());
        }

        protected override void GeneratedSetup()
        {
            accessorGetter = GetAccessorByType;
        }

        TypeAccessor GetAccessorByType(System.Type type)
        {
            return accessorReflection;
        }
    }
}
