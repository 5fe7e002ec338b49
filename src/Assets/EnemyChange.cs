using UnityEngine;

public class EnemyChange : MonoBehaviour
{
    public GameObject[] Enemies;

    void Awake()
    {
        Instantiate(Enemies[UnityEngine.Random.Range(0, Enemies.Length)], transform.parent, false);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
