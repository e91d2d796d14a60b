public class Duty
{
	public uint ServerID;
	public DutyCard Card = new DutyCard();
}

public class DutyCard : Card
{
	public TitleCard TitleCard;
}
