/*
 * Drives this stage's wave spawns with the shared pause-then-spawn cycle. Wave 0 spawns two of the
 * first two prefabs when at most one enemy remains, wave 1 two of enemy[2] only into an empty
 * field, and later waves three of any prefab when at most one remains, so up to four can be alive.
 */
using UnityEngine;

public class GenerateRule1_3 : EnemyGenerate
{
    System.Random random = new System.Random();
    /// <summary>
    /// Seconds waited at start and after each wave change before spawning resumes.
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
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        // Next(0, 2) yields 0 or 1, so only the first two prefabs appear in this
                        // wave.
                        GameObject instance = Instantiate(scenedata.enemy[random.Next(0, 2)]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }
            else if (scenedata.wave == 1)
            {
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 0)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        // Uses a fixed third entry, so the enemy list needs at least three
                        // prefabs.
                        GameObject instance = Instantiate(scenedata.enemy[2]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }
            else
            {
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 1)
                {
                    // Three per batch here: one survivor plus three new gives four.
                    for (int i = 0; i < 3; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        GameObject instance = Instantiate(scenedata.enemy[random.Next(0, scenedata.enemy.Count)]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }
            // The wave advances only when the kill target is met and it is not the last index; the
            // kill count and timer reset with it.
            if (scenedata.killed_enemy >= scenedata.wave_enemy[scenedata.wave] && scenedata.wave < scenedata.maxwave - 1)
            {
                scenedata.wave++;
                scenedata.killed_enemy = 0;
                timer = 0f;
            }
        }
    }
}
