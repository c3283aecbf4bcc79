using UnityEngine;

public class Languages
{
    public static Languages Instance = new Languages();

    // The name of the language the voices speak, as its flag is named.
    public string language { get; private set; }

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public void Init()
    {
        SetLanguageByName(PlayerPrefs.GetString("Language", "English"));
    }

    public void SetLanguageByName(string name)
    {
        language = name;
    }
}
