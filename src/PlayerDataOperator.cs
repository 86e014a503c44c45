/*
 * Keeps a list of PlayerData in a JSON file. Awake sets the path, LoadPlayerData fills
 * playerDataList from that file, and SavePlayerData writes the same list back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;

public class PlayerDataOperator : MonoBehaviour
{
    public List<PlayerData> playerDataList;
    private string path;

    void Awake()
    {
        SetPath();
    }

    public List<PlayerData> LoadPlayerData()
    {
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            try
            {
                playerDataList = JsonMapper.ToObject<List<PlayerData>>(json);
            }
            catch (Exception)
            {
                // Unreadable JSON gives an empty list instead of an exception.
                playerDataList = new List<PlayerData>();
            }
        }
        else
        {
            playerDataList = new List<PlayerData>();
        }

        return playerDataList;
    }

    public void SavePlayerData()
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        // Writes playerDataList as it is now, replacing whatever the file held before.
        File.WriteAllText(path, JsonMapper.ToJson(playerDataList));
    }

    private void SetPath()
    {
        // The path is set only on iOS and Android, and on any other platform it stays null.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/playerData.gd";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log(Application.persistentDataPath);
            path = Application.persistentDataPath + "/playerData.gd";
        }
    }
}
