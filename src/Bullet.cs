using UnityEngine;

/// <summary>
/// An enemy's shot: at Start it leaves its parent and flies from where it was made toward the
/// player, at most fly_distance, and hurts the player on touch.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 2f;
    public float damage = 10f;
    public float fly_distance = 5f;

    protected Enemy enemy;
    protected Vector3 direction;
    private float flown;
    private bool if_fly;

    public void EnemyFrom(Enemy enemy)
    {
        this.enemy = enemy;
    }

    protected virtual void Start()
    {
        StartBullet();
    }

    protected virtual void StartBullet()
    {
        transform.SetParent(null);
        direction = Vector3.Normalize(GameObject.FindWithTag("Player").transform.position - transform.position);
        transform.LookAt(transform.position + direction);
        if_fly = true;
    }

    protected virtual void Update()
    {
        if (!if_fly)
            return;

        transform.position += direction * speed * Time.deltaTime;
        flown += speed * Time.deltaTime;
        if (flown >= fly_distance)
            Destroy(gameObject);
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            other.gameObject.GetComponent<Player>().Hit(damage);
            Destroy(gameObject);
        }
    }
}
