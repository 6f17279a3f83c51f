/*
 * Shows a booster's stock on a panel. A positive count appears as a number with one color, while
 * zero or less shows a sprite tag and the price, e.g. "<sprite=0>50", with the coin color.
 * UpdateCounter changes only the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.View
{
	public class BoosterCountPanelView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField]
		private Image _panelImage;

		public void UpdateBoosterCount(int boosterCount, int price, GameParameters parameters)
		{
			_text.text = boosterCount > 0 ? boosterCount.ToString() : $"<sprite=0>{price}";
			_panelImage.color = boosterCount > 0 ? parameters.BoosterWithCountColor : parameters.BoosterWithCoinsColor;
		}

		public void UpdateCounter(int count)
		{
			_text.text = count.ToString();
		}
	}
}
