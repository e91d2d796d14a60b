/*
 * Keeps the chat as formatted text lines. Each public method builds a line with a bracketed tag,
 * such as "[Whisper] sender to receiver: text", and passes it to Add. Add appends the line to
 * History and also writes it to the log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat history that the chat window reads.
/// </summary>
public class ChatStorage
{
	public readonly List<string> History = new List<string>();

	/// <summary>
	/// Add is the only place lines enter History, so every stored line is logged too.
	/// </summary>
	private void Add(string line)
	{
		this.History.Add(line);
		Debug.Log("Chat: " + line);
	}

	public void SystemSays(string text)
	{
		this.Add("[System] " + text);
	}

	public void SystemSaysSquadron(string text)
	{
		this.Add("[Squadron] [System] " + text);
	}

	public void SystemSaysWing(string text)
	{
		this.Add("[Wing] [System] " + text);
	}

	public void Danger(string text)
	{
		this.Add("[Danger] " + text);
	}

	public void Ouch(string text)
	{
		this.Add("[Ouch] " + text);
	}

	public void Greetings(string text)
	{
		this.Add("[Greetings] " + text);
	}

	public void Proto(Chat.ChannelName channel, string sender, string text)
	{
		this.Add("[" + channel.Name + "] " + sender + ": " + text);
	}

	/// <summary>
	/// Mod differs from Proto only in the "[Moderator]" tag after the channel name.
	/// </summary>
	public void Mod(Chat.ChannelName channel, string sender, string text)
	{
		this.Add("[" + channel.Name + "] [Moderator] " + sender + ": " + text);
	}

	public void Whisper(string sender, string text, string receiver)
	{
		this.Add("[Whisper] " + sender + " to " + receiver + ": " + text);
	}

	public void WhisperedToYou(string sender, string text)
	{
		this.Add("[Whisper] " + sender + ": " + text);
	}
}
