namespace Sony.WirelessStudio.ViewModels.Utilities
{
    /// <summary>
    /// Defines a trigger for <see cref="IBlinkingEffector" />.
    /// </summary>
    public interface IBlinkingTrigger
    {
        /// <summary>
        /// Adds <paramref name="client" /> to <see cref="IBlinkingTriggerClient" />
        /// </summary>
        /// <param name="client">The client to add.</param>
        /// <exception cref="ArgumentNullException"><paramref name="client" /> is null.</exception>
        void AddClient(IBlinkingTriggerClient client);

        /// <summary>
        /// Removes <paramref name="client" /> to <see cref="IBlinkingTriggerClient" />
        /// </summary>
        /// <param name="client">The client to remove.</param>
        void RemoveClient(IBlinkingTriggerClient client);

        /// <summary>
        /// Gets a value whether contains the specified <paramref name="client" />.
        /// </summary>
        /// <param name="client">The client to check whether contained.</param>
        /// <returns>True if contains the <paramref name="client" />; otherwise false.</returns>
        bool ContainsClient(IBlinkingTriggerClient client);
    }

    /// <summary>
    /// Defines a client to be notified when the trigger is fired.
    /// </summary>
    public interface IBlinkingTriggerClient
    {
        /// <summary>
        /// Notifies when state changed.
        /// </summary>
        /// <param name="visible">The value whether UI element visible.</param>
        void StateChanged(bool visible);

        /// <summary>
        /// Notifies when blinking has finished.
        /// </summary>
        void Finished();
    }
}
