/*
 * Hands out the program's controls and helpers through SimpleIoC's Container. Each Veltelix.* class
 * is the concrete version of the global class it extends and of the interfaces it implements, and is
 * registered for them on first use. A type with no registration is built itself when it is concrete;
 * an abstract type or interface without one goes to its only concrete implementation, if it has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleIoC;

public static class IoCSetup
{
    private static Container _container;

    public static Container Container
    {
        get
        {
            if (_container == null)
            {
                _container = new Container();
                RegisterAll(_container);
            }
            return _container;
        }
    }

    public static T Resolve<T>(params object[] parameters) where T : class
    {
        if (parameters == null)
            parameters = new object[] { null };

        var registered = Container.Resolve<T>(parameters);
        if (registered != null)
            return registered;

        var type = ResolveType<T>();
        if (type == null || type.IsAbstract || type.IsInterface)
        {
            CoreBase.LogError("IoCSetup: nothing to create for {0}", typeof(T));
            return null;
        }

        var result = Container.CreateInstance(type, parameters) as T;
        if (result == null)
            CoreBase.LogError("IoCSetup: no constructor of {0} takes {1} argument(s)", type, parameters.Length);
        return result;
    }

    public static Type ResolveType<T>() where T : class
    {
        return Container.ResolveType<T>() ?? FindImplementation(typeof(T));
    }

    private static Type FindImplementation(Type type)
    {
        if (!type.IsAbstract && !type.IsInterface)
            return type;
        var candidates = ProgramTypes().Where(t => !t.IsAbstract && t.IsClass && type.IsAssignableFrom(t)).ToList();
        return candidates.Count == 1 ? candidates[0] : null;
    }

    private static IEnumerable<Type> ProgramTypes()
    {
        try
        {
            return typeof(IoCSetup).Assembly.GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            return e.Types.Where(t => t != null);
        }
    }

    private static void RegisterAll(Container container)
    {
        var register = typeof(Container).GetMethods()
            .First(m => m.Name == "Register" && m.GetParameters().Length == 0);

        foreach (var type in ProgramTypes())
        {
            if (type.Namespace != "Veltelix" || !type.IsClass || type.IsAbstract || type.IsNested)
                continue;

            var services = new List<Type>();
            var baseType = type.BaseType;
            if (baseType != null && baseType != typeof(object) && string.IsNullOrEmpty(baseType.Namespace))
                services.Add(baseType);
            var inherited = baseType != null ? baseType.GetInterfaces() : new Type[0];
            services.AddRange(type.GetInterfaces().Where(i => !inherited.Contains(i)));

            foreach (var service in services)
            {
                if (service.ContainsGenericParameters || container.ResolveType(new TypeRegistration(service)) != null)
                    continue;
                register.MakeGenericMethod(service, type).Invoke(container, null);
            }
        }
    }
}
