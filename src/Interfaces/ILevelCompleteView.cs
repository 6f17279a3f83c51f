/*
 * Level-complete popup: user actions arrive as events, and callers show or close it, disable
 * rematch, or reveal a chapter reward with amount text.
 */
using System;
using Worlds;

namespace Interfaces
{
    public interface ILevelCompleteView
    {
        event Action NextLevelEvent;
        event Action ShowDictionaryEvent;
        event Action OpenShopEvent;
        event Action RematchEvent;
        event Action EnabledEvent;
        event Action BackPressedEvent;
        void ShowPopup(bool state);
        void DisableRematch();
        void Close();
        void OpenGift(ChapterReward reward, string amountText);
    }
}
