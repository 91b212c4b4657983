/*
 * Each synergy research level pairs one room type, whose room count gives the boost, with another
 * room type, which gets 7% more profit per room. An index walks through all pairs.
 * GenerateSynergyMulti takes the player's synergy level and multiplies in every level that targets
 * a given room.
 */
using System;
using UnityEngine;

public class Synergy : Research {
    public Synergy (long index) : base (index) {}
    public const int percent = 7;
    public RoomType buildingAmount;
    public RoomType buildingAffected;

    public static int RoomCount { get { return System.Enum.GetValues(typeof(RoomType)).Length; } }

    public override void RefreshData(long index) {
        if (index < 0) index = 0;
        // Room types are used as ints from 0 to RoomCount - 1. With 5 types, index 7 gives amount
        // 7 / 5 = 1 and affected 7 % 5 = 2.
        buildingAmount = (RoomType)Mathf.FloorToInt((index % Mathf.Pow(RoomCount, 2)) / RoomCount);
        buildingAffected = (RoomType)(index % RoomCount);
        cost = GenerateCost(index);

        duration = (15 * index) + 60;
    }

    public override string ResearchDescription {
        get {
            return "Every " + Room.RoomTypeToString(buildingAmount) + " increases all " + Room.RoomTypeToString(buildingAffected) + " profits by " + percent + "%";
        }
    }

    public static double GenerateCost(long index) {
        // The exponent restarts each cycle of RoomCount² levels, but each completed cycle adds 100
        // to it.
        return UpgradeCost(100000000 * Math.Pow(7, index % Math.Pow(RoomCount, 2) + Mathf.FloorToInt(index / Mathf.Pow(RoomCount, 2)) * 100));
    }

    public static double GenerateSynergyMulti(RoomGameData roomData) {
        double synergyMulti = 1f;
        long synergyLevel = PlayerData.Instance.SynergyLevelBonus;
        double synergyPercentage = percent * 0.01f;
        // the levels that affect this room are those of its type, RoomCount apart
        synergyLevel -= ((synergyLevel - (int)roomData.roomType) % RoomCount + RoomCount) % RoomCount;

        // for every room that this effects
        for (; synergyLevel >= (int)roomData.roomType; synergyLevel -= RoomCount) {
            // for the very first 
            if (synergyLevel == 0) {
                synergyMulti *= 1 + (PlayerData.Instance.GetRoomPlayerData((RoomType)synergyLevel).roomsOwned * synergyPercentage);
            } else {
                RoomType roomThisRoomsAffecting = (RoomType)Mathf.FloorToInt((synergyLevel % Mathf.Pow(RoomCount, 2)) / RoomCount);
                synergyMulti *= 1 + (PlayerData.Instance.GetRoomPlayerData(roomThisRoomsAffecting).roomsOwned * synergyPercentage);
            }
        }

        synergyMulti = IcyUtils.Utilities.FixMassiveDouble(synergyMulti);
        return synergyMulti;
    }
}
