/*
 * An empty controller with only a parameterless constructor and no behaviour.
 */
namespace UI.Controllers
{
    public class MultiplayerMenuController
    {
        public MultiplayerMenuController()
        {
        }
    }
}
