/*
 * A registry for IServiceProvider lookups that holds one service instance for each type.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace GarroVex
{
    public class ServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Keyed by the compile-time T; registering the same type twice makes Dictionary.Add throw.
        /// </summary>
        public void AddService<T>(T service)
        {
            services.Add(typeof(T), service);
        }

        /// <summary>
        /// Returns null for unregistered types.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object service;
            services.TryGetValue(serviceType, out service);
            return service;
        }
    }

}
