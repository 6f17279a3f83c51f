namespace UI.Controllers
{
    /// <summary>
    /// Controller of the chapters scene. The scene's chapter list fills itself (ChaptersAdapter)
    /// and the header has its own ProfileController, so nothing is left for it to do.
    /// </summary>
    public class ChaptersViewController
    {
    }
}
