using System;
using System.Collections.Generic;
using System.Linq;

namespace Models
{
    /// <summary>
    /// The map of play: worlds of chapters of levels. A level's LevelIndex is the LevelId of its
    /// crossword.
    /// </summary>
    [Serializable]
    public class ProgressModel
    {
        public List<WorldModel> WorldsList = new List<WorldModel>();

        public void Reset()
        {
            WorldsList.Clear();
        }

        /// <summary>
        /// Gives unset ids their place number: worlds from 1, chapters from 1 within their world.
        /// </summary>
        public void Init()
        {
            for (var i = 0; i < WorldsList.Count; i++)
            {
                if (WorldsList[i].Id == 0)
                    WorldsList[i].Id = i + 1;
                for (var j = 0; j < WorldsList[i].ChaptersList.Count; j++)
                {
                    if (WorldsList[i].ChaptersList[j].Id == 0)
                        WorldsList[i].ChaptersList[j].Id = j + 1;
                }
            }
        }

        /// <summary>
        /// The world holding the level; the first world for a level before all, the last one for a
        /// level past all.
        /// </summary>
        public WorldModel WorldWithLevelIndex(int levelIndex)
        {
            return WorldsList.FirstOrDefault(w => w.ChaptersList.Contains(ChapterWithLevelIndex(levelIndex)));
        }

        /// <summary>
        /// The chapter holding the level, with the same rule for levels outside the map.
        /// </summary>
        public ChapterModel ChapterWithLevelIndex(int levelIndex)
        {
            var chapters = WorldsList.SelectMany(w => w.ChaptersList).ToList();
            var chapter = chapters.FirstOrDefault(c => c.LevelsList.Any(l => l.LevelIndex == levelIndex));
            if (chapter != null)
                return chapter;
            return levelIndex < chapters.First().LevelsList.First().LevelIndex ? chapters.First() : chapters.Last();
        }

        /// <summary>
        /// Place of the level in its chapter, from 0.
        /// </summary>
        public int IndexInChapter(int levelIndex)
        {
            return ChapterWithLevelIndex(levelIndex).LevelsList.FindIndex(l => l.LevelIndex == levelIndex);
        }
    }

    [Serializable]
    public class WorldModel
    {
        public int Id;
        public string Name;
        public List<ChapterModel> ChaptersList = new List<ChapterModel>();
    }

    [Serializable]
    public class ChapterModel
    {
        public int Id;
        public string Name;
        public List<LevelModel> LevelsList = new List<LevelModel>();

        public int LevelsInChapterCount()
        {
            return LevelsList.Count;
        }
    }

    [Serializable]
    public class LevelModel
    {
        public int LevelIndex;
    }
}
