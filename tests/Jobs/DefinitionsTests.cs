/*
 * Checks the definitions popup as opened from the definitions button, the bonus words button, a
 * crossword cell and the level complete popup's dictionary button. Words turns the popup's toggle
 * rows into a string of labels with '*' after the selected one. Selected joins the selected word's
 * label and description, where each source's definitions end with the Powered footer. Each way of
 * opening the popup lists a different set of the words collected so far.
 */
using System.Linq;
using TMPro;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Jobs
{
    public class DefinitionsTests
    {
        private static DefinitionsPopupView Popup() => TestGame.Find<DefinitionsPopupView>();

        private static Toggle[] Rows(DefinitionsPopupView popup) =>
            TestGame.Field<Component>(popup, "_dictionaryAdapter").GetComponentsInChildren<Toggle>();

        private static string Words(DefinitionsPopupView popup) => string.Join(",", Rows(popup)
            .Select(r => r.transform.Find("Background/WordLabel").GetComponent<TMP_Text>().text + (r.isOn ? "*" : "")));

        private static string Selected(DefinitionsPopupView popup) =>
            TestGame.Field<TMP_Text>(popup, "_selectedWordLabel").text + ": " + TestGame.Field<TMP_Text>(popup, "_selectedWordDescriptionLabel").text;

        /// <summary>
        /// The footer that closes each source's group of definitions in the description text.
        /// </summary>
        private static string Powered(string source) => $"<size=70%><color=#CCC>Powered by</color></size> {source}";

        /// <summary>Taps the crossword cell at the level's grid position (cells are laid out row by row).</summary>
        private static void TapCell(int position)
        {
            var view = TestGame.Find<CrosswordView>();
            view.OnPointerDown(TestGame.Pointer(view.Content.GetChild(position).gameObject));
            Engine.RunFrames(3);
        }

        private static void Close()
        {
            // Closing must remove the popup at once.
            TestGame.Click(Popup(), "m_buttonClose");
            Assert.Null(Popup());
        }

        [Fact]
        public void EachWayOpensTheSelectedWordsDefinitionsAndClosing()
        {
            using var game = TestGame.Start();
            game.Swipe("eat");
            game.Swipe("at");
            var gameUi = TestGame.Find<GameUIView>();

            TestGame.Click(gameUi, "_definitionsButton");
            // 'at' counts as a bonus word here: it shows with the sprite prefix and is selected
            // first.
            Assert.Equal("<sprite=0>At*,Eat", Words(Popup()));
            Assert.Equal("At: 1. (preposition) Used to show the place or time where something happens.\n\r" + Powered("Game dictionary"), Selected(Popup()));
            var reported = new System.Collections.Generic.List<string>();
            // Listens to the adapter's event to check that selecting a row reports its word in
            // lowercase.
            TestGame.Field<Adapters.DictionaryAdapter>(Popup(), "_dictionaryAdapter").SelectWordEvent += (sender, word) => reported.Add(word);
            // Turning on row 1 moves the selection to Eat and updates the description.
            Rows(Popup())[1].isOn = true;
            Assert.Equal(new[] { "eat" }, reported);
            Assert.Equal("<sprite=0>At,Eat*", Words(Popup()));
            Assert.Equal("Eat: 1. (verb) To take food into the mouth, chew it and swallow it.\n\r" + Powered("Game dictionary"), Selected(Popup()));
            Close();
            Assert.Equal(0, game.Resolve<PopupManager>().GetOpenedWindowsCount());

            TestGame.Click(gameUi, "_bonusWordsButton");
            // The bonus words button lists only bonus words.
            Assert.Equal("<sprite=0>At*", Words(Popup()));
            Close();

            TapCell(0);
            // A cell lists only the collected words that run through it, here just Eat.
            Assert.Equal("Eat*", Words(Popup()));
            Assert.StartsWith("Eat: 1. (verb)", Selected(Popup()));
            Close();

            game.Swipe("tea");
            game.Swipe("ate");
            Assert.True(game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() != null));
            // Finding tea and ate completes the level, and its dictionary lists every collected
            // word, the bonus one included.
            TestGame.Click(TestGame.Find<LevelCompletePopupView>(), "_dictionaryButton");
            Assert.Equal("<sprite=0>At*,Ate,Eat,Tea", Words(Popup()));
            Close();
            // Closing returns to the level complete popup, which is still open.
            Assert.NotNull(TestGame.Find<LevelCompletePopupView>());
        }

        [Fact]
        public void ACellOfNoCollectedWordOpensNothing()
        {
            using var game = TestGame.Start();
            game.Swipe("eat");

            // With only eat collected, cell 5 lies in no collected word, so no popup or window
            // opens.
            TapCell(5);

            Assert.Null(Popup());
            Assert.Equal(0, game.Resolve<PopupManager>().GetOpenedWindowsCount());
        }

        [Fact]
        public void DefinitionsAreNumberedOnAcrossSourcesGroupedByPartOfSpeech()
        {
            using var game = TestGame.Start();
            game.Swipe("tea");

            TapCell(5);

            // Numbering runs 1, 2 under the first source and goes on with 3 under the second, and
            // each source ends with its own footer.
            Assert.Equal("Tea: 1. (noun) A hot drink made by pouring boiling water on dried leaves.\n\r"
                         + "2. (noun) A light meal eaten in the afternoon.\n\r" + Powered("Game dictionary") + "\n\r"
                         + "3. (verb) To drink tea.\n\r" + Powered("Word notes"), Selected(Popup()));
        }
    }
}
