using UnityEngine;

/// <summary>
/// Moves by the stick: each Act takes newMoveDirection into moveDirection. Rises while Up(true).
/// </summary>
public class FlyAbility : MoveAbility
{
    public Vector3 newMoveDirection;
    public bool flyForward;

    private bool up;

    public void Up(bool up)
    {
        this.up = up;
    }

    public override void Act()
    {
        moveDirection = newMoveDirection;
        base.Act();
        animal.rb.velocity = animal.rb.velocity.XZ() + (up ? Vector3.up * moveSpeed : Vector3.zero);
    }
}
