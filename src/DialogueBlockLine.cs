/// <summary>
/// One spoken line of dialogue, pairing the speaker's key and display name with the text they say.
/// </summary>
public class DialogueBlockLine
{
    public string CharacterKey;
    public string CharacterName;
    public string Text;
    
    public DialogueBlockLine(string characterKey, string characterName, string text)
    {
        CharacterKey = characterKey;
        CharacterName = characterName;
        Text = text;
    }
}
