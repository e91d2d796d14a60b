/*
 * Drives login. OnInit fills the login protocol from Game.Settings and sends it. OnLogin then
 * copies the id and name into Game.Me and connects chat, and OnWait records the queue wait.
 * GetLevel returns the instance constructed last.
 */
using UnityEngine;

/// <summary>
/// The login step: checks the server's revision, sends the player's login and takes the answer.
/// </summary>
public class LoginLevel
{
	public const uint SupportedRevision = 4578;

	private static LoginLevel level;

	public bool LoggedIn;
	public uint QueueWait;

	public LoginLevel()
	{
		level = this;
	}

	public static LoginLevel GetLevel()
	{
		return level;
	}

	public bool CheckServer()
	{
		return Game.ServerRevision == SupportedRevision;
	}

	public void OnInit()
	{
		LoginProtocol protocol = LoginProtocol.GetProtocol();
		// Enum.Parse accepts a ConnectType name or number and throws on other text, as uint.Parse
		// does.
		protocol.ConnectType = (ConnectType)System.Enum.Parse(typeof(ConnectType), Game.Settings["ConnectType"]);
		protocol.PlayerId = uint.Parse(Game.Settings["PlayerId"]);
		protocol.PlayerName = Game.Settings["PlayerName"];
		protocol.SessionCode = Game.Settings["SessionCode"];
		protocol.SendPlayer();
	}

	public void OnLogin()
	{
		this.LoggedIn = true;
		Game.Me.ServerID = LoginProtocol.GetProtocol().PlayerId;
		Game.Me.Name = LoginProtocol.GetProtocol().PlayerName;
		Debug.Log("Logged in as " + Game.Me.Name);
		Game.ChatProtocol.Connect(Game.Me.Name, Game.Me.ServerID);
	}

	public void OnWait(uint seconds)
	{
		this.QueueWait = seconds;
		Debug.Log("Waiting in the login queue: " + seconds + " s");
	}
}
