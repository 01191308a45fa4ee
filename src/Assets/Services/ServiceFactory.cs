using System;
using System.Collections.Generic;
using Assets.Services.Interface;

/// <summary>
/// Hands out one instance of each operator or service type, made on first use and kept.
/// </summary>
public sealed class ServiceFactory
{
    public static readonly ServiceFactory CreateInstance = new ServiceFactory();

    private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

    /// <summary>
    /// The instance of TImplement, seen through the interface TInterface.
    /// </summary>
    public static TInterface Query<TImplement, TInterface>()
    {
        return (TInterface)CreateInstance.Instance(typeof(TImplement));
    }

    /// <summary>
    /// The instance of a service type (one that implements IService).
    /// </summary>
    public IService QueryFactory(Type serviceType)
    {
        return (IService)Instance(serviceType);
    }

    private object Instance(Type type)
    {
        object instance;
        if (!_instances.TryGetValue(type, out instance))
        {
            instance = Activator.CreateInstance(type);
            _instances.Add(type, instance);
        }
        return instance;
    }
}
