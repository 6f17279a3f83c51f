/*
 * Binds one row of a scrolling online-games list to an ActiveGameModel. CollectViews finds the
 * row's labels, images and containers by child path under the root and stores them in fields.
 * SetState then uses those fields: it shows the container that matches the model's list type, sets
 * the background and button colors, and sets the button text. Only the PvP match case goes on to
 * fill in the opponent name, elapsed time, word progress and level.
 */
#pragma warning disable 0649
using System;
using DG.Tweening;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MonoBehaviours;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Common;
using I2.Loc;
using Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;
using Enums;
using frame8.Logic.Misc.Other.Extensions;

namespace Adapters
{
	public class OnlineGameViewHolder : ScrollRectItemsAdapter.BaseItemViewsHolder
	{
		public Button OpenGameButton;
		public Image OpenGameButtonShadowImage;
		public Image OpenGameImage;
		public Image BgOpenGameImage;
		public Image BgOpenGameShadowImage;
		public Image AvatarImage;


		public Transform NewGameGameObject;
		public Transform PveGameObject;
		public Transform StatusGameObject;
		public TextMeshProUGUI PlayersAndScoreLabel;
		public TextMeshProUGUI TimestampLabel;
		public TextMeshProUGUI ProgressLabel;
		public TextMeshProUGUI ButtonLabel;
		public TextMeshProUGUI LevelLabel;
		public TextMeshProUGUI PveLabel;
		public Transform LevelNode;

		public ActiveGameModel Model;

		/// <summary>
		/// Treats the value as seconds since the Unix epoch in UTC and converts the result to local
		/// time, so that it can be subtracted from DateTime.Now in SetState.
		/// </summary>
		public static DateTime UnixTimeStampToDateTime( double unixTimeStamp )
		{
			var dateTime = new DateTime( 1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc );
			dateTime = dateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
			return dateTime;
		}

		/// <summary>
		/// SetState reads every field filled here, so this lookup must run before SetState.
		/// </summary>
		public override void CollectViews()
		{
			base.CollectViews();

			root.GetComponentAtPath( "Bg/Group/PlayersLabel", out PlayersAndScoreLabel );
			root.GetComponentAtPath( "Bg/Group/GameObject/TimestampLabel", out TimestampLabel );
			root.GetComponentAtPath( "Bg/Group/GameObject/ProgressLabel", out ProgressLabel );
			root.GetComponentAtPath( "Bg/Group/avatar/levelBg/level", out LevelLabel );
			root.GetComponentAtPath( "Bg/Group/avatar/levelBg", out LevelNode );
			root.GetComponentAtPath( "Bg/Group", out StatusGameObject );
			root.GetComponentAtPath( "Bg/Group/avatar/mask/avatarImage", out AvatarImage );

			root.GetComponentAtPath( "Bg/NewGame", out NewGameGameObject );
			root.GetComponentAtPath( "Bg/PveGame", out PveGameObject );
			root.GetComponentAtPath( "", out OpenGameButton );
			root.GetComponentAtPath( "Button", out OpenGameImage );
			root.GetComponentAtPath( "Bg", out BgOpenGameImage );
			root.GetComponentAtPath( "Bg/ImageShadow", out BgOpenGameShadowImage );
			root.GetComponentAtPath( "Button/ImageShadow", out OpenGameButtonShadowImage );
			root.GetComponentAtPath( "Button/Text", out ButtonLabel );
		}

