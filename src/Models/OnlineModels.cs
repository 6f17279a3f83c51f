/*
 * Keeps a local list of active online games in step with server data. The full-list merges update
 * matching games in place, add new ones and drop those the server no longer reports; single-state
 * updates apply only newer states. Games are matched by GameId. Existing ActiveGameModel objects
 * are updated rather than replaced, so other holders of those references see the new values. The
 * remaining classes map server JSON keys onto fields.
 */
using System;
using System.Collections.Generic;
using Enums;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class ResponseModel
    {
        
    }

    /// <summary>
    /// JsonArray makes Json.NET read and write this class as a JSON array of games rather than as
    /// an object.
    /// </summary>
    [JsonArray, Serializable]
    public class OnlineGamesResponseModel : List<ActiveGameModel>
    {
        /// <summary>
        /// Example: local {A, B} merged with incoming {B, C} updates B, appends C, then removes A,
        /// leaving {B, C}. Each lookup is a linear scan, so the merge is quadratic in list size.
        /// </summary>
        public void UpdateFromList(OnlineGamesResponseModel model)
        {

            foreach (var game in model)
            {
                var currGame = Find(p => p.GameId == game.GameId);
                if (currGame != null)
                {
                    currGame.Update(game);
                    
                }
                else{
                    Add(game);
                }
                
            }

            RemoveAll(p => !model.Exists(t => t.GameId == p.GameId));

        }
        
        /// <summary>
        /// Performs the same merge for a plain list. An OnlineGamesResponseModel argument binds to
        /// the overload above instead.
        /// </summary>
        public void UpdateFromList(List<ActiveGameModel> model)
        {
            foreach (var game in model)
            {
                var currGame = Find(p => p.GameId == game.GameId);
                
                if (currGame != null)
                {
                 
                    currGame.Update(game);
                }
                else{
                 
                    Add(game);
                }
            }

            RemoveAll(p => !model.Exists(t => t.GameId == p.GameId));

        }

        /// <summary>
        /// A known game changes only when the incoming timestamp is strictly greater, so equal or
        /// older states are ignored. An unknown game is added only if IsNew is true; otherwise it
        /// is dropped.
        /// </summary>
        public void UpdateFromState(ActiveGameModel game)
        {

            var currGame = Find(p => p.GameId == game.GameId);
			if (currGame != null)
			{
				if (currGame.Timestamp < game.Timestamp)
				{
					currGame.Update(game);
				}
			}
			else if(game.IsNew)
			{
				Add(game);
			}
        }
    }

    [Serializable]
    public class AuthResponseModel
    {
        [JsonProperty("uuid")]
        public string UserId;
        
        [JsonProperty("nickname")]
        public string PlayerName;
        
        [JsonProperty("avatar")]
        public string AvatarUrl;
    }

    [Serializable]
    public class CreateOnlineGameResponseModel
    {
        [JsonProperty("uuid")]
        public string GameId;
    }

    public class RequestStatusResponse : ResponseModel
    {
        [JsonProperty("msg")]
        public string Status;
    }

    [Serializable]
    public class PlayerTurnResponse
    {
        /// <summary>
        /// The "status" key carries a full game state.
        /// </summary>
        [JsonProperty("status")]
        public ActiveGameModel ActiveGame;

        [JsonProperty("score")]
        public int Score;
    }

    [Serializable]
    public class ActiveGameModel
    {

        [JsonProperty("needToStep")]
        public bool IsPlayerTurn;

        [JsonProperty("gameId")]
        public string GameId;
        
        [JsonProperty("rivalNick")]
        public string OtherPlayerName;
        
        [JsonProperty("wordCount")]
        public int CrosswordWordCount;

        [JsonProperty("wordAnsweredCount")]
        public int CrosswordWordsAnsweredCount;

        [JsonProperty("lastStepTime")]
        public double Timestamp;

        [JsonProperty("answeredWords")]
        public List<string> OpenedWords;

        [JsonProperty("yourScore")]
        public int PlayerScore;

        [JsonProperty("rivalScore")]
        public int OtherPlayerScore;

        [JsonProperty("rivalLevel")]
        public int OtherPlayerLevel;

        [JsonProperty("rivalAvatar")]
        public string OtherPlayerAvatar;

        [JsonProperty("bCoord")]
        public SizeModel ButterflyPosition;

        [JsonProperty("lastAnsweredWord")]
        public string AnsweredWord;

        [JsonProperty("lastBCoord")]
        public SizeModel ButterflyPositionPrevious;

        [JsonProperty("winnerNick")]
        public string WinnerName;

        [JsonProperty("gameState")]
        public string State;

        [JsonProperty("msgType")]
        public string MessageType;

        /// <summary>
        /// This field is not mapped to a JSON key and is not copied by Update, so a value set
        /// locally survives server updates.
        /// </summary>
        public OnlineGameListType OnlineGameListType;

        /// <summary>
        /// A tie counts as a win.
        /// </summary>
        public bool IsWinner => PlayerScore >= OtherPlayerScore;
        /// <summary>
        /// True when State starts with "F"; a null State throws.
        /// </summary>
        public bool IsFinished => State.StartsWith("F");

        public bool IsNew => MessageType == "USER_INVITE" || MessageType == "NEW_GAME";

        /// <summary>
        /// Copies every server-mapped field. Lists and SizeModel objects are shared by reference
        /// with game, not duplicated. PendingRequest and OnlineGameListType keep their current
        /// values.
        /// </summary>
        public void Update(ActiveGameModel game)
        {
            IsPlayerTurn = game.IsPlayerTurn;
            GameId = game.GameId;
            OtherPlayerName = game.OtherPlayerName;
            CrosswordWordCount = game.CrosswordWordCount;
            CrosswordWordsAnsweredCount = game.CrosswordWordsAnsweredCount;
            Timestamp = game.Timestamp;
            OpenedWords = game.OpenedWords;
            PlayerScore = game.PlayerScore;
            OtherPlayerScore = game.OtherPlayerScore;
            OtherPlayerLevel = game.OtherPlayerLevel;
            OtherPlayerAvatar = game.OtherPlayerAvatar;
            ButterflyPosition = game.ButterflyPosition;
            AnsweredWord = game.AnsweredWord;
            ButterflyPositionPrevious = game.ButterflyPositionPrevious;
            WinnerName = game.WinnerName;
            State = game.State;
            MessageType = game.MessageType;
        }
        
        public MakeTurnRequestModel PendingRequest;

        /// <summary>
        /// MemberwiseClone is shallow: OpenedWords, both positions and PendingRequest stay shared
        /// with the original.
        /// </summary>
        public ActiveGameModel Clone()
        {
            return (ActiveGameModel)MemberwiseClone();
        }
    }   
}
