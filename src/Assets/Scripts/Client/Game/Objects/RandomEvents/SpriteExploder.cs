/*
 * Spawns three to five fragment children on Awake, each with an outward velocity fanned across an
 * upward arc and a random sprite. It then destroys itself once all its children are gone or when
 * it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteExploder : MonoBehaviour 
{
    [SerializeField]
    private Sprite[] possibleSprites;

    [SerializeField]
    private GameObject fragmentPrefab;

    private int minFragments = 3;
    private int maxFragments = 5;

    private float minMagnitude = 500f;
    private float maxMagnitude = 1000f;

    private void Awake()
    {
        // Integer Random.Range excludes its upper bound, hence the +1.
        int fragCount = Random.Range(minFragments, maxFragments + 1);
        float t_Inverse = 1.0f / fragCount;

        for(int i = 0; i < fragCount; ++i)
        {
            float t = i * t_Inverse;
            Vector2 vel = ExplosionDirection(t);

            SpriteExploderFragment newFrag = Instantiate(fragmentPrefab, transform).GetComponent<SpriteExploderFragment>();
            newFrag.SetVelocity(vel * Random.Range(minMagnitude, maxMagnitude));
            newFrag.SetSprite(possibleSprites[Random.Range(0, possibleSprites.Length)]);
        }
    }

    private void Update()
    {
        if(transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }

    private Vector2 ExplosionDirection(float t)
    {
        // The direction's y rises and then falls with t: with 4 fragments, t = 0, 0.25, 0.5, 0.75
        // gives (-1,0), (-0.5,0.5), (0,1), (0.5,0.5).
        float t2 = t < 0.5f ? t * 2f : 1f - (t - 0.5f) * 2f;

        float xDir = Mathf.Lerp(-1f, 1f, t);
        float yDir = Mathf.Lerp(0, 1f, t2);

        return new Vector2(xDir, yDir);
    }

    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
