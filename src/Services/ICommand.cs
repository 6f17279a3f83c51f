/*
 * Anything that runs as one awaited action, through Invoke's Task.
 */
using System.Threading.Tasks;

namespace Services
{
    public interface ICommand
    {
        Task Invoke();
    }
}
