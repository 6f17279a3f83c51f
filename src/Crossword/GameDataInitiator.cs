/*
 * Loads and saves the player profile as a text file under the app's persistent data folder, and
 * seeds the level and world progress models from their scriptable-object defaults. Initialize must
 * run first: it sets the file path, applies the base profile on a first launch, loads the file or
 * writes a new one, and subscribes to pause and quit events. From then on, each change made
 * through the setter methods, and each pause or quit, rewrites the file. The file holds the
 * profile JSON with every character XOR-ed through EncryptDecrypt, the same call reversing it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Firebase.DynamicLinks;
using Models;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;


namespace Crossword
{
    public class GameDataInitiator : ILateDisposable { 
        [Inject] private ProgressModel _progressModel;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private GameParamsScriptableObject _gameParams;
        [Inject] private CompletedLevelsCacheModel _completedLevels;
        [Inject] private UnityCallbacksSender _unityCallbacksSender;
        [Inject] private LevelsScriptableObject _levels;
        [Inject] private WorldsScriptableObject _worlds;

        [Inject] BasePlayerProfileData _basePlayerProfileData;

        /// <summary>
        /// Set only in Initialize, so SaveData called before Initialize has no path to write to.
        /// </summary>
        private string _profileDataPath;

        public void Initialize()
        {
            Debug.LogError("Init profile");
            _profileDataPath = Path.Combine(Application.persistentDataPath, "progress.json");
            // The caches are cleared before copying so that running Initialize again does not
            // append the defaults twice.
            _completedLevels.Reset();
            _completedLevels.CompletedLevels.AddRange(_levels.CompletedLevelsCacheModel.CompletedLevels);
            _progressModel.Reset();
            _progressModel.WorldsList.AddRange(_worlds.ProgressModel.WorldsList);
            // A first launch is either a missing file or a missing PlayerPrefs flag, so clearing
            // prefs alone also resets the profile to the base one.
            if (!File.Exists(_profileDataPath) || !PlayerPrefs.HasKey("FirstLaunch"))
            {
                Debug.LogError("First Launch detected");
                // The JSON round-trip copies the base profile's fields into the injected instance
                // rather than replacing it, so other holders of _playerProfile see the values.
                JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(_basePlayerProfileData.PlayerProfile),
                    _playerProfile);
                Debug.LogError("Init base profile " + _basePlayerProfileData.PlayerProfile.Name);
                PlayerPrefs.SetInt("FirstLaunch", 1);
                PlayerPrefs.Save();
            }

            // If the file exists it is still loaded here, so its values overwrite the base profile
            // just applied.
            LoadData();
            // Assigned after loading so the URL from game parameters always replaces any URL
            // stored in the file.
            _playerProfile.ServerUrl = _gameParams.GameParameters.ServerUrl;
            _progressModel.Init();

            //Application events
            _unityCallbacksSender.ApplicationQuitEvent += OnApplicationQuit;
            _unityCallbacksSender.ApplicationPauseChangedEvent += UnityCallbacksSenderOnApplicationPauseChangedEvent;
        }

        /// <summary>
        /// XORs each character with the low 16 bits of the key, so the output has the same length
        /// and a second call with the same key gives back the input; for example 'A' (65) XOR 777
        /// gives 840, and 840 XOR 777 gives 65.
        /// </summary>
        public string EncryptDecrypt(string szPlainText, int szEncryptionKey)
        {
            StringBuilder szInputStringBuild = new StringBuilder(szPlainText);
            StringBuilder szOutStringBuild = new StringBuilder(szPlainText.Length);
            char Textch;

            for (int iCount = 0; iCount < szPlainText.Length; iCount++)
            {
                Textch = szInputStringBuild[iCount];
                Textch = (char)(Textch ^ szEncryptionKey);
                szOutStringBuild.Append(Textch);
            } 
            return szOutStringBuild.ToString();
        }

        private void UnityCallbacksSenderOnApplicationPauseChangedEvent(object sender, bool e)
        {
            // Saves only when the app goes into pause (e true), not when it resumes.
            if (e)
            {
                SaveData();
            }
        }

        private void LoadData()
        { 
            if (File.Exists(_profileDataPath))
            {
                using (StreamReader reader = File.OpenText(_profileDataPath))
                {
                    var data = reader.ReadToEnd();
                    var result = EncryptDecrypt(data, 777);
                    JsonUtility.FromJsonOverwrite(result, _playerProfile);
                }

                Debug.LogError("Load profile from file");
            }
            else
            {
                // With no file yet, the current profile is written straight away so that later
                // launches find one.
                SaveData();
            }
        }

        public void SaveData(PlayerProfile playerProfile = null)
        {
            // With no argument the injected profile is written; a passed profile is written
            // instead, leaving the injected one unchanged in memory.
            var data = playerProfile == null ? JsonUtility.ToJson(_playerProfile) : JsonUtility.ToJson(playerProfile);
            var encrypt = EncryptDecrypt(data, 777);
            
            // CreateText overwrites any existing file, so each save replaces the whole profile.
            using (StreamWriter writer = File.CreateText(_profileDataPath))
            {
                writer.Write(encrypt);
            }

            Debug.LogError("save");
        }

        private void OnApplicationPause(bool pauseStatus)
        {
        }

        private void OnApplicationQuit()
        {
            SaveData();
        }

        public void SetUserId(string responseUserId, string playerName, string playerAvatar)
        {
            _playerProfile.UserId = responseUserId;
            _playerProfile.Name = playerName;
            _playerProfile.AvatarUrl = playerAvatar;
            SaveData();
        }

        public void SetUserToken(string token)
        {
            // Unlike the other setters this does not save; the token reaches the file at the next
            // save, pause or quit.
            _playerProfile.FirebaseToken = token;
        }

        public void SetShortLink(string link)
        {
            _playerProfile.ShortLink = link;
            SaveData();
        }

        public void LateDispose()
        {
            // Unsubscribes the same handlers Initialize added, so this object does not get events
            // after disposal.
            _unityCallbacksSender.ApplicationQuitEvent -= OnApplicationQuit;
            _unityCallbacksSender.ApplicationPauseChangedEvent -= UnityCallbacksSenderOnApplicationPauseChangedEvent;
        }

        public void UpdateAvatar(string url)
        {
            _playerProfile.AvatarUrl = url;
            SaveData();
        }
    }
}
