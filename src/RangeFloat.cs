using System;

/// <summary>
/// A closed range [min, max], set in the inspector.
/// </summary>
[Serializable]
public struct RangeFloat
{
    public float min;
    public float max;

    public RangeFloat(float inMin, float inMax)
    {
        min = inMin;
        max = inMax;
    }
}
