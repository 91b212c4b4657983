/*
 * Base for the research kinds. Subclasses fill cost and duration in RefreshData, which the
 * constructor reaches through virtual dispatch. The public Cost and Duration apply purchase-based
 * discounts each time they are read.
 */
using System;
using UnityEngine;

public class Research {
    public Research(long index) {
        currentLevel = -1;
        this.RefreshData(index);
    }

    public double Cost { get { return (IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain) ? 0.5 : 1) * cost; } }

    public double Duration { get { return PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.Geek) ? duration * 0.10f : duration; } }



    public virtual string ResearchDescription { get { return string.Empty; } }

    public virtual void RefreshData(long index) { }

    public static double HurryUpCost(double percent, double _cost) {
        try {
            // At percent 0 this is 1 + 10 × cost, and it falls to 1 at percent 1. Halfway it is 1
            // + 10 × cost / 64.
            return 1 + 10 * _cost * Math.Pow(1 - percent, 6);
        } catch (Exception) {
            return double.MaxValue;
        }
    }

    public virtual double HurryUpCost(double percent) {
        return HurryUpCost(percent, cost);
    }

    protected static double UpgradeCost(double cost) {
        try {
            // Squares the raw cost and divides by 100, so a raw 100000 becomes 1e8.
            return Math.Pow(cost, 2) * 0.01;
        } catch (Exception) {
            return double.MaxValue;
        }
    }

    protected double cost;
    protected double duration;
    protected long currentLevel = -1;
}
