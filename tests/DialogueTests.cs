/*
 * Plays talks with anna through gestures and checks the dialogue panel's speaker name, portraits,
 * typed lines and answer buttons with their asked icons, along with the dossier fields and clues a
 * talk fills in. State.CharacterDialogueBlockNumber holds the block each character's talk resumes
 * at, and the tests check it is still 1 after talks that end or refuse an answer. Two tests
 * rewrite a row of Game.DialoguesDataFile after Start and before the talk, pointing a next-block
 * link at block 9, and check that the talk then ends or leaves the answers to pick.
 */
using System;
using UnityEngine;
using Xunit;

public class DialogueTests : GameTest
{
    private static bool IsOpen => Scene.DialogueController.IsDialogueOpen;

    [Fact]
    public void ATalkRunsThroughLinesAnswersCluesAndFieldsAndResumesWhereItStopped()
    {
        Start();
        Play("hover anna");
        // Hovering a character swaps its sprite for the highlight one.
        Assert.True(Shows("anna [anna_highlight]"));

        Play("click anna");
        Assert.Equal("Pizzeria", Suspect("anna").CurrentGameScene);
        // Shows matches substrings of screen lines, so "anna [" finds anna with any sprite; the
        // character is hidden for the whole talk.
        Assert.False(Shows("anna ["));
        Assert.False(Shows("InventoryButton"));
        Assert.True(Shows("SpeakerName: Дэн"));
        Assert.True(Shows("PlayerPortrait [Dan]"));
        Assert.True(Shows("SpeakerPortrait [anna_blackout]"));
        // The panel opens with Dan's name and portrait but types no line until it is clicked once.
        Assert.False(Shows("Line: Добрый вечер. Я детектив Дэн."));
        Play("click DialoguePanel");
        Assert.True(Shows("Line: Добрый вечер. Я детектив Дэн."));

        Advance();
        Assert.True(Shows("SpeakerName: Анна"));
        Assert.True(Shows("SpeakerPortrait [anna]"));
        // The line spoken in Anna's voice fills her Name and Age fields, marking Name as
        // FromDialogue.
        Assert.Equal(("Анна", FieldStatus.FromDialogue, "34"), (Suspect("anna").Name.Text, Suspect("anna").Name.Status, Suspect("anna").Age.Text));

        Advance(2);
        Assert.True(Shows("CentralPortrait [anna]"));
        Assert.True(Shows("Answer1/Text: Что вы видели вечером?"));
        // An answer not yet picked shows the question_new icon; after it is picked the icon
        // becomes question_asked, as checked at the end.
        Assert.True(Shows("Answer1/AskedIcon [question_new]"));

        Play("click Answer1");
        Advance(2);
        Assert.Equal("receipt", Assert.Single(State.CluesData).Key);
        Assert.True(Shows("ClueTitle: Чек"));
        // Answer 1 hands over the receipt, opens the inventory on the clue page with its title,
        // and marks Anna's first testimony FromDialogue.
        Assert.Equal(FieldStatus.FromDialogue, Suspect("anna").Testimonies[0].Status);

        // The inventory takes about half a second to leave the screen, so the dialogue close
        // button is clicked only after that wait.
        Play("click InventoryClose\nwait 0.5\nclick DialogueClose");
        Assert.True(Shows("anna [anna_idle]"));
        Assert.True(Shows("InventoryButton"));

        Play("click anna\nwait 1");
        // Talking again resumes at the prompt line rather than the greeting.
        Assert.True(Shows("Line: Что вы хотите знать?"));
        Advance();
        Assert.True(Shows("Answer1/AskedIcon [question_asked]"));
        Assert.True(Shows("Answer0/AskedIcon [question_new]"));
    }

    [Fact]
    public void AButtonWithoutAnAnswerIsRefused()
    {
        Start();
        TalkToAnnaUntilAnswers();

        Play("click Answer3");

        Assert.Contains("[Error] Invalid answer button index: 3", Debug.Messages);
        Assert.True(Shows("Answer0/Text: Чем вы занимаетесь?"));
        Assert.Empty(State.AnswersAsked);
        // A button past the last answer logs an error and changes nothing: no answer is recorded,
        // the answer list stays up and the block stays 1.
        Assert.Equal(1, State.CharacterDialogueBlockNumber["anna"]);
    }

    [Fact]
    public void AnEndOfSpeechBlockEndsTheTalkWhereAnotherContinues()
    {
        Start();
        TalkToAnnaUntilAnswers();

        Play("click Answer0");
        Advance();
        Assert.True(IsOpen);
        Assert.True(Shows("Line: Что вы хотите знать?"));
        // Answer 0 plays a block that continues: the talk stays open, returns to the prompt and
        // fills Anna's occupation.
        Assert.Equal("Хозяйка пиццерии", Suspect("anna").Occupation.Text);

        Advance();
        Play("click Answer2");
        Advance(2);
        Assert.False(IsOpen);
        Assert.True(Shows("anna [anna_idle]"));
        // Answer 2 leads to an end-of-speech block, which closes the talk while leaving the block
        // number at 1, so the next talk starts from the answers again.
        Assert.Equal(1, State.CharacterDialogueBlockNumber["anna"]);
    }

    [Fact]
    public void AMissingNextBlockEndsTheTalkOnTheNextClick()
    {
        Start();
        // Array.IndexOf needs the exact row text; if the row were absent it would return -1 and
        // the assignment would throw.
        int row = Array.IndexOf(Game.DialoguesDataFile, "anna_dialogueBlock_2_nextDialogueBlock;1");
        Game.DialoguesDataFile[row] = "anna_dialogueBlock_2_nextDialogueBlock;9";
        TalkToAnnaUntilAnswers();

        Play("click Answer0");
        Advance();
        Assert.True(IsOpen);
        Assert.True(Shows("Line: Я пеку пиццу. Больше всего люблю с грибами."));

        Play("click DialoguePanel");
        // After block 2's last line, its link to block 9 finds nothing to play, so the click
        // closes the talk instead of moving on.
        Assert.False(IsOpen);
        Assert.True(Shows("anna [anna_idle]"));
    }

    [Fact]
    public void AnAnswerLeadingToAMissingBlockLeavesTheAnswersToPick()
    {
        Start();
        int row = Array.IndexOf(Game.DialoguesDataFile, "anna_dialogueBlock_1_answer_0_nextDialogueBlock;2");
        Game.DialoguesDataFile[row] = "anna_dialogueBlock_1_answer_0_nextDialogueBlock;9";
        TalkToAnnaUntilAnswers();

        // Answer 0 now leads to block 9, so the answer list stays up and Answer1 can be clicked
        // straight away and still plays its line.
        Play("click Answer0\nwait 0.1\nclick Answer1\nwait 1");

        Assert.True(Shows("Line: У двери я нашла вот этот чек. Возьмите."));
    }
}
