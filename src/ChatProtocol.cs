/*
 * Speaks a line-based text protocol with a chat server over one TCP socket. Connect opens the
 * socket and sends a login. Update must be polled: it cuts the received bytes into frames ending
 * in '#' and gives each frame to the first parser that accepts it, and OnMessage turns that
 * parser's result into chat output, replies or room table changes. Outgoing text needs the server
 * room id that roomIds holds for a channel, and only the update messages handled in OnMessage fill
 * it. Initialize must run before Update, because it fills the parser list and sets the frame end
 * byte.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;


public class ChatProtocol
{
    /// <summary>
    /// When set, connection steps, each sent string (with the login body masked) and each received
    /// frame are written to Log.
    /// </summary>
    public bool IsDebug;

    /// <summary>
    /// False before Connect and after Disconnect, when socket is null; otherwise whatever
    /// Socket.Connected last reported.
    /// </summary>
    public bool IsConnected
    {
        get
        {
            if (socket != null)
                return socket.Connected;
            else
                return false;
        }
    }
    /// <summary>
    /// Sender of the most recent whisper to this player that was shown, that is, one not from an
    /// ignored user; empty until such a whisper arrives.
    /// </summary>
    public string lastUserWhispered = string.Empty;
    public string port = "1";

    /// <summary>
    /// Static, so the greeting after a successful login appears once per process rather than once
    /// per connection or instance; the static constructor sets it true and the LoginOk branch
    /// clears it.
    /// </summary>
    private static bool showWelcomeMessage;

    private Socket socket;
    /// <summary>
    /// The byte that ends an incoming frame, set from UTF-8 '#' in Initialize; it is 0 until then,
    /// and Update drops all zero bytes, so without Initialize no frame is ever cut.
    /// </summary>
    private byte eofMsgCode;

    /// <summary>
    /// Received bytes not yet cut into a frame; created by Connect, set to null by Disconnect, and
    /// holding any partial frame between Update calls.
    /// </summary>
    private List<byte> buffer;

    /// <summary>
    /// Tried in insertion order for each frame, and the first TryParse that returns true wins; each
    /// instance is reused, so its fields describe only the latest frame it accepted.
    /// </summary>
    private List<ChatProtocolParser> parsers = new List<ChatProtocolParser>();

    /// <summary>
    /// Maps a channel to its server room id; a channel missing here cannot be written to, and the
    /// update messages replace entries while a closed dynamic room removes its own.
    /// </summary>
    private Dictionary<Chat.ChannelName, int> roomIds = new Dictionary<Chat.ChannelName, int>();

    /// <summary>
    /// Escape table from a name to the character it stands for; EncodeText swaps each character for
    /// its name and DecodeText swaps back, so outgoing user text carries none of the framing
    /// characters.
    /// </summary>
    private Dictionary<string, string> separators = new Dictionary<string, string>();

    static ChatProtocol()
    {
        showWelcomeMessage = true;
    }

    private bool initialized;
    
    /// <summary>
    /// Guarded by initialized, so repeated calls neither duplicate the parsers nor hit
    /// Dictionary.Add's exception on a duplicate separator key.
    /// </summary>
    public void Initialize()
    {
        if (!initialized)
        {
            //status init
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes("#");
            // '#' is a single byte in UTF-8, so bytes[0] is the whole character.
            eofMsgCode = bytes[0];
            

            //parsers init
            parsers.Add(new ChatLoggedIn());
            // The banned-login parser takes 'bw' frames with two fields and the generic login
            // failure parser takes 'bw' with one, so they never claim the same frame.
            parsers.Add(new ChatLoginFailureBanLogin());
            parsers.Add(new ChatLoginFailure());


            parsers.Add(new ChatTextYouWhispered());
            parsers.Add(new ChatTextWhisperedToYou());
            // Reuses the base whisper parser and its type under the code 'wx', so OnMessage
            // handles both whisper codes through one cast.
            parsers.Add(new ChatTextWhisperedToYouEx());
            parsers.Add(new ChatTextMessage());
            parsers.Add(new ChatTextMessageModerator());
            parsers.Add(new ChatTextMessageClanTag());
            parsers.Add(new ChatTextSendFailure());


            parsers.Add(new ChatFleetChannelUpdate());
            parsers.Add(new ChatSystemOpenChannelsUpdate());
            parsers.Add(new ChatDynamicRoomCreated());
            parsers.Add(new ChatDynamicRoomClosed());
            parsers.Add(new ChatKickBan());


            separators.Add("MSG_SEPERATOR", "%");
            separators.Add("PARAM_SEPERATOR", "@");
            separators.Add("ATRIBUTE_SEPERATOR", "|");
            separators.Add("OBJECT_SEPERATOR", "}");
            // Escaping '#' means encoded text contains no byte equal to eofMsgCode.
            separators.Add("LINE_SEPERATOR", "#");
                        
            initialized = true;
        }
    }

    /// <summary>
    /// A fresh buffer discards bytes left from an earlier connection. A failed connect writes the
    /// localized failure and the exception text to chat and logs an error to the Unity console
    /// instead of throwing.
    /// </summary>
    public void Connect(string userName, uint userId)
    {
        buffer = new List<byte>();
        try
        {
            if (IsDebug)
            {
                Log.Add("chat protocol: trying to establish connection to a server...");
            }
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            
            if (IsDebug) Log.Add("Chat url: " + Game.Me.ChatserverUrl);

            string ip = Game.Me.ChatserverUrl;

            // This local shadows the string field named port; the field plays no part in
            // connecting.
            Int32 port = 27061;

            socket.Connect(ip, port);            
            
            // Execution continues to the login step even after this notice; SendString then drops
            // the login because IsConnected is false.
            if (!socket.Connected)
                Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_connection_failure%"));


            // The login goes out only when a project id is set and the session id is not "-1";
            // otherwise the socket stays open without a login until SendLoginRequest is called.
            if ((Game.Me.ChatProjectID != 0) && (Game.Me.ChatSessionId != "-1"))
            {
                SendLoginRequest(userName, userId);
            }
        }
        catch (Exception exc)
        {
            Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_connection_failure%"));
            Game.ChatStorage.Danger("Exception happened: " + exc.Message);

            UnityEngine.Debug.LogError("Exception happened: " + exc.Message);
        }
    }

    public void Disconnect()
    {
        // Update and SendString both check IsConnected first, so clearing socket and buffer here
        // stops them.
        if (socket != null)
            socket.Close();
        socket = null;
        buffer = null;
    }

    /// <summary>
    /// Sends "bu%-1%" followed by ten '@'-separated fields: name, id, session id, project id,
    /// language and six fixed or faction values, with the faction number in the ninth field.
    /// </summary>
    public void SendLoginRequest(string userName, uint userId)
    {
        // Colonial maps to 1 and any other faction to 2.
        int factionId = Game.Me.Faction == Faction.Colonial ? 1 : 2;
        // An '@' in the session id would split it into two login fields, so it is replaced with
        // the same name that EncodeText uses for '@'.
        string sessionId = Game.Me.ChatSessionId.Replace("@", "PARAM_SEPERATOR");
        
        SendString("bu%"
            + "-1%"
            + userName + "@"
            + userId.ToString() + "@"
            + sessionId + "@"
            + Game.Me.ChatProjectID + "@"
            + Game.Me.ChatLanguage + "@"
            + "noclan@"
            + "2.3.0" + "@"
            + "0@"
            + factionId + "@"
            + "1");
    }

    /// <summary>
    /// Called from the LoginOk branch of OnMessage.
    /// </summary>
    private void SendGetRoomList()
    {
        SendString("bx%-1");
    }

    /// <summary>
    /// Sends "bz%-1%&lt;id&gt;@" for the stored room id; a channel without an id, such as a fleet
    /// room that came back empty in the last update, is only logged.
    /// </summary>
    private void SendJoinRoom(Chat.ChannelName channel)
    {
        if (roomIds.ContainsKey(channel))
        {
            SendString("bz%-1%" + roomIds[channel].ToString() + "@");
        }
        else
        {
            Log.Info("Room: " + channel + ", not exists");
        }
    }

    /// <summary>
    /// Checks run in order: connection, known room, then the radio consumable for the two fleet
    /// channels; the first failed check shows a channel-specific notice and nothing is sent.
    /// Example: room 12 and text "50%" send "a%12%50MSG_SEPERATOR@".
    /// </summary>
    public void SendText(string text, Chat.ChannelName channel)
    {
        if (!IsConnected)
        {
            Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%", channel));
            return;
        }
        if (!roomIds.ContainsKey(channel))
        {
            if (channel == Chat.ChannelName.Squadron)
            {
                Game.ChatStorage.SystemSaysSquadron(Gui.BsgoLocalization.Get("%$bgo.etc.have_no_party%"));
            }
            else if (channel == Chat.ChannelName.Wing)
            {
                Game.ChatStorage.SystemSaysWing(Gui.BsgoLocalization.Get("%$bgo.etc.have_no_wing%"));
            }
            else if (channel == Chat.ChannelName.Officer)
            {
                Game.ChatStorage.SystemSaysWing(Gui.BsgoLocalization.Get("%$bgo.etc.have_no_officer%"));
            }
            else
            {
                Game.ChatStorage.SystemSays(Gui.BsgoLocalization.Get("%$bgo.etc.room_is_unavailable%", channel.Name));
            }
            return;
        }
        if ((channel == Chat.ChannelName.FleetLocal) || (channel == Chat.ChannelName.FleetGlobal))
        {
            if (!Game.Me.Hold.HaveConsumableToActivate("consumable_radio"))
            {
                if (!roomIds.ContainsKey(channel))
                {
                    Log.Add("Fleet channel not found, this signals about protocol error");
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.etc.room_is_unavailable%", channel));
                }
                // Without the radio consumable the missing-radio notice is shown and nothing is
                // sent.
                OnFleetMessageSendFailed();
                return;
            }
        }

        // The earlier ContainsKey check guarantees that this loop finds the channel.
        foreach (Chat.ChannelName ch in roomIds.Keys)
        {
            if (ch == channel)
            {
                SendString("a%" + roomIds[ch].ToString() + "%" + EncodeText(text) + "@");
                break;
            }
        }
    }

    /// <summary>
    /// Shows the missing-radio notice in chat; SendText calls it when a fleet message is blocked.
    /// </summary>
    public void OnFleetMessageSendFailed()
    {
        Game.ChatStorage.Ouch(Gui.BsgoLocalization.Get("%$bgo.etc.you_lack_the_radio_transmission%"));
    }

    /// <summary>
    /// The whisper goes through a room as a "/w &lt;name&gt; &lt;text&gt;" line, and only the text
    /// is escaped. Example: room 3, user "pilot" and text "hi" give "a%3%/w pilot hi@". If no
    /// channel matches, the method logs and shows the cannot-whisper notice. It has no connection
    /// check of its own, since SendString drops the line when disconnected.
    /// </summary>
    public void SendTextWhisper(string userName, string text, Chat.ChannelName channel)
    {
        foreach (Chat.ChannelName ch in roomIds.Keys)
        {
            if (ch == channel)
            {
                SendString("a%" + roomIds[ch].ToString() + "%/w " + userName + " " + EncodeText(text) + "@");
                return;
            }
        }
        Log.Add("there are no channels available, this is serious protocol error");
        Game.ChatStorage.SystemSays(Gui.BsgoLocalization.Get("%$bgo.etc.cannot_whisper%"));
    }

    /// <summary>
    /// Replaces each separator character with its table key, so "a@b#" becomes
    /// "aPARAM_SEPERATORbLINE_SEPERATOR".
    /// </summary>
    private string EncodeText(string text)
    {
        string output = text;
        foreach (KeyValuePair<string, string> pair in separators)
        {
            output = output.Replace(pair.Value, pair.Key);
        }
        return output;
    }

    /// <summary>
    /// Inverse of EncodeText: each key found is replaced by its character, so incoming text that
    /// spells a key literally also turns into that character.
    /// </summary>
    private string DecodeText(string text)
    {
        string output = text;
        foreach (KeyValuePair<string, string> pair in separators)
        {
            output = output.Replace(pair.Key, pair.Value);
        }
        return output;
    }

    /// <summary>
    /// Silently drops the string when not connected. Otherwise the string is sent as one UTF-8 line
    /// ending in '\n' with a single Send call; a short send is only logged, and an exception is
    /// logged and swallowed, so callers never see a failure.
    /// </summary>
    private void SendString(string str)
    {
        if (!IsConnected)
        {
            return;
        }
        try
        {
            if (IsDebug)
            {                
                // The login body carries the session id, so only its code is logged.
                Log.Add("Chat proto, sends:" + (str.StartsWith("bu%") ? "bu%<login request>" : str));
            }
            str += "\n";//0A
            byte[] b = System.Text.Encoding.UTF8.GetBytes(str);
            if (socket.Send(b) != b.Length)
                Log.Add("bytes send to server is less, than length of buffer");
        }
        catch (Exception exc)
        {
            Log.Add("Exception happened:" + exc.Message);
        }
    }

    /// <summary>
    /// Must be polled; it reads only what Socket.Available reports, so it does not wait for data.
    /// </summary>
    public void Update()
    {
        if (!IsConnected) return;

        int available = socket.Available;
        if (available > 0)
        {
            byte[] receiveBufferPortion = new byte[available];
            int numberOfBytesReceived = socket.Receive(receiveBufferPortion, available, SocketFlags.None);
            for (int i = 0; i < numberOfBytesReceived; i++)
            {
                // Zero bytes are dropped before framing and never reach a parser.
                if (receiveBufferPortion[i] != 0)
                {
                    buffer.Add(receiveBufferPortion[i]);
                }
            }
            
            int eofPosition = -1;
            string message;
            // Each pass cuts at most one frame at the first end byte and rescans from index 0,
            // since RemoveRange shifts the buffer; the loop stops when no end byte remains, and
            // the trailing partial frame waits for the next Update. Example: buffer "bv%7%#a%1"
            // yields frame "bv%7%#" and leaves "a%1".
            do
            {
                eofPosition = -1;
                for (int i = 0; i < buffer.Count; i++)
                {
                    if (buffer[i] == eofMsgCode)
                    {
                        eofPosition = i;
                        // The frame keeps its '#', which parsers expect as the last field; a
                        // multi-byte UTF-8 character never contains that byte, so the cut frame
                        // holds whole characters.
                        byte[] frame = new byte[eofPosition + 1];

                        buffer.CopyTo(0, frame, 0, eofPosition + 1);

                        buffer.RemoveRange(0, eofPosition + 1);
                        message = System.Text.Encoding.UTF8.GetString(frame);

                        if (IsDebug)
                        {
                            Log.Add("ChatProto, read string:>" + message + "<");
                        }

                        // A frame that no parser accepts is dropped without notice.
                        for (int j = 0; j < parsers.Count; j++)
                        {
                            if (parsers[j].TryParse(message))
                            {
                                OnMessage(parsers[j]);
                                break;
                            }
                        }
                        break;
                    }
                }
            } while (eofPosition != -1);
        }
    }

    /// <summary>
    /// Reads the fields of the parser instance that has just matched, so it must run before the
    /// next frame is parsed into that same instance.
    /// </summary>
    private void OnMessage(ChatProtocolParser msg)
    {
        switch (msg.type)
        {
            case ChatProtocolParserType.LoginOk:
                {
                    // The room list is requested on every successful login; the welcome text
                    // appears only once per process, and the community protocol is told the chat
                    // is connected for the current session id.
                    SendGetRoomList();

                    if (showWelcomeMessage)
                    {
                        Game.ChatStorage.Greetings(Gui.BsgoLocalization.Get("%$bgo.etc.welcome_to_battlestar_galactica_online%"));
                        showWelcomeMessage = false;
                    }

                    CommunityProtocol.GetProtocol().SendChatIsConnected(Game.Me.ChatSessionId);
                    break;
                }
            case ChatProtocolParserType.LoginFailureAuthenticationFail:
                {
                    // Only reported to the community protocol; nothing is written to chat.
                    CommunityProtocol.GetProtocol().SendChatAuthenticationFail(Game.Me.ChatSessionId);
                    break;
                }
            case ChatProtocolParserType.LoginFailureBanLogin:
                {
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%"));
                    Game.ChatStorage.Ouch(Gui.BsgoLocalization.Get("%$bgo.etc.your_account_has_been_banned%"));
                    // The end date is inserted into the text exactly as the server sent it.
                    Game.ChatStorage.SystemSays(Gui.BsgoLocalization.Get("%$bgo.etc.ban_expires%", ((ChatLoginFailureBanLogin)msg).endDate));
                    break;
                }
            case ChatProtocolParserType.LoginFailureBanIp:
                {
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%"));
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.etc.your_ip_has_been_banned%"));
                    break;
                }
            case ChatProtocolParserType.LoginFailureWrongChatVersion:
                {
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%"));
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_version_is_incorrect%"));
                    break;
                }
            case ChatProtocolParserType.FleetChannelUpdate:
                {
                    ChatFleetChannelUpdate m = (ChatFleetChannelUpdate)msg;
                    // Both fleet keys are removed before adding, because Dictionary.Add throws on
                    // a key already present; a null room leaves its channel absent, and
                    // SendJoinRoom then only logs it.
                    roomIds.Remove(Chat.ChannelName.FleetLocal);
                    roomIds.Remove(Chat.ChannelName.FleetGlobal);
                    if (m.Local != null)
                    {
                        roomIds.Add(Chat.ChannelName.FleetLocal, m.Local.id);
                    }
                    if (m.Global != null)
                    {
                        roomIds.Add(Chat.ChannelName.FleetGlobal, m.Global.id);
                    }
                    SendJoinRoom(Chat.ChannelName.FleetLocal);
                    SendJoinRoom(Chat.ChannelName.FleetGlobal);

                    break;
                }
            case ChatProtocolParserType.Text:
                {
                    ChatTextMessage m = (ChatTextMessage)msg;
                    // Text from an ignored user leaves with return instead of break; the effect is
                    // the same, since nothing follows the switch.
                    if (Game.Me.Friends.IsIgnored(m.userName))
                        return;
                    // Text for a room id not in roomIds is dropped; the reverse lookup keeps the
                    // last channel enumerated with that id.
                    if (roomIds.ContainsValue(m.roomId))
                    {
                        // This placeholder is always overwritten, because ContainsValue has
                        // guaranteed a match.
                        Chat.ChannelName ch = new Chat.ChannelName(-1, "this is for compiler");
                        foreach (KeyValuePair<Chat.ChannelName, int> pair in roomIds)
                        {
                            if (pair.Value == m.roomId)
                            {
                                ch = pair.Key;
                            }
                        }
                        string decodedText = DecodeText(m.text);
                        Game.ChatStorage.Proto(ch, m.userName, decodedText);
                    }
                    break;
                }
            case ChatProtocolParserType.TextFromModerator:
                {
                    ChatTextMessageModerator m = (ChatTextMessageModerator)msg;
                    if (Game.Me.Friends.IsIgnored(m.userName))
                        return;

                    if (roomIds.ContainsValue(m.roomId))
                    {
                        Chat.ChannelName ch = new Chat.ChannelName(-1, "this is for compiler");
                        foreach (KeyValuePair<Chat.ChannelName, int> pair in roomIds)
                        {
                            if (pair.Value == m.roomId)
                            {
                                ch = pair.Key;
                            }
                        }
                        string decodedText = DecodeText(m.text);
                        // Same path as plain text, but shown through Mod.
                        Game.ChatStorage.Mod(ch, m.userName, decodedText);
                    }
                    break;
                }
            case ChatProtocolParserType.TextClanTagged:
                {
                    ChatTextMessageClanTag m = (ChatTextMessageClanTag)msg;
                    if (Game.Me.Friends.IsIgnored(m.userName))
                        return;

                    if (roomIds.ContainsValue(m.roomId))
                    {
                        Chat.ChannelName ch = new Chat.ChannelName(-1, "this is for compiler");
                        foreach (KeyValuePair<Chat.ChannelName, int> pair in roomIds)
                        {
                            if (pair.Value == m.roomId)
                            {
                                ch = pair.Key;
                            }
                        }
                        string decodedText = DecodeText(m.text);
                        // Shown as ordinary room text; the clan tag comes inside the user name
                        // field.
                        Game.ChatStorage.Proto(ch, m.userName, decodedText);
                    }
                    break;
                }
            case ChatProtocolParserType.TextYouWhisper:
                {
                    // no check for ignored cause it's from you and you should have whispered only to non-ignored
                    ChatTextYouWhispered m = (ChatTextYouWhispered)msg;
                    string decodedText = DecodeText(m.text);
                    // This player's own name is shown as the sender and receiverName as the
                    // target.
                    Game.ChatStorage.Whisper(Game.Me.Name, decodedText, m.receiverName);
                    break;
                }
            case ChatProtocolParserType.TextWhisperToYou:
                {
                    ChatTextWhisperedToYou m = (ChatTextWhisperedToYou)msg;
                    if (Game.Me.Friends.IsIgnored(m.userName))
                        return;
                    string decodedText = DecodeText(m.text);
                    Game.ChatStorage.WhisperedToYou(m.userName, decodedText);
                    // Recorded only after the ignore check has passed.
                    lastUserWhispered = m.userName;
                    break;
                }
            case ChatProtocolParserType.TextFailureCannotWhisperSelf:
                {
                    Game.ChatStorage.Ouch(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_cannot_whisper_self%"));

                    break;
                }
            case ChatProtocolParserType.TextFailureBan:
                {
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%"));
                    Game.ChatStorage.Ouch(Gui.BsgoLocalization.Get("%$bgo.etc.you_has_been_banned%"));

                    break;
                }
            case ChatProtocolParserType.TextFailureKick:
                {
                    Game.ChatStorage.SystemSays(Gui.BsgoLocalization.Get("%$bgo.etc.your_message_has_been_declined%"));

                    break;
                }
            case ChatProtocolParserType.TextFailureFlood:
                {
                    Game.ChatStorage.SystemSays(Gui.BsgoLocalization.Get("%$bgo.etc.you_are_flooding_chat%"));
                    break;
                }
            case ChatProtocolParserType.TextFailureUserNotExists:
                {
                    Game.ChatStorage.Ouch(Gui.BsgoLocalization.Get("%$bgo.etc.user_not_exists%"));
                    break;
                }
            case ChatProtocolParserType.SystemOpenChannelsUpdate:
                {
                    ChatSystemOpenChannelsUpdate m = (ChatSystemOpenChannelsUpdate)msg;
                    // All four keys are removed before adding, for the same reason as the fleet
                    // update; a channel with an empty id stays absent, and unlike the fleet case
                    // no join request is sent.
                    roomIds.Remove(Chat.ChannelName.OpenLocal);
                    roomIds.Remove(Chat.ChannelName.SystemLocal);
                    roomIds.Remove(Chat.ChannelName.OpenGlobal);
                    roomIds.Remove(Chat.ChannelName.SystemGlobal);
                    if (m.SystemLocal != null)
                    {
                        roomIds.Add(Chat.ChannelName.SystemLocal, m.SystemLocal.id);
                    }
                    if (m.SystemGlobal != null)
                    {
                        roomIds.Add(Chat.ChannelName.SystemGlobal, m.SystemGlobal.id);
                    }
                    if (m.OpenLocal != null)
                    {
                        roomIds.Add(Chat.ChannelName.OpenLocal, m.OpenLocal.id);
                    }
                    if (m.OpenGlobal != null)
                    {
                        roomIds.Add(Chat.ChannelName.OpenGlobal, m.OpenGlobal.id);
                    }
                    if (IsDebug)
                    {
                        // ChatRoom.ToString supplies the id for each non-null room.
                        StringBuilder sb = new StringBuilder();
                        sb.Append("[chat] received SystemOpenChannelsUpdate: sector.SystemLocal = ");
                        if (m.SystemLocal == null)
                        {
                            sb.Append("*null*");
                        }
                        else
                        {
                            sb.Append(m.SystemLocal);
                        }
                        sb.Append("; sector.SystemGlobal = ");
                        if (m.SystemGlobal == null)
                        {
                            sb.Append("*null*");
                        }
                        else
                        {
                            sb.Append(m.SystemGlobal);
                        }
                        sb.Append("; sector.OpenLocal = ");
                        if (m.OpenLocal == null)
                        {
                            sb.Append("*null*");
                        }
                        else
                        {
                            sb.Append(m.OpenLocal);
                        }
                        sb.Append("; sector.OpenGlobal = ");
                        if (m.OpenGlobal == null)
                        {
                            sb.Append("*null*");
                        }
                        else
                        {
                            sb.Append(m.OpenGlobal);
                        }
                        sb.Append(".");
                        Log.Add(sb.ToString());
                    }
                    break;
                }
            case ChatProtocolParserType.DynamicRoomCreateOk:
                {
                    ChatDynamicRoomCreated m = (ChatDynamicRoomCreated)msg;
                    // The kind is the text before the first '_', e.g. "squadron_42" gives
                    // "squadron".
                    string roomType = m.roomName.Remove(m.roomName.IndexOf('_'));


                    // Kinds are checked with Contains in the order squadron, officers, wing; any
                    // other kind shows the incorrect-room notice with the kind appended and adds
                    // nothing.
                    if (roomType.Contains("squadron"))
                    {
                        roomIds.Add(Chat.ChannelName.Squadron, m.roomID);
                    }
                    else if (roomType.Contains("officers"))
                        roomIds.Add(Chat.ChannelName.Officer, m.roomID);
                    else if (roomType.Contains("wing"))
                        roomIds.Add(Chat.ChannelName.Wing, m.roomID);
                    else
                        Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.etc.incorrect_room_name%") + roomType);

                    break;
                }
            case ChatProtocolParserType.DynamicRoomClosed:
                {
                    ChatDynamicRoomClosed m = (ChatDynamicRoomClosed)msg;
                    // Only the first room with that id is removed; the break is required, because
                    // removing from a Dictionary during foreach invalidates the enumerator.
                    foreach (KeyValuePair<Chat.ChannelName, int> pair in roomIds)
                    {
                        if (pair.Value == m.roomID)
                        {
                            roomIds.Remove(pair.Key);
                            break;
                        }
                    }
                    break;
                }
            case ChatProtocolParserType.KickUserWithReason:
                {
                    ChatKickBan m = (ChatKickBan)msg;
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%"));
                    // An empty reason is replaced by the no-reason key before the kicked text is
                    // built.
                    Game.ChatStorage.Ouch(Gui.Tools.ParseMessage("%$bgo.etc.chat.kicked%", (m.reason == string.Empty) ? "%$bgo.etc.chat.no_reason%" : m.reason));
                    break;
                }
            case ChatProtocolParserType.BannUserWithReason:
                {
                    ChatKickBan m = (ChatKickBan)msg;
                    Game.ChatStorage.Danger(Gui.BsgoLocalization.Get("%$bgo.chat.message_protocol_unavailable%"));
                    Game.ChatStorage.Ouch(Gui.Tools.ParseMessage("%$bgo.etc.chat.banned%", (m.reason == string.Empty) ? "%$bgo.etc.chat.no_reason%" : m.reason));
                    break;
                }
            default:
                {
                    // Reached for a parser type without a case here; the parser object itself goes
                    // into the localized text.
                    Game.ChatStorage.Ouch(Gui.BsgoLocalization.Get("%$bgo.etc.developer_error%", msg));
                    break;
                }

        }
    }
}

/// <summary>
/// Base of the frame parsers: TryParse returns true only for a frame it accepts, and leaves its
/// fields and type set for OnMessage.
/// </summary>
abstract class ChatProtocolParser
{
    /// <summary>
    /// OnMessage switches on this value; most subclasses set it in the constructor, and the
    /// reason-based ones set it in TryParse.
    /// </summary>
    public ChatProtocolParserType type;

    public abstract bool TryParse(string textMessage);

    /// <summary>
    /// The message split at '%' and '@', code first and the '#' last ("a%12%Jonas@hi%#" gives a,
    /// 12, Jonas, hi, #), or null unless the code and the count of fields between them match.
    /// </summary>
    protected static string[] Fields(string textMessage, string code, int count)
    {
        // A field containing '%' or '@' changes the count, so the frame is rejected; this is why
        // outgoing text is escaped.
        string[] fields = textMessage.Split('%', '@');
        return fields.Length == count + 2 && fields[0] == code ? fields : null;
    }

    /// <summary>
    /// For "code%n%#" sets type to the n-th of types, counted from 1.
    /// </summary>
    protected bool TryParseReason(string textMessage, string code, params ChatProtocolParserType[] types)
    {
        // Example: "f%4%#" splits into f, 4 and #, so n is 4 and types[3] is chosen; an
        // out-of-range n such as 9 returns false and leaves type as it was.
        string[] fields = Fields(textMessage, code, 1);
        int n;
        if (fields == null || !int.TryParse(fields[1], out n) || n < 1 || n > types.Length)
            return false;
        type = types[n - 1];
        return true;
    }

    /// <summary>
    /// A room id field; an empty one is no room.
    /// </summary>
    protected static bool TryParseRoom(string field, out ChatRoom room)
    {
        int id;
        // "9" gives a room with id 9 and true, "" gives null and true, and "x" gives null and
        // false.
        room = int.TryParse(field, out id) ? new ChatRoom { id = id } : null;
        return room != null || field == string.Empty;
    }
}

/// <summary>
/// Accepts "bv%&lt;user id&gt;%#", split on '%' only; the id must parse as an int.
/// </summary>
class ChatLoggedIn : ChatProtocolParser
{
    public int userId;

    public ChatLoggedIn()
    {
        type = ChatProtocolParserType.LoginOk;
    }

    public override bool TryParse(string textMessage)
    {
        var chunks = textMessage.Split(new[]
                                           {
                                               '%'
                                           });
        // "bv%7%#" splits into bv, 7 and #, which is three chunks.
        if (chunks.Length != 3)
        {
            return false;
        }

        if (chunks[0] != "bv")
        {
            return false;
        }
        return int.TryParse(chunks[1], out userId);
    }
}

/// <summary>
/// Failure reasons map by their position in the arrays passed to TryParseReason, not by these
/// values; LoginOk is 0, so it is the type of a parser that has not yet assigned one.
/// </summary>
enum ChatProtocolParserType
{
    LoginOk,
    LoginFailureAuthenticationFail,
    LoginFailureBanLogin,
    LoginFailureBanIp,
    LoginFailureWrongChatVersion,
    Text,
    TextFromModerator,
    TextClanTagged,
    TextYouWhisper,
    TextWhisperToYou,
    TextFailureCannotWhisperSelf,
    TextFailureBan,
    TextFailureKick,
    TextFailureFlood,
    TextFailureUserNotExists,
    FleetChannelUpdate,
    SystemOpenChannelsUpdate,
    DynamicRoomCreateOk,
    DynamicRoomClosed,
    KickUserWithReason,
    BannUserWithReason
}

/// <summary>
/// Holds only the server room id; ToString returns that id for the debug log.
/// </summary>
class ChatRoom
{
    public int id;

    public override string ToString()
    {
        return id.ToString();
    }
}

/// <summary>
/// "bw%4%&lt;end date&gt;%#": the login is banned until the end date.
/// </summary>
class ChatLoginFailureBanLogin : ChatProtocolParser
{
    public string endDate;

    public ChatLoginFailureBanLogin()
    {
        type = ChatProtocolParserType.LoginFailureBanLogin;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, "bw", 2);
        // Only reason "4" is a login ban with a date; any other two-field "bw" frame is rejected
        // here.
        if (fields == null || fields[1] != "4")
            return false;
        endDate = fields[2];
        return true;
    }
}

/// <summary>
/// "bw%&lt;n&gt;%#": 1 authentication fail, 2 IP ban, 3 wrong chat version.
/// </summary>
class ChatLoginFailure : ChatProtocolParser
{
    public override bool TryParse(string textMessage)
    {
        return TryParseReason(textMessage, "bw", ChatProtocolParserType.LoginFailureAuthenticationFail,
            ChatProtocolParserType.LoginFailureBanIp, ChatProtocolParserType.LoginFailureWrongChatVersion);
    }
}

/// <summary>
/// "wy%&lt;receiver&gt;@&lt;text&gt;%#": the server's echo of a whisper sent.
/// </summary>
class ChatTextYouWhispered : ChatProtocolParser
{
    public string receiverName;
    public string text;

    public ChatTextYouWhispered()
    {
        type = ChatProtocolParserType.TextYouWhisper;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, "wy", 2);
        if (fields == null)
            return false;
        receiverName = fields[1];
        text = fields[2];
        return true;
    }
}

/// <summary>
/// "wt%&lt;sender&gt;@&lt;text&gt;%#": a whisper to this player.
/// </summary>
class ChatTextWhisperedToYou : ChatProtocolParser
{
    public string userName;
    public string text;
    /// <summary>
    /// Protected so ChatTextWhisperedToYouEx can change the code in its constructor body, which
    /// runs after this initializer.
    /// </summary>
    protected string code = "wt";

    public ChatTextWhisperedToYou()
    {
        type = ChatProtocolParserType.TextWhisperToYou;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, code, 2);
        if (fields == null)
            return false;
        userName = fields[1];
        text = fields[2];
        return true;
    }
}

/// <summary>
/// "wx%&lt;sender&gt;@&lt;text&gt;%#": a whisper to this player under the other code the server uses.
/// </summary>
class ChatTextWhisperedToYouEx : ChatTextWhisperedToYou
{
    public ChatTextWhisperedToYouEx()
    {
        code = "wx";
    }
}

/// <summary>
/// "a%&lt;room id&gt;%&lt;sender&gt;@&lt;text&gt;%#": room text.
/// </summary>
class ChatTextMessage : ChatProtocolParser
{
    public int roomId;
    public string userName;
    public string text;
    protected string code = "a";

    public ChatTextMessage()
    {
        type = ChatProtocolParserType.Text;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, code, 3);
        // A room id that is not an int rejects the frame.
        if (fields == null || !int.TryParse(fields[1], out roomId))
            return false;
        userName = fields[2];
        text = fields[3];
        return true;
    }
}

/// <summary>
/// "am%&lt;room id&gt;%&lt;sender&gt;@&lt;text&gt;%#": room text from a moderator.
/// </summary>
class ChatTextMessageModerator : ChatTextMessage
{
    public ChatTextMessageModerator()
    {
        // The base constructor has already set type Text; this line overrides it.
        type = ChatProtocolParserType.TextFromModerator;
        code = "am";
    }
}

/// <summary>
/// "ac%&lt;room id&gt;%&lt;sender with clan tag&gt;@&lt;text&gt;%#": room text under a clan tag.
/// </summary>
class ChatTextMessageClanTag : ChatTextMessage
{
    public ChatTextMessageClanTag()
    {
        type = ChatProtocolParserType.TextClanTagged;
        code = "ac";
    }
}

/// <summary>
/// "f%&lt;n&gt;%#": text not sent; 1 cannot whisper self, 2 ban, 3 kick, 4 flood, 5 user not exists.
/// </summary>
class ChatTextSendFailure : ChatProtocolParser
{
    public override bool TryParse(string textMessage)
    {
        return TryParseReason(textMessage, "f", ChatProtocolParserType.TextFailureCannotWhisperSelf, ChatProtocolParserType.TextFailureBan,
            ChatProtocolParserType.TextFailureKick, ChatProtocolParserType.TextFailureFlood, ChatProtocolParserType.TextFailureUserNotExists);
    }
}

/// <summary>
/// "by%&lt;local id&gt;@&lt;global id&gt;%#": the fleet rooms.
/// </summary>
class ChatFleetChannelUpdate : ChatProtocolParser
{
    public ChatRoom Local;
    public ChatRoom Global;

    public ChatFleetChannelUpdate()
    {
        type = ChatProtocolParserType.FleetChannelUpdate;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, "by", 2);
        // Each room field must be empty or an int; e.g. "by%@9%#" gives a null Local and a Global
        // with id 9.
        return fields != null && TryParseRoom(fields[1], out Local) && TryParseRoom(fields[2], out Global);
    }
}

/// <summary>
/// "ca%&lt;system local&gt;@&lt;system global&gt;@&lt;open local&gt;@&lt;open global&gt;%#": the system and open rooms.
/// </summary>
class ChatSystemOpenChannelsUpdate : ChatProtocolParser
{
    public ChatRoom SystemLocal;
    public ChatRoom SystemGlobal;
    public ChatRoom OpenLocal;
    public ChatRoom OpenGlobal;

    public ChatSystemOpenChannelsUpdate()
    {
        type = ChatProtocolParserType.SystemOpenChannelsUpdate;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, "ca", 4);
        // Any of the four fields that is neither empty nor an int rejects the whole frame.
        return fields != null && TryParseRoom(fields[1], out SystemLocal) && TryParseRoom(fields[2], out SystemGlobal)
            && TryParseRoom(fields[3], out OpenLocal) && TryParseRoom(fields[4], out OpenGlobal);
    }
}

/// <summary>
/// "cb%&lt;kind&gt;_&lt;n&gt;@&lt;room id&gt;%#": a squadron, wing or officers room was made.
/// </summary>
class ChatDynamicRoomCreated : ChatProtocolParser
{
    public string roomName;
    public int roomID;

    public ChatDynamicRoomCreated()
    {
        type = ChatProtocolParserType.DynamicRoomCreateOk;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, "cb", 2);
        if (fields == null)
            return false;
        roomName = fields[1];
        // roomName is set even if the id fails to parse, but the false result stops dispatch.
        return int.TryParse(fields[2], out roomID);
    }
}

/// <summary>
/// "cc%&lt;room id&gt;%#": a dynamic room was closed.
/// </summary>
class ChatDynamicRoomClosed : ChatProtocolParser
{
    public int roomID;

    public ChatDynamicRoomClosed()
    {
        type = ChatProtocolParserType.DynamicRoomClosed;
    }

    public override bool TryParse(string textMessage)
    {
        string[] fields = Fields(textMessage, "cc", 1);
        return fields != null && int.TryParse(fields[1], out roomID);
    }
}

/// <summary>
/// "ck%&lt;reason&gt;%#" kicks and "cn%&lt;reason&gt;%#" bans this player from the chat.
/// </summary>
class ChatKickBan : ChatProtocolParser
{
    public string reason;

    public override bool TryParse(string textMessage)
    {
        // "ck" is tried first and "cn" only if that fails; the code that matched sets type.
        string[] fields = Fields(textMessage, "ck", 1) ?? Fields(textMessage, "cn", 1);
        if (fields == null)
            return false;
        type = fields[0] == "ck" ? ChatProtocolParserType.KickUserWithReason : ChatProtocolParserType.BannUserWithReason;
        reason = fields[1];
        return true;
    }
}
