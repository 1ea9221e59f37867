using System;
using System.Reflection;

namespace Intel.EVLEVIA.Utils
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// The attribute of type T that the assembly carries, or null.
        /// </summary>
        public static T GetCustomAttribute<T>(Assembly assembly) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(assembly, typeof(T));
        }
    }
}
