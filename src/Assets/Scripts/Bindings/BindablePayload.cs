namespace Assets.Scripts.Bindings
{
    /// <summary>
    /// Holds no data; only the message type signals that a bindable has started.
    /// </summary>
    public class BindablePayload
    {
        // ReSharper disable once EmptyConstructor
        public BindablePayload()
        {
        }
    }
}
