/*
 * Asset holding a string array; its constructor only stores the array given.
 */
using UnityEngine;

public class StringHolder : ScriptableObject
{
    public string[] content;

    public StringHolder(string[] content)
    {
        this.content = content;
    }
}
