/*
 * Message contracts serialized with protobuf-net, each tagged with an opcode by [Message(n)]. The
 * section comments group the opcodes by hundreds: calls in the 100s use an odd number for the
 * request and the next even number for its response. Envelope fields use ProtoMember 90 to 92 and
 * payload fields start at 1, so the two never clash. Only these numbers go on the wire: renaming a
 * property keeps compatibility with peers, but renumbering a member or an opcode does not. Every
 * repeated field starts as an empty list, so a newly constructed message never holds null there.
 */
using Google.Protobuf.Collections;
using ProtoBuf;

// The messages between the client and the game server, each with its opcode.
// Requests carry RpcId; responses carry RpcId, Error (0 = ok) and Message.
namespace ETModel
{
    // ---- data carried inside messages ----

    [ProtoContract]
    public class GamerBundle
    {
        /// <summary>
        /// The gamer's display name, sent when matching starts and shared with the room in
        /// GamerInfo.
        /// </summary>
        [ProtoMember(1)] public string Name { get; set; }
    }

    [ProtoContract]
    public class GamerInfo
    {
        /// <summary>
        /// Identifies the gamer; GameControllerComponentSystem finds gamers, and so actors, by this
        /// id.
        /// </summary>
        [ProtoMember(1)] public long UserID { get; set; }
        [ProtoMember(2)] public int RoomID { get; set; }
        [ProtoMember(3)] public GamerBundle Bundle { get; set; }
    }

    [ProtoContract]
    public class GamerData
    {
        [ProtoMember(1)] public long UserID { get; set; }
        /// <summary>
        /// X and Y are the sent position, as floats.
        /// </summary>
        [ProtoMember(2)] public float X { get; set; }
        [ProtoMember(3)] public float Y { get; set; }
        /// <summary>
        /// Carries an ActorAniamtionState as its int value.
        /// </summary>
        [ProtoMember(4)] public int State { get; set; }
        [ProtoMember(5)] public int RY { get; set; }
    }

    [ProtoContract]
    public class SyncObjectData
    {
        /// <summary>
        /// Id, X and Y of a synced scene object, carried in broadcast Data.
        /// </summary>
        [ProtoMember(1)] public int Id { get; set; }
        [ProtoMember(2)] public float X { get; set; }
        [ProtoMember(3)] public float Y { get; set; }
    }

    // ---- calls (request and response) ----

    [Message(101)]
    [ProtoContract]
    public class C2G_Login : IRequest
    {
        /// <summary>
        /// RpcId pairs this request with its G2C_Login response.
        /// </summary>
        [ProtoMember(90)] public int RpcId { get; set; }
    }

    [Message(102)]
    [ProtoContract]
    public class G2C_Login : IResponse
    {
        [ProtoMember(90)] public int RpcId { get; set; }
        [ProtoMember(91)] public int Error { get; set; }
        [ProtoMember(92)] public string Message { get; set; }
        /// <summary>
        /// The user id assigned at login.
        /// </summary>
        [ProtoMember(1)] public long UserID { get; set; }
    }

    [Message(103)]
    [ProtoContract]
    public class C2G_HeartBeat : IRequest
    {
        /// <summary>
        /// No payload: SendHearBeat only times the round trip of this call.
        /// </summary>
        [ProtoMember(90)] public int RpcId { get; set; }
    }

    [Message(104)]
    [ProtoContract]
    public class G2C_HeartBeat : IResponse
    {
        [ProtoMember(90)] public int RpcId { get; set; }
        [ProtoMember(91)] public int Error { get; set; }
        [ProtoMember(92)] public string Message { get; set; }
    }

    [Message(105)]
    [ProtoContract]
    public class C2G_StartMatch : IRequest
    {
        [ProtoMember(90)] public int RpcId { get; set; }
        /// <summary>
        /// Sent along with the match request so that others can see this gamer's name.
        /// </summary>
        [ProtoMember(1)] public GamerBundle Bundle { get; set; }
    }

    [Message(106)]
    [ProtoContract]
    public class G2C_StartMatch : IResponse
    {
        [ProtoMember(90)] public int RpcId { get; set; }
        [ProtoMember(91)] public int Error { get; set; }
        [ProtoMember(92)] public string Message { get; set; }
    }

    [Message(107)]
    [ProtoContract]
    public class C2MH_CancleMatch : IRequest
    {
        [ProtoMember(90)] public int RpcId { get; set; }
    }

    [Message(108)]
    [ProtoContract]
    public class MH2C_CancleMatch : IResponse
    {
        [ProtoMember(90)] public int RpcId { get; set; }
        [ProtoMember(91)] public int Error { get; set; }
        [ProtoMember(92)] public string Message { get; set; }
    }

    // ---- client to server ----

    [Message(201)]
    [ProtoContract]
    public class C2G_Feedback_Ntt : IMessage
    {
        [ProtoMember(1)] public string Suggestion { get; set; }
        [ProtoMember(2)] public string Contact { get; set; }
        [ProtoMember(3)] public string RamSize { get; set; }
        [ProtoMember(4)] public string OSV { get; set; }
    }

    [Message(202)]
    [ProtoContract]
    public class C2MP_Actor_SyncPR_Ntt : IMessage
    {
        /// <summary>
        /// The local gamer's position and state.
        /// </summary>
        [ProtoMember(1)] public GamerData Data { get; set; }
    }

    /// <summary>
    /// Empty. ReportLoaded sends it once a reset map has finished loading.
    /// </summary>
    [Message(203)]
    [ProtoContract]
    public class C2MP_Actor_LoadSceneOver_Ntt : IMessage
    {
    }

