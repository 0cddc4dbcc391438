/*
 * Asset holding a list of CharacterElement entries; the constructor only stores the list given.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterElementHolder : ScriptableObject
{
    public List<CharacterElement> content;

    public CharacterElementHolder(List<CharacterElement> content)
    {
        this.content = content;
    }
}
