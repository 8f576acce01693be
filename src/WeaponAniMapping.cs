/*
 * The constructor turns a weapon code into a short mapping code, through getWeaponName and then
 * getAniMappingCode. The properties build animation clip names from that code by appending fixed
 * suffixes.
 */
using UnityEngine;

public class WeaponAniMapping
{
    private string _mappingCode = string.Empty;

    public WeaponAniMapping(string weaponCode)
    {
        string wepName = getWeaponName(weaponCode);
        Debug.Log("weaponName " + wepName);
        _mappingCode = getAniMappingCode(wepName);
    }

    public string idle
    {
        get
        {
            return _mappingCode + "_idle";
        }
    }

    public string atkidle
    {
        get
        {
            return _mappingCode + "_atkidle";
        }
    }

    public string run
    {
        get
        {
            return _mappingCode + "_run";
        }
    }

    public string[] attack
    {
        get
        {
            // Attack clip count: 4 for "da", 1 for "gu", and 3 otherwise, including an empty code.
            // The names always start with "sw_attack_", whatever the mapping code.
            int index = 3;
            if (_mappingCode == "da")
                index = 4;
            else if (_mappingCode == "gu")
                index = 1;
            string[] temp = new string[index];
            for (int i = 0; i < index; i++)
            {
                temp[i] = "sw_attack_" + (i + 1).ToString();
            }
            return temp;
        }
    }

    public string killSkill
    {
        get
        {
            return _mappingCode + "_skill_1";
        }
    }


    public static string getWeaponName(string weaponCode)
    {
        string _weaponName = string.Empty;
        Debug.Log("weaponCode " + weaponCode);
        // Takes the second '-'-separated part; a code with no '-' throws IndexOutOfRangeException.
        _weaponName = weaponCode.Split("-"[0])[1];

        int index = _weaponName.Length;

        // Names longer than four characters lose their last four: "x-sword0001" gives "sword",
        // while "x-bow" stays "bow".
        if (index > 4)
        {
            _weaponName = _weaponName.Substring(0, index - 4);
            Debug.Log("_weaponName " + _weaponName);
        }
        return _weaponName;
    }


    public static string getAniMappingCode(string wepName)
    {
        switch (wepName)
        {
            case "sword":
                return "da";
            case "bow":
                return "bo";
            case "hammer":
                return "da";
            case "staves":
                return "st";
            case "dagger":
                return "da";
            case "gun":
                return "gu";
            case "harp":
                return "bo";
            case "ax":
                return "da";
            case "lance":
                return "gu";
            case "grsword":
                return "gs";
            case "dosword":
                return "da";
        }
        // An unknown name returns an empty code, so idle becomes "_idle" and the other clip names
        // follow the same pattern.
        Debug.LogWarning("not find weapon mapping code!!");
        return string.Empty;
    }

}
