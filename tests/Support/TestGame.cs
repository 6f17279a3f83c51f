using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Crossword;
using Crossword.Selector;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game the host's way (scene table, project context, server stand-in) on a
    /// temporary data folder, and acts as the player through the calls Unity's input would make.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public string DataPath { get; }
        public GameServerStandIn Server { get; }

        // The test host holds some pool threads; the plug-ins' background continuations (Firebase
        // ContinueWith) need a free one, as on a device, or they wait for the pool to grow.
        static TestGame()
        {
            System.Threading.ThreadPool.SetMinThreads(16, 16);
        }

        private TestGame(string dataPath, GameServerStandIn server)
        {
            DataPath = dataPath;
            Server = server;
        }

        /// <summary>A new player; with tutorialDone the tutorial is finished and the game restarted.</summary>
        public static TestGame Start(bool tutorialDone = true)
        {
            string data = Path.Combine(Path.GetTempPath(), "crossword-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            var game = new TestGame(data, GameServerStandIn.Start());
            game.Boot();
            if (tutorialDone)
            {
                var profile = game.Resolve<PlayerProfile>();
                profile.SetTutorialFinished(profile.CurrentLevel);
                game.Restart();
            }
            return game;
        }

        public void Boot()
        {
            Engine.RealTime = false;
            GameStart.Boot(DataPath, Server.BaseUrl);
            RunUntil(() => Object.FindObjectOfType<SelectorController>() != null);
            Engine.RunFrames(5);
        }

        /// <summary>Quits as the app does (pause, quit) and starts again on the same data.</summary>
        public void Restart()
        {
            GameStart.Quit();
            Boot();
        }

        public T Resolve<T>() => ProjectContext.Instance.Container.Resolve<T>();

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        public bool RunUntil(Func<bool> condition, double seconds = 15) => Until(condition, seconds);

        /// <summary>Runs frames until the condition holds; delays, server answers and pushes take wall-clock time.</summary>
        public static bool Until(Func<bool> condition, double seconds = 15)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Engine.Frame();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Presses the wheel's buttons of the word's letters in turn and lifts the finger.</summary>
        public void Swipe(string word)
        {
            var selector = Find<SelectorController>();
            var free = selector.LettersTransform.Select(t => t.GetComponent<LetterButton>()).ToList();
            var path = new List<GameObject>();
            foreach (char c in word.ToUpperInvariant())
            {
                var button = free.First(b => char.ToUpperInvariant(b.Letter) == c);
                free.Remove(button);
                path.Add(button.gameObject);
            }
            selector.OnPointerDown(Pointer(path[0]));
            foreach (var button in path.Skip(1))
            {
                selector.OnDrag(Pointer(button));
            }
            selector.OnPointerUp(Pointer(path[path.Count - 1]));
            Engine.RunFrames(3);
        }

        /// <summary>A serialized (private) field of a view, as the scene file would wire it.</summary>
        public static T Field<T>(object view, string name)
        {
            for (Type t = view.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return (T)field.GetValue(view);
                }
            }
            throw new MissingFieldException(view.GetType().Name, name);
        }

        /// <summary>Taps the view's button held in the named field and runs a few frames.</summary>
        public static void Click(object view, string buttonField)
        {
            Field<UnityEngine.UI.Button>(view, buttonField).onClick.Invoke();
            Engine.RunFrames(3);
        }

        /// <summary>The crossword's cells row by row: an opened letter in capitals, a hinted one small, else '.'.</summary>
        public static string Grid() => string.Concat(Find<UI.View.CrosswordView>().Content.GetComponentsInChildren<Letter>()
            .Select(l => l.IsOpened ? char.ToUpperInvariant(l.Text[0]) : l.IsHintOpened ? l.Text[0] : '.'));

        public static PointerEventData Pointer(GameObject under)
        {
            var data = new PointerEventData(EventSystem.current);
            data.hovered.Add(under);
            return data;
        }

        public void Dispose()
        {
            GameStart.Quit();
            Server.Dispose();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
