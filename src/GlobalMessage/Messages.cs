namespace GlobalMessage
{
    // The level's start page closed: the level begins (buttons, camera, fans, electricity).
    public class SwitchLevelPageCloseMessage : Message
    {
    }

    // The player's voice chat turned on or off: sounds duck while it is on.
    public class VoiceStateChangeMessage : Message
    {
        public bool voiceOpen;

        public VoiceStateChangeMessage(bool enableVoice)
        {
            voiceOpen = enableVoice;
        }
    }

    // The room voted to use this skill.
    public class ActorUseSkillMessage : Message
    {
        public SkillType skilltype;

        public ActorUseSkillMessage(SkillType skillType)
        {
            skilltype = skillType;
        }
    }

    // The control page changed to this mode.
    public class ControllerPageSwitchMessage : Message
    {
        public ETModel.ControllerMode controllerMode;

        public ControllerPageSwitchMessage(ETModel.ControllerMode mode)
        {
            controllerMode = mode;
        }
    }

    // The tetris level was passed.
    public class TetrisGamePassMessage : Message
    {
    }

    // The skill vote ended.
    public class VoteEndMessage : Message
    {
    }

    // The connection to the game server was made again.
    public class ReconnectionMessage : Message
    {
    }

    // The local actor's state changed.
    public class UpdateActorStateMessage : Message
    {
    }
}
