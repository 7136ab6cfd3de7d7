/*
 * Implements IDataSourceProvider, which hands out a transmitter name source for a receiver
 * channel. It keeps the configuration given at construction, and that configuration may not be
 * null.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources {
    public class DataSourceProvider : IDataSourceProvider {
        public DataSourceProvider(IConfiguration configuration) {
            if (configuration == null) {
                throw new ArgumentNullException("configuration");
            }

            Configuration = configuration;
        }

        #region Property.

        /// <summary>
        /// Set once by the constructor and never null afterwards, because the constructor rejects a
        /// null configuration.
        /// </summary>
        IConfiguration Configuration { get; }

        List<object> DataSources { get; }


        public IStringSource RequestTransmitterNameSource(IReceiverChannel receiverChannel)
           {
            if (receiverChannel == null) {
                throw new ArgumentNullException("receiverChannel");
            }
            throw new NotSupportedException();
        }
        #endregion
    }
}
