/*
 * Moves the player's parent to the start marker and records the head's starting position. Each
 * frame it sends the head's x travel to the GamePanel. GameMgr also reads calcDistance when
 * building the result.
 */
using UnityEngine;

public class PlayerMgr : ManagerBase<PlayerMgr>
{

    [SerializeField]
    Player player;

    [SerializeField]
    Transform playerParent;

    [SerializeField]
    Transform startPos;

    [SerializeField]
    Transform playerHead;

    [SerializeField]
    Transform playerHeadTop;

    Vector3 playerStartPos;

    protected override void Start()
    {
        base.Awake();
        playerParent.transform.position = startPos.position;

        // Read after the parent is moved, so distance counts from the start marker.
        playerStartPos = playerHead.transform.position;
    }

    protected override void Update()
    {
        base.Update();
        updateDistance();
    }

    void updateDistance()
    {
        float distance = calcDistance();
        // Updated every frame regardless of game state.
        SingletonMonoBehaviour<GUIManager>.Instance.GetPanel<GamePanel>().SetDistance(distance);
    }

    public float calcDistance()
    {
        // Only x counts: moving back behind the start gives a negative distance.
        return playerHead.transform.position.x - playerStartPos.x;
    }

    public Vector3 GetPlayerPos()
    {
        return playerHead.transform.position;
    }

    public Transform GetPlayerHeadTransform()
    {
        return playerHead;
    }

    public Transform GetPlayerHeadTopTransform()
    {
        return playerHeadTop;
    }

}
