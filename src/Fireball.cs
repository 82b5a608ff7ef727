/// <summary>
/// The wizard's fireball, a Bullet.
/// </summary>
public class Fireball : Bullet
{
}
