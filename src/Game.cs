using System;
using System.Collections.Generic;
using System.IO;
using Gui;
using UnityEngine;

/// <summary>
/// The client's start: Awake reads the settings and creates the client's parts and protocols,
/// Start connects to the game server, Update pumps the connections and the per-frame parts.
/// </summary>
public class Game : MonoBehaviour
{
	public static string SettingsPath = Path.Combine(AppContext.BaseDirectory, "settings.txt");

	public static Dictionary<string, string> Settings;

	public static ProtocolManager ProtocolManager;
	public static Funnel Funnel;
	public static TimeSync TimeSync;
	public static uint ServerRevision;
	public static Me Me;
	public static Players Players;
	public static Catalogue Catalogue;
	public static ChatStorage ChatStorage;
	public static uint TournamentLeader;
	public static GUIManager GUIManager;
	public static ChatProtocol ChatProtocol;
	public static DelayedActions DelayedActions;

	static Game()
	{
		// The bus outlives a Game, so the start's handlers are registered once.
		FacadeFactory.GetInstance().AddMessageHandler(Message.ExecuteWhenIngame, IngameLevelStartedCommand.ExecuteWhenIngame);
	}

	public static ProtocolManager GetProtocolManager()
	{
		return ProtocolManager;
	}

	private void Awake()
	{
		Settings = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(SettingsPath))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
			{
				Settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}

		Funnel = new Funnel();
		TimeSync = new TimeSync();
		new LoginLevel();
		Players = new Players();
		Catalogue = new Catalogue(Path.Combine(AppContext.BaseDirectory, "cards.json"));
		ChatStorage = new ChatStorage();
		GUIManager = new GUIManager();
		DelayedActions = new DelayedActions();
		FacadeFactory.GetInstance().RegisterDataProvider("TargetSelectionProvider", new TargetSelectionDataProvider());
		Me = new Me();
		Me.ChatserverUrl = Settings["ChatServerHost"];
		Me.ChatProjectID = uint.Parse(Settings["ChatProjectId"]);
		Me.ChatSessionId = Settings["ChatSessionId"];
		ChatProtocol = new ChatProtocol();
		ChatProtocol.Initialize();

		ProtocolManager = new ProtocolManager();
		ProtocolManager.RegisterProtocol(new LoginProtocol());
		ProtocolManager.RegisterProtocol(new PlayerProtocol());
		ProtocolManager.RegisterProtocol(new CommunityProtocol());
		ProtocolManager.RegisterProtocol(new SubscribeProtocol());
		ProtocolManager.RegisterProtocol(new GameProtocol());
		ProtocolManager.RegisterProtocol(new NotificationProtocol());
	}

	private void Start()
	{
		ProtocolManager.Connect(Settings["GameServerHost"], int.Parse(Settings["GameServerPort"]));
	}

	private void Update()
	{
		ProtocolManager.Update();
		Me.Party.Update();
		GUIManager.Update();
		ChatProtocol.Update();
		DelayedActions.Awake();
		GuiDialogPopupManager.Update();
	}

	/// <summary>
	/// Shows a dialog: queued behind the popups shown one after another, or at once.
	/// </summary>
	public static void RegisterDialog(GuiDialog dialog, bool queued)
	{
		if (queued)
		{
			GuiDialogPopupManager.AddDialogToBeShownNext(dialog);
		}
		else
		{
			GUIManager.AddPanel(dialog);
		}
	}
}