    [Message(204)]
    [ProtoContract]
    public class C2MP_Actor_LevelCompleted_Ntt : IMessage
    {
        /// <summary>
        /// Chosen by LevelCompleted: a random map id, or 0 once the level count is reached.
        /// </summary>
        [ProtoMember(1)] public int MapId { get; set; }
    }

    [Message(205)]
    [ProtoContract]
    public class C2MP_Actor_LevelFailed_Ntt : IMessage
    {
        /// <summary>
        /// The int given to LevelFailed, passed through unchanged.
        /// </summary>
        [ProtoMember(1)] public int Result { get; set; }
    }

    /// <summary>
    /// Sent by MySelfFailed just before the local game ends.
    /// </summary>
    [Message(206)]
    [ProtoContract]
    public class C2MP_Actor_LeaveGame_Ntt : IMessage
    {
    }

    // ---- client to client, relayed by the server ----

    [Message(301)]
    [ProtoContract]
    public class C2C_Actor_Brocast : IMessage
    {
        /// <summary>
        /// The int of a BrocastType; SyncSceneProps casts it back to pick a case.
        /// </summary>
        [ProtoMember(1)] public int Type { get; set; }
        /// <summary>
        /// Positional ints whose meaning depends on Type; SyncSceneProps reads each position
        /// without checking the length.
        /// </summary>
        [ProtoMember(2)] public RepeatedField<int> IParams { get; set; } = new RepeatedField<int>();
        [ProtoMember(3)] public RepeatedField<float> FParams { get; set; } = new RepeatedField<float>();
        /// <summary>
        /// An optional object id and position, set when BrocastActorMessage is given data.
        /// </summary>
        [ProtoMember(4)] public SyncObjectData Data { get; set; }
        /// <summary>
        /// Used by SyncSceneProps to find the sending actor; an unknown id drops the message.
        /// </summary>
        [ProtoMember(5)] public long UserID { get; set; }
    }

    [Message(302)]
    [ProtoContract]
    public class C2C_Actor_ChangeColor : IMessage
    {
        [ProtoMember(1)] public long UserID { get; set; }
        /// <summary>
        /// The colour the sending user chose.
        /// </summary>
        [ProtoMember(2)] public int ColorId { get; set; }
    }

    [Message(303)]
    [ProtoContract]
    public class C2C_Actor_SwitchDoor : IMessage
    {
        /// <summary>
        /// 1 puts the sender's actor in the door; any other value takes it out.
        /// </summary>
        [ProtoMember(1)] public int State { get; set; }
        [ProtoMember(2)] public long UserID { get; set; }
    }

    // ---- server to client ----

    [Message(401)]
    [ProtoContract]
    public class G2C_MatchingGamerChange_Ntt : IMessage
    {
        /// <summary>
        /// The number of gamers currently matching.
        /// </summary>
        [ProtoMember(1)] public int Count { get; set; }
    }

    [Message(402)]
    [ProtoContract]
    public class MH2C_Actor_MatchingGamerChange_Ntt : IMessage
    {
        [ProtoMember(1)] public int Count { get; set; }
    }

    [Message(403)]
    [ProtoContract]
    public class Actor_GamerEnterRoom_Ntt : IMessage
    {
        /// <summary>
        /// Stored by EnterGame as GameControllerComponent.RoomId.
        /// </summary>
        [ProtoMember(1)] public long RoomId { get; set; }
        [ProtoMember(2)] public GamerInfo MyGamer { get; set; }
        /// <summary>
        /// The room's gamers, an empty list when none are sent.
        /// </summary>
        [ProtoMember(3)] public RepeatedField<GamerInfo> Gamers { get; set; } = new RepeatedField<GamerInfo>();
    }

    [Message(404)]
    [ProtoContract]
    public class Actor_GamerJoinRoom_Ntt : IMessage
    {
        [ProtoMember(1)] public GamerInfo Gamer { get; set; }
    }

    [Message(405)]
    [ProtoContract]
    public class MP2C_Actor_SyncPR_Ntt : IMessage
    {
        [ProtoMember(1)] public RepeatedField<GamerData> GamerDatas { get; set; } = new RepeatedField<GamerData>();
    }

    [Message(406)]
    [ProtoContract]
    public class Actor_SyncGamerState_Ntt : IMessage
    {
        /// <summary>
        /// Cast to GameState by SyncGameState: 0 main page, 1 ready, 2 in game.
        /// </summary>
        [ProtoMember(1)] public int State { get; set; }
    }

    [Message(407)]
    [ProtoContract]
    public class MP2C_Actor_LevelSuccess : IMessage
    {
    }

    [Message(408)]
    [ProtoContract]
    public class MP2C_Actor_MapChange_Ntt : IMessage
    {
        /// <summary>
        /// Looked up with MapConfigMgr.TryGet by MapChange.
        /// </summary>
        [ProtoMember(1)] public int MapId { get; set; }
    }

    [Message(409)]
    [ProtoContract]
    public class MP2C_Actor_LevelCompleted_Ntt : IMessage
    {
    }

    [Message(410)]
    [ProtoContract]
    public class MP2C_Actor_LevelReset : IMessage
    {
        /// <summary>
        /// Passed inside the whole message to SwitchMap when the map is reloaded.
        /// </summary>
        [ProtoMember(1)] public int Type { get; set; }
    }

    [Message(411)]
    [ProtoContract]
    public class MP2C_Actor_LevelFailed_Ntt : IMessage
    {
    }

    [Message(412)]
    [ProtoContract]
    public class MP2C_Actor_LeaveGame_Ntt : IMessage
    {
        /// <summary>
        /// The user who left the room.
        /// </summary>
        [ProtoMember(1)] public long UserID { get; set; }
    }

    [Message(413)]
    [ProtoContract]
    public class G2C_Actor_KickGamer_Ntt : IMessage
    {
    }
}
