/*
 * Wraps an MVVM Light SimpleIoc container behind the application's own locator and registry
 * interfaces. Each lookup, registration check and factory registration is forwarded straight to
 * that container. Each ServiceRegistry creates its own container, so registrations made on one
 * instance are not visible through another.
 */
using GalaSoft.MvvmLight.Ioc;
using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.Models
{
    internal class ServiceRegistry : IServiceRegistry
    {
        public ServiceRegistry()
        {
            SimpleIoc = new SimpleIoc();
        }

        private SimpleIoc SimpleIoc { get; }

        #region IServiceLocator

        public T GetInstance<T>()
            where T : class
        {
            return SimpleIoc.GetInstance<T>();
        }

        public T GetInstance<T>(string key)
            where T : class
        {
            return SimpleIoc.GetInstance<T>(key);
        }

        public bool IsRegistered<T>()
        {
            return SimpleIoc.IsRegistered<T>();
        }

        public bool IsRegistered<T>(string key)
        {
            return SimpleIoc.IsRegistered<T>(key);
        }

        #endregion

        #region IServiceRegistry

        public void Register<T>(Func<T> factory)
            where T : class
        {
            SimpleIoc.Register(factory);
        }

        /// <summary>
        /// The factory is registered under the given key, so GetInstance with that same key
        /// resolves it.
        /// </summary>
        public void Register<T>(Func<T> factory, string key)
            where T : class
        {
            SimpleIoc.Register(factory, key);
        }

        #endregion
    }
}
