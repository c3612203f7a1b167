/*
 * Fetches the game properties from the server's GameMsg endpoint and stores them in the
 * GameProperties singleton. The request handler checks connectivity and builds a timestamped
 * message carrying a NONE command with the platform and client version. It then chains the reply
 * into GameResponseHandler, whose returned promise decides the final outcome.
 */
using ProtocolBuffers.Data;
using RSG;
using System;
using System.Text;
using Assets.Scripts.Infra;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Network
{
    public class GameRequestHandler : BaseRequestHandler
    {
        public static IPromise<GameServerMessageResponse> HandleGamePropertiesRequest()
        {
            // Without a connection the method returns an already rejected promise instead of
            // attempting the request.
            if (!NetworkConnection.CheckConnection())
            {
                return Promise<GameServerMessageResponse>.Rejected(new Exception("Game data request failure: No connection"));
            }
            GameMessage.Builder gameMsgBuilder = GameMessage.CreateBuilder();
            gameMsgBuilder.SetTime(Helpers.Helpers.ConvertDateTime(Helpers.Helpers.GetCurrentTime()));
            gameMsgBuilder.SetCmd(CreateProtoCommand(Enums.Types.CommandType.NONE));
            GameMessage gameMsg = gameMsgBuilder.Build();

            string url = ServerAddress + "GameMsg";

            LogRequest("HandleGamePropertiesRequest", gameMsg.ToString(), url);
            // Uses a 10-second timeout, half the default. The continuation returns a promise, so
            // callers resolve only after GameData has been stored, and a failed response rejects
            // the chain.
            return MakeDataRequest<GameMessage, GameServerMessageResponse>(url, gameMsg, 10).Then(GameResponseHandler.HandleGameResponse);
        }

        /// <summary>
        /// Builds the command sent with each game message, stamping it with the current platform
        /// and the configured game version.
        /// </summary>
        private static Command CreateProtoCommand(Enums.Types.CommandType commandType)
        {
            Command.Builder builder = Command.CreateBuilder();
            builder.SetType(commandType);
            builder.SetPlatform(Helpers.Helpers.GetPlatformForProto());
            builder.SetClientVersion(GenericSingleton<GameProperties>.Instance.Settings.GameVersion);
            return builder.Build();
        }
    }

    public class GameResponseHandler
    {
        public static IPromise<GameServerMessageResponse> HandleGameResponse(GameServerMessageResponse response)
        {
            LogResponse("HandleGameResponse", response.ToString());

            // An unsuccessful reply rejects the chain before GameData is touched, so the previous
            // game data stays in place.
            if (!response.Success)
            {
                return Promise<GameServerMessageResponse>.Rejected(new Exception("Game data response failure"));
            }

            GenericSingleton<GameProperties>.Instance.GameData = response.Game;
            return Promise<GameServerMessageResponse>.Resolved(response);
        }

        private static void LogResponse(string methodName, string response)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("### RESPONSE ### " + methodName + "<GameServerMessageResponse> ### RESPONSE ###");
            sb.Append(response);

            LogMessage.Log("Response received from server: " + methodName, LogMessage.LogType.Info);
            LogMessage.Log(sb.ToString(), LogMessage.LogType.Debug);
        }
    }
}
