/*
 * Spawns this stage's enemies over four distinct wave branches using the shared pause-then-spawn
 * cycle, then advances the wave on the scene data. Waves 0 to 2 refill when at most one enemy
 * remains; the last branch refills at two or fewer. Some branches draw from the whole prefab list
 * and others skip its first entry.
 */
using UnityEngine;

public class GenerateRule1_4 : EnemyGenerate
{
    System.Random random = new System.Random();
    /// <summary>
    /// Pause in seconds before each wave's spawning begins; the timer is zeroed when a wave
    /// advances.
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
                        // Draws any index from 0 to Count - 1, since the upper bound is exclusive.
                        GameObject instance = Instantiate(scenedata.enemy[random.Next(0, scenedata.enemy.Count)]);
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
                        // Starting at 1 leaves out enemy[0], so this draw needs at least two
                        // prefabs in the list.
                        GameObject instance = Instantiate(scenedata.enemy[random.Next(1, scenedata.enemy.Count)]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }
            else if (scenedata.wave == 2)
            {
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 1)
                {
                    // Three spawn per batch in this wave: one survivor plus three gives four
                    // alive.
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
            else
            {
                // Any wave from index 3 on refills at two or fewer, so up to four enemies can be
                // alive after a pair spawns.
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 2)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        // Like wave 1, these waves skip the first prefab.
                        GameObject instance = Instantiate(scenedata.enemy[random.Next(1, scenedata.enemy.Count)]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }

            // The current wave's kill target must be met and a later wave must exist; on advance
            // the kill count and timer reset, restarting the pause.
            if (scenedata.killed_enemy >= scenedata.wave_enemy[scenedata.wave] && scenedata.wave < scenedata.maxwave - 1)
            {
                scenedata.wave++;
                scenedata.killed_enemy = 0;
                timer = 0f;
            }
        }
    }
}
