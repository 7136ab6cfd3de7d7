/*
 * Pairs a property ID with the task result of loading that property. Both are required and fixed
 * at construction, and success is decided entirely by the wrapped result.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class LoadDevicePropertyResult
    {
        #region Constructors

        public LoadDevicePropertyResult(string propertyID, ITaskResult detail)
        {
            if (propertyID == null)
            {
                throw new ArgumentNullException("propertyID");
            }
            if (detail == null)
            {
                throw new ArgumentNullException("detail");
            }

            PropertyID = propertyID;
            Detail = detail;
        }

        #endregion

        #region Public Properties

        public string PropertyID
        {
            get;
        }

        public ITaskResult Detail
        {
            get;
        }

        #endregion

        #region Public Methods

        public bool IsSuccess()
        {
            return Detail.IsSuccess();
        }

        #endregion
    }
}
