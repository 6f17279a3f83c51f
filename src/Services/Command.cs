/*
 * Wraps an async delegate as an ICommand; Invoke awaits it, or finishes at once when the delegate
 * is null.
 */
using System;
using System.Resources;
using System.Threading.Tasks;

namespace Services
{
    public class Command : ICommand
    {
        private readonly Func<Task> _action;

        public Command(Func<Task> action)
        {
            _action = action;
        }

        public async Task Invoke()
        {
            if(_action != null)
                await _action();
        }
    }
}
