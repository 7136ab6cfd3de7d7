/*
 * Drives one shared on/off blink for any number of registered clients with a single WPF dispatcher
 * timer. The timer exists only while at least one client is registered: the first add starts it
 * with the state visible, and removing the last client stops it and drops it. Each tick flips the
 * shared state and pushes it to every client, so all clients blink in step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    public class BlinkingTrigger : IBlinkingTrigger
    {
        public BlinkingTrigger(int blinkingIntervalInMillisecond)
        {
            this.BlinkingIntervalInMillisecond = blinkingIntervalInMillisecond;
            this.Clients = new List<IBlinkingTriggerClient>();
        }

        private int BlinkingIntervalInMillisecond { get; }

        private List<IBlinkingTriggerClient> Clients { get; }

        private DispatcherTimer Timer { get; set; }

        private bool VisibleState { get; set; }

        public void AddClient(IBlinkingTriggerClient client)
        {
            // Clients are compared by reference, so adding the same client twice does nothing and
            // it still gets one StateChanged per tick.
            if (this.Clients.FindIndex(c => c == client) != -1)
            {
                return;
            }

            this.Clients.Add(client);

            // Only the change from zero to one client starts the timer. Later adds join the cycle
            // that is already running.
            if (this.Clients.Count == 1)
            {
                this.StartBlinking();
            }
        }

        public void RemoveClient(IBlinkingTriggerClient client)
        {
            int index = this.Clients.FindIndex(c => c == client);
            if (index == -1)
            {
                return;
            }

            // The client is told it has finished before it leaves the list, so it can settle its
            // own display.
            this.Clients[index].Finished();
            this.Clients.RemoveAt(index);

            // Stopping at zero pairs with starting at one, so at most one timer exists at a time.
            if (this.Clients.Count == 0)
            {
                this.StopBlinking();
            }
        }

        public bool ContainsClient(IBlinkingTriggerClient client)
        {
            return this.Clients.FindIndex(c => c == client) != -1;
        }

        private void StartBlinking()
        {
            // 最初は表示
            this.VisibleState = true;

            this.Timer = new DispatcherTimer();
            // For example, 500 gives a half-second tick, so one full hidden-and-shown cycle takes
            // one second.
            this.Timer.Interval = new TimeSpan(0, 0, 0, 0, this.BlinkingIntervalInMillisecond);
            this.Timer.Tick += this.Timer_Tick;
            this.Timer.Start();
        }

        private void StopBlinking()
        {
            this.Timer.Tick -= this.Timer_Tick;
            this.Timer.Stop();
            this.Timer = null;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Because StartBlinking sets the state to visible, the first tick after a start sends
            // false.
            this.VisibleState = !this.VisibleState;
            foreach (IBlinkingTriggerClient client in this.Clients)
            {
                client.StateChanged(this.VisibleState);
            }
        }
    }
}
