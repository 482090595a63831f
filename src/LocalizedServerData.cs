/*
 * Holds one server-sent text in seven languages and returns the one that matches the current I2
 * Localization language.
 */
using I2.Loc;
using UnityEngine;

public class LocalizedServerData
{
    public string vi;

    public string en;

    public string ger;

    public string jav;

    public string french;

    public string span;

    public string italia;

    public string GetLocalizeText()
    {
        switch (LocalizationManager.CurrentLanguage)
        {
            case "English":
            return this.en;
            case "Vietnamese":
            return this.vi;
            case "Japan":
            return this.jav;
            case "French":
            return this.french;
            case "German":
            return this.ger;
            case "Spanish":
            return this.span;
            case "Italian":
            return this.italia;
        }
        // Any language name the switch does not list, including null, gets the English text.
        return this.en;
    }
}
