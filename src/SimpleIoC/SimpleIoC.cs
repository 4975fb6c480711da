/*
 * Maps an interface, optionally paired with a name, to an implementation type and builds instances
 * of that type by reflection. Register stores a TypeRegistration key in a dictionary. Resolve and
 * ResolveWithName rebuild the same key, look up the implementation and pass the caller's arguments
 * to CreateInstance. CreateInstance tries each constructor through MatchConstructor until one
 * accepts them. Registration must come before resolving, since a missing key yields null rather
 * than an error.
 */
namespace SimpleIoC
{
    using System;
    using System.Reflection;
    using System.Collections.Generic;

    public class Container
    {
        /// <summary>
        /// Keyed by TypeRegistration, whose equality uses both type and name, so an unnamed and a
        /// named registration of one interface are separate entries.
        /// </summary>
        private readonly Dictionary<TypeRegistration, Type> _registeredTypes = new Dictionary<TypeRegistration, Type>();
        public static Container _default = new Container();
        public static Container Default { get { return _default; } }

        public void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            TypeRegistration registration = new TypeRegistration(typeof(RegisterType));

            // A second registration for the same key throws instead of replacing the first.
            if (_registeredTypes.ContainsKey(registration))
                throw new ArgumentException("Type already registered: " + registration.Signature);

            _registeredTypes[registration] = typeof(RegisterImplementation);
        }

        public void Register<RegisterType, RegisterImplementation>(string name)
           where RegisterType : class
           where RegisterImplementation : class, RegisterType
        {
            // With name "fast" the key's signature becomes the interface's full name followed by
            // "|fast".
            TypeRegistration registration = new TypeRegistration(typeof(RegisterType), name);

            if (_registeredTypes.ContainsKey(registration))
                throw new ArgumentException("Type already registered: " + registration.Signature);

            _registeredTypes[registration] = typeof(RegisterImplementation);
        }

        public ResolveType Resolve<ResolveType>(params object[] parameters) where ResolveType : class
        {
            TypeRegistration registration = new TypeRegistration(typeof(ResolveType));
            return Resolve<ResolveType>(registration, parameters);
        }

        public ResolveType ResolveWithName<ResolveType>(string name, params object[] parameters) where ResolveType : class
        {
            TypeRegistration registration = new TypeRegistration(typeof(ResolveType), name);
            return Resolve<ResolveType>(registration, parameters);
        }

        public ResolveType Resolve<ResolveType>(TypeRegistration registration, object[] parameters) where ResolveType : class
        {
            // An unregistered key gives null, not an exception, so callers must check the result.
            if (!_registeredTypes.ContainsKey(registration))
                return null;

            Type type = _registeredTypes[registration];
            return (ResolveType)CreateInstance(type, parameters);
        }

        public static object CreateInstance(Type type, object[] parameters)
        {
            // Non-public constructors are included, and the first constructor whose parameters
            // accept the arguments is invoked, in the order reflection returns them.
            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < ctors.Length; i++)
            {
                object[] ctorParams = MatchConstructor(ctors[i], parameters);
                if (ctorParams == null)
                    continue;

                return ctors[i].Invoke(ctorParams);
            }

            // Reached when no constructor matches, which Resolve turns into a null result.
            return null;
        }

        /// <summary>
        /// Returns the argument array to invoke with, or null when this constructor cannot take the
        /// given arguments by position.
        /// </summary>
        private static object[] MatchConstructor(ConstructorInfo ctor, object[] parameters)
        {
            ParameterInfo[] ctorParams = ctor.GetParameters();
            if (parameters.Length > ctorParams.Length)
                return null;

            object[] constructorArgs = new object[ctorParams.Length];
            for (int j = 0; j < ctorParams.Length; j++)
            {
                ParameterInfo ctorParam = ctorParams[j];
                // Missing trailing arguments are filled from default values, so ("abc") against
                // (string s, int n = 3) gives ["abc", 3].
                if (j >= parameters.Length)
                {
                    if (!ctorParam.IsOptional)
                        return null;

                    constructorArgs[j] = ctorParam.DefaultValue;
                    continue;
                }

                object param = parameters[j];
                object convertedParam;

                try
                {
                    // Value types always go through Convert.ChangeType, so 5 passed for a float
                    // becomes 5f, and a null for a value type throws here and rejects the
                    // constructor. Reference arguments that are already assignable pass through
                    // unchanged.
                    if (ctorParam.ParameterType.IsValueType || (param != null && !ctorParam.ParameterType.IsAssignableFrom(param.GetType())))
                    {
                        convertedParam = Convert.ChangeType(param, ctorParam.ParameterType);
                    }
                    else
                        convertedParam = param;
                }
                catch
                {
                    return null;
                }

                // Rejects a conversion that turned a non-null argument into null.
                if (convertedParam == null && param != null)
                    return null;

                constructorArgs[j] = convertedParam;
            }

            return constructorArgs;
        }

        /// <summary>
        /// Returns the registered implementation type without creating an instance.
        /// </summary>
        public Type ResolveType<RType>() where RType : class
        {
            TypeRegistration registration = new TypeRegistration(typeof(RType));
            return ResolveType(registration);
        }

        public Type ResolveType(TypeRegistration registration)
        {
            if (!_registeredTypes.ContainsKey(registration))
                return null;

            Type type = _registeredTypes[registration];
            return type;
        }
    }

    public sealed class TypeRegistration
    {
        public readonly Type Type;
        public readonly string Name;
        private readonly int _hashCode;

        public TypeRegistration(Type type)
            : this(type, string.Empty)
        {}

        public TypeRegistration(Type type, string name)
        {
            this.Type = type;
            this.Name = name;
            // The hash is computed once from the signature, while Equals separately compares type
            // identity and an ordinal name match.
            _hashCode = this.Signature.GetHashCode();
        }

        public string Signature { get { return Type.FullName + (!string.IsNullOrEmpty(Name) ? "|" + Name : string.Empty); } }

        public override bool Equals(object obj)
        {
            TypeRegistration item = obj as TypeRegistration;
            if (item == null)
                return false;

            if (Type != item.Type)
                return false;

            return string.Compare(Name, item.Name, StringComparison.Ordinal) == 0;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
