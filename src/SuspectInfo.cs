using System.Collections.Generic;
using UnityEngine;

public class SuspectInfo
{
    public string Key;
    public string Name;
    public string Age;

    public FieldInfo LikePizza;
    public FieldInfo DislikePizza;
    public FieldInfo Allergy;
    public FieldInfo Occupation;
    public List<FieldInfo> Hobbies;
    public List<FieldInfo> Characteristic;
    public List<TestimonyInfo> Testimonies;

    public Sprite Sprite;

    public bool IsInterrogationAvailable;

    /// <summary>
    /// Every field and list starts non-null, so a suspect with no data reads as empty instead of
    /// throwing.
    /// </summary>
    public SuspectInfo()
    {
        LikePizza = new FieldInfo();
        DislikePizza = new FieldInfo();
        Allergy = new FieldInfo();
        Occupation = new FieldInfo();
        Hobbies = new List<FieldInfo>();
        Characteristic = new List<FieldInfo>();
        Testimonies = new List<TestimonyInfo>();
    }

    // .text => the data to display
    // .clueIcon => the eventual icon associated to the text
    public class FieldInfo
    {
        public string text;
        public Sprite clueIcon;

        public FieldInfo() { }
    }

    
    // testimonyIcon => the icon under the testimony's bubble speech
    // .text => the data to display
    // fieldStatus => the State of the field 'Filled/Not filled/Correct'
    // .clueIcon => the eventual icon associated to the text
    public class TestimonyInfo
    {
        public Sprite testimonyIcon;
        public string text;
        public FieldStatus fieldStatus;
        public Sprite clueIcon;
    }
}
