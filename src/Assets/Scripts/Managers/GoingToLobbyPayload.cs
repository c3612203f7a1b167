/*
 * Empty message published when the player returns from a machine to the lobby.
 */
namespace Assets.Scripts.Managers
{
    public class GoingToLobbyPayload
    {
    }
}
