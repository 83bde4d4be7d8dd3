/// <summary>
/// An age's value is the index of its look in AgeAbility.customs.
/// </summary>
public enum Age
{
    Baby,
    Young,
    Adult,
    Old
}
