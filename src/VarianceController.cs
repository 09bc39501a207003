/*
 * Records a variance that links a suspect's dossier field to the selected clue. A popup button
 * raises OnFindingVariance. AddVariance then looks up the suspect, field and clue in the variance
 * data lines and replaces any earlier variance on the same field, adjusting the point total. It
 * also recomputes whether interrogation is unlocked, marks the field and reopens the dossier. Data
 * lines are split on semicolons into a key and then an integer, and every lookup takes the first
 * line whose key matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VarianceController : MonoBehaviour
{
    [Header("Popup Find Variance")] 
    [SerializeField] private PopupFindVarianceUI popupFindVarianceUI;


    public Action OnFindingVariance;
    public SuspectEntry CurrentSuspect { get; set; }
    public DossierFieldType FieldType { get; set; }
    
    private ClueEntry CurrentClue => GameScene.Instance.CluesController.SelectedEntry;
    
    private DossierController DossierController => GameScene.Instance.DossierController;

    private void Start()
    {
        popupFindVarianceUI.OnClicked += HandleFindVarianceButtonClick;
    }

    private void OnDestroy()
    {
        popupFindVarianceUI.OnClicked -= HandleFindVarianceButtonClick;
    }

    public void ShowPopupFindVariance(IClickableFieldHighlight fieldButton)
    {
        popupFindVarianceUI.Show(fieldButton);
    }
    
    private void HandleFindVarianceButtonClick()
    {
        OnFindingVariance?.Invoke();
    }

    public void HidePopupFindVariance()
    {
        popupFindVarianceUI.Hide();
    }

    /// <summary>
    /// CurrentSuspect, FieldType and a selected clue must be set beforehand. The method returns at
    /// once if this exact field and clue pair is already recorded, so points are never counted
    /// twice. Example: the field holds a 2-point variance and the new match is worth 3, so the
    /// total drops by 2 and then rises by 3.
    /// </summary>
    public void AddVariance()
    {
        if (FindVarianceInData(CurrentSuspect, FieldType, CurrentClue.Key)) return;
        
        Variance variance = FindVarianceInDataFile(CurrentSuspect, FieldType, CurrentClue.Key);

        if (variance != null)
        {
            Variance replacedVariance = FindVarianceInData(CurrentSuspect, FieldType);

            if (replacedVariance != null)
            {
                CurrentSuspect.VariancesPoints -= replacedVariance.Points;
                CurrentSuspect.FoundVariances.Remove(replacedVariance);
            }
            
            CurrentSuspect.VariancesPoints += variance.Points;
            CurrentSuspect.FoundVariances.Add(variance);
            // Recomputed only after the total has changed.
            CurrentSuspect.IsInterrogationAvailable = IsCharacterInterrogationAvailable(CurrentSuspect.Key, CurrentSuspect.VariancesPoints);
        }
        
        // This runs even when the data has no entry for the pairing, so the field is marked from
        // the clue either way.
        CurrentSuspect.ChangeFieldStatus(FieldType, FieldStatus.FromVariance, CurrentClue.Key);
        GameScene.Instance.InventoryController.ShowInventoryUI(PageName.Dossier);
    }
    
    public Variance FindVarianceInDataFile(SuspectEntry suspectEntry, DossierFieldType fieldType, string clueKey)
    {
        // Example: suspect key a, field F and clue c give variance_a_F_c, using the enum value's
        // name.
        string keyVar = $"variance_{suspectEntry.Key}_{fieldType}_{clueKey}";
        
        foreach (string line in Game.Instance.VariancesDataFile)
        {
            var split = line.Split(';');
            // The match uses Contains rather than equality, so a data key with extra characters
            // around this text also matches.
            if (split[0].Contains(keyVar))
            {
                // int.Parse throws if the second column is not an integer.
                return new Variance(fieldType, clueKey, int.Parse(split[1]));
            }
        }

        return null;
    }

    private bool FindVarianceInData(SuspectEntry suspectEntry, DossierFieldType fieldType, string clueKey)
    {
        foreach (var variance in suspectEntry.FoundVariances)
        {
            if (variance.FieldType == fieldType && variance.ClueKey == clueKey)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Matches on the field alone and returns the first variance found for it, or null.
    /// </summary>
    private Variance FindVarianceInData(SuspectEntry suspectEntry, DossierFieldType fieldType)
    {
        foreach (var variance in suspectEntry.FoundVariances)
        {
            if (variance.FieldType == fieldType)
            {
                return variance;
            }
        }
        
        return null;
    }
    
    
    public bool IsCharacterInterrogationAvailable(string charKey, int charVariancesPoints)
    {
        string keyPoints = $"variance_{charKey}_pointsForInterrogation";

        foreach (string line in Game.Instance.VariancesDataFile)
        {
            var split = line.Split(';');
            if (split[0].Contains(keyPoints))
            {
                int requiredPoints = int.Parse(split[1]);
                // Example: with 5 required points, a total of 5 unlocks interrogation but 4 does
                // not. With no threshold line, the method returns false.
                if (charVariancesPoints >= requiredPoints)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return false;
    }
    
    public bool HaveAllVariancesFound(string charKey, int numberVariancesFound)
    {
        // Counts every data line whose key contains this prefix, except the interrogation threshold
        // line, and returns true only on an exact match with numberVariancesFound.
        string keyVar = $"variance_{charKey}";
        int variancesInData = 0;
        
        foreach (string line in Game.Instance.VariancesDataFile)
        {
            var split = line.Split(';');
            if (split[0].Contains(keyVar) && !split[0].Contains("_pointsForInterrogation"))
            {
                variancesInData++;
            }
        }

        if (numberVariancesFound == variancesInData)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Returns the trimmed second column of the clue line whose key equals the clue key plus a
    /// fixed suffix, or null when no line matches.
    /// </summary>
    private string GetClueName(string key)
    {
        foreach (string line in Game.Instance.CluesDataFile)
        {
            var split = line.Split(';');
            if (split[0] == key + "_title_rus")
            {
                return split[1].Trim();
            }
        }

        return null;
    }
}

/// <summary>
/// Serializable record of one found variance: its field, the clue that produced it and the points
/// it adds to the suspect's total.
/// </summary>
[Serializable]
public class Variance
{
    public DossierFieldType FieldType;
    public string ClueKey;
    public int Points;

    public Variance(DossierFieldType fieldType, string clueKey, int points)
    {
        FieldType = fieldType;
        ClueKey = clueKey;
        Points = points;
    }
}
