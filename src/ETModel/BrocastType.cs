/*
 * Declares the integer codes carried as a broadcast's type and as the reason a level restarts, so
 * both ends agree on each number. BrocastType runs from 1 to 27 without gaps, and Result runs from
 * 1 to 10.
 */
namespace ETModel
{
    // C2C_Actor_Brocast.Type. These members and TrafficLightType.FallDrownRed = 27 share one space.
    public enum BrocastType
    {
        /// <summary>
        /// Numbering starts at 1, so a zero Type matches no member.
        /// </summary>
        UseSkill = 1,
        Key = 2,
        CollapseGround = 3,
        CollectionItem = 4,
        AuditingCountDown = 5,
        IsElectricity = 6,
        WallButton = 7,
        Vote = 8,
        RestartVote = 9,
        PlayerButton = 10,
        DontTouchButton = 11,
        BoxHorizontal = 12,
        BoxVertical = 13,
        CannoCreate = 14,
        TetrisInput = 15,
        CannoDestory = 16,
        Ball = 17,
        BricksCleared = 18,
        CannoPos = 19,
        GravityGun = 20,
        BulletPosition = 21,
        BulletDestory = 22,
        MoveWall = 23,
        PlayerHideOrShow = 24,
        Monster = 25,
        GunColor = 26,
        TetrisFallDown = 27,
    }

    // The reason a level restarts: LevelFailed's code, back as MP2C_Actor_LevelReset.Type (UILevelSwitch).
    public enum Result
    {
        /// <summary>
        /// Also numbered from 1, so a zero code names no reason.
        /// </summary>
        TouchRed = 1,
        CountDown = 2,
        Restart = 3,
        TouchButton = 4,
        TouchWall = 5,
        Tetris = 6,
        Ball = 7,
        OtherQuit = 8,
        RedLight = 9,
        Monster = 10,
    }
}
