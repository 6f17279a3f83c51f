/*
 * Serializable list settings that hold the item prefab and the active game models.
 */
using frame8.ScrollRectItemsAdapter.Util;
using Models;
using System;

namespace Adapters
{
	[Serializable]
	public class OnlineGameParams : BaseParamsWithPrefabAndData<ActiveGameModel> { /* Nothing custom here */ }
}
