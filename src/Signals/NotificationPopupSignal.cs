using Models;

namespace Signals
{
    /// <summary>
    /// Carries one ActiveGameModel in the lowercase public field gameModel.
    /// </summary>
    public class NotificationPopupSignal
    {
        public ActiveGameModel gameModel;
    }
}
