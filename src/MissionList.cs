public class MissionList : SmartList<Mission>
{
}
