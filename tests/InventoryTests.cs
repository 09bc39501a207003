/*
 * Checks the inventory through gestures: picking up scene items as clues, the popup shown for an
 * item already found, opening, closing and switching pages, selecting and dragging clues between
 * cells, where new clues are placed, and how long the popup stays. A clue's Position is its grid
 * cell index, and the tests seed State.CluesData directly to make occupied or full pages.
 */
using UnityEngine;
using Xunit;

public class InventoryTests : GameTest
{
    private static bool IsOpen => Scene.InventoryController.IsInventoryOpen;

    [Fact]
    public void PickingUpAnItemPutsItsClueOnTheCluesPageAndAFoundItemShowsItsPopup()
    {
        Start();

        Play("click photo\nwait 0.5");
        ClueEntry photo = Assert.Single(State.CluesData);
        Assert.Equal(("photo", 0), (photo.Key, photo.Position));
        Assert.Contains("photo", State.FoundClues);
        Assert.True(Shows("CluesBookmark [bookmark_selected]"));
        Assert.True(Shows("ClueTitle: Фотография"));
        Assert.True(Shows("ClueText: Борис у кинотеатра в девять вечера."));
        Assert.True(Shows("ClueImage [photo]"));
        // The first pick-up takes cell 0, is added to FoundClues, and opens the clue page with
        // that clue selected and described.
        Assert.NotNull(Player.Find("CluesGrid/Cell[0]/Borders"));

        // Loading Street and back checks that a found item stays found across scenes, so clicking
        // it again shows only the popup.
        Play("click InventoryClose\nwait 0.5\nload Street\nload Pizzeria\nclick photo\nwait 0.1");
        Assert.False(IsOpen);
        Assert.Single(State.CluesData);
        Assert.True(Shows("Text: Борис у кинотеатра в девять вечера."));
        // The item shows its highlight sprite while its popup is up.
        Assert.True(Shows("photo [photo_item_highlight]"));
    }

    [Fact]
    public void TheInventoryOpensClosesAndSwitchesPages()
    {
        Start();

        Play("click InventoryButton\nwait 0.5");
        Assert.True(IsOpen);
        Assert.True(Shows("DossierBookmark [bookmark_selected]"));
        // The inventory opens on the dossier page by default.
        Assert.True(Shows("NameAndAge: Борис, 45"));

        Play("click CluesBookmark\nwait 0.1");
        Assert.True(Shows("CluesBookmark [bookmark_selected]"));
        Assert.True(Shows("NoClue: Улик пока нет"));
        Assert.False(Shows("NameAndAge"));
        Assert.Equal("CurrentPageBookmark", Player.Find("CluesBookmark").transform.parent.name);
        // The shown page's bookmark is moved under CurrentPageBookmark and the other stays under
        // PageBookmarks.
        Assert.Equal("PageBookmarks", Player.Find("DossierBookmark").transform.parent.name);

        Play("key InventoryToggle");
        Assert.False(IsOpen);
        Assert.True(Shows("NoClue"));
        Play("wait 0.5");
        // IsOpen turns false at once, but the page stays on screen until about half a second has
        // passed.
        Assert.False(Shows("CluesBookmark"));

        Play("key InventoryToggle\nwait 0.5");
        Assert.True(Shows("NameAndAge: Борис, 45"));
        Play("click InventoryClose\nwait 0.5");
        Assert.False(IsOpen);
        Assert.False(Shows("InventoryClose"));
    }

