/*
 * One entry of a CharacterElementHolder asset, known by its name.
 */
[System.Serializable]
public class CharacterElement
{
	public string name;
}
