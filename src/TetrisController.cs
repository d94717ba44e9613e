/*
 * Runs a shared falling-block round on a 23 by 14 grid. Awake snapshots the actors, builds the
 * board and shows the starting count. Update spawns a shape for every actor once the round has
 * started and no vote is running. IsValidShape and UpdateShape work on the moving grid, and
 * IsValidMap and PlaceShape on the settled one. PlaceShape runs CheckMap, which clears full rows,
 * drops the rows above them and counts targetNumber down. Reaching zero drops a key and queues a
 * pass message, and any settled block in rows 11 to 13 reports the level as failed.
 */
using System.Collections.Generic;
using UnityEngine;
using ETModel;
using GlobalMessage;

/// <summary>
/// Runs the shared board: one falling shape per actor, settled blocks in map, moving blocks in
/// moving, and a countdown of rows left to clear.
/// </summary>
public class TetrisController : Singleton<TetrisController> {
    [SerializeField]
    protected TetrisShape[] m_tetrisShape;
    [SerializeField]
    protected List<TetrisShape> m_shapes;
    [SerializeField]
    protected Vector2[] m_vector2;
    [SerializeField]
    protected Transform m_holder;
    [SerializeField]
    protected GameObject m_key;
    [SerializeField]
    protected GameObject m_tetrisMap;
    [SerializeField]
    protected Vector2 m_keyVector2;
    [SerializeField]
    protected SpriteRenderer m_sprite;

    public bool isStart;
    public Vector3 m_cameraVecotr3;

    protected bool m_isKeyInstant;

    /// <summary>
    /// Columns and rows of the grid. Rows from k_Rows (11) upward form the zone IsGameOver watches.
    /// </summary>
    protected const int k_maxColumns = 23;
    protected const int k_maxRows = 14;
    protected const int k_Rows = 11;
    protected bool isSpawnAll = false;

    protected List<Actor> m_acotr;

    public int targetNumber = 5;

    /// <summary>
    /// Both grids are indexed [x, y] by the cell Utils.Round gives for a block's world position.
    /// </summary>
    protected Transform[,] map = new Transform[k_maxColumns, k_maxRows];
    protected Transform[,] moving = new Transform[k_maxColumns, k_maxRows];

    protected override void Awake() {
        base.Awake();
        // A second controller only removes itself.
        if (s_Instance != this) {
            return;
        }
        // The actor list is fixed in Awake, and an actor added later gets no shape.
        m_acotr = new List<Actor>(GameController.Instance.allActors.Values);
        Instantiate(m_tetrisMap);
        // Six slots indexed by actor id, so every id must be below 6.
        m_shapes = new List<TetrisShape>{ null, null, null, null, null, null };
        // Num sprites are picked by count, so the folder needs at least targetNumber + 1 sprites.
        m_sprite.sprite = Resources.LoadAll<Sprite>("Num")[targetNumber];
    }

    void Update() {
        // Nothing happens before isStart, after a pass has set m_isKeyInstant, or while IsGameOver
        // finds blocks in the top rows.
        if (!isStart || IsGameOver() || m_isKeyInstant) {
            return;
        }

        if (!isSpawnAll && !GameController.Instance.isVote) {
            // In invincible mode, randomValue 0 gives every actor shape 0.
            if (PlayerController.Instance.IsInvincible) {
                SpawnShapeAll(0);
                return;
            }

            SpawnShapeAll();
        }
    }

    private void SpawnShapeAll(int randomValue = 1) {
        for (int i = 0; i < m_acotr.Count; i++) {
            int id = m_acotr[i].id;
            // The index is (id % length) * randomValue. With 7 shapes, id 2 and randomValue 1 give
            // shape 2.
            m_shapes[id] = Instantiate(m_tetrisShape[id % m_tetrisShape.Length * randomValue],
                m_vector2[id], Quaternion.identity);
            m_shapes[id].Init(id);
            m_shapes[id].transform.parent = m_holder;
        }

        // This is set once, so every later shape comes through SpawnShapeSingle.
        isSpawnAll = true;
    }

    public void SpawnShapeSingle(int actorId, int randomValue) {
        if (!isSpawnAll) {
            return;
        }

        // randomValue picks the shape directly, so it must be a valid index into m_tetrisShape.
        m_shapes[actorId] = Instantiate(m_tetrisShape[randomValue], m_vector2[actorId], Quaternion.identity);
        m_shapes[actorId].Init(actorId);
        m_shapes[actorId].transform.parent = m_holder;
    }

    public void FallDown(int actorId, int randomValue) {
        if (m_shapes[actorId] == null || IsGameOver() || m_isKeyInstant) {
            return;
        }

        // Before the new shape spawns, every held shape with one child or none is destroyed.
        foreach (Transform shape in m_holder) {
            if (shape.childCount <= 1) {
                Destroy(shape.gameObject);
            }
        }

        // If SpawnShapeSingle returns early because the first spawn has not happened yet, the slot
        // stays null and TetrisControl ignores this actor.
        m_shapes[actorId] = null;
        SpawnShapeSingle(actorId, randomValue);
    }

