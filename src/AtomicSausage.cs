using UnityEngine;

/// <summary>
/// The atomic bomb: its impact marks the level as atomic, so every enemy left explodes at the end
/// of the run, and fades the camera's colour to grey.
/// </summary>
public class AtomicSausage : SausageBase
{
    public override void OnImpact()
    {
        // The first impact only; CameraController.AtomicEffect keeps fading once started.
        if (!_impact)
        {
            GameLogic.GetInstance().IsAtomic = true;
            GameLogic.GetInstance().GetCameraController().AtomicEffect();
        }

        base.OnImpact();
    }
}
