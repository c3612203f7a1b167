// Stand-in for the UnityEngine.Assertions namespace: the game imports it and calls nothing in it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
