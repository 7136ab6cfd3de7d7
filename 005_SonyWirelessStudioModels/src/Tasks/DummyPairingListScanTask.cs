/*
 * Simulates a pairing scan. Once a second it adds DWT-1 through DWT-5 to PairableTransmitterNames
 * and raises a change for each, until ShouldContinue is cleared or CheckTimeout, given the name
 * count and a 30-second limit, ends the loop.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class DummyPairingListScanTask : PairingListScanTaskBase
    {
        protected override ITaskResult Process(bool async)
        {
            int startIndex = 1;
            int endIndex = 5;
            var timeout = new TimeSpan(0, 0, 30);
            var start = DateTime.Now;
            do
            {
                lock (this)
                {
                    if (ShouldContinue == false)
                    {
                        break;
                    }
                }

                System.Threading.Thread.Sleep(1000);

                // After the fifth name, each pass only sleeps for one second and checks again.
                if (startIndex <= endIndex)
                {
                    lock (this)
                    {
                        this.PairableTransmitterNames.Add(string.Format("DWT-{0}", startIndex));
                    }
                    startIndex += 1;
                    this.RaisePropertyChanged("PairableTransmitterNames");
                }
            } while (CheckTimeout(this.NumberOfPairableTransmitters, timeout, start) == false);

            return TaskResultConstants.Complete;
        }
    }
}
