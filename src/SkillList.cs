/// <summary>
/// A SmartList of PlayerSkill entries, with nothing added.
/// </summary>
public class SkillList : SmartList<PlayerSkill>
{
}
