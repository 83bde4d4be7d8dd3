/*
 * Pairs an ability with a flag marking it as bought.
 */
using UnityEngine;

public class BuyableAbility : MonoBehaviour
{
    public Ability ability;
    public bool bought;
}
