/*
 * Supplies helpers for the IoC container: an assembly extension that lists loadable types without
 * throwing, an exception that reports duplicate implementations found during auto-registration,
 * and a string-keyed dictionary of named parameter values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization;

#region Assembly Extensions

namespace TinyIoC
{
    /// <summary>
    /// Useful extensions to Assembly class
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Returns the types of the assembly, skipping those that cannot be loaded.
        /// </summary>
        public static Type[] SafeGetTypes(this Assembly assembly)
        {
            // GetTypes throws ReflectionTypeLoadException when some types fail to load, and that
            // exception's Types array holds null in their places, so dropping the nulls keeps the
            // types that did load. A missing file or an unsupported assembly gives an empty array
            // instead.
            try
            {
                return assembly.GetTypes();
            }
            catch (FileNotFoundException)
            {
                return new Type[] { };
            }
            catch (NotSupportedException)
            {
                return new Type[] { };
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }

    #region TinyIoCAutoRegistrationException

    [Serializable]
    public class TinyIoCAutoRegistrationException : Exception
    {
        /// <summary>
        /// {0} is the registered type and {1} the full names of the competing implementations,
        /// giving for example "Duplicate implementation of type IFoo found (A.Foo,B.Foo)."
        /// </summary>
        private const string ERROR_TEXT = "Duplicate implementation of type {0} found ({1}).";

        public TinyIoCAutoRegistrationException(Type registerType, IEnumerable<Type> types)
            : base(String.Format(ERROR_TEXT, registerType, GetTypesString(types)))
        {
        }

        public TinyIoCAutoRegistrationException(Type registerType, IEnumerable<Type> types, Exception innerException)
            : base(String.Format(ERROR_TEXT, registerType, GetTypesString(types)), innerException)
        {
        }

        /// <summary>
        /// Joins the names with a bare comma and no space.
        /// </summary>
        private static string GetTypesString(IEnumerable<Type> types)
        {
            var typeNames = from type in types
                            select type.FullName;

            return String.Join(",", typeNames.ToArray());
        }

        /// <summary>
        /// Serialization constructor, so the [Serializable] exception can be rebuilt from
        /// serialized data.
        /// </summary>
        protected TinyIoCAutoRegistrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    #endregion TinyIoCAutoRegistrationException
}

#endregion Assembly Extensions

namespace TinyIoC
{
    #region TinyIoCContainer

    /// <summary>
    /// Specialised Dictionary for handling parameters
    /// </summary>
    public sealed class NamedParameterOverloads : Dictionary<string, object>
    {
        /// <summary>
        /// Returns the same instance when the input already is this type; otherwise it copies the
        /// entries into a new one.
        /// </summary>
        public static NamedParameterOverloads FromIDictionary(IDictionary<string, object> data)
        {
            return data as NamedParameterOverloads ?? new NamedParameterOverloads(data);
        }

        public NamedParameterOverloads()
        {
        }

        public NamedParameterOverloads(IDictionary<string, object> data)
            : base(data)
        {
        }

        /// <summary>
        /// Default is one shared instance, so an entry added to it is seen by every caller of
        /// Default.
        /// </summary>
        private static readonly NamedParameterOverloads _Default = new NamedParameterOverloads();

        public static NamedParameterOverloads Default => _Default;
    }

    #endregion TinyIoCContainer
}
