using UnityEngine;

/// <summary>
/// A missile lobbed with one push along its up direction, after which it falls under gravity.
/// </summary>
public class Popper : Missile
{
    public void LaunchMissile(float power)
    {
        Rigidbody2D rigid = PrepareLaunch();
        rigid.AddRelativeForce(Vector3.up * power);
    }
}
