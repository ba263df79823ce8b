// Stand-in for the Google Universal Analytics plugin's tracker. It builds each hit from the
// parameters added to it and then drops it: nothing is ever sent anywhere.
using System.Collections.Generic;

public class GoogleUniversalAnalytics
{
    public enum HitType
    {
        Event,
        Timing
    }

    private readonly List<KeyValuePair<string, string>> _hit = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// Starts a new hit, dropping any parameters of a hit that was never sent.
    /// </summary>
    public void beginHit(HitType hitType)
    {
        _hit.Clear();
    }

    public void addEventCategory(string category)
    {
        Add("category", category);
    }

    public void addEventAction(string action)
    {
        Add("action", action);
    }

    public void addEventLabel(string label)
    {
        Add("label", label);
    }

    public void addEventValue(int value)
    {
        Add("value", value.ToString());
    }

    public void addNonInteractionHit()
    {
        Add("noninteraction", "1");
    }

    public void addCustomDimension(int index, string value)
    {
        Add("dimension" + index, value);
    }

    public void addUserTimingCategory(string category)
    {
        Add("timingcategory", category);
    }

    public void addUserTimingVariableName(string name)
    {
        Add("timingvariable", name);
    }

    public void addUserTimingTime(int milliseconds)
    {
        Add("timingtime", milliseconds.ToString());
    }

    public void addUserTimingLabel(string label)
    {
        Add("timinglabel", label);
    }

    /// <summary>
    /// Ends the hit. The stand-in sends nothing and just forgets the parameters.
    /// </summary>
    public void sendHit()
    {
        _hit.Clear();
    }

    private void Add(string name, string value)
    {
        _hit.Add(new KeyValuePair<string, string>(name, value));
    }
}
