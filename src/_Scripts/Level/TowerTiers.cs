/*
 * Chooses tower art from a list of money-gated tiers. OnEnable dresses the tower with tiers
 * unlocked by earlier rounds' best money, and NewRoof reports a roof crossed this round plus the
 * next threshold.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerTiers : MonoBehaviour
{
    [SerializeField]
    private List<TowerTierData> tiers;

    [SerializeField]
    private List<SpriteRenderer> gradients;
    [SerializeField]
    private SpriteRenderer topSprite;
    [SerializeField]
    private SpriteRenderer bottomSprite;
    [SerializeField]
    private SpriteRenderer[] leftWalls;
    [SerializeField]
    private SpriteRenderer[] rightWalls;
    [SerializeField]
    private SpriteRenderer[] dividerWalls;

    [System.Serializable]
    private class TowerTierData
    {
        public Sprite top;
        public Sprite bottom;
        public Sprite gradient;
        public Sprite LeftWall;
        public Sprite rightWall;
        public Sprite dividerWall;
        public double moneyRequired;
    }

    /// <summary>
    /// Tiers at or below the previous-rounds maximum are skipped. Each later tier below this
    /// round's maximum overwrites the roof, and the first one not below it sets nextMoney and ends
    /// the scan. Example: previous 100, this round 500, tiers 50/200/1000 gives the 200 roof and
    /// nextMoney 1000. The result is null if no tier was crossed, and nextMoney stays MaxValue when
    /// no tier is pending.
    /// </summary>
    public Sprite NewRoof(out double nextMoney)
    {
        Sprite roof = null;
        nextMoney = double.MaxValue;
        for (int i = 0; i < tiers.Count; i++)
        {
            TowerTierData current = tiers[i];
            if (current.moneyRequired > PlayerData.Instance.MaxMoneyFromPreviousRounds)
            {
                if (current.moneyRequired < PlayerData.Instance.MaxMoneyThisRound)
                {
                    roof = current.top;
                }
                else
                {
                    nextMoney = current.moneyRequired;
                    break;
                }
            }
        }
        return roof;
    }


    /// <summary>
    /// Walks the tiers in list order, overwriting every renderer with each met tier's sprites, so
    /// the last consecutive met tier's art remains.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < tiers.Count; i++)
        {
            if (PlayerData.Instance.MaxMoneyFromPreviousRounds >= tiers[i].moneyRequired)
            {
                foreach (SpriteRenderer grad in gradients)
                {
                    grad.sprite = tiers[i].gradient;
                }
                foreach (SpriteRenderer wall in leftWalls)
                {
                    wall.sprite = tiers[i].LeftWall;
                }
                foreach (SpriteRenderer walls in rightWalls)
                {
                    walls.sprite = tiers[i].rightWall;
                }
                foreach (SpriteRenderer walls in dividerWalls)
                {
                    walls.sprite = tiers[i].dividerWall;
                }
                
                topSprite.sprite = tiers[i].top;
                bottomSprite.sprite = tiers[i].bottom;
            }
            else
            {
                // Stops at the first unmet tier, so tiers after it are ignored even if their
                // requirement is lower.
                return;
            }
        }
    }
}