		/// <summary>
		/// Stores the model first, then toggles the three containers. Exactly one of them is active
		/// for any of the three list types, and all three are hidden for any other value.
		/// </summary>
		public void SetState( ActiveGameModel model, Crossword.PlayerProfile profile )
		{
			Model = model;

			NewGameGameObject.gameObject.SetActive( model.OnlineGameListType == OnlineGameListType.NewGame );
			StatusGameObject.gameObject.SetActive( model.OnlineGameListType == OnlineGameListType.PvpMatch );
			PveGameObject.gameObject.SetActive( model.OnlineGameListType == OnlineGameListType.Pve );

			// The new-game and PvE branches return early, so the opponent, time, progress and
			// level labels keep whatever values an earlier bind left in them.
			if( model.OnlineGameListType == OnlineGameListType.NewGame )
			{
				BgOpenGameImage.color = default( Color ).FromHex( "#ffe3cf" );
				BgOpenGameShadowImage.color = default( Color ).FromHex( "#ffe3cf" );
				OpenGameImage.color = default( Color ).FromHex( "#f7a81f" );
				OpenGameButtonShadowImage.color = default( Color ).FromHex( "#f7a81f" );
				ButtonLabel.text = LocalizationManager.GetTranslation( "new_game" );
				return;
			}
			else if( model.OnlineGameListType == OnlineGameListType.Pve )
			{
				BgOpenGameImage.color = default( Color ).FromHex( "#eaf1ff" );
				BgOpenGameShadowImage.color = default( Color ).FromHex( "#eaf1ff" );
				OpenGameImage.color = default( Color ).FromHex( "#3a5181" );
				OpenGameButtonShadowImage.color = default( Color ).FromHex( "#3a5181" );
				// The translated PvE title is used as a format string, with the profile's current
				// level filling its first placeholder.
				ButtonLabel.text = string.Format( LocalizationManager.GetTranslation( "game_screen_title_pve" ),
				                                  profile.CurrentLevel.ToString() );
				return;
			}
			else
			{
				// The turn flag picks both the button text and the button color pair, so a play
				// button and a view button look different.
				ButtonLabel.text = model.IsPlayerTurn
					                   ? LocalizationManager.GetTranslation( "main_screen_play_pvp_button" )
					                   : LocalizationManager.GetTranslation( "main_screen_view_pvp_button" );

				OpenGameImage.color = model.IsPlayerTurn ? default( Color ).FromHex( "#5a7ff3" ) : default( Color ).FromHex( "#5BC8AC" );

				OpenGameButtonShadowImage.color = model.IsPlayerTurn ? default( Color ).FromHex( "#5a7ff3" ) : default( Color ).FromHex( "#5BC8AC" );
				BgOpenGameImage.color = default( Color ).FromHex( "#EAF1FF" );
				BgOpenGameShadowImage.color = default( Color ).FromHex( "#EAF1FF" );
				// Runs after the turn-based settings so that an invite overrides both the label
				// and the button colors.
				if( model.MessageType == "USER_INVITE" )
				{
					ButtonLabel.text = LocalizationManager.GetTranslation( "main_screen_accept_pvp_button" );
					OpenGameImage.color = default( Color ).FromHex( "#ff338e" );
					OpenGameButtonShadowImage.color = default( Color ).FromHex( "#ff338e" );
				}
			}

			PlayersAndScoreLabel.text = string.Format( "{0}", model.OtherPlayerName );
			// Format "0" rounds rather than truncates. For example, 1.6 days shows "2d", 90
			// minutes (1.5 hours) shows "2h", and 59.6 minutes shows "60m". A timestamp in the
			// future gives a negative span, which falls through to the minutes branch.
			var timeSpan = DateTime.Now - UnixTimeStampToDateTime( model.Timestamp );
			string resultText;
			if( timeSpan.TotalDays >= 1 )
			{
				resultText = timeSpan.TotalDays.ToString( "0" ) + "d";
			}
			else if( timeSpan.TotalHours >= 1 )
			{
				resultText = timeSpan.TotalHours.ToString( "0" ) + "h";
			}
			else
			{
				resultText = timeSpan.TotalMinutes.ToString( "0" ) + "m";
			}
			TimestampLabel.text = resultText;
			ProgressLabel.text = string.Format( "{0}/{1}", model.CrosswordWordsAnsweredCount, model.CrosswordWordCount );
			LevelLabel.text = model.OtherPlayerLevel.ToString();
			// The label text is set even for a negative level, but its whole node is hidden in
			// that case.
			LevelNode.gameObject.SetActive( model.OtherPlayerLevel >= 0 );
		}
	}
}
