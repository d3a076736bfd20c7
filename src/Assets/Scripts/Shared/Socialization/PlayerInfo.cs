/*
 * Holds the local player's identity and avatar state, built either from a server JSON node or from
 * an XML file in persistent storage. LoadPlayerInfo and SavePlayerInfo read and write that file
 * with the same tag names, so the two must change together. A Facebook avatar is cached as a JPG
 * under a path derived from FacebookUserID. loadAvatarCoroutine decodes it into AvatarTexture and
 * tracks progress in ImageState, which isAvatarReady combines with the file's presence.
 */
using DLC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;
using Game.UI;
using BestHTTP;
using Assets.Scripts.Shared.Socialization;

namespace Assets.Scripts.Shared.Socialization
{
    public class PlayerInfo : UserInfo
    {
        public PlayerInfo()
        {
        }

        public PlayerInfo(SimpleJSON.JSONNode node)
        {
            UserName = node["name"];
            ImageState = UserInfoState.IS_LOADING;
            HardwareID = node["hardwareId"];
            FacebookUserID = node["fbId"];
            Id = node["id"].AsInt;
            ShortID = node["shortId"];
            Avatar = node["avatar"];
            
            Email = node["email"];
            // Avatar strings longer than two characters are treated as external picture
            // references, and shorter ones such as "3" as the number of a bundled icon.
            if (Avatar.Length > 2)
            {
                ExternalAvatar = Avatar;
                // The cached picture is read only when a Facebook id gives it a path and the file
                // is already on disk.
                if (!string.IsNullOrEmpty(FacebookUserID)
                    && File.Exists(ImagePath))
                    LoadAvatar();
            }
            else
            {
                InternalAvatar = Avatar;
            }
        }

        public bool IsAvatarExist
        {
            get 
            { 
                return File.Exists(ImagePath);
            }
        }

        public bool IsMe { get; set; }

        public static bool IsPlayerSaveExist
        {
            get
            {
                return File.Exists(UserPathSave + ".xml");
            }
        }

        private string ImagePath
        {
            get
            {
                return URLManager.LocalPathFBAvatars(FacebookUserID);
            }
        }
        void OnReceivedMigrations(HTTPResponse resp, string url)
        {
            
        }

        /// <summary>
        /// Path without extension; every reader and writer appends ".xml".
        /// </summary>
        public static string UserPathSave = Application.persistentDataPath + Path.DirectorySeparatorChar + "player";  

        public override void Init(string name, bool isMain = false)
        {
            // The base is always initialised as non-main, and only the main player is marked ready
            // here.
            base.Init(name, false);
            if (isMain)
                InfoState = UserInfoState.IS_READY;
        }

