/// <summary>
/// The same keyless encoding as valvatecCryptography: unitPlayer writes PlayerPrefs "LInfo" with it and
/// ManagerMain reads that key back with valvatecCryptography.
/// </summary>
public static class buhoCryptography
{
    public static string ObjectToBinary(object _obj)
    {
        return valvatecCryptography.ObjectToBinary(_obj);
    }
}