    [Fact]
    public void CluesAreSelectedAndDraggedToMoveOrSwap()
    {
        Start("Street");
        Play("click knife\nwait 0.5\nclick InventoryClose\nwait 0.5\nclick ticket\nwait 0.5");
        // Knife goes to cell 0 and ticket to cell 1, and the clue page opens on the newest
        // pick-up.
        Assert.True(Shows("ClueTitle: Билет в кино"));

        Play("click CluesGrid/Cell[0]");
        Assert.True(Shows("ClueTitle: Нож"));
        Assert.NotNull(Player.Find("CluesGrid/Cell[0]/Borders"));
        Assert.Null(Player.Find("CluesGrid/Cell[1]/Borders"));
        Play("click CluesGrid/Cell[4]");
        // Clicking the empty cell 4 leaves the knife selected.
        Assert.True(Shows("ClueTitle: Нож"));

        Play("drag CluesGrid/Cell[0] CluesGrid/Cell[4]");
        ClueEntry knife = Scene.CluesController.GetEntryByKey("knife");
        ClueEntry ticket = Scene.CluesController.GetEntryByKey("ticket");
        // Dragging onto an empty cell moves the clue: knife from 0 to 4, ticket stays at 1, cell 0
        // empties.
        Assert.Equal((4, 1), (knife.Position, ticket.Position));
        Assert.Null(Player.Find("CluesGrid/Cell[0]/Icon"));
        Assert.NotNull(Player.Find("CluesGrid/Cell[4]/Icon"));

        Play("drag CluesGrid/Cell[1] CluesGrid/Cell[4]");
        Assert.Equal((1, 4), (knife.Position, ticket.Position));
        // Dragging onto an occupied cell swaps: ticket to 4, knife to 1, and the dragged ticket
        // becomes selected.
        Assert.True(Shows("ClueTitle: Билет в кино"));
        // No drag ghost is left after the drop.
        Assert.Null(Player.Find("DraggedClue"));
    }

    [Fact]
    public void ANewClueTakesTheLowestFreeCellAndADuplicateOrAFullPageIsRefused()
    {
        Start("Street");
        State.CluesData.Add(new ClueEntry(0, "photo"));
        State.CluesData.Add(new ClueEntry(2, "receipt"));

        Assert.True(Scene.CluesController.AddClue("knife"));
        // With cells 0 and 2 taken, the knife goes to the lowest free cell, 1.
        Assert.Equal(1, Scene.CluesController.GetEntryByKey("knife").Position);
        // A key already held is refused, and the count stays at 3.
        Assert.False(Scene.CluesController.AddClue("knife"));
        Assert.Equal(3, State.CluesData.Count);

        for (int i = 3; i < 10; i++)
        {
            State.CluesData.Add(new ClueEntry(i, "filler" + i));
        }
        Play("click InventoryClose\nwait 0.5\nclick ticket\nwait 0.1");
        // Cells 0 to 9 are full, so picking up the ticket adds no clue and does not mark it found;
        // only its popup text shows.
        Assert.Equal(10, State.CluesData.Count);
        Assert.DoesNotContain("ticket", State.FoundClues);
        Assert.True(Shows("Text: Билет на вечерний сеанс на имя Бориса."));
    }

    [Fact]
    public void ThePopupHidesAfterADelayUnlessThePointerComesBack()
    {
        Start("Street");
        // The second click on the knife, already found, shows its popup.
        Play("click knife\nwait 0.5\nclick InventoryClose\nwait 0.5\nclick knife");

        Play("hover boris\nwait 0.5");
        Assert.True(Shows("Text: Кухонный нож в томатном соусе."));
        Play("hover knife\nwait 1.5");
        Assert.True(Shows("Text: Кухонный нож в томатном соусе."));
        Play("hover ClueInfoPopup\nwait 1.5");
        // Half a second away does not hide the popup, and the pointer back on the item or the
        // popup keeps it up, even 1.5 seconds later.
        Assert.True(Shows("Text: Кухонный нож в томатном соусе."));

        Play("hover boris\nwait 1.1");
        Assert.False(Shows("Text: Кухонный нож в томатном соусе."));
        // Once the pointer is away, 1.1 seconds is enough to hide the popup and return the knife
        // to its plain sprite, so the delay is more than 0.5 and at most 1.1 seconds.
        Assert.True(Shows("knife [knife_item]"));
    }
}
