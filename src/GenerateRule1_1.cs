/*
 * Spawns a stage's enemies wave by wave and advances the scene data's wave counter. After a
 * 3-second pause, each frame with no tagged enemy left places two new ones at random points of
 * randomly chosen areas, each with a spawn effect. The first wave uses enemy[0], the second any
 * list entry, later waves enemy[1].
 */
using UnityEngine;

public class GenerateRule1_1 : EnemyGenerate
{    
    System.Random random = new System.Random();
    /// <summary>
    /// Seconds of pause after the stage starts and after each wave change, since the timer is
    /// zeroed on advance.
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
                if (GameObject.FindGameObjectsWithTag("Enemy").Length <= 0)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // System.Random.Next excludes its upper bound, so any index from 0 to
                        // Count - 1 can come up.
                        EnemyArea specific_area = scenedata.area[random.Next(0, scenedata.area.Count)];
                        GameObject instance = Instantiate(scenedata.enemy[0]);
                        // Passing false keeps local values, so the position set next is relative
                        // to the enemy parent.
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        // The effect is parented to the new enemy so it appears at its position.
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
                        GameObject instance = Instantiate(scenedata.enemy[1]);
                        instance.transform.SetParent(scenedata.enemy_parent.transform, false);
                        instance.transform.localPosition = specific_area.RandomPos();
                        GameObject effect = Instantiate(generate_eff);
                        effect.transform.SetParent(instance.transform, false);
                    }
                }
            }

            // Advance only while a later wave exists; on the last wave the counters stay so the
            // win check can see the target met.
            if (scenedata.killed_enemy >= scenedata.wave_enemy[scenedata.wave] && scenedata.wave < scenedata.maxwave - 1)
            {
                scenedata.wave++;
                scenedata.killed_enemy = 0;
                timer = 0f;
            }
        }
    }
}
