/*
 * Holds a serialized ChaptersAdapter reference for the chapters scene.
 */
using Adapters;
using UnityEngine;

namespace UI.View
{
	public class ChaptersSceneView : MonoBehaviour
	{
		[SerializeField]
		private ChaptersAdapter _chaptersAdapter;

		private void Start()
		{
		}
	}
}
