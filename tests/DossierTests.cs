/*
 * Checks the dossier page of the inventory: the suspect bookmarks, the fields shown for the
 * selected suspect, and finding variances by pairing a right-clicked field with a clue picked from
 * the clue grid. A variance adds points to the suspect's VariancesPoints, marks the field
 * FromVariance with the clue's key, and once enough points are reached opens the interrogation,
 * shown by a stamp, a changed portrait and a button. FindVariance bundles the gestures every
 * variance takes. State.LastSelectedSuspectKey decides which suspect the dossier opens on, and the
 * first test shows that choice lasting through a save and a restart.
 */
using TMPro;
using Xunit;

public class DossierTests : GameTest
{
    /// <summary>
    /// From the open dossier: right-click the field, find a variance, select the clue in that cell.
    /// </summary>
    private void FindVariance(string field, int cell)
    {
        // DossierBookmark is clicked first so the dossier page is the one showing; the waits let
        // the context menu and then the clue grid appear before they are clicked.
        Play($"click DossierBookmark\nwait 0.1\nrclick {field}\nwait 0.1\nclick FindVariance\nwait 0.5");
        Play($"click CluesGrid/Cell[{cell}]\nwait 0.1\nclick ClueSelect\nwait 0.5");
    }

    [Fact]
    public void TheDossierShowsTheSelectedSuspectAndReopensOnIt()
    {
        Start();
        TalkToAnnaUntilAnswers();
        Play("click Answer0");
        Advance();
        // Answer 0 fills Anna's occupation, which also makes her the selected suspect, so the
        // inventory opens on her.
        Play("click DialogueClose\nclick InventoryButton\nwait 0.5");

        Assert.True(Shows("SuspectBookmark0/Name: Борис"));
        Assert.True(Shows("SuspectBookmark1/Name: Анна"));
        Assert.True(Shows("SuspectPortrait [anna]"));
        Assert.True(Shows("NameAndAge: Анна, 34"));
        Assert.True(Shows("Occupation/Text: Хозяйка пиццерии"));
        Assert.True(Shows("LikePizza/Text: С грибами"));
        // The selected suspect's bookmark is moved under CurrentSuspectBookmark, which is how the
        // page marks the current one.
        Assert.Equal("CurrentSuspectBookmark", Player.Find("SuspectBookmark1").transform.parent.name);

        Play("click SuspectBookmark2");
        // With only two suspects there is nothing at bookmark 2, and the dossier stays on Anna.
        Assert.True(Shows("NameAndAge: Анна, 34"));

        Play("click SuspectBookmark0");
        Assert.True(Shows("NameAndAge: Борис, 45"));
        Assert.True(Shows("Occupation/Text: Курьер пиццерии"));
        Assert.True(Shows("Icon [house]"));
        // Boris's second testimony has no content, so it shows the empty icon, and after the
        // toggle it shows the no-testimony text.
        Assert.True(Shows("Testimony1/Empty/EmptyIcon [testimony_empty]"));

        Play("click TestimonyToggle");
        Assert.True(Shows("Text: Весь вечер был дома"));
        Assert.True(Shows("Testimony1/Empty/EmptyText: Нет показаний"));

        Play("click InventoryClose\nwait 0.5\nclick InventoryButton\nwait 0.5");
        Assert.True(Shows("NameAndAge: Борис, 45"));
        // The player keeps PlayerPrefs across Start, so the saved selection brings the dossier
        // back on Boris after the restart.
        Play("click Save");
        Start();
        Play("click InventoryButton\nwait 0.5");
        Assert.True(Shows("NameAndAge: Борис, 45"));
    }

