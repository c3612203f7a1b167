/*
 * Builds protocol-buffer user messages for login, update, sync, install, bundled updates,
 * special-offer events and user deletion, and posts them to the server's "UserMsg" or
 * "UserMsgBundle" endpoint through the base handler's MakeDataRequest. Each message carries a
 * Command holding the command type plus the current user's Uid, Sid and platform, and all but the
 * sync request also embed the shared UserDataManager user proto. Methods that return promises
 * first check the connection, then chain the matching UserResponseHandler method. The
 * special-offer and delete methods send and discard the result. Update, sync and bundle requests
 * stamp and save LastUpdateTime on the shared proto before building.
 */
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using ProtocolBuffers.Data;
using static ProtocolBuffers.Data.Enums;
using RSG;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Network
{
	public class UserRequestHandler : BaseRequestHandler
	{
	    /// <summary>
	    ///     Login request
	    /// </summary>
	    public static IPromise<UserServerMessageResponse> HandleLoginRequest()
	    {
	        // Fails fast with a rejected promise before anything is built or sent, so callers see
	        // the missing connection through the promise's rejection path.
	        if (!NetworkConnection.CheckConnection())
	        {
	            return Promise<UserServerMessageResponse>.Rejected(new Exception("Login request failure: No connection"));
	        }

            //Create login request protocol buffer.
            UserMessage.Builder messageBuilder = UserMessage.CreateBuilder();
            messageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.LOGIN));
            // The user proto is read when the message is built, so any changes made to it before
            // this call go into the login message.
            messageBuilder.SetUser(UserDataManager.Instance.UserProto);
            messageBuilder.SetIsReferredFromCampaign(GameProperties.Instance.IsFromDeepLink);
	        UserMessage message = messageBuilder.Build();

            string requestUrl = ServerAddress + "UserMsg";

            LogRequest("HandleLoginRequest", message.ToString(), requestUrl);

            // HandleLoginResponse runs only if the request resolves; a rejected request skips it
            // and the rejection passes on to the caller.
            return MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message)
                .Then(UserResponseHandler.HandleLoginResponse);
        }

	    /// <summary>
	    /// A caller may pass a prefilled builder to add its own fields. Cmd, User and Reason are
	    /// set below and overwrite any values the caller put in those fields.
	    /// </summary>
	    public static IPromise<UserServerMessageResponse> HandleUpdateRequest(UserMessage.Types.Reason reason, UserMessage.Builder userMessageBuilder = null)
	    {
            if (!NetworkConnection.CheckConnection())
	        {
                return Promise<UserServerMessageResponse>.Rejected(new Exception("Update request failure: No connection"));
            }

            if (userMessageBuilder == null)
	        {
	            userMessageBuilder = UserMessage.CreateBuilder();
	        }

            // The timestamp is taken from server time and saved before the request is sent. The
            // saved copy therefore keeps this time even if the request later fails.
            UserDataManager.Instance.UserProto.LastUpdateTime = Helpers.Helpers.ConvertDateTime(NetworkConnection.CurrentServerTime);
            UserDataManager.Instance.Save();

            // Create update request protocol buffer.
            userMessageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.UPDATE));
			userMessageBuilder.SetUser(UserDataManager.Instance.UserProto);

		    // Collecting a campaign bonus is not sent as its own reason. The message is instead
		    // flagged as campaign-referred and given the deep-link URL, and the reason is
		    // rewritten to OTHER before SetReason.
		    if (reason == UserMessage.Types.Reason.COLLECTCAMPAIGNBONUS)
		    {
		        userMessageBuilder.SetIsReferredFromCampaign(true);
                userMessageBuilder.SetBrowserURL(GameProperties.Instance.DeepLinkUrl);
                reason = UserMessage.Types.Reason.OTHER;
            }

            userMessageBuilder.SetReason(reason);

            UserMessage message = userMessageBuilder.Build();

            string requestUrl = ServerAddress + "UserMsg";

            LogRequest("HandleUpdateRequest", message.ToString(), requestUrl);

			return MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message)
				.Then(UserResponseHandler.HandleUpdateResponse);
		}

		public static IPromise<UserServerMessageResponse> HandleSyncRequest(bool isInitialSync)
		{
		    if (!NetworkConnection.CheckConnection())
		    {
		        return Promise<UserServerMessageResponse>.Rejected(new Exception("Sync request failure: No connection"));
		    }

            // Only one sync is allowed in flight. A call made while IsSyncPending is true resolves
            // at once with null, so its continuations get null and HandleSyncResponse is not
            // invoked for it.
            if (SyncManager.Instance.IsSyncPending)
            {
                return Promise<UserServerMessageResponse>.Resolved(null);
            }
		    
            else
            {
                // The flag is raised before the message is built, so overlapping calls are turned
                // away. This method only sets the flag and never clears it.
                SyncManager.Instance.IsSyncPending = true;

                // Create sync request protocol buffer.
                var messageBuilder = UserMessage.CreateBuilder();
                UserDataManager.Instance.UserProto.LastUpdateTime = Helpers.Helpers.ConvertDateTime(NetworkConnection.CurrentServerTime);
                UserDataManager.Instance.Save();

                messageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.GETUSERDATA));
                // The sync message carries no user proto. The server identifies the user only from
                // the Uid and Sid in the command.
                messageBuilder.SetReason(UserMessage.Types.Reason.SYNC);

                UserMessage message = messageBuilder.Build();
                var requestUrl = ServerAddress + "UserMsg";
                LogRequest("HandleSyncRequest", message.ToString(), requestUrl);

                // The lambda captures isInitialSync so the response handler knows which kind of
                // sync this was.
                return MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message)
                    .Then(result => UserResponseHandler.HandleSyncResponse(result, isInitialSync));
            }
		}

	    public static IPromise<UserServerMessageResponse> HandleInstallRequest()
	    {
            if (!NetworkConnection.CheckConnection())
	        {
	            return Promise<UserServerMessageResponse>.Rejected(new Exception("Install request failure: No connection"));
	        }

            // Create install request protocol buffer.
            UserMessage.Builder messageBuilder = UserMessage.CreateBuilder();
	        messageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.INSTALL));
            messageBuilder.SetUser(UserDataManager.Instance.UserProto);

            UserMessage message = messageBuilder.Build();
            string requestUrl = ServerAddress + "UserMsg";

            LogRequest("HandleInstallRequest", message.ToString(), requestUrl);

            return MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message)
                .Then(UserResponseHandler.HandleInstallResponse);
        }

		/// <summary>
		/// Each supplied builder becomes one UPDATE message in a single bundle. A null array sends
		/// one update carrying only user and deep-link data, and an empty array sends a bundle with
		/// no messages.
		/// </summary>
		public static IPromise<UserUpdateBundleResponse> HandleUpdateBundleRequest(UserMessage.Builder[] messages = null)
		{
            if (!NetworkConnection.CheckConnection())
	        {
                return Promise<UserUpdateBundleResponse>.Rejected(new Exception("Update bundle failure: No connection"));
            }

            // Create update request protocol buffer.
            var messageBundleBuilder = UserUpdateBundleMessage.CreateBuilder();
		    // Each bundled message is one millisecond later than the one before, so every message
		    // in the bundle gets its own timestamp.
		    var smallTimeSpan = new TimeSpan(0, 0, 0, 0, 1); // One millisecond between the messages of a bundle.

            UserDataManager.Instance.UserProto.LastUpdateTime = Helpers.Helpers.ConvertDateTime(NetworkConnection.CurrentServerTime);
            UserDataManager.Instance.Save();

            if (messages != null)
            {
                foreach (UserMessage.Builder userMessageBuilder in messages)
                {
                    userMessageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.UPDATE));

                    // The user's time is advanced before each message is built. For example, if
                    // server time was stamped as 12:00:00.000, the first message gets 12:00:00.001
                    // and the second 12:00:00.002. The advanced time stays on the in-memory proto,
                    // because Save ran before the loop.
                    var lastUpdateTime = Helpers.Helpers.ConvertDateTime(UserDataManager.Instance.UserProto.LastUpdateTime);
                    lastUpdateTime += smallTimeSpan;
                    UserDataManager.Instance.UserProto.LastUpdateTime = Helpers.Helpers.ConvertDateTime(lastUpdateTime);
                    userMessageBuilder.SetUser(UserDataManager.Instance.UserProto);
                    userMessageBuilder.SetIsReferredFromCampaign(GameProperties.Instance.IsFromDeepLink);
                    // The URL is added only when the deep-link flag is set, so messages that are
                    // not campaign-referred carry no browser URL.
                    if (GameProperties.Instance.IsFromDeepLink)
                    {
                        userMessageBuilder.SetBrowserURL(GameProperties.Instance.DeepLinkUrl);
                    }

                    UserMessage userMessage = userMessageBuilder.Build();
                    messageBundleBuilder.AddMessages(userMessage);
                }
            }
            else 
            {
                // Without builders there is no millisecond bump, and the message keeps the time
                // stamped just above.
                UserMessage.Builder userMessageBuilder = UserMessage.CreateBuilder();

                userMessageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.UPDATE));

                userMessageBuilder.SetUser(UserDataManager.Instance.UserProto);
                userMessageBuilder.SetIsReferredFromCampaign(GameProperties.Instance.IsFromDeepLink);
                if (GameProperties.Instance.IsFromDeepLink)
                {
                    userMessageBuilder.SetBrowserURL(GameProperties.Instance.DeepLinkUrl);
                }

                UserMessage userMessage = userMessageBuilder.Build();
                messageBundleBuilder.AddMessages(userMessage);
            }

            UserUpdateBundleMessage messageBundle = messageBundleBuilder.Build();

            // Bundles go to their own endpoint and come back as a UserUpdateBundleResponse instead
            // of a single-message response.
            string requestUrl = ServerAddress + "UserMsgBundle";

            LogRequest("HandleUpdateBundleRequest", messageBundle.ToString(), requestUrl);

            return MakeDataRequest<UserUpdateBundleMessage, UserUpdateBundleResponse>(requestUrl, messageBundle)
                .Then(UserResponseHandler.HandleUpdateBundleResponse);
        }

        /// <summary>
        /// Returns silently when SpecialOffersManager reports invalid data. There is no connection
        /// check here, and the returned promise is discarded, so send failures do not reach the
        /// caller.
        /// </summary>
        public static void HandleSpecialOfferOpenedRequest(List<SpecialOfferData.Builder> specialOfferData)
	    {
            if (!SpecialOffersManager.Instance.IsDataValid())
                return;

            // Create special offer opened request protocol buffer.
            UserMessage.Builder messageBuilder = UserMessage.CreateBuilder();
            messageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.SPECIALOFFERSOPENED));
	        messageBuilder.SetUser(UserDataManager.Instance.UserProto);

            // Entries are added in list order, one SpecialOfferData per opened offer, all in a
            // single message.
            foreach (var data in specialOfferData)
            {
                messageBuilder.AddSpecialOfferData(data);
            }

            UserMessage message = messageBuilder.Build();
            string requestUrl = ServerAddress + "UserMsg";

	        LogRequest("HandleSpecialOfferOpenedRequest", message.ToString(), requestUrl);

            MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message); // No response handling is required for this request.
        }

        /// <summary>
        /// Like the opened request, but it reports exactly one redeemed offer and is also gated
        /// only by the manager's data check.
        /// </summary>
        public static void HandleSpecialOfferRedeemedRequest(SpecialOfferData.Builder specialOfferData)
	    {
            if (!SpecialOffersManager.Instance.IsDataValid())
                return;
            
            var messageBuilder = UserMessage.CreateBuilder();
            messageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.SPECIALOFFERREDEEMED));
	        messageBuilder.SetUser(UserDataManager.Instance.UserProto);
            messageBuilder.AddSpecialOfferData(specialOfferData);

            UserMessage message = messageBuilder.Build();
            string requestUrl = ServerAddress + "UserMsg";

			LogRequest("HandleSpecialOfferRedeemedRequest", message.ToString(), requestUrl);

            MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message); // No response handling is required for this request.
        }

        /// <summary>
        /// Returns silently with no connection. When no user is passed, the current user from
        /// UserDataManager is the one sent for deletion.
        /// </summary>
        public static void HandleDeleteUserRequest(User.Builder user = null)
        {
            if (!NetworkConnection.CheckConnection())
            {
                return;
            }

            // Create delete user request protocol buffer.
            UserMessage.Builder messageBuilder = UserMessage.CreateBuilder();
            messageBuilder.SetCmd(CreateProtoCommand(Types.CommandType.DELETEUSER));

            // Even when another user is passed, the command built above still carries the current
            // user's Uid and Sid, because CreateProtoCommand always reads them from
            // UserDataManager.
            if (user == null)
            {
                messageBuilder.SetUser(UserDataManager.Instance.UserProto);
            }
            else
            {
                messageBuilder.SetUser(user);
            }

            UserMessage message = messageBuilder.Build();
            string requestUrl = ServerAddress + "UserMsg";

            LogRequest("HandleDeleteUserRequest", message.ToString(), requestUrl);

            MakeDataRequest<UserMessage, UserServerMessageResponse>(requestUrl, message); // No response handling is required for this request.
        }
		/// <summary>
		/// Every request's command identifies the sender from the current user proto's Uid and Sid
		/// and from the platform helper. These values are read fresh on each call, so a change to
		/// the user proto affects the next request built.
		/// </summary>
		private static Command CreateProtoCommand(Types.CommandType commandType)
		{
			Command.Builder commandBuilder = Command.CreateBuilder();

			commandBuilder.SetType(commandType);
			commandBuilder.SetUid(UserDataManager.Instance.UserProto.Uid);
            commandBuilder.SetSid(UserDataManager.Instance.UserProto.Sid);
		    commandBuilder.SetPlatform(Helpers.Helpers.GetPlatformForProto());

			return commandBuilder.Build();
		}
	}
}
