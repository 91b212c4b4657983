using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomTierData
{
    public Color insideColor = Color.white;
    public Sprite InfoBox;
    public Sprite progBarBack;
    public Sprite progBarFront;
    public Material textMeshMaterial;
    public Color outlineColor = Color.white;
}

/// <summary>
/// Holds the art of each tier of a shop's panel; the last tier serves every tier above it
/// </summary>
public class RoomTierManager : MonoBehaviour
{
    private static RoomTierManager instance;
    public static RoomTierManager Instance { get { return instance; } }

    [SerializeField] private List<RoomTierData> tiers;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public RoomTierData GetTierData(int tier)
    {
        return tiers[Mathf.Min(tier, tiers.Count - 1)];
    }
}
