/// <summary>
/// Choco小提醒紀錄
/// </summary>
public class unitChocoRemind
{
    /// <summary>
    /// Saved record of a remind ID and its message lines.
    /// </summary>
    public int ID { get; set; }
    public string[] RemindMsg { get; set; }
}
