public enum Message
{
	ShowLaunchStrikes,
	PlayerChangedPartyStatus,
	PlayerChangedGuildStatus,
	PlayersMedalsChanged,
	PlayersTitleChanged,
	SetFullscreen
}
