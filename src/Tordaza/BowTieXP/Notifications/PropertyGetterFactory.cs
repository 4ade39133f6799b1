/*
 * Turns reflected properties into untyped getter delegates, one per property in matching order.
 * Each delegate casts its argument to the owner type and calls the getter through a typed
 * delegate.
 */
using System;
using System.Reflection;

namespace Tordaza.BowTieXP.Notifications
{
    internal static class PropertyGetterFactory
    {
        public static Func<object, object>[] CreateGetters(Type ownerType, PropertyInfo[] properties)
        {
            var getters = new Func<object, object>[properties.Length];
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo property = properties[i];
                // Looked up by name among non-public static methods, so renaming CreateGetter
                // breaks this lookup.
                MethodInfo createGetter = typeof(PropertyGetterFactory).GetMethod("CreateGetter", BindingFlags.Static | BindingFlags.NonPublic);
                MethodInfo typedCreateGetter = createGetter.MakeGenericMethod(new Type[] { ownerType, property.PropertyType });
                getters[i] = (Func<object, object>)typedCreateGetter.Invoke(null, new object[] { property });
            }
            return getters;
        }

        private static Func<object, object> CreateGetter<TObj, TProp>(PropertyInfo prop)
        {
            MethodInfo getMethod = prop.GetGetMethod();
            // GetGetMethod returns only a public getter, which is bound as an open delegate taking
            // the owner as its argument.
            var getter = (TypedGetter<TObj, TProp>)Delegate.CreateDelegate(typeof(TypedGetter<TObj, TProp>), getMethod);
            return owner => getter((TObj)owner);
        }

        private delegate TProp TypedGetter<TObj, TProp>(TObj owner);
    }
}
