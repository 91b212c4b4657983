/*
 * Serializable cost settings for one room type, plus a wrapper that pairs them with a room name.
 */
using System;
using IcyUtils;
using UnityEngine;

[Serializable]
public class RoomGameData
{
    [Header("Cost Data")]
    public RoomType roomType;
    public double baseReturnsPrice;
    public double basePrice;
    public double exponentBase;
    public double baseTimeTaken;
    /// <summary>
    /// Computed on each read from the room type's integer value rather than stored in a field.
    /// </summary>
    public double autoBuyCost => CostGenerator.GenerateAutoclickCost((int)roomType);
}

[Serializable]
public class RoomGameDataJson
{
    public string roomName;
    public RoomGameData roomData;
}
