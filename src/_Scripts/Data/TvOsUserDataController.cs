/*
 * Runs the shared user-data logic with settings and counters held only in memory. The overridden
 * properties are plain auto-properties, so each starts at false or 0 every launch, except Coins,
 * which the constructor sets to 100 after the base constructor has run.
 */
using System.Collections.Generic;
using Assets._Scripts.Control;
using Assets._Scripts.Pack;
using UnityEngine;

namespace Assets._Scripts.Data
{
public class TvOsUserDataController : UserDataController
{
    public TvOsUserDataController(GeneralController controllers)
        : base(controllers)
    {
        Coins = 100;
    }

    public override bool IsTrailerShown { get; set; }
    public override int LastPlayedPackId { get; set; }

    public override int DieCount { get; protected set; }
    public override int JumpCount { get; protected set; }
    public override int SwitchCount { get; protected set; }

    public override int SwitchCountInTheAir { get; protected set; }

    public override int Coins { get; protected set; }

    public override bool NoAdsBought { get; set; }

    public override bool IsSoundOn { get; set; }

    public override bool IsMusicOn { get; set; }
    public override bool IsRatePopupShown { get; set; }

    public override void DeleteData()
    {
        // Clears progression by replacing the list with an empty one.
        _packProgressionList = new List<PackProgression>();
    }

    public override void Save()
    {
        if (null==_packProgressionList)
        {
            return;
        }
    }
}
}
