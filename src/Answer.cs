/// <summary>
/// A reply option with its text and follow-up dialogue key.
/// </summary>
public class Answer
{
    public string AnswerKey;
    public string Text;
    public int NextDialogueKey;
    
    public bool IsAsked;
    
    public Answer(string answerKey)
    {
        AnswerKey = answerKey;
    }
}
