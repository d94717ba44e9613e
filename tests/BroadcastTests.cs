using System;
using System.IO;
using System.Linq;
using ETModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each row of the broadcast table, sent by the other player through the server, moves its
// receiver on this player's map; rows for objects the map lacks are ignored. Then the tetris rules.
public class BroadcastTests : IDisposable
{
    // A receiver that throws is only reported (as an engine does for a failing Update): catch it here.
    private readonly StringWriter errors = new StringWriter();
    private readonly TextWriter stderr = Console.Error;

    public BroadcastTests()
    {
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Console.SetError(stderr);
    }

    [Fact]
    public void CommonMapPropsFollowTheOtherPlayersBroadcasts()
    {
        using (Bot bot = Room())
        {
            Go(bot, 1);
            Actor sender = GameController.Instance.allActors[0];

            Row(bot, BrocastType.CollapseGround, 1);
            Row(bot, BrocastType.CollectionItem, 0);
            Row(bot, BrocastType.CollectionItem, 0);
            Row(bot, BrocastType.CollectionItem, 1);
            Relayed(() => Pos("Coins/Coin1").x > 1000);
            Assert.Null(KeyAt(16, -2.5f));
            UnityHost.Run(1.1f);
            Assert.Equal(-9.81f, Find("FallGround/Piece1").GetComponent<Rigidbody2D>().velocity.y);
            Assert.Equal(0f, Find("FallGround/Piece0").GetComponent<Rigidbody2D>().velocity.y);
            Row(bot, BrocastType.CollectionItem, 2);
            Relayed(() => KeyAt(16, -2.5f) != null);

            // The key now follows the sender, behind its facing.
            Row(bot, BrocastType.Key);
            Relayed(() => Key.s_Instace.actor == sender);
            UnityHost.Run(2);
            Vector3 at = sender.transform.position;
            float behind = sender.transform.localScale.x > 0 ? -0.5f : 0.5f;
            Assert.True(Near(Key.s_Instace.transform.position, new Vector3(at.x + behind, at.y + 0.5f, at.z)));

            // This client's monster chases the actor nearest to it (this one, up to its left) as the
            // host's does, once both face it; the other reports itself further off.
            Actor me = PlayerController.Instance.actor;
            Vector3 stand = me.transform.position;
            me.transform.position = new Vector3(52, 4, 0);
            Move("Btn_Left");
            bot.Send(new C2MP_Actor_SyncPR_Ntt { Data = new GamerData { UserID = bot.UserID, X = 40, Y = -3, RY = 0 } });
            Relayed(() => Pos("Monster").y > 1);
            Move("Btn_Right");
            me.transform.position = stand;

            // Buttons: wall 0 shrinks and comes back, wall 1 flattens for good; player button 0
            // shrinks the sender; don't-touch button 1 goes dark; the number boxes count the sender.
            Row(bot, BrocastType.WallButton, 1, 0);
            Row(bot, BrocastType.WallButton, 0, 1);
            Row(bot, BrocastType.PlayerButton, 1, 0);
            Row(bot, BrocastType.DontTouchButton, 1, 1);
            Row(bot, BrocastType.BoxHorizontal, (int)BoxAction.Push2Actor, 1, 0);
            Row(bot, BrocastType.BoxVertical, (int)BoxAction.Push2Actor, 0);
            Relayed(() => !Lit("DontButtons/Button1") && Number("Boxes/BoxVl") == "Num_1");
            Assert.False(Lit("Walls/Button0") || Lit("Walls/Button1") || Lit("PlayerButtons/Button0"));
            Assert.True(Lit("DontButtons/Button0"));
            Assert.Equal("Num_1", Number("Boxes/BoxHl"));
            UnityHost.Run(2.1f);
            Assert.Equal(0f, Find("Walls/Wall0").transform.localScale.x, 3);
            Assert.Equal(0f, Find("Walls/Wall1").transform.localScale.y, 3);
            Assert.InRange(sender.transform.localScale.y, 0.5f, 0.7f);
            Row(bot, BrocastType.WallButton, 0, 0);
            Row(bot, BrocastType.WallButton, 0, 1);
            Row(bot, BrocastType.PlayerButton, 0, 0);
            Row(bot, BrocastType.BoxHorizontal, (int)BoxAction.Stop2Pull);
            Row(bot, BrocastType.BoxVertical, (int)BoxAction.Stop2Pull);
            Relayed(() => Lit("PlayerButtons/Button0") && Number("Boxes/BoxVl") == "Num_2");
            Assert.Equal("Num_2", Number("Boxes/BoxHl"));
            // Were the lift one that sinks, left below its start it rises back to it.
            GameObject lift = Find("Boxes/BoxVl");
            lift.GetComponent<NumberBoxVl>().isBottom = true;
            lift.transform.position += new Vector3(0, -1, 0);
            UnityHost.Frame(Time.fixedDeltaTime);
            Assert.Equal(RigidbodyType2D.Kinematic, lift.GetComponent<Rigidbody2D>().bodyType);
            Assert.True(lift.GetComponent<Rigidbody2D>().velocity.y > 0);
            lift.GetComponent<NumberBoxVl>().isBottom = false;
            lift.transform.position += new Vector3(0, 1, 0);
            UnityHost.Run(2.1f);
            Assert.Equal(new Vector3(1, 4, 1), Find("Walls/Wall0").transform.localScale);
            Assert.Equal(0f, Find("Walls/Wall1").transform.localScale.y, 3);

            // The host's cannon: its shot where the host says; a restart zeroes the hits; 3 hits drop the key.
            GameObject shot = Shot();
            Row(bot, BrocastType.CannoPos, new SyncObjectData { X = 40, Y = 2 });
            Relayed(() => Near(shot.transform.position, new Vector3(40, 2, 0)));
            foreach (BrocastType hit in new[] { BrocastType.CannoDestory, BrocastType.CannoCreate, BrocastType.CannoDestory, BrocastType.CannoDestory })
            {
                Row(bot, hit);
                Relayed(() => Shot().GetComponent<Animator>().enabled);
                UnityHost.Run(0.6f);
            }
            Assert.Null(KeyAt(46, -2.5f));
            Assert.Equal("guanzi2", Find("Cannon/Pot").GetComponent<SpriteRenderer>().sprite.name);
            Row(bot, BrocastType.CannoDestory);
            Relayed(() => Shot().GetComponent<Animator>().enabled);
            UnityHost.Run(0.6f);
            Assert.NotNull(KeyAt(46, -2.5f));
            Assert.False(Find("Cannon").GetComponent<BoxCollider2D>().enabled);

            // Positions of the host's balls, moving walls and monster.
            Row(bot, BrocastType.Ball, new SyncObjectData { Id = 1, X = 60, Y = 2 }, 0);
            Row(bot, BrocastType.Ball, new SyncObjectData { Id = 2, X = 62, Y = 3 }, 1);
            Row(bot, BrocastType.MoveWall, new SyncObjectData { Id = 1, X = 44, Y = 3 });
            Row(bot, BrocastType.Monster, new SyncObjectData { X = 50, Y = 1 });
            Relayed(() => Pos("Monster").x == 50);
            Assert.Equal(new Vector3(60, 2, 0), Pos("BallManager/Ball0"));
            Assert.False(Find("BallManager/Ball0").GetComponent<Animator>().enabled);
            Assert.Equal(RigidbodyConstraints2D.FreezeAll, Find("BallManager/Ball1").GetComponent<Rigidbody2D>().constraints);
            Assert.Equal(new Vector3(44, 3, 0), Pos("MoveWalls/MoveWall1"));
            Row(bot, BrocastType.BricksCleared);
            Relayed(() => BallManager.instance == null);
            Assert.Equal(0, Find("Bricks/Row0").transform.childCount + Find("Bricks/Row1").transform.childCount);

            Row(bot, BrocastType.IsElectricity);
            Row(bot, BrocastType.UseSkill, (int)SkillType.Aircraft);
            Row(bot, BrocastType.RestartVote);
            Relayed(() => World.Active("UIManager/UISelectRestart/Middle"));
            Assert.True(PropManager.Instance.syncElectricity.isElectricity);
            Assert.Equal(ActorState.Fly, sender.actorAniData.CurState);
            Assert.Equal(1, Find("UIManager/UISelectRestart/Middle/PlayerImage").transform.childCount);

            // Two ballots from two players end the skill vote; a tie is a no.
            UIManager.Instance.ShowUI("SkillUseVote");
            Row(bot, BrocastType.Vote, 1);
            Row(bot, BrocastType.Vote, 0);
            Relayed(() => !World.Active("UIManager/SkillUseVote"));
            Assert.True(World.Until(() => World.Screen().Contains("投票结果：放弃使用"), 1));
            Assert.DoesNotContain("Exception", errors.ToString());
        }
    }

