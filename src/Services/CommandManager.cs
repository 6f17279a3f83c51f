/*
 * Runs ICommand objects from named queues, one at a time per queue. Each Tick dequeues at most one
 * command from every queue whose name is not locked and starts it. InvokeCommand locks that name
 * until the command finishes, so different queues run side by side while each queue runs in order.
 * JoinCommand always enqueues, whereas AddCommand accepts a command only when its queue is idle
 * and empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Services
{
    public class CommandManager : ITickable
    {
        private readonly Dictionary<string, Queue<ICommand>> _commandsSystem = new Dictionary<string, Queue<ICommand>>();
        /// <summary>
        /// Names of queues whose command is currently running.
        /// </summary>
        private readonly List<string> _commandLocksList = new List<string>();


        private bool _commandInProgress;

        public void Tick()
        {
            foreach (var t in _commandsSystem)
            {
                if (_commandLocksList.Contains(t.Key) == false)
                {
                    if (t.Value.Count > 0)
                    {
                        InvokeCommand(t.Value.Dequeue(), t.Key);
                    }
                }
            }
        }

        /// <summary>
        /// async void: an exception from the command is not caught here, but the group's lock is
        /// released all the same.
        /// </summary>
        private async void InvokeCommand(ICommand command, string group)
        {
            // Added before the await, so the next Tick already sees this queue as busy.
            _commandLocksList.Add(group);
            try
            {
                await command.Invoke();
                Debug.LogError("task complete?");
            }
            finally
            {
                _commandLocksList.Remove(group);
            }
        }

        public void JoinCommand(ICommand command, string commandQueueName)
        {
            if (_commandsSystem.ContainsKey(commandQueueName) == false)
            {
                Queue<ICommand> newQueue = new Queue<ICommand>();
                newQueue.Enqueue(command);
                _commandsSystem.Add(commandQueueName, newQueue);
                return;
            }

            _commandsSystem[commandQueueName].Enqueue(command);
        }

        public bool AddCommand(ICommand command, string commandQueueName)
        {
            // Example: while queue A runs a command, this returns false; with one command still
            // pending in A, it returns true but leaves A unchanged.
            if (_commandLocksList.Contains(commandQueueName))
            {
                return false;
            }
            
            
            if (!_commandsSystem.ContainsKey(commandQueueName))
            {
                Queue<ICommand> newQueue = new Queue<ICommand>();
                newQueue.Enqueue(command);
                _commandsSystem.Add(commandQueueName, newQueue);
                return true;
            }


            if (_commandsSystem[commandQueueName].Count == 0)
            {
                _commandsSystem[commandQueueName].Enqueue(command);
                return true;
            }

            return true;
        }
    }
}
