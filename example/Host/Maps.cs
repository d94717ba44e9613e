// The level maps' own objects, as the Unity editor's level scenes hold them: for each MapType the objects,
// children, tags, layers and inspector fields its scripts look up. No art: renderers keep blank sprites.
using System;
using System.Collections.Generic;
using System.Reflection;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public static class Maps
{
    // Platforms: Ball.cs bounces off layers 8 and 12 (12 is the camera's).
    const int PlatformLayer = 8;

    // The map's roots stay inactive while it is put together and wake in order at the end, as a scene wakes
    // its objects only once all of them and their inspector fields exist.
    static readonly List<GameObject> roots = new List<GameObject>();

    // The map prefabs, the originals that scripts Instantiate: made once, outside every scene.
    static GameObject keyPrefab;
    static GameObject shotPrefab;
    static GameObject boardPrefab;
    static TetrisShape[] shapePrefabs;

    /// <summary>
    /// Builds the map of this type. Called after the common level objects (MainCamera with CameraController,
    /// BornPoint, Key, Door) exist, with the level UIManager's object not yet awake: its Awake collects the
    /// panels put under it here (UICountDown).
    /// </summary>
    public static void Build(MapType type, Transform uiManager)
    {
        roots.Clear();
        MakePrefabs();

        AddPlatform("Ground", 30, -4, 80);
        AddBackGround();
        switch (type)
        {
            case MapType.Ready:
                // The colour picker is a level panel; nothing else.
                break;
            case MapType.Common:
                AddSprings(4);
                AddFan("Fan", 8, 2);
                AddFallGround(12);
                AddCoins(16);
                AddWalls(20);
                AddPlayerButtons(26);
                AddDontButtons(30);
                AddBoxes(34);
                AddMoveWalls(40);
                AddCannon(46);
                AddMonster(54);
                AddElectricity("Electricity", 58, Electricity.DeadType.TouchElectricity);
                AddBalls(64);
                AddRespawnLine();
                break;
            case MapType.Connect:
                // Actors tied by the rope (ActorAnimator); a wall that counts as hit.
                AddPlatform("Platform", 8, -1, 4);
                AddElectricity("ElectricWall", 14, Electricity.DeadType.TouchWall);
                break;
            case MapType.CountDown:
                AddCountDownPanel(uiManager);
                AddCountDownButtons(6);
                AddRespawnLine();
                break;
            case MapType.ForestFlight:
                AddElectricity("Electricity", 8, Electricity.DeadType.TouchElectricity);
                AddFan("Fan", 14, 3);
                // Flying leaves the actor's animation state alone, so moving on red is what fails here.
                AddTrafficLight();
                AddRespawnLine();
                break;
            case MapType.Tetris:
                AddTetris();
                break;
            case MapType.Bullet:
                BulletManager(null);
                AddPlatform("Platform", 6, 0, 4);
                AddRespawnLine();
                break;
            case MapType.GravityGun:
                // The gun is the actors' own (GravityGunSync on the prop manager); platforms to pull across.
                AddPlatform("Platform0", 6, -1, 3);
                AddPlatform("Platform1", 12, 1, 3);
                AddRespawnLine();
                break;
            case MapType.None:
                break;
        }

        foreach (var root in roots)
        {
            root.SetActive(true);
        }
        roots.Clear();
    }

    /// <summary>
    /// A BulletManager with one inactive Bullet child per player id (child i is player i's, woken by that
    /// player's Gun when it fires): the bullet map's, and the shape of the CommonPrefabs/BulletManager
    /// prefab (then parent is a prefab holder). Without a parent it is one of the map's roots.
    /// </summary>
    public static GameObject BulletManager(Transform parent)
    {
        var manager = Obj("BulletManager", parent, 0, 0);
        for (int i = 0; i < 6; i++)
        {
            var bullet = Obj("Bullet" + i, manager.transform, 0, 0);
            bullet.AddComponent<SpriteRenderer>();
            bullet.AddComponent<CircleCollider2D>().isTrigger = true;
            bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
            bullet.AddComponent<Animator>().enabled = false;
            bullet.AddComponent<Bullet>();
            bullet.SetActive(false);
        }
        manager.AddComponent<global::BulletManager>();
        return manager;
    }

    #region Every map

    static void AddBackGround()
    {
        // Parallax between MinPos and MaxPos.
        var back = Obj("BackGround", null, 0, 0);
        Obj("MinPos", back.transform, -10, 0);
        Obj("MaxPos", back.transform, 70, 0);
        Obj("Back", back.transform, 0, 0).AddComponent<SpriteRenderer>();
        back.AddComponent<BackGroundMove>();
    }

    static void AddRespawnLine()
    {
        // Below the map: a player falling through comes back 3 above the camera's centre.
        var line = Obj("RespawnLine", null, 30, -10);
        Box(line, 200, 1, true);
        HostScenes.Set(line.AddComponent<RespawnLine>(), ("pointX", 0f), ("pointY", 3f));
    }

    static void MakePrefabs()
    {
        if (keyPrefab != null)
        {
            return;
        }
        Transform prefabs = UnityHost.Prefab("MapPrefabs").transform;

        // The level key (Key tagged "Key", opens the Door), as the mechanics that hand it out spawn it.
        keyPrefab = Obj("Key", prefabs, 0, 0, "Key");
        keyPrefab.AddComponent<SpriteRenderer>();
        Box(keyPrefab, 0.5f, 0.5f, true);
        keyPrefab.AddComponent<Key>();

        // The cannon's shot ("Canno").
        shotPrefab = Obj("Canno", prefabs, 0, 0, "Canno");
        shotPrefab.AddComponent<SpriteRenderer>();
        shotPrefab.AddComponent<CircleCollider2D>().isTrigger = true;
        shotPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        shotPrefab.AddComponent<Animator>().enabled = false;

        // The tetris shapes: a Pivot and blocks tagged "Tetris"; and the board.
        shapePrefabs = new TetrisShape[shapes.Length];
        for (int s = 0; s < shapes.Length; s++)
        {
            var shape = Obj("Shape" + s, prefabs, 0, 0);
            Obj("Pivot", shape.transform, 0, 0);
            for (int b = 0; b < shapes[s].Length; b++)
            {
                Obj("Block" + b, shape.transform, shapes[s][b].x, shapes[s][b].y, "Tetris").AddComponent<SpriteRenderer>();
            }
            shapePrefabs[s] = shape.AddComponent<TetrisShape>();
        }
        boardPrefab = Obj("TetrisMap", prefabs, 0, 0);
        boardPrefab.AddComponent<SpriteRenderer>();
    }

    #endregion

    #region Common

    static void AddSprings(float x)
    {
        // PlayerController bounces off these by tag, each with its own force.
        var springs = Obj("Springs", null, x, -3);
        string[] tags = { "Spring", "Spring1", "Spring2", "Spring3", "Spring4", "Spring5" };
        for (int i = 0; i < tags.Length; i++)
        {
            var spring = Obj(tags[i], springs.transform, i * 0.5f, 0, tags[i], PlatformLayer);
            Box(spring, 0.5f, 0.5f, false);
        }
    }

    static void AddFan(string name, float x, float speed)
    {
        var fan = Obj(name, null, x, 0);
        Box(fan, 2, 4, true);
        fan.AddComponent<Fan>().speed = speed;
    }

    static void AddFallGround(float x)
    {
        // Pieces indexed by their Rigidbody2D (the root has none, so piece 0 is index 0).
        var ground = Obj("FallGround", null, x, -2);
        for (int i = 0; i < 3; i++)
        {
            var piece = Obj("Piece" + i, ground.transform, i, 0, "FallGround", PlatformLayer);
            Box(piece, 1, 0.5f, false);
            piece.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }
        HostScenes.Set(ground.AddComponent<FallGround>(), ("fallTime", 1f));
    }

    static void AddCoins(float x)
    {
        // Coins indexed by their SpriteRenderer; the key appears once all are taken.
        var coins = Obj("Coins", null, x, 0);
        for (int i = 0; i < 3; i++)
        {
            var coin = Obj("Coin" + i, coins.transform, i, 0, "Collection");
            coin.AddComponent<SpriteRenderer>();
            coin.AddComponent<CircleCollider2D>().isTrigger = true;
        }
        HostScenes.Set(coins.AddComponent<CollectionGold>(), ("keyObject", keyPrefab), ("keyPos", new Vector3(x, -2.5f, 0)));
    }

    static void AddWalls(float x)
    {
        // Button 0 shrinks its wall sideways while pressed and restores it; button 1 flattens its wall for good.
        var walls = Obj("Walls", null, x, 0);
        var wall0 = AddPlatform("Wall0", walls.transform, 2, 0, 1);
        wall0.transform.localScale = new Vector3(1, 4, 1);
        var wall1 = AddPlatform("Wall1", walls.transform, 4, 0, 1);
        wall1.transform.localScale = new Vector3(1, 4, 1);
        var btn0 = FloorButton("Button0", walls.transform, 0, -3.5f).AddComponent<BtnWall>();
        HostScenes.Set(btn0, ("btn_On", Lit(btn0)), ("moveItem", wall0));
        btn0.isBack = true;
        btn0.hlSwitch = true;
        btn0.wallSize = 0;
        var btn1 = FloorButton("Button1", walls.transform, 1, -3.5f).AddComponent<BtnWall>();
        HostScenes.Set(btn1, ("btn_On", Lit(btn1)), ("moveItem", wall1));
        btn1.vlSwitch = true;
        btn1.wallSize = 0;
        walls.AddComponent<BaseWall>();
    }

    static void AddPlayerButtons(float x)
    {
        // Button 0 shrinks the player standing on it, button 1 grows them.
        var buttons = Obj("PlayerButtons", null, x, 0);
        float[] sizes = { 0.5f, 1.5f };
        for (int i = 0; i < sizes.Length; i++)
        {
            var btn = FloorButton("Button" + i, buttons.transform, i * 2, -3.5f).AddComponent<BtnPlayer>();
            HostScenes.Set(btn, ("btn_On", Lit(btn)));
            btn.playerSize = sizes[i];
        }
        buttons.AddComponent<BasePlayer>();
    }

    static void AddDontButtons(float x)
    {
        var buttons = Obj("DontButtons", null, x, 0);
        for (int i = 0; i < 2; i++)
        {
            var btn = FloorButton("Button" + i, buttons.transform, i * 2, -3.5f).AddComponent<BtnDont>();
            HostScenes.Set(btn, ("btn_On", Lit(btn)), ("deadTime", 2f));
        }
        buttons.AddComponent<BaseDont>();
    }

    static void AddBoxes(float x)
    {
        // A sliding box (moves when 2 more players push one side) between its Left and Right markers, and
        // a lift (rises when 2 players stand on it) up to its Top marker.
        var boxes = Obj("Boxes", null, x, 0);
        var hl = AddPlatform("BoxHl", boxes.transform, 0, -3, 1);
        hl.tag = "BoxHl";
        hl.AddComponent<Rigidbody2D>();
        var hlNumber = Obj("Number", hl.transform, 0, 0).AddComponent<SpriteRenderer>();
        HostScenes.Set(hl.AddComponent<NumberBoxHl>(),
            ("playerNumber", 2), ("hlSpeed", 1f), ("isFall", true), ("numberText", hlNumber.gameObject),
            ("left", Obj("BoxHlLeft", boxes.transform, -2, -3).transform),
            ("right", Obj("BoxHlRight", boxes.transform, 2, -3).transform));

        var vl = AddPlatform("BoxVl", boxes.transform, 4, -3, 1);
        vl.tag = "BoxVl";
        vl.AddComponent<Rigidbody2D>();
        var vlNumber = Obj("Number", vl.transform, 0, 0).AddComponent<SpriteRenderer>();
        HostScenes.Set(vl.AddComponent<NumberBoxVl>(),
            ("playerNumber", 2), ("numberText", vlNumber.gameObject),
            ("top", Obj("BoxVlTop", boxes.transform, 4, 1).transform),
            ("bottom", Obj("BoxVlBottom", boxes.transform, 4, -3).transform));
        boxes.AddComponent<BaseBox>();
    }

    static void AddMoveWalls(float x)
    {
        // Child i is the wall with id i; each reads its four markers (its children) and destroys them.
        var walls = Obj("MoveWalls", null, x, 0);
        for (int i = 0; i < 2; i++)
        {
            var wall = AddPlatform("MoveWall" + i, walls.transform, i * 3, -1, 2);
            wall.AddComponent<Rigidbody2D>();
            var move = wall.AddComponent<MoveWall>();
            move.moveType = i == 0 ? MoveWall.MoveType.MoveHl : MoveWall.MoveType.MoveVl;
            move.id = (MoveWall.ID)i;
            HostScenes.Set(move,
                ("m_left", Obj("Left", wall.transform, -2, 0).transform),
                ("m_right", Obj("Right", wall.transform, 2, 0).transform),
                ("m_top", Obj("Top", wall.transform, 0, 2).transform),
                ("m_bottom", Obj("Bottom", wall.transform, 0, -2).transform));
        }
        walls.AddComponent<BaseMoveWall>();
    }

    static void AddCannon(float x)
    {
        // The pot counts shots that reach it; a player touching a shot starts it over.
        var cannon = Obj("Cannon", null, x, 0);
        Box(cannon, 1, 2, true);
        var pot = Obj("Pot", cannon.transform, 0, 0).AddComponent<SpriteRenderer>();
        HostScenes.Set(cannon.AddComponent<CannonPot>(),
            ("m_canno", shotPrefab), ("m_key", keyPrefab), ("m_pot", pot),
            ("m_cannoPos", new Vector2(x + 6, 0)), ("m_keyPos", new Vector2(x, -2.5f)));
    }

    static void AddMonster(float x)
    {
        var monster = Obj("Monster", null, x, 0, "Monster");
        monster.AddComponent<SpriteRenderer>();
        Box(monster, 1, 1, true);
        monster.AddComponent<Monster>();
    }

    static void AddElectricity(string name, float x, Electricity.DeadType type)
    {
        var hazard = Obj(name, null, x, -3);
        hazard.AddComponent<SpriteRenderer>();
        Box(hazard, 1, 1, true);
        HostScenes.Set(hazard.AddComponent<Electricity>(), ("fallTime", 2f), ("type", type));
    }

    static void AddBalls(float x)
    {
        // The floor that takes a ball ("GroundCollider"), the bricks (grandchildren of "Bricks", tagged
        // "Brick") and the balls (children of BallManager, ids 1.. in child order). Found by name, so roots.
        AddPlatform("GroundCollider", x, -4.5f, 10);
        var bricks = Obj("Bricks", null, x, 4);
        for (int row = 0; row < 2; row++)
        {
            var group = Obj("Row" + row, bricks.transform, 0, row);
            for (int i = 0; i < 3; i++)
            {
                var brick = Obj("Brick" + i, group.transform, i - 1, 0, "Brick", PlatformLayer);
                Box(brick, 1, 0.5f, false);
            }
        }
        bricks.AddComponent<Bricks>();

        var manager = Obj("BallManager", null, x, 0);
        for (int i = 0; i < 2; i++)
        {
            var ball = Obj("Ball" + i, manager.transform, i * 2 - 1, 0);
            ball.AddComponent<SpriteRenderer>();
            ball.AddComponent<CircleCollider2D>();
            ball.AddComponent<Rigidbody2D>().gravityScale = 0;
            ball.AddComponent<Animator>();
            var b = ball.AddComponent<Ball>();
            b.id = (Ball.ID)(i + 1);
            b.Speed = 5;
        }
        manager.AddComponent<BallManager>().Key = keyPrefab;
    }

    static void AddTrafficLight()
    {
        // It moves itself under the MainCamera on waking.
        var light = Obj("TrafficLight", null, 0, 3);
        var green = Obj("Green", light.transform, -0.5f, 0).AddComponent<SpriteRenderer>();
        var red = Obj("Red", light.transform, 0.5f, 0).AddComponent<SpriteRenderer>();
        HostScenes.Set(light.AddComponent<TrafficLight>(), ("m_green", green), ("m_red", red));
    }

    #endregion

    #region CountDown

    static void AddCountDownPanel(Transform uiManager)
    {
        // Shown by CameraController once the level page closes.
        var panel = Obj("UICountDown", uiManager, 0, 0);
        panel.SetActive(false);
        var time = Obj("Time", panel.transform, 0, 0).AddComponent<Text>();
        HostScenes.Set(panel.AddComponent<UICountDown>(), ("timeText", time));
    }

    static void AddCountDownButtons(float x)
    {
        // Each button ("CountDown") adds seconds once; indexed by its BoxCollider2D, its lit sprite goes off.
        var buttons = Obj("CountDownButtons", null, x, 0);
        for (int i = 0; i < 3; i++)
        {
            FloorButton("Button" + i, buttons.transform, i * 3, -3.5f, "CountDown");
        }
        buttons.AddComponent<BtnCountDown>();
    }

    #endregion

    #region Tetris

    // The blocks of each shape, around its Pivot at (0, 0), within one cell so that it stays on the board
    // when turned.
    static readonly Vector2[][] shapes =
    {
        new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },   // O
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) },  // L
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) },  // T
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) },  // S
    };

    static void AddTetris()
    {
        // The board is cells (0..22, 0..13) at those world positions; actor id's shape spawns at column
        // 2 + 3 * id, row 11.
        var spawns = new Vector2[6];
        for (int id = 0; id < spawns.Length; id++)
        {
            spawns[id] = new Vector2(2 + 3 * id, 11);
        }
        var tetris = Obj("Tetris", null, 0, 0);
        var holder = Obj("Holder", tetris.transform, 0, 0);
        var number = Obj("Number", tetris.transform, 11, 14).AddComponent<SpriteRenderer>();
        var controller = tetris.AddComponent<TetrisController>();
        HostScenes.Set(controller,
            ("m_tetrisShape", shapePrefabs), ("m_vector2", spawns), ("m_holder", holder.transform),
            ("m_key", keyPrefab), ("m_tetrisMap", boardPrefab), ("m_keyVector2", new Vector2(11, 1)), ("m_sprite", number));
        controller.m_cameraVecotr3 = new Vector3(11, 6.5f, -10);
    }

    #endregion

    #region Helpers

    // A new GameObject at a local position; without a parent it is one of the map's (inactive) roots.
    static GameObject Obj(string name, Transform parent, float x, float y, string tag = null, int layer = 0)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null)
        {
            go.tag = tag;
        }
        go.layer = layer;
        return go;
    }

    static GameObject AddPlatform(string name, float x, float y, float width)
    {
        return AddPlatform(name, null, x, y, width);
    }

    static GameObject AddPlatform(string name, Transform parent, float x, float y, float width)
    {
        var go = Obj(name, parent, x, y, null, PlatformLayer);
        go.AddComponent<SpriteRenderer>();
        Box(go, width, 1, false);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    // A floor button: a trigger with its sprite, and its lit sprite in the child "On".
    static GameObject FloorButton(string name, Transform parent, float x, float y, string tag = null)
    {
        var button = Obj(name, parent, x, y, tag);
        button.AddComponent<SpriteRenderer>();
        Box(button, 1, 0.3f, true);
        Obj("On", button.transform, 0, 0).AddComponent<SpriteRenderer>();
        return button;
    }

    static GameObject Lit(UnityEngine.Component button)
    {
        return button.transform.Find("On").gameObject;
    }

    #endregion
}
