#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#endregion

namespace TinyIoC
{
#region TinyIoCConstructorAttribute
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    public sealed class TinyIoCConstructorAttribute : Attribute
    {
        public TinyIoCConstructorAttribute()
        {
        }
    }
#endregion

    /// <summary>
    /// Reflection Cache
    /// </summary>
    public static class TinyIoCReflectionCache
    {
        /// <summary>
        /// Gets the usable constructors for a given type. If any constructor is tagged with
        /// TinyIoCConstructorAttribute, only the tagged ones are returned.
        /// 
        /// The constructors are ordered by the number of arguments, most arguments first
        /// </summary>
        /// <param name="type">Current type to resolve</param>
        /// <returns>Usable constructors for the given type</returns>
        public static IEnumerable<ConstructorInfo> GetUsableConstructors(Type type)
        {
            ConstructorInfo[] ctorArray;

            if (!_UsableConstructors.TryGetValue(type, out ctorArray))
            {
                var ctors = from ctor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            where !ctor.IsPrivate 
                                && !ctor.IsFamily
                            select ctor;

                var ctorList = ctors.ToList();

                var taggedCtors = from ctor in ctorList
                                    where ctor.GetCustomAttributes(typeof(TinyIoCConstructorAttribute), false).Any()
                                    select ctor;

                // If we have a ctor tagged with the custom attribute, use it no matter what
                if (taggedCtors.Any())
                {
                    ctorList = taggedCtors.ToList();
                }

                ctorArray = ctorList.OrderByDescending(ctor => ctor.GetParameters().Length).ToArray();

                _UsableConstructors[type] = ctorArray;
            }

            return ctorArray;
        }

        internal static Type GetGenericImplementationType(Type typeToConstruct, Type requestedType)
        {
            var key = String.Concat(typeToConstruct.FullName, ":", requestedType.FullName);

            Type resultType;

            if (!_GenericTypes.TryGetValue(key, out resultType))
            {
                Type[] genericParamTypes = null;

                if (requestedType == null ||
                    !requestedType.IsGenericType() ||
                    (genericParamTypes = requestedType.GetGenericArguments()).Length == 0)
                {
                    throw new TinyIoCResolutionException(typeToConstruct);
                }

                resultType =
                    typeToConstruct.MakeGenericType(genericParamTypes);

                _GenericTypes[key] = resultType;
            }

            return resultType;
        }

        private static readonly SafeDictionary<Type, ConstructorInfo[]> _UsableConstructors = new SafeDictionary<Type, ConstructorInfo[]>();
        private static readonly SafeDictionary<string, Type> _GenericTypes = new SafeDictionary<string, Type>();
    }
}
