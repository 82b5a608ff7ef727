/*
 * Lowers a shader threshold on this bullet's material and dims a light, then sends the bullet
 * backward. At start it finds the mesh's lowest and highest vertex Y and passes them to the shader
 * as borders. Each physics step lowers the threshold from 1 toward 0 and fades a light found under
 * the parent. After the fade plus half a second, the bullet detaches and tweens linearly away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DissolveObject : Bullet
{
    private Light light;
    private Material mat;
    private float num = 1;
    private float time = 2f;
    protected override void Start()
    {
        base.Start();
        light = transform.parent.GetComponentInChildren<Light>();
        mat = GetComponent<Renderer>().material;
        float minY, maxY;
        CalculateMinMaxY(out minY, out maxY);
        mat.SetFloat("_MinBorderY", minY);
        mat.SetFloat("_MaxBorderY", maxY);
    }

    protected override void StartBullet()
    {
        speed = 5;
        damage = 20;
        fly_distance = 10;
        StartCoroutine(Circle());
    }

    private void FixedUpdate()
    {
        if(num > 0)
        {
            mat.SetFloat("_Threshold", num);
            // With a 0.02 s fixed step, num drops 0.01 per step and reaches 0 after 2 s.
            num -= Time.deltaTime / time;
        }

        if(light != null && light.intensity > 0)
        {
            light.intensity -= Time.deltaTime / 5f;
        }
    }

    IEnumerator Circle()
    {
        yield return new WaitForSeconds(time + 0.5f);

        // Computed before unparenting: a point 10 units behind the current position along the
        // parent's forward axis.
        var fly_position = transform.position - fly_distance * transform.parent.forward;
        gameObject.transform.SetParent(gameObject.transform.root);
        iTween.MoveTo(gameObject, iTween.Hash("position", fly_position, "speed", speed, "easetype", "linear"));
    }

    private void CalculateMinMaxY(out float minY, out float maxY)
    {
        Vector3[] vertices;
        if (GetComponent<MeshFilter>() != null)
        {
            vertices = GetComponent<MeshFilter>().mesh.vertices;
        }
        else
        {
            vertices = GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices;
        }
        // An empty vertex array throws here.
        minY = maxY = vertices[0].y;
        for (int i = 1; i < vertices.Length; ++i)
        {
            float y = vertices[i].y;
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }
        }
    }

}
