/*
 * Keeps a shared count of enabled hider objects: each enable adds one, each disable removes one
 * but never takes it below zero, and a change of the active scene resets it to zero.
 */
using static PluginInterface;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BannerHider : MonoBehaviour
{
    private static bool sceneChangeHiderReset= false;

    void Start()
    {
        // The static flag makes only the first Start ever subscribe, so later instances and later
        // scenes do not add duplicate handlers.
        if (sceneChangeHiderReset == false)
        {
            sceneChangeHiderReset = true;
            SceneManager.activeSceneChanged += (s1, s2) => hiderCount = 0;
        }
    }

    /// <summary>
    /// Shared by every instance; with two hiders enabled it reads 2, and it drops back to 0 after
    /// the scene changes.
    /// </summary>
    public static int hiderCount = 0;

    void OnEnable()
    {
        Debug.Log("adding to hidercount");
        hiderCount++;
    }

    void OnDisable()
    {
        Debug.Log("removing from hidercount");

        if (hiderCount > 0)
        {
            hiderCount--;
        }
    }

}