    [Fact]
    public void CountDownButtonsGoOffAndAddSeconds()
    {
        using (Bot bot = Room())
        {
            Go(bot, 3);
            UICountDown clock = UICountDown.s_Instance;
            int before = clock.second;
            UnityHost.RunUntil(() => clock.second != before, 1.1f);
            before = clock.second;
            Row(bot, BrocastType.AuditingCountDown, 1);
            Row(bot, BrocastType.AuditingCountDown, 2);
            Relayed(() => !Lit("CountDownButtons/Button2"));
            Assert.Equal(before + 4, clock.second);
            Assert.False(Lit("CountDownButtons/Button1") || Find("CountDownButtons/Button1").GetComponent<BoxCollider2D>().enabled);
            Assert.True(Lit("CountDownButtons/Button0"));
        }
    }

    [Fact]
    public void TetrisInputMovesTheSendersShapeAndItsLandingSpawnsItsNext()
    {
        using (Bot bot = Room())
        {
            Go(bot, 5);
            // Rows for receivers this map lacks (the previous maps' objects are gone) are ignored.
            foreach (int type in new[] { 3, 4, 5, 7, 10, 11, 12, 13, 14, 16, 17, 18, 19, 21, 22, 23, 24, 25, 26 })
            {
                Row(bot, (BrocastType)type, new SyncObjectData { Id = 1 }, 1, 1, 1);
            }
            // The sender's shape (an O at column 2) goes left to the edge, where turning would leave
            // the board and is undone; one step right, it turns.
            Transform shape = Shapes().Single(s => s.shapeId == 0).transform;
            foreach (int input in new[] { 0, 0, 0, 0, 2, 1, 2 })
            {
                Row(bot, BrocastType.TetrisInput, input);
            }
            Relayed(() => Near(shape.Find("Block1").position - shape.position, new Vector3(0, 1, 0)));
            Assert.Equal(1, shape.position.x);
            // Raised to the top row, its upper blocks above the board: it may not go left there, then drops.
            float y = shape.position.y;
            shape.position = new Vector3(1, 13, 0);
            Row(bot, BrocastType.TetrisInput, 0);
            Row(bot, BrocastType.TetrisInput, 3);
            Relayed(() => shape.position.y == 12);
            Assert.Equal(1, shape.position.x);
            shape.position = new Vector3(1, y, 0);
            Row(bot, BrocastType.TetrisInput, 3);
            Row(bot, BrocastType.TetrisInput, 3);
            Relayed(() => shape.position.y <= y - 2);

            // The sender's shape landed: its next one (shape 1) starts at its column and takes its input.
            Row(bot, BrocastType.TetrisFallDown, 1);
            Relayed(() => Shapes().Count(s => s.shapeId == 0) == 2);
            Transform next = Shapes().Single(s => s.shapeId == 0 && s.transform != shape).transform;
            Assert.Equal("Shape1(Clone)", next.name);
            Assert.True(Near(next.position, new Vector3(2, 11, 0)));
            Row(bot, BrocastType.TetrisInput, 0);
            Relayed(() => next.position.x == 1);
            Assert.Equal(1, shape.position.x);
            Assert.DoesNotContain("Exception", errors.ToString());
        }
    }