        public bool LoadPlayerInfo()
        {
            string url = UserPathSave + ".xml";
            if (File.Exists(url))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the parser from fetching external resources referenced
                    // by the file.
                    doc.XmlResolver = null;
                    doc.Load(url);

                    // A missing FacebookPlayer/DataPlayer node makes this null and throws, which
                    // lands in the catch below like any parse error.
                    XmlNodeList childsFacebookPlayer = doc.SelectSingleNode("FacebookPlayer/DataPlayer").ChildNodes;
                    // Unknown tags are ignored, and absent tags leave the current field values
                    // unchanged.
                    for (int i = 0; i < childsFacebookPlayer.Count; i++)
                    {
                        XmlNode node = childsFacebookPlayer.Item(i);
                        if (node.Name == "name")
                            UserName = node.InnerText;
                        if (node.Name == "hardwareId")
                            HardwareID = node.InnerText;
                        if (node.Name == "fid")
                            FacebookUserID = node.InnerText;
                        if (node.Name == "avatar")
                            Avatar = node.InnerText;
                        if (node.Name == "internalAvatar")
                            InternalAvatar = node.InnerText;
                        if (node.Name == "externalAvatar")
                            ExternalAvatar = node.InnerText;
                        if (node.Name == "email")
                            Email = node.InnerText;
                        // A non-numeric id throws here and, through the catch, deletes the whole
                        // file.
                        if (node.Name == "id")
                            Id = System.Int64.Parse(node.InnerText);
                        if (node.Name == "shortId")
                            ShortID = node.InnerText;
                    }

                    InfoState = UserInfoState.IS_READY;
                }
                catch
                {
                    Debug.Log("Player.xml была повреждена. Она будет удалена и будет произведена попытка восстановить её");
                    // The corrupt file is removed so the next save starts fresh; the caller gets
                    // false and no ready state.
                    Delete();
                    return false;
                }
                return true;
            }
            else
                return false;
        }

        public void SavePlayerInfo()
        {
            // Writes one element per field under FacebookPlayer/DataPlayer, overwriting any
            // earlier file. The tag names must match those read in LoadPlayerInfo; note it is fid
            // here, not the JSON's fbId.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("FacebookPlayer");
            doc.AppendChild(root);

            XmlElement dataElement = doc.CreateElement("DataPlayer");
            root.AppendChild(dataElement);

            XmlElement nameElement = doc.CreateElement("name");
            nameElement.InnerText = UserName;
            dataElement.AppendChild(nameElement);

            XmlElement hardwareIdElement = doc.CreateElement("hardwareId");
            hardwareIdElement.InnerText = HardwareID;
            dataElement.AppendChild(hardwareIdElement);

            XmlElement fidElement = doc.CreateElement("fid");
            fidElement.InnerText = FacebookUserID;
            dataElement.AppendChild(fidElement);

            XmlElement avatarElement = doc.CreateElement("avatar");
            avatarElement.InnerText = Avatar;
            dataElement.AppendChild(avatarElement);

            XmlElement internalAvatarElement = doc.CreateElement("internalAvatar");
            internalAvatarElement.InnerText = InternalAvatar;
            dataElement.AppendChild(internalAvatarElement);

            XmlElement externalAvatarElement = doc.CreateElement("externalAvatar");
            externalAvatarElement.InnerText = ExternalAvatar;
            dataElement.AppendChild(externalAvatarElement);

            XmlElement emailElement = doc.CreateElement("email");
            emailElement.InnerText = Email;
            dataElement.AppendChild(emailElement);

            XmlElement idElement = doc.CreateElement("id");
            // Written in decimal so that Int64.Parse in LoadPlayerInfo reads it back.
            idElement.InnerText = Id.ToString();
            dataElement.AppendChild(idElement);
            XmlElement shortIdElement = doc.CreateElement("shortId");
            shortIdElement.InnerText = ShortID;
            dataElement.AppendChild(shortIdElement);
            

            doc.Save(UserPathSave + ".xml");
        }

        public void SaveAvatar()
        {
            var savePath = ImagePath;
            // The target path depends on FacebookUserID, so that id must be set first;
            // AvatarTexture is re-encoded as JPG on every save.
            File.WriteAllBytes(savePath, AvatarTexture.EncodeToJPG());
        }

        public void LoadAvatar()
        {
        }

        IEnumerator loadAvatarCoroutine()
        {
            string path = ImagePath;
            ImageState = UserInfoState.IS_LOADING;
            Debug.Log("loadAvatarCoroutine Android part");
            byte[] p;
            using (WWW www = new WWW("file://" + path))
            {
                while (!www.isDone)
                    yield return www;
                p = www.bytes;
                FileUtils.SetNoBackupFlag(path);
            }
            if (p != null)
            {
                // LoadImage returns false for bytes that are not a decodable image, which marks
                // the avatar as failed; null bytes leave the state at loading.
                if (AvatarTexture.LoadImage(p))
                    ImageState = UserInfoState.IS_READY;
                else
                    ImageState = UserInfoState.IS_ERROR;
            }
            yield return null;
        }

        public bool isAvatarReady {
            get {
                // Both conditions are needed: a decoded texture whose file was since removed, or a
                // file not yet decoded, both count as not ready.
                return (ImageState == UserInfoState.IS_READY) && IsAvatarExist;
            }
        }

        void Delete()
        {
            File.Delete(UserPathSave + ".xml");
        }
    }
}
