/*
 * Lets a UI component follow a named value sent over the shared messenger. In Start, each
 * Bindable<T> subscribes to GUIUpdatePayload<T> messages and then publishes an empty
 * BindablePayload. It keeps only messages whose FieldName equals its BindTo and hands their value
 * to the subclass's UpdateValue.
 */
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Bindings
{
    public class GUIUpdatePayload<T>
    {
        public GUIUpdatePayload(string name, T value)
        {
            FieldName = name;
            Value = value;
        }

        public string FieldName { get; set; }
        public T Value { get; set; }
    }

    public abstract class Bindable<T> : MonoBehaviour
    {
        // Member
        public string BindTo;

        // Methods
        protected virtual void Start()
        {
            Singleton<IMessenger, Messenger>.Default.Subscribe<GUIUpdatePayload<T>>(validateUpdate, null);

            var payload = new BindablePayload();
            Singleton<IMessenger, Messenger>.Default.Publish(payload);
        }

        public abstract void UpdateValue(T value);

        protected void validateUpdate(GUIUpdatePayload<T> payload)
        {
            // The comparison is exact and case-sensitive, so a message for any other field name is
            // ignored.
            if (payload.FieldName == BindTo)
                UpdateValue(payload.Value);
        }
    }
}
