public class AgeAbility : CustomizeAbillity
{
    /// <summary>
    /// To the next age; after the last, back to the first, as AgesShop counts.
    /// </summary>
    public void Grow()
    {
        SetCustom(selected >= customs.Length - 1 ? 0 : selected + 1);
    }
}
