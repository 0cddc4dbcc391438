using UnityEngine;

/// <summary>
/// Forwards a single on or off to its toggleables only when every input tag is on at once.
/// </summary>
public class CrossDimensionMultiplexer : ToggleableScript
{
    public ToggleableScript[] toggleables;
    public int toggleTag;
    public bool toggleInvert;
    /// <summary>
    /// The state of the toggle. Only triggers when state changes. If true, this doesn't need every tag turned on to activate.
    /// </summary>
    public bool state = false;

    /// <summary>
    /// How many triggers are needed to activate. This is the max value of tag, unless we go by 0.
    /// </summary>
    public int tagsNeededToTrigger;

    private bool[] tagList;

    private void Start()
    {
        // Valid tags run from 0 to tagsNeededToTrigger - 1; any other tag throws on the array
        // index.
        tagList = new bool[tagsNeededToTrigger];
    }

    private bool ToggleTag(int tag, bool state)
    {
        tagList[tag] = state;
        bool value = true;
        foreach (var b in tagList)
        {
            value = value && b;
        }
        Debug.Log("value: " + value);
        return value;
    }

    public override void OnToggleOn(int tag)
    {
        bool toggleValue = ToggleTag(tag, true);
        // Fires only on the false-to-true edge, so repeated ons from already-on inputs send
        // nothing.
        if (toggleValue && !state)
            ToggleableScript.ToggleOn(toggleables, toggleTag, toggleInvert);
        state = toggleValue;
    }

    public override void OnToggleOff(int tag)
    {
        bool toggleValue = ToggleTag(tag, false);
        // Fires off only when the combined value drops from true, i.e. the first input to release.
        if (!toggleValue && state)
            ToggleableScript.ToggleOff(toggleables, toggleTag, toggleInvert);
        state = toggleValue;
    }
}