    /// <summary>
    /// The board's cells: columns 0 to 22, rows 0 to 13.
    /// </summary>
    public bool IsInsideMap(Vector2 pos) {
        return pos.x >= 0 && pos.y >= 0 && pos.x < k_maxColumns && pos.y < k_maxRows;
    }

    public bool IsValidMap(Transform t) {
        // Only children tagged Tetris count. The shape fits when each such block is inside the
        // board and its settled cell is empty.
        foreach (Transform child in t) {
            if (child.CompareTag("Tetris")) {
                Vector2 cell = Utils.Round(child.position);

                if (IsInsideMap(cell).Equals(false)) {
                    return false;
                }

                if (map[(int)cell.x, (int)cell.y] != null) {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// IsValidMap should pass for t first, because cells are written without bounds checks and
    /// overwrite whatever is stored there.
    /// </summary>
    public void PlaceShape(Transform t) {
        foreach (Transform child in t) {
            if (child.CompareTag("Tetris")) {
                Vector2 cell = Utils.Round(child.position);

                map[(int)cell.x, (int)cell.y] = child;
            }
        }

        CheckMap();
    }

    public void UpdateShape(Transform t) {
        // The cells t held are cleared before its blocks' current cells are written, so calling
        // this after each move keeps moving in step with the shape.
        for (int y = 0; y < k_maxRows; y++) {
            for (int x = 0; x < k_maxColumns; x++) {
                if (moving[x, y] != null && (moving[x, y].parent).Equals(t)) {
                    moving[x, y] = null;
                }
            }
        }

        foreach (Transform child in t) {
            if (child.CompareTag("Tetris")) {
                Vector2 cell = Utils.Round(child.position);

                moving[(int)cell.x, (int)cell.y] = child;
            }
        }
    }

    /// <summary>
    /// Unlike IsValidMap, this tests against other moving shapes, so a shape may overlap cells it
    /// already holds.
    /// </summary>
    public bool IsValidShape(Transform t) {
        foreach (Transform child in t) {
            if (child.CompareTag("Tetris")) {
                Vector2 cell = Utils.Round(child.position);

                if (IsInsideMap(cell).Equals(false)) {
                    return false;
                }

                if (moving[(int)cell.x, (int)cell.y] != null &&
                    !(moving[(int)cell.x, (int)cell.y].parent).Equals(t)) {
                    return false;
                }
            }
        }

        return true;
    }

    public bool IsRowFull(int row) {
        for (int x = 0; x < k_maxColumns; x++) {
            if (map[x, row] == null) {
                return false;
            }
        }

        return true;
    }

    public void DeleteRow(int row) {
        // CheckMap calls this only on full rows, where every cell is set.
        for (int x = 0; x < k_maxColumns; x++) {
            Destroy(map[x, row].gameObject);
            map[x, row] = null;
            moving[x, row] = null;
        }
    }

    public void AfterDeleteMove(int row) {
        // The pass runs from the cleared row upward, so each row drops into the one just emptied
        // below it. Only cells holding a settled block move, and their moving entries move with
        // them. The cleared row itself is empty, so y - 1 is never read for row 0.
        for (int y = row; y < k_maxRows; y++) {
            for (int x = 0; x < k_maxColumns; x++) {
                if (map[x, y] != null) {
                    moving[x, y - 1] = moving[x, y];
                    moving[x, y] = null;
                    map[x, y - 1] = map[x, y];
                    map[x, y] = null;
                    (map[x, y - 1]).position += new Vector3(0, -1, 0);
                }
            }
        }
    }

    public void CheckMap() {
        for (int y = 0; y < k_maxRows; y++) {
            if (IsRowFull(y)) {
                DeleteRow(y);
                AfterDeleteMove(y);
                // y steps back so the row that dropped into y is tested again. Clearing full rows
                // 2 and 3 together lowers targetNumber by 2.
                y--;
                targetNumber -= 1;
            }
        }

        // Above zero, only the digit changes: 5 with two rows cleared shows 3. At zero or below,
        // the digit 0 is shown and GamePass runs.
        if (targetNumber > 0) {
            m_sprite.sprite = Resources.LoadAll<Sprite>("Num")[targetNumber];
            return;
        }

        m_sprite.sprite = Resources.LoadAll<Sprite>("Num")[0];
        GamePass();
    }

    public bool IsGameOver() {
        // A settled block in any of rows 11 to 13 means failure, which is reported to
        // GameControllerComponentSystem before returning true.
        for (int y = k_Rows; y < k_maxRows; y++) {
            for (int x = 0; x < k_maxColumns; x++) {
                if (map[x, y] != null) {
                    GameControllerComponentSystem.LevelFailed(GameControllerComponent.Instance, (int)Result.Tetris);
                    return true;
                }
            }
        }

        return false;
    }

    public void GamePass() {
        // m_isKeyInstant stops Update and FallDown once the round is won.
        m_isKeyInstant = true;
        Instantiate(m_key, m_keyVector2, Quaternion.identity);
        MessagingSystem.Instance.QueueMessage(new TetrisGamePassMessage());
    }

    public void TetrisControl(int actorId, int type) {
        // type goes straight to the actor's shape, and an actor with no current shape is ignored.
        if (m_shapes[actorId] == null) {
            return;
        }

        m_shapes[actorId].ButtonInput(type);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }
}
