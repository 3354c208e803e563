/// <summary>
/// Plain data holder pairing a character ID with its Rare value.
/// </summary>
public class GachaCharacter
{
    public int CharacterID;
    public int Rare;
}
