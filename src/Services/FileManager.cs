using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Firebase;
using UnityEngine;
using Zenject;

namespace Services
{
    /// <summary>
    /// Loads avatar images by URL into sprites, once per URL. Downloads finish on a worker thread;
    /// the sprites are made and handed out on the main thread in Tick.
    /// </summary>
    public class FileManager : ITickable
    {
        [Inject] private FirebaseManager _firebaseManager;
        [Inject] private GameParamsScriptableObject _gameParams;

        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
        private readonly Dictionary<string, List<Action<Sprite>>> _waiting = new Dictionary<string, List<Action<Sprite>>>();
        private readonly ConcurrentQueue<KeyValuePair<string, byte[]>> _downloaded = new ConcurrentQueue<KeyValuePair<string, byte[]>>();

        /// <summary>
        /// Without a URL (empty, or a name that is no URL) the default avatar is given at once.
        /// Without a callback the image is only loaded for later calls.
        /// </summary>
        public void LoadFirebaseImage(string url, Action<Sprite> onLoaded = null)
        {
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                onLoaded?.Invoke(_gameParams.GameParameters.DefaultAvatarIcon);
                return;
            }

            if (_sprites.TryGetValue(url, out var sprite))
            {
                onLoaded?.Invoke(sprite);
                return;
            }

            // A download of this URL is already running: wait for it.
            if (_waiting.TryGetValue(url, out var callbacks))
            {
                if (onLoaded != null)
                    callbacks.Add(onLoaded);
                return;
            }

            _waiting[url] = new List<Action<Sprite>>();
            if (onLoaded != null)
                _waiting[url].Add(onLoaded);
            _firebaseManager.LoadAsStream(url, bytes => _downloaded.Enqueue(new KeyValuePair<string, byte[]>(url, bytes)));
        }

        public void Tick()
        {
            while (_downloaded.TryDequeue(out var item))
            {
                var sprite = _gameParams.GameParameters.DefaultAvatarIcon;
                var texture = new Texture2D(2, 2);
                if (item.Value != null && texture.LoadImage(item.Value))
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                _sprites[item.Key] = sprite;
                if (!_waiting.TryGetValue(item.Key, out var callbacks))
                    continue;
                _waiting.Remove(item.Key);
                callbacks.ForEach(callback => callback(sprite));
            }
        }
    }
}
