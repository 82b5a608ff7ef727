/*
 * Runs the same pause-then-spawn wave cycle as the other rules with this stage's numbers. In the
 * first two waves a pair spawns once at most one enemy remains, so up to three can be alive; the
 * last branch waits until none remain. Wave 0 uses enemy[0], wave 1 any entry, later waves
 * enemy[1].
 */
using UnityEngine;

public class GenerateRule1_2 : EnemyGenerate
{
    System.Random random = new System.Random();
    /// <summary>
    /// Pause in seconds before spawning starts and after each wave change.
    /// </summary>
    float readytime = 3.0f;

    protected override void Update()
    {
        if (timer < readytime)
        {
            timer += Time.deltaTime;
        }
        else
        {
            if (scenedata.wave == 0)
            {
                // Threshold of one: one survivor plus the new pair gives three enemies at once.
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        GameObject instance = Instantiate(scenedata.enemy[0]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }
            else if (scenedata.wave == 1)
            {
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        // Any prefab in the list can come up, since Next's upper bound is
                        // exclusive.
                        GameObject instance = Instantiate(scenedata.enemy[random.Next(0, scenedata.enemy.Count)]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }
            else
            {
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 0)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        // Waves past the second spawn only enemy[1], and only into an empty field.
                        GameObject instance = Instantiate(scenedata.enemy[1]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }

            // When the kill target is met and a later wave exists, the next wave begins, kills
            // restart at zero and the 3-second pause repeats.
            if (scenedata.killed_enemy >= scenedata.wave_enemy[scenedata.wave] && scenedata.wave < scenedata.maxwave - 1)
            {
                scenedata.wave++;
                scenedata.killed_enemy = 0;
                timer = 0f;
            }
        }
    }
}
