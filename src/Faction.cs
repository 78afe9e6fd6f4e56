/*
 * Maps an area id string to a faction, and a faction to colour tints and a prefab name suffix.
 */
using UnityEngine;

public class Faction
{
    public enum Type
    {
        BLUE = 0,
        RED,
        GREEN,
        WHITE,
        YELLOW
    };

    /// <summary>
    /// Ids are 1-based, so "1" or "01" gives BLUE and "2" gives RED. int.Parse throws on a
    /// non-numeric id.
    /// </summary>
    public static Type GetFactionFromId(string id)
    {
        return (Type)(int.Parse(id) - 1);
    }

    /// <summary>
    /// Returns "Blue" whatever faction is passed, so every lookup built on this suffix uses that
    /// name.
    /// </summary>
    public static string GetStringIdentifier(Type faction)
    {
        string		identifier = "Blue";

        return identifier;
    }

    /// <summary>
    /// Only BLUE and RED have cases here; GREEN, WHITE and YELLOW fall through to white, as they do
    /// in the other tint methods.
    /// </summary>
    public static Color GetPropTint(Type faction)
    {
        Color		colorTint = Color.white;

        switch(faction)
        {
            case Type.BLUE:
                colorTint = Color.white;    
                break;

            case Type.RED:
                colorTint = new Color(209f/256f, 201f/256f, 218f/256f);
                break;
        }

        return colorTint;
    }

    public static Color GetCloudTint(Type faction)
    {
        Color		colorTint = Color.white;

        switch(faction)
        {
            case Type.BLUE:
                colorTint = Color.white;    
                break;

            case Type.RED:
                // RED clouds get a colour with zero alpha.
                colorTint = new Color(0f, 0f, 0f, 0f);
                break;
        }

        return colorTint;
    }

    public static Color GetZeppelinTint(Type faction)
    {
        Color		colorTint = Color.white;

        switch(faction)
        {
            case Type.BLUE:
                colorTint = Color.white;    
                break;

            case Type.RED:
                colorTint = new Color(119f/256f, 98f/256f, 143f/256f);
                break;
        }

        return colorTint;
    }
}
