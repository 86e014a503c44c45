/*
 * Works out the address and address family a socket should use for a server host by splitting a
 * "host&&type" string from GetIPv6 on "&&"; the given IP and IPv4 are kept unless the type part
 * reads "ipv6".
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class IPAUnityHelper : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern string getIPv6(string host, string port);

    private static string GetIPv6(string host, string port)
    {
        return host + "&&ipv4";
    }

    public static void GetIpType(string serverIp,string serverPost, out string newServerIp, out AddressFamily newServerAddressFamily)
    {
        // The defaults are set first so both out values are assigned even if parsing throws or
        // finds no "ipv6" tag.
        newServerAddressFamily = AddressFamily.InterNetwork;

        newServerIp = serverIp;

        try
        {
            string mIPv6 = GetIPv6(serverIp, serverPost);
            if (!string.IsNullOrEmpty(mIPv6))
            {
                string[] mStrTemp = Regex.Split(mIPv6, "&&");
                if (mStrTemp.Length >= 2)
                {
                    string mIpType = mStrTemp[1];
                    Debug.LogError("type:" + mIpType);
                    if (mIpType == "ipv6")
                    {
                        newServerIp = mStrTemp[0];
                        newServerAddressFamily = AddressFamily.InterNetworkV6;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
