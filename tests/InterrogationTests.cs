/*
 * Runs Boris's interrogation, started from the dossier or from a talk, and checks the portraits,
 * the protocol entries, charges made by pairing a protocol entry with a clue, and how stages and
 * the interrogation end. Prepare sets the needed state directly: interrogation available, Boris
 * placed in Street and selected in the dossier, and three clues in cells 0 to 2. Charge bundles
 * the right-click, EntrySelect and clue pick every charge uses. A right clue rewrites the entry in
 * bold and plays a reaction; a wrong clue, or an entry that offers no EntrySelect, leaves the
 * protocol as it was.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class InterrogationTests : GameTest
{
    private static bool IsOpen => Scene.InterrogationController.IsInterrogationOpen;

    /// <summary>
    /// Boris met in the street, his interrogation open, and the clues ticket, receipt and knife in
    /// the first three cells.
    /// </summary>
    private void Prepare(string location)
    {
        Start(location);
        SuspectEntry boris = Suspect("boris");
        boris.IsInterrogationAvailable = true;
        boris.CurrentGameScene = "Street";
        // Selecting Boris makes the inventory open on his dossier, where the DossierInterrogate
        // button is shown.
        State.LastSelectedSuspectKey = "boris";
        State.CluesData.Add(new ClueEntry(0, "ticket"));
        State.CluesData.Add(new ClueEntry(1, "receipt"));
        State.CluesData.Add(new ClueEntry(2, "knife"));
    }

    private void StartFromTheDialogue()
    {
        Play("click boris\nwait 0.1\nclick DialogueInterrogate\nwait 0.1");
    }

    private void Charge(int entry, int cell)
    {
        // EntrySelect switches the clue grid into Charge mode, so the clue picked next is a charge
        // against that entry.
        Play($"rclick ProtocolEntry[{entry}]\nwait 0.1\nclick EntrySelect\nwait 0.5");
        Play($"click CluesGrid/Cell[{cell}]\nwait 0.1\nclick ClueSelect\nwait 1");
    }

    [Fact]
    public void AnInterrogationRunsFromTheDossierThroughChargesAndStagesToItsEnd()
    {
        Prepare("Pizzeria");

        Play("click InventoryButton\nwait 0.5\nclick DossierInterrogate\nwait 0.5");
        // Started in Pizzeria, the interrogation loads Street, where Boris was placed, and closes
        // the inventory.
        Assert.Equal("Street", SceneManager.GetActiveScene().name);
        Assert.True(IsOpen);
        Assert.False(Scene.InventoryController.IsInventoryOpen);
        Assert.False(Shows("boris ["));
        Assert.False(Shows("InventoryButton"));
        Assert.True(Shows("InterrogationPortrait [Dan]"));

        Advance(1, "InterrogationPanel");
        Assert.True(Shows("InterrogationPortrait [boris_interrogation]"));
        Assert.True(Shows("Line: Дома. Весь вечер смотрел футбол."));
        // Three more advances reach the replies, and Reply1 then opens the protocol with the lines
        // spoken so far.
        Advance(3, "InterrogationPanel");
        Assert.True(Shows("Reply1/Text: Я изучу протокол."));
        Play("click Reply1");
        Advance(1, "InterrogationPanel");
        Assert.True(Shows("ProtocolEntry[1]: Борис: Дома. Весь вечер смотрел футбол."));
        Assert.True(Shows("ProtocolEntry[3]: Дэн: Подумайте ещё раз."));
        Assert.False(Shows("ProtocolClose"));
        // While the protocol is shown this way it offers neither a close nor a charge button.
        Assert.False(Shows("ChargeButton"));

        Play("rclick ProtocolEntry[1]\nwait 0.1\nclick EntrySelect\nwait 0.5");
        Assert.Equal(ClueSelectMode.Charge, Scene.CluesController.SelectMode);
        // The ticket in cell 0 is the right clue for entry 1: the inventory closes and Boris's
        // reaction plays.
        Play("click CluesGrid/Cell[0]\nwait 0.1\nclick ClueSelect\nwait 1");
        Assert.False(Scene.InventoryController.IsInventoryOpen);
        Assert.True(Shows("Line: Ладно, я ходил в кино. Это не запрещено!"));

        Advance(1, "InterrogationPanel");
        Assert.True(Shows("ProtocolEntry[1]: Борис: Был в кино, а не дома. (bold)"));
        // The entry is rewritten and marked bold, and the reaction line itself is not added to the
        // protocol.
        Assert.False(Shows("Ладно, я ходил в кино"));

        Charge(2, 1);
        Assert.False(Shows("ProtocolEntry"));
        // The receipt against entry 2 proves the last lie of the stage, so the protocol closes and
        // the next statement plays.
        Assert.True(Shows("Line: Хорошо, я всё расскажу. Нож не мой."));

        Advance(2, "InterrogationPanel");
        Assert.False(IsOpen);
        Assert.True(Shows("boris [boris_idle]"));
        // After the last two lines the interrogation closes and Boris and the inventory button are
        // shown again.
        Assert.True(Shows("InventoryButton"));
    }

    [Fact]
    public void AWrongClueOrDansLineChargesNothingAndAStageEndsOnlyWithAllItsLies()
    {
        Prepare("Street");
        StartFromTheDialogue();
        Assert.True(IsOpen);
        // Starting from the talk closes the dialogue as the interrogation opens.
        Assert.False(Scene.DialogueController.IsDialogueOpen);
        Advance(4, "InterrogationPanel");
        Play("click Reply1");
        Advance(1, "InterrogationPanel");

        Play("rclick ProtocolEntry[0]\nwait 0.1");
        // Entry 0, the line shown first under Dan's portrait, offers no EntrySelect.
        Assert.False(Shows("EntrySelect"));

        Charge(1, 2);
        Charge(1, 1);
        Assert.True(Shows("ProtocolEntry[1]: Борис: Дома. Весь вечер смотрел футбол."));
        // The knife in cell 2 and the receipt in cell 1 are both wrong for entry 1: its text stays
        // and nothing is bold.
        Assert.False(Shows("(bold)"));

        Charge(2, 1);
        Assert.True(Shows("Заказал пиццу с ананасами. (bold)"));
        Assert.True(Shows("ProtocolEntry[1]: Борис: Дома. Весь вечер смотрел футбол."));
        // The receipt is right for entry 2 and bolds it, but entry 1 is still unproven, so the
        // stage does not end and its closing line is not shown.
        Assert.False(Shows("Нож не мой."));

        Play("rclick ProtocolEntry[2]\nwait 0.1");
        // A bolded entry cannot be charged again.
        Assert.False(Shows("EntrySelect"));
    }

    [Fact]
    public void AFollowUpBlockReturnsToTheLineTheTalkWasAt()
    {
        Prepare("Street");
        StartFromTheDialogue();
        Advance(1, "InterrogationPanel");

        Play("click ProtocolButton\nwait 0.1");
        Assert.True(Shows("ProtocolEntry[1]: Борис: Дома. Весь вечер смотрел футбол."));
        Assert.True(Shows("ProtocolClose"));
        // Opened by its button during the talk, the protocol offers close and charge buttons,
        // unlike when the replies open it.
        Assert.True(Shows("ChargeButton/Label: Улики"));
        Play("click ProtocolClose\nwait 0.1");
        // Closing it goes back to the line the talk was on.
        Assert.True(Shows("Line: Дома. Весь вечер смотрел футбол."));

        Play("click ProtocolButton\nwait 0.1");
        Charge(1, 0);
        Assert.True(Shows("Line: Ладно, я ходил в кино. Это не запрещено!"));
        Advance(1, "InterrogationPanel");
        // After the reaction to a charge made this way, the talk carries on with its next line.
        Assert.True(Shows("Line: Пиццу с ананасами я в рот не беру."));
    }
}
