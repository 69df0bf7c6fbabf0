using UnityEngine;

public static class DummyData
{
    public static void SaveDummyData(string data, int value)
    {
        PlayerPrefs.SetInt(data, value);
    } // DummyData data name and value

    public static int GetDummyData(string data)
    {
        int iD = PlayerPrefs.GetInt(data);

        return iD;
    } // Returning the stored value through data name
}
