using UnityEngine;
using System;
using System.Timers;
using Newtonsoft.Json.Linq;

#if UNITY_ANDROID
using OnePF;
#endif

public partial class PluginInterface
{
    private static AdMobConsent admobConsentInstance = null;
    private static AdMob admobInstance = null;
    private static JToken mKeys;

    public static AdMobConsent AdmobConsentInstance
    {
        get
        {
            if (admobConsentInstance == null)
            {
                admobConsentInstance = new GameObject().AddComponent<AdMobConsentAndroid>();

            }
            admobConsentInstance.gameObject.name = "AVConsent";
            UnityEngine.Object.DontDestroyOnLoad(admobConsentInstance.gameObject);

            return admobConsentInstance;
        }
    }

    public static AdMob AdmobInstance
    {
        get
        {
            if (admobInstance == null)
            {
                admobInstance = new GameObject().AddComponent<AdMobAndroid>();
                Debug.Log("Creation of admob instance");
            }
            admobInstance.gameObject.name = "AdMobManager";
            UnityEngine.Object.DontDestroyOnLoad(admobInstance.gameObject);

            return admobInstance;
        }
    }

    public static string GetKey(string path)
    {
        if (mKeys == null)
        {
            LoadKeys();
        }

        var splitPath = path.Split('/');
        var token = mKeys;
        for (int i = 0; i < splitPath.Length; ++i)
        {
            token = token[splitPath[i]];
        }

        return token.Value<string>();
    }

    public static JArray GetArray(string path)
    {
        if (mKeys == null)
        {
            LoadKeys();
        }

        var splitPath = path.Split('/');
        var token = mKeys;
        for (int i = 0; i < splitPath.Length; ++i)
        {
            token = token[splitPath[i]];
            Debug.Log(token);
        }

        return token as JArray;
    }

    public static string GetPackageName()
    {
        return GetKey("BaseLibrary/AndroidPackage");
    }

    static void LoadKeys()
    {
        var textAsset = Resources.Load("Keys", typeof(TextAsset)) as TextAsset;
        var text = textAsset.text;
        mKeys = JToken.Parse(text);
    }
}
