/// <summary>
/// The ability of a slot; Cast casts it at the current target.
/// </summary>
public class ShipAbility
{
	public ushort SlotId;
	public uint ConsumableCount;
	public ShipAbilityCard card = new ShipAbilityCard();

	public void Cast()
	{
		SpaceObject target = Game.Me.CurrentTarget;
		GameProtocol.GetProtocol().CastImmutableSlotAbility(this.SlotId, target == null ? new uint[0] : new[] { target.ObjectID });
	}
}

public class ShipAbilityCard : Card
{
	public ShipConsumableOption ConsumableOption;
	public uint ConsumableType;
	public byte ConsumableTier;
}

public enum ShipConsumableOption : byte
{
	Using,
	NotUsing
}
