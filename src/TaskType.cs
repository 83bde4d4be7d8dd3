/// <summary>
/// Six task kinds: a female brought home, children, three kills.
/// </summary>
public enum TaskType
{
    MoveFemaleToHome,
    MakeAChild,
    GrowAChild,
    KillPeacefulAnimal,
    KillPredator,
    KillBoss
}
