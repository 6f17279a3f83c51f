/*
 * Request contract supplying body, URL, auth need and connectivity check.
 */
namespace Models
{
    public interface IRequestModel
    {
        string GetBody();
        string GetURL();
        bool IsAuthRequered();
        bool IsAuthorizedAndInternetAvailable();
    }
}
