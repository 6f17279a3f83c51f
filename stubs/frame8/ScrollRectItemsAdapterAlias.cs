// Stand-in for the name `ScrollRectItemsAdapter.BaseItemViewsHolder` that OnlineGameViewHolder (in
// namespace Adapters) derives from: a using directive does not bring nested namespaces into scope,
// so the short namespace is declared at the top level and its holder is frame8's own.
namespace ScrollRectItemsAdapter
{
    public abstract class BaseItemViewsHolder : frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.BaseItemViewsHolder
    {
    }
}
