/*
 * Bundles a model service locator and a view-model service locator, both supplied at construction
 * and fixed afterwards.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels;
using System;
using log4net;
using Sony.WirelessStudio.Views;

namespace Sony.WirelessStudio.Main
{
    internal class AppContext : IContext
    {
        /// <summary>
        /// A null for either argument throws ArgumentNullException naming it, so both get-only
        /// properties are non-null once construction succeeds.
        /// </summary>
        public AppContext(IServiceLocator modelLocator, IServiceLocator viewModelLocator)
        {
            if (modelLocator == null)
            {
                throw new ArgumentNullException("modelLocator");
            }

            if (viewModelLocator == null)
            {
                throw new ArgumentNullException("viewModelLocator");
            }

            ModelLocator = modelLocator;
            ViewModelLocator = viewModelLocator;
        }

        public IServiceLocator ModelLocator { get; }

        public IServiceLocator ViewModelLocator { get; }
    }
}
