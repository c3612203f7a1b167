// Stand-in for the game's server (not the real one): the legacy protobuf API, VegasSlots/UserMsg and
// VegasSlots/UserMsgBundle, read and answered with the game's own messages. Each player's legacy user record is
// kept by the command's Uid: an UPDATE stores the user it carries, and every reply carries the stored record.
using System.Net;
using System.Text.Json.Nodes;
using Assets.Scripts.Helpers;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Serialization;
using ProtocolBuffers.Data;
using LegacyUser = ProtocolBuffers.Data.User;

namespace GameServer
{
    public static class Legacy
    {
        private static readonly Dictionary<string, LegacyUser> Users = new Dictionary<string, LegacyUser>();

        public static void Serve(string path, HttpListenerContext context)
        {
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            var input = CodedInputStream.CreateInstance(body.ToArray());
            IMessageLite request, reply;
            switch (path.ToLowerInvariant())
            {
                case "vegasslots/usermsg":
                    request = UserMessage.CreateBuilder().WeakMergeFrom(input).WeakBuildPartial();
                    reply = Answer((UserMessage)request);
                    break;
                case "vegasslots/usermsgbundle":
                    var bundle = (UserUpdateBundleMessage)UserUpdateBundleMessage.CreateBuilder().WeakMergeFrom(input).WeakBuildPartial();
                    var responses = bundle.MessagesList.Select(m => JsonNode.Parse(Answer(m).ToString())).ToArray();
                    request = bundle;
                    reply = Build(UserUpdateBundleResponse.CreateBuilder(), new JsonObject { ["ResponsesList"] = new JsonArray(responses), ["Time"] = Helpers.ConvertDateTime(DateTime.Now) });
                    break;
                default:
                    context.Response.StatusCode = 404;
                    return;
            }
            var bytes = reply.ToByteArray();
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            Console.WriteLine("{0} /{1} {2} -> {3}", context.Request.HttpMethod, path, request, reply);
        }

        private static UserServerMessageResponse Answer(UserMessage message)
        {
            if (message.Cmd.Type == Enums.Types.CommandType.UPDATE)
                Users[message.Cmd.Uid] = message.User;
            var json = new JsonObject { ["Success"] = true, ["Time"] = Helpers.ConvertDateTime(DateTime.Now) };
            LegacyUser user;
            if (Users.TryGetValue(message.Cmd.Uid, out user))
                json["User"] = JsonNode.Parse(user.ToString());
            return (UserServerMessageResponse)Build(UserServerMessageResponse.CreateBuilder(), json);
        }

        // The replies are built from their JSON form (JsonFormatReader), as the client reads the user it saved.
        private static IMessageLite Build(IBuilderLite builder, JsonObject json)
        {
            JsonFormatReader.CreateInstance(json.ToJsonString()).Merge(builder);
            return builder.WeakBuildPartial();
        }
    }
}
