/*
 * Gathers the local player's profile: identity, cups, friends, medals and posted photos. The
 * message list lives in MessagesManager and is only forwarded here.
 */
using Messages;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Shared.Socialization
{
    public class MyProfile
    {
        private PlayerInfo _playerInfo;

        public int Cups;


        public PlayerInfo player
        {
            get
            {
                // The first access loads from disk. A failed load still caches the empty
                // PlayerInfo, so later reads don't retry.
                if (_playerInfo == null)
                {
                    _playerInfo = new PlayerInfo();
                    _playerInfo.LoadPlayerInfo();
                }
                return _playerInfo;
            }
            set {
                _playerInfo = value;
            }
        }

        public Dictionary<string, FriendsInfo> Friends;
        public Dictionary<int, int> Medals = new Dictionary<int, int>();
        public Dictionary<int, PostedPhoto> ListPostedPhoto = new Dictionary<int, PostedPhoto>();
        public List<AbstractMessage> Messages
        {
            get
            {
                return MessagesManager.Instance.Messages;

            }
            set
            {
                MessagesManager.Instance.Messages = value;
            }
        }

        public MyProfile()
        {
            Friends = new Dictionary<string, FriendsInfo>();
            // Replaces the shared MessagesManager list, so building a profile empties any messages
            // already held there.
            Messages = new List<AbstractMessage>();

        }

        public int Balance
        {
            get
            {
                return 0;
            }
        }

        public int PiggyBalance
        {
            get
            {
                return 0;
            }
        }

        public void UpdateBalances(int newBalance, int newPiggyBalance)
        {
        }

        void updateBalance(int oldBalance, int newBalance)
        {

        }

        public void LoadPlayer()
        {
            // Unlike the player getter, this always discards the cached instance and reloads.
            _playerInfo = new PlayerInfo();
            _playerInfo.LoadPlayerInfo();
        }

        public FriendsInfo GetFriendsInfo()
        {
            // Reads _playerInfo directly, so player is null in the result if it was never read.
            // The dictionaries are passed by reference, so changes made through the result show in
            // this profile.
            return
                new FriendsInfo
                {
                    player = _playerInfo,
                    balance = Balance,
                    cups = Cups,
                    piggyBalance = PiggyBalance,
                    medals = Medals,
                    postedPhotos = ListPostedPhoto
                };
        }
    }
}
