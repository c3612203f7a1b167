/*
 * Base for models whose setters broadcast GUIUpdatePayload messages through the shared messenger,
 * skipping null values; Init replays the model's state.
 */
using Assets.Scripts.Bindings;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;

public abstract class BaseModel
{
    public static void NotifyPropertyChanged<T>(string propertyName, T value)
    {
        if (value == null)
            return;

        Singleton<IMessenger, Messenger>.Default.Publish(new GUIUpdatePayload<T>(propertyName, value), false);
    }

    public abstract void Init();
}
