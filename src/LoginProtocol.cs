/*
 * Runs the client side of the login exchange with the server. A Hello reply triggers SendInit, and
 * the Init reply carries the server revision, which LoginLevel either accepts or answers by
 * disconnecting. Error and Player replies end the exchange with a disconnect or with time sync,
 * debug rights and OnLogin, while Wait forwards a queue delay. SendPlayer serializes the public
 * login fields, so they must be assigned before it is called.
 */
using System;
using System.IO;

/// <summary>
/// Read from the Error reply as one byte and cast directly; a byte with no member still casts and
/// prints as its number in the disconnect text.
/// </summary>
public enum LoginError : byte
{
	AlreadyLoggedIn = 0,
	VersionMissmatch = 1,
	InvalidSessionCode = 2,
	InvalidSector = 3,
	CharacterNotFound = 4,
	ConnectionFailed = 5,
	KeyValidationFailed = 6
}

public class LoginProtocol : BgoProtocol
{
    #region [server / client packages]

    /// <summary>
    /// These numbers arrive as msgType in ParseMessage and are fixed by the server.
    /// </summary>
    public enum Reply : ushort
    {
        Hello = 0,
        Init = 1,
        Error = 2,
        Player = 3,
        Wait = 4,
        Echo = 5,
    }

    /// <summary>
    /// Written as the first ushort of each outgoing message; Player is 2 here but 3 in Reply.
    /// </summary>
    public enum Request : ushort
    {
        Init = 1,
        Player = 2,
        Echo = 5,
    }

    #endregion

    #region [Constructors]

    public LoginProtocol()
        : base(ProtocolID.Login)
    { }

    public static LoginProtocol GetProtocol()
    {
        // The as cast yields null if the protocol registered under Login is not a LoginProtocol.
        return Game.ProtocolManager.GetProtocol(ProtocolID.Login) as LoginProtocol;
    }

    public void SendInit()
    {
        BgoProtocolWriter writer = NewMessage();
        writer.Write((ushort)Request.Init);
        SendMessage(writer);
        Game.Funnel.ReportActivity(Activity.GameclientRequestsLogin);
    }

    public void SendPlayer()
    {
        BgoProtocolWriter writer = NewMessage();
        writer.Write((ushort)Request.Player);

        // Wire order: request id, connect type as one byte, player id, name, then session code.
        writer.Write((byte)ConnectType);

        writer.Write(PlayerId);
        writer.Write(PlayerName);
        writer.Write(SessionCode);

        SendMessage(writer);
    }

    #endregion

    public ConnectType ConnectType;
    // Login Variables
    public uint PlayerId;
    public string PlayerName = string.Empty;
    public string SessionCode;

    public override void ParseMessage(ushort msgType, BgoProtocolReader br)
    {
        // Casting an unlisted msgType does not throw; it reaches the default branch.
        Reply reply = (Reply)msgType;
        DebugAddMsg(reply);

        switch(reply)
        {
            case Reply.Hello:
                SendInit();
                break;
            case Reply.Init:
                // Stored before the check so the rejection message below can report the server's
                // revision.
                Game.ServerRevision = br.ReadUInt32();
                if (LoginLevel.GetLevel().CheckServer())
                {
                    LoginLevel.GetLevel().OnInit();
                }
                else
                {
                    string msg = "Wrong protocol rev." + Game.ServerRevision + ", support only rev." +
                                      LoginLevel.SupportedRevision + "\nTry to update client.";
                    Game.GetProtocolManager().Disconnect(msg);
                }
                break;
            case Reply.Error:
                LoginError loginError = (LoginError)br.ReadByte();
                string message = "Login Error\n" +
                                 "Type: " + loginError + "\n";
                Game.GetProtocolManager().Disconnect(message);
                Game.Funnel.ReportActivity(Activity.LoginFailed);
                break;
            case Reply.Player:
                // Six Int32 date fields, then an Int64 tick count; this order must match the
                // server.
                int year = br.ReadInt32();
                int month = br.ReadInt32();
                int day = br.ReadInt32();
                int hour = br.ReadInt32();
                int minute = br.ReadInt32();
                int second = br.ReadInt32();
                long ticks = br.ReadInt64();
                Game.TimeSync.Init(ticks, year, month, day, hour, minute, second);
                uint debugRights = br.ReadUInt32();
                DebugUtility.Create(debugRights);
                LoginLevel.GetLevel().OnLogin();
                Game.Funnel.ReportActivity(Activity.LoginSuccessful);
                break;
            case Reply.Wait:
                // The delay value is passed to OnWait unchanged.
                UInt32 timeDelta = br.ReadUInt32();
                LoginLevel.GetLevel().OnWait(timeDelta);
                Game.Funnel.ReportActivity(Activity.LoginQueue);
                break;
            default:
                DebugUtility.LogError("Unknown MessageType in Login protocol: " + reply);
                break;
        }
    }
}
