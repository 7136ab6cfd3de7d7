namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// SCDATDataManager class
    /// </summary>
    internal class SCDATDataManager : ISCDATDataManager
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SCDATDataManager class
        /// </summary>
        /// <param name="engine">Engine instance</param>
        /// <param name="locationSetting">LocationSetting instance</param>
        public SCDATDataManager(IEngine engine, ILocationSetting locationSetting)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            if (locationSetting == null)
            {
                throw new ArgumentNullException("locationSetting");
            }

            this.Engine = engine;
            // The region is captured once here, so a later change to the location setting does not
            // affect loads or saves made through this instance.
            this.Location = locationSetting.Location;
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Gets Engine
        /// </summary>
        private IEngine Engine
        {
            get;
        }

        /// <summary>
        /// Gets Location
        /// </summary>
        private Location Location
        {
            get;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// SCDAT Data load and convert ScanResult.
        /// </summary>
        /// <param name="scdatFilePath">SCDAT file path</param>
        /// <param name="isMatchedLocation">Whether the location is matched.</param>
        /// <returns>ScanResults loaded from the SCDAT file.</returns>
        public List<ScanResult> LoadFromSCDATFile(string scdatFilePath, out bool isMatchedLocation)
        {
            List<ScanResult> scanResults = null;

            GalsaVo.SCDATFormatData scdatData = this.Engine.LoadSCDATFile(scdatFilePath) as GalsaVo.SCDATFormatData;
            if (scdatData != null)
            {
                // A file saved for another region is rejected as a whole and no partial results
                // are returned.
                if (this.Location != (Location)scdatData.Location)
                {
                    isMatchedLocation = false;
                    return null;
                }

                scanResults = new List<ScanResult>();
                for (int i = 0; i < scdatData.CountScanData; i++)
                {
                    GalsaVo.DWL2CommonCPAScanResult scanResult =
                        scdatData.GetAtScanData(i);
                    // Entries the file cannot supply are skipped, so the list can be shorter than
                    // CountScanData.
                    if (scanResult != null)
                    {
                        scanResults.Add(new ScanResult()
                        {
                            Frequency = (int)scanResult.Frequency,
                            RFLevel = scanResult.Level
                        });
                    }
                }
            }

            // Also reached when the engine returns no SCDAT data; the caller then gets null with
            // isMatchedLocation true, so null alone does not mean a region mismatch.
            isMatchedLocation = true;
            return scanResults;
        }

        /// <summary>
        /// Save ScanResults data to SCDAT file
        /// </summary>
        /// <param name="scanResults">ScanResults</param>
        /// <param name="scdatFilePath">SCDAT file path</param>
        /// <returns>Wheather save scdat procesed successfully.</returns>
        public bool SaveToSCDATFile(List<ScanResult> scanResults, string scdatFilePath)
        {
            // The file is always stamped with the current region, which is what LoadFromSCDATFile
            // later compares against.
            GalsaVo.SCDATFormatData scdatData = new GalsaVo.SCDATFormatData((GalsaVo.TypeOfLocation)this.Location);
            foreach (ScanResult scanResult in scanResults)
            {
                // Frequencies are cast to uint, so a negative frequency wraps to a large value
                // rather than failing.
                scdatData.AddScanData((uint)scanResult.Frequency, scanResult.RFLevel);
            }

            return this.Engine.SaveSCDATFile(scdatData, scdatFilePath);
        }

        #endregion
    }
}
