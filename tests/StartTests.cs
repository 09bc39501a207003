/*
 * xUnit tests that start scenes through the shared GameTest helpers, drive them with scripted
 * clicks, waits and dropdown choices, and check the shown objects, game State, cursor and logged
 * messages. The save test depends on order: progress is saved, a restart reloads it, and Reset
 * clears it so the next start logs a missing save.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartShowsTheLocationWithTheGameLoaded()
    {
        Start();

        Assert.Equal("Pizzeria", SceneManager.GetActiveScene().name);
        Assert.True(Shows("anna [anna_idle]"));
        Assert.True(Shows("photo [photo_item]"));
        Assert.True(Shows("InventoryButton/Label: Инвентарь"));
        Assert.False(Shows("DialoguePanel"));
        Assert.NotEmpty(Game.CluesDataFile);
        Assert.Equal("boris", Assert.Single(State.DossierData).Key);
        Assert.Equal("cursor", Cursor.texture.name);
        Assert.Equal(new Vector2(24, 3), Cursor.hotspot);
    }

    [Fact]
    public void AHeaderOrBlankLineInTheInitialDossierIsSkipped()
    {
        string table = Path.Combine(Resources.Folder, "Data", "InitialDossier.csv");
        string original = File.ReadAllText(table);
        try
        {
            // Prepends a header row and a blank line to the dossier table; finally restores the
            // file even if Start throws, so later tests read it unchanged.
            File.WriteAllText(table, "key;value\n\n" + original);
            Start();
        }
        finally
        {
            File.WriteAllText(table, original);
        }

        // Matches the plain start test, so both added lines were skipped rather than read as
        // entries.
        Assert.Equal("boris", Assert.Single(State.DossierData).Key);
        Assert.Equal(FieldStatus.Initial, Suspect("boris").Testimonies[0].Status);
    }

    [Fact]
    public void SaveKeepsTheGameAcrossARestartAndResetStartsANewOne()
    {
        Start("Street");
        // Commands are newline-separated; each wait lets the previous click take effect.
        Play("click knife\nwait 0.5\nclick InventoryClose\nwait 0.5\nclick boris");
        Advance(2);
        Play("click Save");

        // Starting again stands in for a restart, so these values must come from the save.
        Start("Street");
        Assert.Equal("knife", Assert.Single(State.CluesData).Key);
        Assert.Equal(1, State.CharacterDialogueBlockNumber["boris"]);
        Play("click boris\nwait 1");
        Assert.True(Shows("Line: Ну, спрашивайте."));

        // The dialogue is closed first so that Reset can be clicked.
        Play("click DialogueClose\nclick Reset");
        Start("Street");
        Assert.Empty(State.CluesData);
        Assert.Empty(State.CharacterDialogueBlockNumber);
        Assert.Contains("[Warning] Save not found, create a new save.", Debug.Messages);
    }

    [Fact]
    public void TheDropdownSampleShowsItsValuesOrItsError()
    {
        Start("DropdownSample");

        Play("click Button");
        Assert.True(Shows("Text: Error: Please make a selection"));

        // The result text reports the values from both dropdowns.
        Play("choose DropdownWithPlaceholder 2\nchoose Dropdown 1\nclick Button");
        Assert.True(Shows("Text: Selected values: 1 - 2"));
    }
}
