// Stand-in for the online game server's wire format: the JSON shapes that the server reads and
// writes (crossword, game as seen by one player, short answers).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameServer
{
    public class XY
    {
        [JsonProperty("x")] public int X;
        [JsonProperty("y")] public int Y;
    }

    public class GridWord
    {
        [JsonProperty("word")] public string Word;
        [JsonProperty("coord")] public XY Coord;
        [JsonProperty("direction")] public string Direction;
    }

    /// <summary>A crossword: letter wheel, grid words with their first cell, bonus words.</summary>
    public class CrosswordData
    {
        [JsonProperty("key")] public string Key;
        [JsonProperty("keyWord")] public string KeyWord;
        [JsonProperty("maxXY")] public XY MaxXY;
        [JsonProperty("index")] public int Index;
        [JsonProperty("checksum")] public string Checksum;
        [JsonProperty("coinsWord")] public GridWord CoinsWord;
        [JsonProperty("bonusWords")] public List<string> BonusWords = new List<string>();
        [JsonProperty("hWords")] public List<GridWord> HWords = new List<GridWord>();
        [JsonProperty("vWords")] public List<GridWord> VWords = new List<GridWord>();
    }

    /// <summary>One game as seen by one of its players.</summary>
    public class GameView
    {
        [JsonProperty("needToStep")] public bool NeedToStep;
        [JsonProperty("gameId")] public string GameId;
        [JsonProperty("rivalNick")] public string RivalNick;
        [JsonProperty("wordCount")] public int WordCount;
        [JsonProperty("wordAnsweredCount")] public int WordAnsweredCount;
        [JsonProperty("lastStepTime")] public double LastStepTime;
        [JsonProperty("answeredWords")] public List<string> AnsweredWords;
        [JsonProperty("yourScore")] public int YourScore;
        [JsonProperty("rivalScore")] public int RivalScore;
        [JsonProperty("rivalLevel")] public int RivalLevel;
        [JsonProperty("rivalAvatar")] public string RivalAvatar;
        [JsonProperty("bCoord")] public XY BCoord;
        [JsonProperty("lastAnsweredWord")] public string LastAnsweredWord;
        [JsonProperty("lastBCoord")] public XY LastBCoord;
        [JsonProperty("winnerNick")] public string WinnerNick;
        [JsonProperty("gameState")] public string GameState;
        [JsonProperty("msgType")] public string MsgType;
    }

    public class UserAnswer
    {
        [JsonProperty("uuid")] public string Uuid;
        [JsonProperty("nickname")] public string Nickname;
        [JsonProperty("avatar")] public string Avatar;
    }

    public class IdAnswer
    {
        [JsonProperty("uuid")] public string Uuid;
    }

    public class StatusAnswer
    {
        [JsonProperty("msg")] public string Msg;
    }

    public class TurnAnswer
    {
        [JsonProperty("status")] public GameView Status;
        [JsonProperty("score")] public int Score;
    }
}
