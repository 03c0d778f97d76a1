using System;
using System.Text;
using LitJson;

/// <summary>
/// Encodes what the game keeps as text (the data tables, PlayerPrefs "LInfo" and the battle cache):
/// Base64 of the UTF-8 text, with no key. A string is stored as it is; any other object as its type's
/// full name on the first line, then its JSON, so BinaryToObject gives back an object of that type.
/// </summary>
public static class valvatecCryptography
{
    public static string ObjectToBinary(object _obj)
    {
        string text = _obj as string ?? _obj.GetType().FullName + "\n" + JsonMapper.ToJson(_obj);
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Gives the text back as a string, or the object when the text starts with a known type's name.
    /// An empty input gives an empty string.
    /// </summary>
    public static object BinaryToObject(string _data)
    {
        string text = Encoding.UTF8.GetString(Convert.FromBase64String(_data ?? string.Empty));
        int line = text.IndexOf('\n');
        Type type = line > 0 && char.IsLetter(text[0]) ? Type.GetType(text.Substring(0, line).TrimEnd('\r')) : null;
        if (type == null)
            return text;
        return JsonMapper.ToObject(text.Substring(line + 1), type);
    }

    /// <summary>
    /// Returns the text before _key and leaves in _str what follows it. Without _key the whole text is
    /// returned and _str becomes empty, so "a[c]1[/c]b" cut by "[c]" gives "a" and leaves "1[/c]b".
    /// </summary>
    public static string CutStrBeforeKey(ref string _str, string _key)
    {
        string text = _str ?? string.Empty;
        int index = text.IndexOf(_key, StringComparison.Ordinal);
        if (index < 0)
        {
            _str = string.Empty;
            return text;
        }
        _str = text.Substring(index + _key.Length);
        return text.Substring(0, index);
    }
}
