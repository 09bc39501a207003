/*
 * Exercises GameState and SuspectEntry mostly without gestures: field statuses that only move
 * forward, a save and load round trip, ResetSaves, the seeding of a new game from the initial
 * dossier, and field names read whatever their case. Start gives a fresh world each time, while
 * PlayerPrefs stay within a test, so a save made before a second Start is what that Start loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameStateTests : GameTest
{
    [Fact]
    public void FieldStatusOnlyMovesForward()
    {
        Start();
        SuspectEntry boris = Suspect("boris");
        // Clearing the selection first shows whether each status change sets it.
        State.LastSelectedSuspectKey = null;

        boris.ChangeFieldStatus(DossierFieldType.Occupation, FieldStatus.Empty);
        Assert.Equal(FieldStatus.Initial, boris.Occupation.Status);
        Assert.Equal("Курьер пиццерии", boris.Occupation.Text);
        // Initial to Empty is refused: status and text stay, and a refused change leaves the
        // selection unset.
        Assert.Null(State.LastSelectedSuspectKey);

        boris.ChangeFieldStatus(DossierFieldType.Occupation, FieldStatus.FromVariance, "receipt");
        Assert.Equal(FieldStatus.FromVariance, boris.Occupation.Status);
        Assert.Equal("Курьер пиццерии", boris.Occupation.Text);
        Assert.Equal("receipt", boris.Occupation.ClueKey);
        // Initial to FromVariance is accepted: the text stays, the clue key is stored and Boris
        // becomes the selected suspect.
        Assert.Equal("boris", State.LastSelectedSuspectKey);

        boris.ChangeFieldStatus(DossierFieldType.Occupation, FieldStatus.FromDialogue);
        Assert.Equal(FieldStatus.FromVariance, boris.Occupation.Status);
        // FromDialogue after FromVariance is refused, so the field keeps its variance status and
        // clue.
        Assert.Equal("receipt", boris.Occupation.ClueKey);
    }

    [Fact]
    public void SaveAndLoadRestoreTheStateAndResetRemovesIt()
    {
        Start();
        State.CluesData.Add(new ClueEntry(3, "knife"));
        State.FoundClues.Add("knife");
        SuspectEntry anna = new SuspectEntry(1, "anna") { CurrentGameScene = "Pizzeria", VariancesPoints = 2 };
        anna.FoundVariances.Add(new Variance(DossierFieldType.Testimony0, "knife", 2));
        // This change also selects Anna, which is why LastSelectedSuspectKey reads "anna" after
        // loading.
        anna.ChangeFieldStatus(DossierFieldType.Name, FieldStatus.FromDialogue);
        State.DossierData.Add(anna);
        State.CharacterDialogueBlockNumber["anna"] = 3;
        State.CharacterDialogueBlockNumber["boris"] = 1;
        State.CluesAsked.Add(new ClueAsked("anna", "knife"));
        State.SuspectsAsked.Add(new SuspectAsked("anna", "boris"));
        State.AnswersAsked.Add(new AnswerAsked("anna", 1, 2));
        Game.SaveGame();

        Start();
        // The messages are joined because the load notice may be only part of a longer logged
        // line.
        Assert.Contains("Game is loaded.", string.Join("\n", Debug.Messages));
        ClueEntry knife = Assert.Single(State.CluesData);
        Assert.Equal(("knife", 3), (knife.Key, knife.Position));
        Assert.Equal(new[] { "knife" }, State.FoundClues);
        SuspectEntry loaded = Suspect("anna");
        // Anna's whole entry comes back: position 1, her scene, 2 points and her name text.
        Assert.Equal((1, "Pizzeria", 2, "Анна"), (loaded.Position, loaded.CurrentGameScene, loaded.VariancesPoints, loaded.Name.Text));
        Assert.Equal(FieldStatus.FromDialogue, loaded.Name.Status);
        Variance variance = Assert.Single(loaded.FoundVariances);
        Assert.Equal((DossierFieldType.Testimony0, "knife", 2), (variance.FieldType, variance.ClueKey, variance.Points));
        // Boris, who was not changed before saving, still loads with his first testimony at
        // Initial.
        Assert.Equal(FieldStatus.Initial, Suspect("boris").Testimonies[0].Status);
        Assert.Equal(3, State.CharacterDialogueBlockNumber["anna"]);
        Assert.Equal(1, State.CharacterDialogueBlockNumber["boris"]);
        Assert.Equal("knife", Assert.Single(State.CluesAsked).ClueKey);
        Assert.Equal("boris", Assert.Single(State.SuspectsAsked).SuspectKey);
        Assert.Equal(2, Assert.Single(State.AnswersAsked).AnswerNumber);
        Assert.Equal("anna", State.LastSelectedSuspectKey);

        Game.ResetSaves();
        Start();
        Assert.Empty(State.CluesData);
        // After ResetSaves a restart finds neither clues nor talk progress.
        Assert.Empty(State.CharacterDialogueBlockNumber);
    }

    [Fact]
    public void ANewGameIsSeededFromTheInitialDossier()
    {
        Start();
        Assert.NotEmpty(Game.DialoguesDataFile);
        // A new game's dossier holds only Boris, at position 0, seeded with his name, age and
        // first testimony.
        SuspectEntry boris = Assert.Single(State.DossierData);
        Assert.Equal(("boris", 0), (boris.Key, boris.Position));
        Assert.Equal(("Борис", "45"), (boris.Name.Text, boris.Age.Text));
        Assert.Equal(FieldStatus.Initial, boris.Testimonies[0].Status);
        Assert.Equal("Весь вечер был дома", boris.Testimonies[0].Text);
        // His second testimony is seeded Empty, unlike the first.
        Assert.Equal(FieldStatus.Empty, boris.Testimonies[1].Status);
    }

    [Fact]
    public void FieldNamesAreReadWhateverTheirCaseAndUnknownOnesAreEmpty()
    {
        Start();
        Assert.Equal(DossierFieldType.LikePizza, Game.GetDossierFieldType("likepizza"));
        Assert.Equal(DossierFieldType.Testimony6, Game.GetDossierFieldType("TESTIMONY6"));
        Assert.Equal(DossierFieldType.Empty, Game.GetDossierFieldType("Pizza"));
        // An unknown name maps to DossierFieldType.Empty and logs a warning that names it.
        Assert.Contains("[Warning] Unhandled field: Pizza", Debug.Messages);
    }
}
