/*
 * Holds one player's public profile snapshot: identity, cups, balances, and medals and posted
 * photos keyed by integer.
 */
using Assets.Scripts.Shared.Socialization;
using System.Collections.Generic;
using UnityEngine;

public class FriendsInfo
{
    public PlayerInfo player;
    public int cups;
    public int balance;
    public int piggyBalance;
    public Dictionary<int, int> medals = new Dictionary<int, int>();
    public Dictionary<int, PostedPhoto> postedPhotos = new Dictionary<int, PostedPhoto>();
}
