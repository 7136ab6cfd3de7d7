/*
 * Carries delay values per channel. Each DelaySample pairs a channel with a digital and an analog
 * sampling frequency and delay in milliseconds. DelaySampleList collects samples in insertion
 * order over an untyped ArrayList.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace GalsaVo
{
    public class DelaySample
    {

        /// <summary>
        /// Starts with the unspecified channel, Unknown frequencies and 0.0 ms delays; the digital
        /// and analog pairs are independent, and neither is derived from the other.
        /// </summary>
        public DelaySample()
        {
            _Channel = TypeOfChannel.CH_Unspecified;
            _DigitalSamplingFrequency = TypeOfSamplingFrequency.Unknown;
            _DigitalDelayMilliSecond = 0.0f;

            _AnalogSamplingFrequency = TypeOfSamplingFrequency.Unknown;
            _AnalogDelayMilliSecond = 0.0f;
        }

        public TypeOfChannel Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }

        public TypeOfSamplingFrequency DigitalSamplingFrequency
        {
            get { return _DigitalSamplingFrequency; }
            set { _DigitalSamplingFrequency = value; }
        }

        public float DigitalDelayMilliSecond
        {
            get { return _DigitalDelayMilliSecond; }
            set { _DigitalDelayMilliSecond = value; }
        }

        public TypeOfSamplingFrequency AnalogSamplingFrequency
        {
            get { return _AnalogSamplingFrequency; }
            set { _AnalogSamplingFrequency = value; }
        }

        public float AnalogDelayMilliSecond
        {
            get { return _AnalogDelayMilliSecond; }
            set { _AnalogDelayMilliSecond = value; }
        }


        private TypeOfChannel _Channel;
        private TypeOfSamplingFrequency _DigitalSamplingFrequency;
        private float _DigitalDelayMilliSecond;
        private TypeOfSamplingFrequency _AnalogSamplingFrequency;
        private float _AnalogDelayMilliSecond;

    }

    public class DelaySampleList
    {
        public DelaySampleList()
        {
            _listDelaySample = new ArrayList();
        }

        public int Count
        {
            get { return _listDelaySample.Count; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEmpty()
        {
            return ((_listDelaySample.Count == 0) ? true : false);
        }

        /// <summary>
        /// Casts the stored object back to DelaySample; an index below 0 or at or past Count makes
        /// ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public DelaySample Item(int nIndex)
        {
            return (DelaySample)_listDelaySample[nIndex];
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(DelaySample delaySample)
        {
            _listDelaySample.Add(delaySample);
            return true;
        }

        private ArrayList _listDelaySample;
    }

}
