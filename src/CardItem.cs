/*
 * Pairs a card's type with the transform of its prefab.
 */
using System;
using UnityEngine;

public enum CardType
{
    Cannon, Gun, Trap, Hook, Skill
}

[Serializable]
public class CardItem
{
    public CardType cardType;
    public Transform prefab;
}
