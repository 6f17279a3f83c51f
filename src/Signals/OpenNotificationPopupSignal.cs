/*
 * Carries one ActiveGameModel, in a lowercase public field named gameModel.
 */
using Models;

namespace Signals
{
    public class OpenNotificationPopupSignal
    {
        public ActiveGameModel gameModel;
    }
}
