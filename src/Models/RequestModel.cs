/*
 * Base class for server requests. A subclass names its endpoint in ModelApi and fills its public
 * fields in ConstructBody. GetBody runs ConstructBody and serializes the object with Json.NET, and
 * GetURL joins the base server URL with the endpoint. The [Inject] fields are filled only by the
 * container, so instances need container injection, such as the RequestFactory bound by the
 * installer.
 */
using Crossword;
using Firebase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Services;

namespace Models
{
    [Serializable]
    public class RequestModel : IRequestModel
    {
        [Inject]
        protected PlayerProfile _playerProfile;
        
        [Inject]
        protected GameParamsScriptableObject _gameParamsScriptable;
           
        [Inject]
        private FirebaseManager _firebaseManager;
        
        [Inject]
        protected InternetManager _internetManager;
        
        [Inject]
        protected MultiplayerManager _multiplayerManager;

        protected virtual string ModelApi { get; private set;}

        protected IDictionary<string, object> _requestParams;

        /// <summary>
        /// A non-empty override URL wins; otherwise the remote config value "server_url" is used.
        /// GetURL appends ModelApi with no separator.
        /// </summary>
        protected string GetBaseUrl()
        {
            return !string.IsNullOrEmpty(ServerConnector.OverrideServerUrl)
                ? ServerConnector.OverrideServerUrl
                : _firebaseManager.GetRemoteConfigValue("server_url").StringValue;
        }

        /// <summary>
        /// The as cast returns null when this object isn't a T.
        /// </summary>
        public T SetParams<T>(IDictionary<string, object> requestParams) where T : RequestModel
        {
            _requestParams = requestParams;
            return this as T;
        }

        /// <summary>
        /// ConstructBody runs on every call, so the body fields are refreshed each time.
        /// </summary>
        public string GetBody()
        {
            ConstructBody();
            return JsonConvert.SerializeObject(this);
        }

        public virtual bool IsAuthRequered()
        {
            return true;
        }
        
        public virtual bool IsAuthorizedAndInternetAvailable()
        {
            return _internetManager.CheckInternetConnectionSilent() && !string.IsNullOrEmpty(_playerProfile.UserId);
        }
        
        
        public string GetURL()
        {
            return GetBaseUrl() + ModelApi;
        }

        public virtual void ConstructBody(){ }
    }
}
