/// <summary>
/// Names are parsed from the data tables and built as "Testimony{i}", so they are spelled as there.
/// </summary>
public enum DossierFieldType
{
    Empty,
    Name,
    Age,
    Occupation,
    LikePizza,
    DislikePizza,
    Allergy,
    Hobbies0,
    Hobbies1,
    Hobbies2,
    Characteristic0,
    Characteristic1,
    Characteristic2,
    Testimony0,
    Testimony1,
    Testimony2,
    Testimony3,
    Testimony4,
    Testimony5,
    Testimony6
}
