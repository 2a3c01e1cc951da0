/*
 * Checks the start sequence. After Start and eight seconds the main menu shows. A missing saved
 * language is replaced from the system language. A saved language of -2 holds the World in phase
 * None behind a picker, and the picker's button stores a language and starts the World once.
 */
using Airport2015.Gameplay;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

namespace Airport2015.Tests {
  // The start: Initialize, the language it chooses, the World up to the main menu.
  public class StartTests {
    [Fact]
    public void TheGameStartsIntoTheMainMenu () {
      TestGame.Start ();
      TestGame.Run (8f);
      Assert.Equal (World.Phase.Menu, World.Global.phase);
      Assert.NotNull (World.Global.uiManager.menu);
      Assert.True (TestGame.Shows ("Options"));
      Assert.True (TestGame.Shows ("Quit"));
    }

    [Fact]
    public void WithoutASavedLanguageTheSystemLanguageIsTaken () {
      TestGame.Start (language: SystemLanguage.German, savedLanguage: null);
      TestGame.Run (0.1f);
      // A German system language is stored as 1, the same value the picker's button stores in the
      // next test.
      Assert.Equal (1, PlayerPrefs.GetInt ("Language"));
    }

    [Fact]
    public void LanguageMinusTwoShowsThePickerAndItsButtonStartsTheWorld () {
      TestGame.Start (savedLanguage: -2);
      TestGame.Run (2f);
      Assert.NotNull (TestGame.Find<LanguageBox> ());
      Assert.Equal (World.Phase.None, World.Global.phase);
      TestGame.Click (960, 365);
      TestGame.Run (8f);
      Assert.Equal (1, PlayerPrefs.GetInt ("Language"));
      Assert.Equal (World.Phase.Menu, World.Global.phase);
      Assert.True (TestGame.Shows ("Optionen"));
      Assert.Single (Object.FindObjectsOfType (typeof (World)));
    }
  }
}
