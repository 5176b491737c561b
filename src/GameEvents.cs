/*
 * Holds game-wide state in static members and reports changes through events. Select puts the card
 * on the gun of every PlayerTank found in the scene before skillSelectedEvent fires, and Deselect
 * clears those guns the same way. Energy changes only through SetEnergy, which stores the value
 * first and then raises energyChangedEvent with it.
 */
using UnityEngine;
using UnityEngine.Events;

public static class SkillManager
{
    public static event UnityAction<CardItem> skillSelectedEvent;
    public static event UnityAction skillDeselectedEvent;

    /// <summary>
    /// The player's card, set on my tank's gun.
    /// </summary>
    public static void Select(CardItem card)
    {
        foreach (PlayerTank tank in Object.FindObjectsOfType<PlayerTank>())
        {
            tank.gunController.SetWeapon(card);
        }
        if (skillSelectedEvent != null)
        {
            skillSelectedEvent(card);
        }
    }

    public static void Deselect()
    {
        foreach (PlayerTank tank in Object.FindObjectsOfType<PlayerTank>())
        {
            tank.gunController.SetWeapon(null);
        }
        if (skillDeselectedEvent != null)
        {
            skillDeselectedEvent();
        }
    }
}

public static class EnergyController
{
    const int DEFAULT_ENERGY = 3;

    public static event UnityAction<int> energyChangedEvent;
    public static int energy;

    public static void SetToDefault()
    {
        SetEnergy(DEFAULT_ENERGY);
    }

    public static void SetToZero()
    {
        SetEnergy(0);
    }

    public static void Increment()
    {
        SetEnergy(energy + 1);
    }

    /// <summary>
    /// No bounds are kept here: Increment from the default 3 gives 4, and nothing stops further
    /// growth.
    /// </summary>
    static void SetEnergy(int value)
    {
        energy = value;
        if (energyChangedEvent != null)
        {
            energyChangedEvent(energy);
        }
    }
}
