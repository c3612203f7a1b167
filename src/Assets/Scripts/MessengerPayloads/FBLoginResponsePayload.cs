/*
 * Message payload wrapping one Facebook SDK login result, set at construction.
 */
using Facebook.Unity;

namespace Assets.Scripts.MessengerPayloads
{
    public class FBLoginResponsePayload
    {
        public FBLoginResponsePayload(ILoginResult value)
        {
            Result = value;
        }

        public ILoginResult Result { get; private set; }
    }
}
