/*
 * Checks the ask-about screens that open from a talk with anna: the clue and suspect grids, the
 * single bordered selection, the record each ask adds to State.CluesAsked or State.SuspectsAsked,
 * the statement that plays, and the Asked mark shown when the screen opens again. Each test seeds
 * clues straight into State.CluesData after Start, then uses TalkToAnnaUntilAnswers to reach the
 * answer list before clicking the ask buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AskAboutTests : GameTest
{
    [Fact]
    public void AskingAboutAClueRecordsItAndPlaysTheStatement()
    {
        Start();
        // Seeding by position puts knife in cell 0 and receipt in cell 1 without picking up any
        // items.
        State.CluesData.Add(new ClueEntry(0, "knife"));
        State.CluesData.Add(new ClueEntry(1, "receipt"));
        TalkToAnnaUntilAnswers();

        Play("click AskAboutClue\nwait 0.1");
        // The grid opens with cell 1 bordered, so the click on cell 0 below is a real change of
        // selection.
        Assert.NotNull(Player.Find("AskCluesGrid/Cell[1]/Borders"));
        Assert.True(Shows("AskClueSelect/Label: Выбрать"));
        Play("click AskCluesGrid/Cell[0]\nwait 0.1");
        Assert.NotNull(Player.Find("AskCluesGrid/Cell[0]/Borders"));
        // Only one cell is bordered at a time: bordering cell 0 removes the border from cell 1.
        Assert.Null(Player.Find("AskCluesGrid/Cell[1]/Borders"));

        Play("click AskClueSelect\nwait 1");
        // Exactly one record is added, and it pairs the character being talked to with the clue's
        // key rather than its cell.
        ClueAsked asked = Assert.Single(State.CluesAsked);
        Assert.Equal(("anna", "knife"), (asked.CharacterKey, asked.ClueKey));
        Assert.False(Shows("AskClueClose"));
        Assert.True(Shows("Line: Это нож с нашей кухни! Он пропал вчера."));

        // The first advance ends the statement and goes back to the prompt line, and the second
        // reaches the answers again, where AskAboutClue can be clicked.
        Advance();
        Assert.True(Shows("Line: Что вы хотите знать?"));
        Advance();
        Play("click AskAboutClue\nwait 0.1");
        Assert.NotNull(Player.Find("AskCluesGrid/Cell[0]/Asked"));
        // An asked clue stays in the grid but dimmed, with its icon alpha at 0.4.
        Assert.Equal(0.4f, Player.Find("AskCluesGrid/Cell[0]/Icon").GetComponent<Image>().color.a);
        Assert.Null(Player.Find("AskCluesGrid/Cell[1]/Asked"));
        Play("click AskClueClose");
        Assert.False(Shows("AskClueClose"));
    }

    [Fact]
    public void AClueBeyondTheGridOpensTheScreenWithNothingSelected()
    {
        Start();
        // Position 15 is past the last grid cell, so the screen has no cell to select for this
        // clue.
        State.CluesData.Add(new ClueEntry(15, "knife"));
        TalkToAnnaUntilAnswers();

        Play("click AskAboutClue\nwait 0.1");

        // Debug.Messages holds each log line with its bracketed level first, so a thrown exception
        // would show up with the "[Exception]" prefix.
        Assert.DoesNotContain(Debug.Messages, message => message.StartsWith("[Exception]"));
        Assert.True(Shows("AskClueClose"));
    }

    [Fact]
    public void AskingAboutASuspectRecordsItAndPlaysTheStatement()
    {
        Start();
        TalkToAnnaUntilAnswers();

        Play("click AskAboutSuspect\nwait 0.1");
        Assert.NotNull(Player.Find("AskSuspectsGrid/Cell[1]/Borders"));
        // Cell 0 holds boris's icon while cell 1 is the one bordered on opening.
        Assert.True(Shows("Cell[0]/Icon [boris]"));
        Play("click AskSuspectsGrid/Cell[0]\nwait 0.1\nclick AskSuspectSelect\nwait 1");
        SuspectAsked asked = Assert.Single(State.SuspectsAsked);
        Assert.Equal(("anna", "boris"), (asked.CharacterKey, asked.SuspectKey));
        Assert.True(Shows("Line: Борис наш курьер. Вчера он опоздал на смену."));

        // Two advances take the talk from the statement back to the answers, as the two single
        // advances do in the clue test.
        Advance(2);
        Play("click AskAboutSuspect\nwait 0.1");
        Assert.NotNull(Player.Find("AskSuspectsGrid/Cell[0]/Asked"));
        Assert.Null(Player.Find("AskSuspectsGrid/Cell[1]/Asked"));
        Play("click AskSuspectClose");
        Assert.False(Shows("AskSuspectClose"));
    }

    [Fact]
    public void AClueAskedIsRecordedOnceAndMarkedForThatCharacterOnly()
    {
        Start();
        State.CluesData.Add(new ClueEntry(0, "knife"));
        TalkToAnnaUntilAnswers();
        Play("click AskAboutClue\nwait 0.1\nclick AskClueSelect");
        Advance(2);
        // The second ask of the same clue for the same character adds no second record.
        Play("click AskAboutClue\nwait 0.1\nclick AskClueSelect");
        Advance(2);
        Assert.Single(State.CluesAsked);

        // Closing the talk and loading Street lets the same clue be asked of boris; three advances
        // bring his talk to its answers.
        Play("click DialogueClose\nload Street\nclick boris");
        Advance(3);
        Play("click AskAboutClue\nwait 0.1");
        Assert.NotNull(Player.Find("AskCluesGrid/Cell[0]/Icon"));
        // Asked marks are kept per character: the knife asked of anna is not marked when boris's
        // grid opens.
        Assert.Null(Player.Find("AskCluesGrid/Cell[0]/Asked"));

        Play("click AskClueSelect\nwait 1");
        Assert.True(Scene.DialogueController.IsDialogueOpen);
        Assert.True(Shows("Answer0/Text: Где вы были вечером?"));
        // After the ask, boris's talk is still open on his answer list and his block number is
        // still 1, so the ask did not move his talk to another block.
        Assert.Equal(1, State.CharacterDialogueBlockNumber["boris"]);
    }
}
