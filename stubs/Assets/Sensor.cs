// Stand-in for the phone's motion sensor asset: the linear acceleration it reads, set by play/ and
// the tests (shaking the phone).
using UnityEngine;

public static class Sensor
{
    public static Vector3 linearAcceleration;
}
