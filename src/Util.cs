using System.Collections;
using System.IO;
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.Runtime.InteropServices;

public class Util
{
    /// <summary>
    /// 验证是否为手机号 
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static Boolean IsMobilePhone(string input)
    {
        UnityEngine.Debug.Log("验证电话:" + input);
        return Util.IsMatch("^1[34578][0-9]{9}$", input);
    }


    /// <summary>
    /// 是否符合正则表达式
    /// </summary>
    /// <param name="pattern">正则模式</param>
    /// <param name="input">要验证的字符串</param>
    /// <returns></returns>
    public static bool IsMatch(string pattern, string input)
    {
        // Null or empty input returns false before the pattern is compiled.
        if (input == null || input == string.Empty)
        {
            return false;
        }

        //Regex("^1[34578][0-9]{9}$"),代表：
        //以1开头，第二位可能是3/4/5/7/8等的任意一个，在加上后面的\d表示数字[0-9]的9位，总共加起来11位结束。
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);

        return regex.IsMatch(input);
    }

    public static void ClearMemory()
    {
    }

    /// <summary>
    /// 获取随机数
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int GetRandomNumber(int min, int max)
    {
        int iResult = 0;
        System.Random crandom = new System.Random();
        byte[] buffer = Guid.NewGuid().ToByteArray();
        // A fresh GUID gives each call its own seed, even when calls fall within the same clock
        // tick.
        int iSeed = BitConverter.ToInt32(buffer, 0);
        crandom = new System.Random(iSeed);
        // Next excludes its upper bound, so max + 1 makes max inclusive: (1, 6) returns 1 to 6. A
        // max of int.MaxValue overflows and throws.
        iResult = crandom.Next(min, max + 1);
        return iResult;
    }


    /// <summary>
    /// 判断网络是否可用
    /// </summary>
    /// <returns></returns>
    public static bool NetAvailable
    {
        get
        {
            // True for any carrier or local network route, without checking that a server answers.
            return UnityEngine.Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public static void FindMerchantName()
    {
        for (int i = 0; i < Constant._merchantRedPacketList.Count; i++)
        {
            // merchantUnionID must hold "unionID,merchantOrUser", and without a comma the index
            // [1] throws. Each match overwrites merchantName, so the last one wins, and with no
            // match it stays unchanged.
            if (Constant._merchantRedPacketList[i].merchantUnionID.ToString().Equals(Constant.merchantUnionID.Split(',')[0].ToString()) && Constant._merchantRedPacketList[i].MerchantOrUser.ToString().Equals(Constant.merchantUnionID.Split(',')[1].ToString()))
            {
                Constant.merchantName = Constant._merchantRedPacketList[i].merchantName;
            }
        }
    }



    #region 序列化和反序列化
    /*序列化和反序列化   
        序列化的作用是：保存对象时，把它写成二进制的流，反序列化再从流中读回    
    */

    //序列化
    public static void Serialize()
    {
        // To serialize the hashtable and its key/value pairs,    
        // you must first open a stream for writing.    
        // In this case, use a file stream.    
        System.Collections.Hashtable addresses = new System.Collections.Hashtable();
        addresses.Add("Anna", "1 Sample Street, Exampletown");
        addresses.Add("Ben", "2 Sample Road, Exampletown");
        addresses.Add("Carl", "PO Box 100, Exampletown");

        // Open a file and write the key/value pairs into it in binary format.    
        FileStream stream = new FileStream(UnityEngine.Application.streamingAssetsPath + "/DataFile.dat", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);

        try
        {
            // The file holds an Int32 count, then length-prefixed key and value strings, and
            // Deserialize reads them in this order.
            writer.Write(addresses.Count);
            foreach (System.Collections.DictionaryEntry de in addresses)
            {
                writer.Write(de.Key.ToString());
                writer.Write(de.Value.ToString());
            }
            writer.Flush();
        }
        catch (IOException e)
        {
            UnityEngine.Debug.Log("Failed to serialize. Reason: " + e.Message);
            throw;
        }
        finally
        {
            stream.Close();
        }

    }
    //反序列化
    public static void Deserialize()
    {
        System.Collections.Hashtable addresses = null;
        // Open the file containing the data that you want to deserialize.    
        FileStream stream = new FileStream(UnityEngine.Application.streamingAssetsPath + "/DataFile.dat", FileMode.Open);
        try
        {
            BinaryReader reader = new BinaryReader(stream);

            // Read the key/value pairs from the file and   
            // put them into the local hashtable.    
            int count = reader.ReadInt32();
            addresses = new System.Collections.Hashtable();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                // A repeated key overwrites through the indexer, where Add would throw.
                addresses[key] = reader.ReadString();
            }
        }

        catch (IOException e)
        {
            UnityEngine.Debug.Log("Failed to deserialize. Reason: " + e.Message);
            throw;
        }

        finally
        {
            stream.Close();
        }

        //To prove that the table deserialized correctly, display the key/value pairs.    
        foreach (System.Collections.DictionaryEntry de in addresses)
        {
            UnityEngine.Debug.Log(de.Key + " " + de.Value);
        }

    }
    #endregion

    /// <summary>
    /// 解密base64字符串为Texture2D
    /// </summary>
    /// <param name="base64"></param>
    /// <returns></returns>
    public static Texture2D Base64StringToTexture2D(string base64)
    {
        // On bad input this 4x4 texture is returned instead of an exception, and LoadImage resizes
        // it on success.
        Texture2D tex2d = new Texture2D(4, 4, TextureFormat.RGBA32, false);
        try
        {
            byte[] bt = Convert.FromBase64String(base64);
            tex2d.LoadImage(bt);

        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);
        }
        return tex2d;
    }
    /// <summary>
    /// 时间戳转DateTime
    /// </summary>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public static System.DateTime NewDateTime(long timestamp)
    {
        // The start is fixed at 08:00, eight hours after the Unix epoch, whatever the device time
        // zone. One millisecond is 10,000 ticks, so 1000 gives 1970-01-01 08:00:01.
        DateTime dateTimeStart = new DateTime(1970, 1, 1, 8, 0, 0, 0);
        long lTime = dateTimeStart.Ticks + timestamp * 10000;
        return new DateTime(lTime);
    }
}
