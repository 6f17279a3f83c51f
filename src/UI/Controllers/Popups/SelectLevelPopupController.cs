/*
 * Fills a chapter's level-selection popup with pooled level tiles and loads the Game scene when an
 * unlocked tile is clicked. ShowChapterPopup subscribes to the view, spawns a tile per level into
 * _levelsList and shows the popup; the close handler unsubscribes and returns every tile in that
 * list to the pool. Locked levels are shown but a click on one is ignored.
 */
using System;
using System.Collections.Generic;
using Enums;
using JetBrains.Annotations;
using Models;
using UI;
using UI.Managers;
using UI.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Crossword;
using UI.Levels;
using UI.View.Popups;

namespace UI.Controllers.Popups
{
    public class SelectLevelPopupController : IInitializable, ILateDisposable
    {
        [Inject] private PopupManager _popupManager;
        [Inject] private CompletedLevelsCacheModel _completedLevelsCache;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private Services.PoolMananger _poolMananger;
        
        private SelectLevelPopupView _selectLevelPopupView;

        /// <summary>
        /// Tiles spawned for the popup now on screen; filled by InitLevels and emptied on close, so
        /// they go back to the pool only once.
        /// </summary>
        private List<UiLevel> _levelsList = new List<UiLevel>();

        public void Initialize()
        {
            _levelsList.Clear();
        }

        public void ShowChapterPopup(ChapterModel chapter)
        {
            _selectLevelPopupView = _popupManager.GetView<SelectLevelPopupView>();

            _selectLevelPopupView.LevelClickedEvent += SelectLevelPopupViewOnLevelClickedEvent;
            _selectLevelPopupView.CloseEvent += SelectLevelPopupViewOnCloseEvent;

            InitLevels(chapter);

            _selectLevelPopupView.ShowPopup(true);
        }

        private void SelectLevelPopupViewOnCloseEvent()
        {
            _selectLevelPopupView.LevelClickedEvent -= SelectLevelPopupViewOnLevelClickedEvent;
            _selectLevelPopupView.CloseEvent -= SelectLevelPopupViewOnCloseEvent;
            // Each tile is cleared before despawning so a reused tile carries no state from this
            // chapter.
            foreach (var uiLevel in _levelsList)
            {
                uiLevel.Clear();
                _poolMananger.DespawnLevel(uiLevel);
            }
            _levelsList.Clear();
        }

        private void SelectLevelPopupViewOnLevelClickedEvent(object sender, UiLevel e)
        {
            LoadLevel(e.LevelModel);
        }

        [UsedImplicitly]
        private async void LoadLevel(LevelModel level)
        {
            // Locked levels are ignored: with OpenedLevelIndex 5, a click on level 6 returns here,
            // while level 5 loads.
            if (level == null || level.LevelIndex > _playerProfile.OpenedLevelIndex)
                return;
            _playerProfile.CurrentLevel = level.LevelIndex;
            // The popup is closed and ChaptersScene unloaded only after the Game scene has
            // finished loading.
            await _appSceneManager.LoadScene(ProjectScenes.Game);
            _selectLevelPopupView.Close();
            SceneManager.UnloadSceneAsync("ChaptersScene");
        }

        /// <summary>
        /// One UiLevel per level of the chapter; levels beyond OpenedLevelIndex show as locked.
        /// </summary>
        private void InitLevels(ChapterModel chapter)
        {
            for (var i = 0; i < chapter.LevelsList.Count; i++)
            {
                var level = chapter.LevelsList[i];
                var uiLevel = _poolMananger.SpawnLevel();
                // The last argument is the locked flag, true for any level whose index is above
                // OpenedLevelIndex.
                uiLevel.Init(level, level.LevelIndex, _completedLevelsCache.LoadLevelFromCache(level.LevelIndex), level.LevelIndex > _playerProfile.OpenedLevelIndex);
                _levelsList.Add(uiLevel);
            }

            _selectLevelPopupView.AddLevelsToView(_levelsList);
        }

        public void LateDispose()
        {
        }
    }
}
