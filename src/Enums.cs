// The project's global enums.

// Sent as GamerData.State (int), so every client agrees on these values.
public enum ActorAniamtionState
{
    None = 0,
    Idle = 1,
    Run = 2,
    Jump = 3,
    Push = 4,
    Dead = 5,
}

public enum ActorState
{
    Normal = 0,
    Fly = 1,
    Connect = 2,
}

// None = 0 and the skills 1..6: the shop's and skill bar's index is value - 1.
public enum SkillType
{
    None = 0,
    Invincible = 1,
    Aircraft = 2,
    DoubleJump = 3,
    SuperJump = 4,
    BulletGun = 5,
    GravityGun = 6,
}

// GameControllerComponent.curGameState; Actor_SyncGamerState_Ntt.State carries it as an int.
public enum GameState
{
    BACKMAINPAGE = 0,
    Ready = 1,
    InGame = 2,
}

public enum SoundType
{
    BGM = 0,
    Sound = 1,
}

public enum BoxType
{
    BoxHl = 0,
    BoxVl = 1,
}

// MsgFacade message kinds.
public enum MsgType
{
    ShowTipNew = 0,
    ChangeColor = 1,
    HideAllUI = 2,
}
