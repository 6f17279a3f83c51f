/*
 * Fills a recycling scroll list with one row per world taken from the progress model. Each row
 * shows the world's name and a level span. The span runs from the first level of the world's first
 * chapter to the last level of its last chapter. Each chapter gets one entry spawned from a shared
 * pool. The entries are returned to the pool before the row is recycled or disabled, so a row only
 * holds entries for the world it currently shows. A chapter whose first level is above the
 * player's opened level index shows "Locked" and carries no model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crossword;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using Models;
using TMPro;
using UI.Controllers.Popups;
using UI.View;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Adapters
{
    [Serializable]
    public class WorldParams : BaseParamsWithPrefabAndData<WorldModel> { }

    public class ChaptersAdapter : SRIA<WorldParams, MyItemViewHolder>
    {
        [Inject] private ProgressModel _progressModel;
        [Inject] private PlayerProfile _playerProfile;
        
        /// <summary>
        /// One pool is shared by every row. SetChapters takes entries from it and ClearChapters
        /// gives them back.
        /// </summary>
        [Inject] private ChapterView.Pool _poolChapter;
        
        [Inject] private SelectLevelPopupController _levelPopupController;

        protected override MyItemViewHolder CreateViewsHolder(int itemIndex)
        {
            MyItemViewHolder instance = new MyItemViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex);
            return instance;
        }

        /// <summary>
        /// Returns the row's chapter entries to the pool before reuse. Without this, a recycled row
        /// would keep the previous world's entries, and SetChapters would append the new world's
        /// entries after them.
        /// </summary>
        protected override void OnBeforeRecycleOrDisableViewsHolder(MyItemViewHolder inRecycleBinOrVisible, int newItemIndex)
        {
            base.OnBeforeRecycleOrDisableViewsHolder(inRecycleBinOrVisible, newItemIndex);

            inRecycleBinOrVisible.ClearChapters(_poolChapter);
        }

        protected override void Start()
        {
            base.Start();
            
            Initialize();
        }

        /// <summary>
        /// Replaces the item data with the current WorldsList and resets the item count, so calling
        /// it again rebuilds every row.
        /// </summary>
        public void Initialize()
        {
            _Params.Data.Clear();
            
            foreach (WorldModel world in _progressModel.WorldsList)
            {
                _Params.Data.Add(world);
            }
            
            ResetItems(_Params.Data.Count);
        } 

        protected override void UpdateViewsHolder(MyItemViewHolder newOrRecycled)
        {            
            WorldModel model = _Params.Data[newOrRecycled.ItemIndex];
            
            newOrRecycled.WorldName.text = model.Name;
            // First() and Last() throw on an empty sequence. Every world therefore needs at least
            // one chapter, and its first and last chapters need at least one level. Example:
            // chapters holding levels 1–10 and 11–20 give "Levels 1-20".
            newOrRecycled.SetLevelRange(model.ChaptersList.First().LevelsList.First().LevelIndex,
                model.ChaptersList.Last().LevelsList.Last().LevelIndex);
            // The player's opened level index is the unlock threshold applied to each chapter.
            newOrRecycled.SetChapters(model, _poolChapter , _playerProfile.OpenedLevelIndex);
        }
    }


    public class MyItemViewHolder : BaseItemViewsHolder
    {
        public TextMeshProUGUI WorldName;
        public TextMeshProUGUI ChapterLevelsRange;
        public Transform Content;
        
        public Image BgImage;

        /// <summary>
        /// Holds the chapter entries currently spawned for this row, so they can be despawned
        /// later.
        /// </summary>
        private List<ChapterView> _chapters = new List<ChapterView>();
        
        public override void CollectViews()
        {
            base.CollectViews();
            
            root.GetComponentAtPath("WorldName", out WorldName);
            root.GetComponentAtPath("Levels", out ChapterLevelsRange);
            
            root.GetComponentAtPath("Panel", out Content);
            root.GetComponentAtPath(string.Empty, out BgImage);
        }

        public void ClearChapters(ChapterView.Pool poolChapter)
        {
            foreach (ChapterView chapter in _chapters)
            {
                poolChapter.Despawn(chapter);
            }
            
            _chapters.Clear();
        }

        public void SetWorldName(string worldName)
        {
            WorldName.text = worldName;
        }

        /// <summary>
        /// Appends to the existing entries, so ClearChapters must have run first for the row to
        /// show only this world.
        /// </summary>
        public void SetChapters(WorldModel model, ChapterView.Pool poolChapter, int openedLevel)
        {
            foreach (ChapterModel chapterModel in model.ChaptersList)
            {
                ChapterView chapterView = poolChapter.Spawn();
                // SetParent keeps the world transform by default, which can change the local
                // scale, so the scale is reset to one after reparenting.
                chapterView.transform.SetParent(Content);
                chapterView.transform.localScale = Vector3.one;
                _chapters.Add(chapterView);

                // A chapter opens when its first level is at or below openedLevel. Example: with
                // openedLevel 15, a chapter starting at 11 shows its name, while one starting at
                // 21 shows "Locked".
                if (chapterModel.LevelsList.First().LevelIndex <= openedLevel)
                {
                    chapterView.SetChapterName(chapterModel.Name);
                    chapterView.ChapterModel = chapterModel;
                }
                else
                {
                    chapterView.SetChapterName("Locked");
                    chapterView.ChapterModel = null;
                }
            }
        }

        /// <summary>
        /// Example: from 1 and to 20 produce the text "Levels 1-20".
        /// </summary>
        public void SetLevelRange(int from, int to)
        {
            ChapterLevelsRange.text = $"Levels {from}-{to}";
        }
    }
}
