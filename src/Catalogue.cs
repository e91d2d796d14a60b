using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// Gives the one card object for a guid and view, filled from cards.json, which holds for each
/// guid an object of views with their fields. A guid or view the file lacks gives a card that
/// never loads.
/// </summary>
public class Catalogue
{
	private static readonly Dictionary<CardView, Type> cardTypes = new Dictionary<CardView, Type>
	{
		{ CardView.GUI, typeof(GUICard) },
		{ CardView.Ship, typeof(ShipCard) },
		{ CardView.Title, typeof(TitleCard) },
		{ CardView.ShipSystem, typeof(ShipSystemCard) },
		{ CardView.Reward, typeof(RewardCard) },
		{ CardView.Global, typeof(GlobalCard) },
		{ CardView.ShipSale, typeof(ShipSaleCard) },
		{ CardView.MailTemplate, typeof(MailTemplateCard) }
	};

	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	private readonly Dictionary<(uint, CardView), Card> cards = new Dictionary<(uint, CardView), Card>();
	private readonly JsonElement data;

	public Catalogue(string path)
	{
		this.data = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
	}

	public Card FetchCard(uint guid, CardView view)
	{
		Card card;
		if (this.cards.TryGetValue((guid, view), out card))
		{
			return card;
		}

		JsonElement views, fields = default;
		bool found = this.data.TryGetProperty(guid.ToString(), out views) && views.TryGetProperty(view.ToString(), out fields);
		card = found ? (Card)fields.Deserialize(cardTypes[view], options) : (Card)Activator.CreateInstance(cardTypes[view]);
		card.CardGUID = guid;
		this.cards[(guid, view)] = card;
		if (found)
		{
			card.IsLoaded.Set();
		}
		return card;
	}
}
