/*
 * Displays one chapter's name. When clicked with a chapter model assigned, it asks the injected
 * popup controller to show that chapter's popup; clicks with no model do nothing. Instances are
 * pooled through the nested Zenject pool.
 */
using Models;
using TMPro;
using UI.Controllers.Popups;
using UnityEngine;
using Zenject;

namespace UI.View
{
	public class ChapterView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _chapterName;

		public ChapterModel ChapterModel { get; set; }

		[Inject]
		private SelectLevelPopupController _levelPopupController;

		public void SetChapterName(string chapterName)
		{
			_chapterName.text = chapterName;
		}

		public void OnClick()
		{
      if (ChapterModel != null)
      {
        _levelPopupController.ShowChapterPopup(ChapterModel);
      }
		}

		public class Pool : MonoMemoryPool<ChapterView>
		{
		}
	}
}
