/*
 * Zenject-initialisable main menu entry point whose Initialize does nothing.
 */
using UnityEngine;

namespace UI
{
	public class MainMenu : Zenject.IInitializable
	{
		public void Initialize ()
		{
		}
	}
}
