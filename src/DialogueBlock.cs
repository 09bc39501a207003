/*
 * Holds one block of dialogue: its spoken lines, optional answers, and keys for the following
 * block, a new clue and ending speech.
 */
using System.Collections.Generic;

public class DialogueBlock
{
    public string Key;
    public string CharacterKey;
    public int NumberDialogueBlock;
    public string AnswersKey;
    
    public List<DialogueBlockLine> DialogueBlockLines = new List<DialogueBlockLine>();
    
    public int NextDialogueKey;
    public string NewClueKey;
    
    public List<Answer> Answers = new List<Answer>();
    public bool HasAnswers;
    public bool EndSpeech;
}
