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

    /// <summary>
    /// Thread safe dictionary used by the container and the reflection cache.
    /// </summary>
    public class SafeDictionary<TKey, TValue>
    {
        private readonly object _padlock = new object();
        private readonly Dictionary<TKey, TValue> _Dictionary = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            set
            {
                lock (_padlock)
                {
                    _Dictionary[key] = value;
                }
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_padlock)
            {
                return _Dictionary.TryGetValue(key, out value);
            }
        }
    }

    public static class TypeExtensions
    {
        public static bool IsGenericType(this Type type)
        {
            return type.GetTypeInfo().IsGenericType;
        }
    }

    [Serializable]
    public class TinyIoCResolutionException : Exception
    {
        private const string ERROR_TEXT = "Unable to resolve type: {0}";

        public TinyIoCResolutionException(Type type)
            : base(String.Format(ERROR_TEXT, type.FullName))
        {
        }

        public TinyIoCResolutionException(Type type, Exception innerException)
            : base(String.Format(ERROR_TEXT, type.FullName), innerException)
        {
        }
    }

    /// <summary>
    /// The container: registrations of an interface or an abstract class are singletons and those of a
    /// concrete class are multi instance unless marked otherwise, and unregistered concrete classes are
    /// built on demand through their greediest resolvable constructor.
    /// </summary>
    public sealed class TinyIoCContainer
    {
        internal sealed class Registration
        {
            public Type ImplementationType;
            public object Instance;
            public bool MultiInstance;
        }

        /// <summary>
        /// Options of one registration.
        /// </summary>
        public sealed class RegisterOptions
        {
            private readonly Registration _registration;

            internal RegisterOptions(Registration registration)
            {
                _registration = registration;
            }

            public RegisterOptions AsSingleton()
            {
                _registration.MultiInstance = false;
                return this;
            }

            public RegisterOptions AsMultiInstance()
            {
                _registration.MultiInstance = true;
                _registration.Instance = null;
                return this;
            }
        }

        private static readonly TinyIoCContainer _Current = new TinyIoCContainer();

        public static TinyIoCContainer Current => _Current;

        private readonly SafeDictionary<Type, Registration> _registrations = new SafeDictionary<Type, Registration>();

        public TinyIoCContainer()
        {
            Register(this);
        }

        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            var registerType = typeof(RegisterType);
            return AddRegistration(registerType, new Registration { ImplementationType = typeof(RegisterImplementation), MultiInstance = !registerType.IsInterface && !registerType.IsAbstract });
        }

        public RegisterOptions Register<RegisterType>()
            where RegisterType : class
        {
            return Register<RegisterType, RegisterType>();
        }

        public RegisterOptions Register<RegisterType>(RegisterType instance)
            where RegisterType : class
        {
            return AddRegistration(typeof(RegisterType), new Registration { ImplementationType = instance.GetType(), Instance = instance });
        }

        public ResolveType Resolve<ResolveType>()
            where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        private RegisterOptions AddRegistration(Type registerType, Registration registration)
        {
            _registrations[registerType] = registration;
            return new RegisterOptions(registration);
        }

        private object Resolve(Type type)
        {
            if (!_registrations.TryGetValue(type, out var registration))
            {
                return Construct(type);
            }

            if (registration.MultiInstance)
            {
                return Construct(registration.ImplementationType);
            }

            lock (registration)
            {
                return registration.Instance ?? (registration.Instance = Construct(registration.ImplementationType));
            }
        }

        private bool CanResolve(Type type)
        {
            return _registrations.TryGetValue(type, out _) || IsConstructable(type);
        }

        private static bool IsConstructable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string);
        }

        private object Construct(Type type)
        {
            if (!IsConstructable(type))
            {
                throw new TinyIoCResolutionException(type);
            }

            var constructor = TinyIoCReflectionCache.GetUsableConstructors(type)
                .FirstOrDefault(ctor => ctor.GetParameters().All(p => p.HasDefaultValue || CanResolve(p.ParameterType)));

            if (constructor == null)
            {
                throw new TinyIoCResolutionException(type);
            }

            var args = constructor.GetParameters()
                .Select(p => p.HasDefaultValue && !CanResolve(p.ParameterType) ? p.DefaultValue : Resolve(p.ParameterType))
                .ToArray();

            try
            {
                return constructor.Invoke(args);
            }
            catch (TargetInvocationException ex)
            {
                throw new TinyIoCResolutionException(type, ex.InnerException);
            }
        }
    }

    #endregion TinyIoCContainer
}
