/*
 * Keeps a snapshot of a portable base unit's settings as one device-property object for each
 * setting, alongside what DeviceSettings supplies. Each property here only swaps a reference under
 * a lock on the instance. It raises no change notification and leaves the contents of the property
 * objects alone. The settings maker fills each slot with read-only copies taken from the unit, so
 * consumers read values through those objects rather than through this class.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class PortableBaseUnitSettings : DeviceSettings, IPortableBaseUnitSettings
    {
        /// <summary>
        /// Every slot starts null and stays null until it is filled, so a reader before that point
        /// sees null rather than an empty property.
        /// </summary>
        IDeviceNameProperty portableBaseUnitName;

        /// <summary>
        /// The attenuation of each antenna branch is kept as a raw byte; the maker takes both from
        /// one shared property that is split into branches A and B.
        /// </summary>
        IDeviceProperty<byte> antAttA;

        IDeviceProperty<byte> antAttB;

        IDeviceProperty<AntDCOut> antDCOut;

        IDeviceProperty<AnalogOutputLevel> analogOutputLevel;

        IDeviceProperty<AesEbuLvl> aesEbuLvl;

        IDeviceProperty<WordSync> wordSync;

        IDeviceProperty<HPMonitorMode> hPMonitorMode;

        IDeviceProperty<AlertFunctionSetting> alertFunctionSetting;

        /// <summary>
        /// Held as a raw byte, unlike the enum-typed settings around it.
        /// </summary>
        IDeviceProperty<byte> hPMonitorSetting;

        IDeviceProperty<QLSensitivity> qLSensitivity;
        public IDeviceNameProperty PortableBaseUnitName
        {
            get
            {
                // The lock guards only the stored reference. Reading values through the returned
                // object happens outside this lock, so threads share the property object itself.
                lock (this)
                {
                    return portableBaseUnitName;
                }
            }
            set
            {
                lock (this)
                {
                    // Here != compares references. Assigning a different property object with
                    // identical values still replaces the stored one, and assigning the same
                    // object changes nothing. No event follows in either case, so nothing outside
                    // is told that the slot changed.
                    if (portableBaseUnitName != value)
                    {
                        portableBaseUnitName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Assigned separately from AntAttB even though both come from the same source property, so
        /// replacing one leaves the other untouched.
        /// </summary>
        public IDeviceProperty<byte> AntAttA
        {
            get
            {
                lock (this)
                {
                    return antAttA;
                }
            }
            set
            {
                lock (this)
                {
                    if (antAttA != value)
                    {
                        antAttA = value;
                    }
                }
            }
        }

        public IDeviceProperty<byte> AntAttB
        {
            get
            {
                lock (this)
                {
                    return antAttB;
                }
            }
            set
            {
                lock (this)
                {
                    if (antAttB != value)
                    {
                        antAttB = value;
                    }
                }
            }
        }

        public IDeviceProperty<AntDCOut> AntDCOut
        {
            get
            {
                lock (this)
                {
                    return antDCOut;
                }
            }
            set
            {
                lock (this)
                {
                    if (antDCOut != value)
                    {
                        antDCOut = value;
                    }
                }
            }
        }

        public IDeviceProperty<AnalogOutputLevel> AnalogOutputLevel
        {
            get
            {
                lock (this)
                {
                    return analogOutputLevel;
                }
            }
            set
            {
                lock (this)
                {
                    if (analogOutputLevel != value)
                    {
                        analogOutputLevel = value;
                    }
                }
            }
        }

        public IDeviceProperty<AesEbuLvl> AesEbuLvl
        {
            get
            {
                lock (this)
                {
                    return aesEbuLvl;
                }
            }
            set
            {
                lock (this)
                {
                    if (aesEbuLvl != value)
                    {
                        aesEbuLvl = value;
                    }
                }
            }
        }

        public IDeviceProperty<WordSync> WordSync
        {
            get
            {
                lock (this)
                {
                    return wordSync;
                }
            }
            set
            {
                lock (this)
                {
                    if (wordSync != value)
                    {
                        wordSync = value;
                    }
                }
            }
        }

        public IDeviceProperty<HPMonitorMode> HPMonitorMode
        {
            get
            {
                lock (this)
                {
                    return hPMonitorMode;
                }
            }
            set
            {
                lock (this)
                {
                    if (hPMonitorMode != value)
                    {
                        hPMonitorMode = value;
                    }
                }
            }
        }

        public IDeviceProperty<AlertFunctionSetting> AlertFunctionSetting
        {
            get
            {
                lock (this)
                {
                    return alertFunctionSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (alertFunctionSetting != value)
                    {
                        alertFunctionSetting = value;
                    }
                }
            }
        }

        public IDeviceProperty<byte> HPMonitorSetting
        {
            get
            {
                lock (this)
                {
                    return hPMonitorSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (hPMonitorSetting != value)
                    {
                        hPMonitorSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// As with every slot here, the property type decides what Value means; this class neither
        /// checks nor converts it.
        /// </summary>
        public IDeviceProperty<QLSensitivity> QLSensitivity
        {
            get
            {
                lock (this)
                {
                    return qLSensitivity;
                }
            }
            set
            {
                lock (this)
                {
                    if (qLSensitivity != value)
                    {
                        qLSensitivity = value;
                    }
                }
            }
        }
    }
}