    [Fact]
    public void VariancesFoundWithCluesOpenTheInterrogation()
    {
        Start("Street");
        Play("click ticket\nwait 0.5");
        Scene.CluesController.AddClue("receipt");
        SuspectEntry boris = Suspect("boris");
        // Setting DislikePizza to FromDialogue also makes Boris the selected suspect.
        boris.ChangeFieldStatus(DossierFieldType.DislikePizza, FieldStatus.FromDialogue);
        Play("click InventoryClose\nwait 0.5\nkey InventoryToggle\nwait 0.5");

        Play("rclick Allergy\nwait 0.1");
        // Right-clicking Allergy offers no FindVariance here, while Testimony0 does below.
        Assert.False(Shows("FindVariance"));
        Play("rclick Testimony0\nwait 0.1");
        Assert.True(Shows("Testimony0 [paper_highlight]"));
        Assert.True(Shows("FindVariance/Label: Найти несоответствие"));
        Play("click FindVariance\nwait 0.5");
        Assert.Equal(ClueSelectMode.FindVariance, Scene.CluesController.SelectMode);
        Assert.True(Shows("ClueSelect/Label: Выбрать"));
        Play("click CluesGrid/Cell[0]\nwait 0.1\nclick ClueSelect\nwait 0.5");

        // The ticket on Testimony0 is worth 2 points, still under Boris's threshold of 3 (see the
        // last test), so no stamp shows yet.
        Assert.Equal(2, boris.VariancesPoints);
        Assert.Equal((FieldStatus.FromVariance, "ticket"), (boris.Testimonies[0].Status, boris.Testimonies[0].ClueKey));
        Assert.True(Shows("NameAndAge: Борис, 45"));
        Assert.True(Shows("Testimony0/ClueIcon [ticket_mini]"));
        Assert.False(Shows("InterrogationImage"));

        FindVariance("DislikePizza", 1);
        // The receipt on DislikePizza adds 1 more: 2 + 1 = 3 reaches the threshold and makes the
        // interrogation available.
        Assert.Equal(3, boris.VariancesPoints);
        Assert.True(boris.IsInterrogationAvailable);
        Assert.True(Shows("DislikePizza/ClueIcon [receipt_mini]"));
        // A field changed by a variance shows its text in a colour whose red channel is 0.8.
        Assert.Equal(0.8f, Player.Find("DislikePizza/Text").GetComponent<TMP_Text>().color.r);
        Assert.True(Shows("SuspectPortrait [boris_interrogation]"));
        Assert.True(Shows("InterrogationImage [interrogation_stamp]"));
        Assert.True(Shows("DossierInterrogate/Label: Допросить"));
    }

    [Fact]
    public void AFieldHoldsOneVarianceCountedOnceAndAClueWithoutARowOnlyMarksIt()
    {
        Start("Street");
        Scene.CluesController.AddClue("ticket");
        Scene.CluesController.AddClue("photo");
        Scene.CluesController.AddClue("knife");
        SuspectEntry boris = Suspect("boris");

        FindVariance("Testimony0", 0);
        FindVariance("Testimony0", 1);
        // After two clues on the same field only one variance stands, the photo's, worth 1 point.
        Assert.Equal(1, boris.VariancesPoints);
        Assert.Equal("photo", Assert.Single(boris.FoundVariances).ClueKey);
        Assert.Equal("photo", boris.Testimonies[0].ClueKey);

        FindVariance("Testimony0", 1);
        // Choosing the photo again for the same field adds neither points nor a second variance.
        Assert.Equal(1, boris.VariancesPoints);
        Assert.Single(boris.FoundVariances);

        FindVariance("Occupation", 2);
        Assert.Equal(1, boris.VariancesPoints);
        Assert.Single(boris.FoundVariances);
        // The knife on Occupation matches no variance row: the field is marked FromVariance with
        // the knife's key, but its text and Boris's points stay as they were.
        Assert.Equal((FieldStatus.FromVariance, "knife", "Курьер пиццерии"), (boris.Occupation.Status, boris.Occupation.ClueKey, boris.Occupation.Text));
    }

    [Fact]
    public void AFieldOpenedOnOneSuspectOpensAgainOnTheNext()
    {
        Start();
        TalkToAnnaUntilAnswers();
        Play("click Answer0");
        Advance();
        Play("click DialogueClose");
        Scene.CluesController.AddClue("photo");

        Play("click DossierBookmark\nwait 0.1\nclick SuspectBookmark0\nrclick Occupation\nwait 0.1");
        // The field is right-clicked on Boris, then the bookmark switches to Anna before
        // FindVariance, so the find goes to the suspect shown when the clue is chosen.
        Play("click SuspectBookmark1\nrclick Occupation\nwait 0.1\nclick FindVariance\nwait 0.5");
        Play("click CluesGrid/Cell[0]\nwait 0.1\nclick ClueSelect\nwait 0.5");

        Assert.Equal("photo", Suspect("anna").Occupation.ClueKey);
        // Boris's occupation, right-clicked earlier, is left at Initial.
        Assert.Equal(FieldStatus.Initial, Suspect("boris").Occupation.Status);
    }

    [Fact]
    public void TheInterrogationOpensFromTheThresholdOnWhichIsNoVariance()
    {
        Start();
        VarianceController variances = Scene.VarianceController;

        Assert.False(variances.IsCharacterInterrogationAvailable("boris", 2));
        // Boris's threshold: 2 points are not enough, while 3 and 4 are.
        Assert.True(variances.IsCharacterInterrogationAvailable("boris", 3));
        Assert.True(variances.IsCharacterInterrogationAvailable("boris", 4));
        // Anna gets no interrogation even with 10 points.
        Assert.False(variances.IsCharacterInterrogationAvailable("anna", 10));
        Assert.True(variances.HaveAllVariancesFound("boris", 3));
    }
}
