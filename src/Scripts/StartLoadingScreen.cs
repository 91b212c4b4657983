/*
 * Drives the first loading screen. Awake asks the native plugin for notification permission. Start
 * then loads scene 1 asynchronously, with a slider tracking progress and the label cycling through
 * dotted loading text until the load finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class StartLoadingScreen : MonoBehaviour
{
    [SerializeField]
    private Slider slider;
    [SerializeField]
    TMPro.TextMeshProUGUI loadingText;
    private string[] loadingStrings = new string[]
    {
        "Loading",
        "Loading.",
        "Loading..",
        "Loading..."
    };
    int index = 0;
    float wait = 0.7f;

    private void Awake()
    {
        PluginInterface.NativeInstance.RequestNotificationPermission();
    }

    private void Start()
    {
        StartCoroutine(LoadGame());
    }


    IEnumerator LoadGame()
    {
        float time = 0;
        SetLoadingString();
        // Build index 1. Unity reports progress of at most 0.9 until activation, so the slider may
        // not reach its end before the loop exits.
        AsyncOperation loading = SceneManager.LoadSceneAsync(1);
        while (!loading.isDone)
        {
            slider.value = loading.progress;
            time += Time.deltaTime;
            // After 0.7 seconds of accumulated frame time the text advances; resetting to zero
            // discards any overshoot.
            if (time > wait)
            {
                index++;
                SetLoadingString();
                time = 0;
            }
            yield return null;
        }
    }

    private void SetLoadingString()
    {
        // Wraps after the fourth string, so the dots grow from none to three and then start again.
        if (index >= loadingStrings.Length) index = 0;
        loadingText.text = loadingStrings[index];
    }
}