    [Fact]
    public void BulletRowsMoveTheSendersBulletGunAndBody()
    {
        using (Bot bot = Room())
        {
            Go(bot, 6);
            Actor sender = GameController.Instance.allActors[0];
            Actor me = GameController.Instance.allActors[1];
            Row(bot, BrocastType.BulletDestory, 1, 0);
            Row(bot, BrocastType.BulletPosition, new SyncObjectData { Id = 0, X = 3, Y = 2 });
            Row(bot, BrocastType.BulletPosition, new SyncObjectData { Id = 1, X = 9, Y = 9 });
            Row(bot, BrocastType.GunColor, 0);
            Row(bot, BrocastType.PlayerHideOrShow, 0, 0);
            Relayed(() => sender.isHide);
            Assert.True(Near(Pos("BulletManager/Bullet0"), new Vector3(3, 2, -0.5f)));
            Assert.True(World.Active("BulletManager/Bullet0"));
            Assert.False(Near(Pos("BulletManager/Bullet1"), new Vector3(9, 9, -0.5f)));
            Color gun = sender.GetComponentInChildren<Gun>().sprite.material.GetColor("_BodyColor");
            Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), gun);
            Assert.Equal(gun, BulletManager.instance.bulletColorList[0]);
            Assert.Equal(13, sender.gameObject.layer);

            Row(bot, BrocastType.BulletDestory, 0, 0);
            Row(bot, BrocastType.PlayerHideOrShow, new SyncObjectData { X = 5, Y = 1 }, 1, 0);
            Relayed(() => !sender.isHide);
            Assert.Equal(10, sender.gameObject.layer);
            Assert.False(Find("BulletManager/Bullet0").GetComponent<CircleCollider2D>().enabled);

