using UnityEngine;

/// <summary>
/// Spawns the rooms' penguins and the builders that open a new shop
/// </summary>
public class NPCLoader : MonoBehaviour
{
    private static NPCLoader instance;
    public static NPCLoader Instance { get { return instance; } }

    [SerializeField] private GameObject npcPrefab;
    [SerializeField] private GameObject builderPrefab;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // the id is the penguin's skin; a room that has no penguin for the id gives an empty one
    public NPC SpawnNPC(string id, Transform parent)
    {
        if (string.IsNullOrEmpty(id))
            return null;

        NPC npc = Instantiate(npcPrefab, parent).GetComponent<NPC>();
        npc.selectedSkin = id;
        return npc;
    }

    public void SpawnBuilder(BuilderType type, Transform parent, Room room)
    {
        BuilderNPC builder = Instantiate(builderPrefab, parent).GetComponent<BuilderNPC>();
        builder.room = room;
        builder.selectedSkin = type.ToString();
        builder.BuilderType = type;
    }
}
