/*
 * Drives the main menu's page navigation and new-game naming through clicks, a key press and typed
 * text. It checks the current page, tween positions and the save folder written.
 */
using System.IO;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void PageButtonsSlideTheirPageInAndBackReturnsToMain()
    {
        LoadScene("MainMenuScene");
        Assert.Equal(EMainMenuPage.Main, MainMenuNavigator.CurrentPage);

        Click("NewGameButton");

        Assert.Equal(EMainMenuPage.PlayerSelection, MainMenuNavigator.CurrentPage);
        Assert.Equal(Vector3.zero, Find<TweenPosition>("PlayerSelectionPage").transform.localPosition);
        // The selected page tweens to the origin while the main page moves 2000 units down.
        Assert.Equal(new Vector3(0f, -2000f, 0f), Find<TweenPosition>("MainPage").transform.localPosition);

        // Escape, held for half a second, goes back to the main page.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunSeconds(0.5f);

        Assert.Equal(EMainMenuPage.Main, MainMenuNavigator.CurrentPage);
        Assert.Equal(Vector3.zero, Find<TweenPosition>("MainPage").transform.localPosition);
    }

    [Fact]
    public void ANamedNewGameGetsItsOwnSaveFolderAndIsListed()
    {
        LoadScene("MainMenuScene");
        Click("NewGameButton");
        Click("NameInput");
        // The typed name ends with a newline, and one step runs before the save button is clicked.
        EngineHost.Type("Alice\n");
        EngineHost.Step();

        Click("SaveNameButton");

        Assert.True(File.Exists(Path.Combine(DataDir, "SaveGames", "Alice", "SaveGame.nimbatusData")));
        Assert.Equal(EMainMenuPage.SpaceShip, MainMenuNavigator.CurrentPage);
        Assert.True(SaveGameManager.HasBeenLoaded);
        // Only Alice is listed, since each test's data folder starts empty.
        Assert.Equal("Alice", Assert.Single(SaveGameManager.GetAllSaveGames()).Name);
    }
}
