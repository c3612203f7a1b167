/*
 * Message payload carrying one live tournament's data, set at construction and read-only
 * afterwards.
 */
using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts.MessengerPayloads
{
    public class NewTournamentPayload
    {
        public NewTournamentPayload(LiveTournamentData tournament)
        {
            Tournament = tournament;
        }

        public LiveTournamentData Tournament { get; private set; }
    }
}
