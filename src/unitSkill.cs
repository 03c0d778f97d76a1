/// <summary>
/// Empty class: a parameterless constructor and no fields or methods.
/// </summary>
public class unitSkill
{
    public unitSkill()
    {
        
    }
}
