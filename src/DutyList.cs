public class DutyList : SmartList<Duty>
{
	public Duty Selected;
}