            // This player hidden by the sender: into the door for everyone (through the server), no buttons.
            Row(bot, BrocastType.PlayerHideOrShow, 0, 1);
            Relayed(() => me.inDoor);
            Assert.False(World.Active("UIManager/ActionButton"));
            Assert.True(World.Active("UIManager/UIGunTip"));
            Row(bot, BrocastType.PlayerHideOrShow, new SyncObjectData { X = 6, Y = 1 }, 1, 1);
            Relayed(() => !me.inDoor);
            Assert.True(World.Active("UIManager/ActionButton"));
            Assert.True(Near(me.transform.position, new Vector3(6, 1, -0.5f)));
            Assert.Equal(11, me.gameObject.layer);
        }
    }

    [Fact]
    public void GravityGunRowsOpenAndCloseTheSendersBeamAndMarkWhoHolds()
    {
        using (Bot bot = Room())
        {
            Go(bot, 7);
            Actor sender = GameController.Instance.allActors[0];
            Actor me = GameController.Instance.allActors[1];
            Row(bot, BrocastType.GravityGun, 0, 0, 0);
            Relayed(() => sender.isOpenGun && sender.particle.activeSelf);

            // Its beam holds this player, as the beam's hit sets it here (no physics to cast it).
            me.isBeAttacked = true;
            me.attackActor = sender;
            me.rigidbody2D.gravityScale = 0;
            UIManager.Instance.HideUI("ActionButton");
            UIManager.Instance.ShowUI("UIGunTip");
            Row(bot, BrocastType.GravityGun, 3, 1, 0);
            Relayed(() => !me.isBeAttacked);
            Assert.False(sender.isOpenGun || sender.particle.activeSelf || World.Active("UIManager/UIGunTip"));
            Assert.True(World.Active("UIManager/ActionButton") && me.attackActor == null);
            Assert.Equal(me.tempGravityScale, me.rigidbody2D.gravityScale);

            // The sender caught by this player's beam: this player holds it.
            Row(bot, BrocastType.GravityGun, 2, 1, 0);
            Relayed(() => me.isAttack);
            Assert.Same(sender, me.beAttackedActor);
        }
    }

    [Fact]
    public void TetrisFullRowsClearAndDropTheRestTheTargetPassesAndTheTopBandFails()
    {
        using (Bot bot = Room())
        {
            Go(bot, 5);
            // A settled block in the top band (rows 11 to 13) restarts the level for all, reason 6.
            TetrisController.Instance.PlaceShape(Blocks((0, 12)));
            Assert.Equal(6, bot.Wait<MP2C_Actor_LevelReset>().Type);
            Loaded(bot);
            Assert.Contains("玩家无法移动方块，重新开始关卡", World.Screen());
            UnityHost.Run(5.2f);

            // A full row under one block: the row goes, the block drops into it, 4 rows left to clear.
            Transform row = Blocks(Enumerable.Range(0, 23).Select(x => (x, 0)).Append((4, 1)).ToArray());
            GameObject cell = row.GetChild(0).gameObject;
            Transform above = row.GetChild(23);
            TetrisController.Instance.PlaceShape(row);
            UnityHost.Frame();
            Assert.True(cell == null);
            Assert.True(Near(above.position, new Vector3(4, 0, 0)));
            Assert.Equal("Num_4", Number("Tetris"));

            // Four full rows at once, the dropped block filling its cell: the target is met, the key appears.
            TetrisController.Instance.PlaceShape(Blocks(Enumerable.Range(0, 92).Select(i => (i % 23, i / 23)).Where(c => c != (4, 0)).ToArray()));
            UnityHost.Frame();
            Assert.Equal("Num_0", Number("Tetris"));
            Assert.NotNull(KeyAt(11, 1));
            Assert.True(World.Active("UIManager/ActionButton/Jump") && !World.Active("UIManager/ActionButton/Tetris"));

            // Once passed, a landing spawns no next shape; input still reaches the shape.
            Transform shape = Shapes().Single(s => s.shapeId == 0).transform;
            float x = shape.position.x;
            Row(bot, BrocastType.TetrisFallDown, 1);
            Row(bot, BrocastType.TetrisInput, 1);
            Relayed(() => shape.position.x == x + 1);
            Assert.Single(Shapes(), s => s.shapeId == 0);
        }
    }

    // On the hat's level every actor's hat shows; it carries others (its collider is on) only on the host's
    // client.
    [Fact]
    public void OnTheHatLevelEveryHatShowsAndCarriesOnlyOnTheHostsClient()
    {
        foreach (bool host in new[] { false, true })
        {
            using (Bot bot = Room(host))
            {
                Go(bot, 8);
                Assert.Equal("M_8_2", SceneManager.GetActiveScene().name);
                Assert.All(GameController.Instance.allActors.Values, actor =>
                {
                    Hat hat = actor.GetComponentInChildren<Hat>();
                    Assert.True(hat.GetComponent<SpriteRenderer>().enabled);
                    Assert.Equal(host, hat.GetComponent<EdgeCollider2D>().enabled);
                });
            }
        }
    }

    // The bot matches first, so it is RoomID 0: the host, who picks the maps; this player mirrors it.
    // Unless this player is to be the host: then it matches first.
    private static Bot Room(bool hostHere = false)
    {
        World.Boot();
        Bot bot = new Bot();
        if (hostHere)
        {
            World.EnterRoom(bot);
            Loaded(bot);
            return bot;
        }
        bot.Call<G2C_StartMatch>(new C2G_StartMatch { Bundle = new GamerBundle { Name = "0" } });
        World.Do("click UIManager/UIHomePage/StartMatch");
        World.Do("click UIManager/Shop/Btn_Close");
        bot.Wait<Actor_GamerEnterRoom_Ntt>();
        Assert.True(World.Until(() => GameController.Instance.allActors.Count == 2 && SceneManager.GetActiveScene().name == "M_0"));
        Loaded(bot);
        return bot;
    }

    // The host completes the level with the next map; both load it, and the level page closes.
    private static void Go(Bot bot, int mapId)
    {
        bot.Send(new C2MP_Actor_LevelCompleted_Ntt { MapId = mapId });
        Assert.True(World.Until(() => SceneManager.GetActiveScene().name == MapConfigMgr.TryGet(mapId).MapName));
        Loaded(bot);
        UnityHost.Run(5.2f);
    }

    private static void Loaded(Bot bot)
    {
        bot.Send(new C2MP_Actor_LoadSceneOver_Ntt());
        bot.Wait<Actor_SyncGamerState_Ntt>();
        Assert.True(World.Until(() => GameControllerComponent.curGameState == GameState.InGame));
    }

    private static void Row(Bot bot, BrocastType type, params int[] ints)
    {
        Row(bot, type, null, ints);
    }

    private static void Row(Bot bot, BrocastType type, SyncObjectData data, params int[] ints)
    {
        C2C_Actor_Brocast message = new C2C_Actor_Brocast { Type = (int)type, Data = data };
        message.IParams.AddRange(ints);
        if (type == BrocastType.GunColor)
        {
            message.FParams.AddRange(new[] { 0.2f, 0.4f, 0.6f, 1f });
        }
        bot.Send(message);
    }

    // A press of this player's move button, held for one fixed step (movement runs in FixedUpdate).
    private static void Move(string button)
    {
        World.Do("down UIManager/ActionButton/Move1/" + button);
        UnityHost.Run(Time.fixedDeltaTime);
        World.Do("up UIManager/ActionButton/Move1/" + button);
    }

    // Waits, while the server relays, for the receiver's effect.
    private static void Relayed(Func<bool> done)
    {
        Assert.True(World.Until(done, 5), "the broadcast had no effect");
    }

    private static GameObject Find(string path)
    {
        return World.Find(path);
    }

    private static Vector3 Pos(string path)
    {
        return Find(path).transform.position;
    }

    private static bool Lit(string button)
    {
        return Find(button + "/On").activeSelf;
    }

    private static string Number(string box)
    {
        return Find(box + "/Number").GetComponent<SpriteRenderer>().sprite.name;
    }

    private static GameObject KeyAt(float x, float y)
    {
        return GameObject.FindGameObjectsWithTag("Key").FirstOrDefault(k => Near(k.transform.position, new Vector3(x, y, 0)));
    }

    private static bool Near(Vector3 a, Vector3 b)
    {
        return (a - b).magnitude < 0.01f;
    }

    // Settled blocks (tagged as a shape's), at these cells.
    private static Transform Blocks(params (int x, int y)[] cells)
    {
        Transform blocks = new GameObject("Blocks").transform;
        foreach (var (x, y) in cells)
        {
            GameObject block = new GameObject("Block") { tag = "Tetris" };
            block.transform.SetParent(blocks);
            block.transform.position = new Vector3(x, y, 0);
        }
        return blocks;
    }

    private static TetrisShape[] Shapes()
    {
        return Find("Tetris/Holder").GetComponentsInChildren<TetrisShape>();
    }

    private static GameObject Shot()
    {
        return Find("Cannon").GetComponentsInChildren<Transform>().Select(t => t.gameObject).First(g => g.CompareTag("Canno"));
    }
}
