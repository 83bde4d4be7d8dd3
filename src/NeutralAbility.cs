/// <summary>
/// A PassiveAbility that adds nothing to it but its own type.
/// </summary>
public class NeutralAbility : PassiveAbility
{
}
