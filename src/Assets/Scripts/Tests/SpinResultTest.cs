/*
 * An empty MonoBehaviour that declares no members.
 */
namespace Assets.Scripts.Tests
{
    public class SpinResultTest : UnityEngine.MonoBehaviour
    {
    }
}
