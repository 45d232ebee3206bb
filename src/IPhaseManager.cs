/// <summary>
/// A station of the kitchen (prep, cook, serve). GameManager moves the camera and the chef to it
/// and starts, stops, pauses and quiets it.
/// </summary>
public interface IPhaseManager
{
    float CameraX { get; }
    float ChefX { get; }

    void StartPhase();
    void StopPhase();
    void SetPause(bool _paused);
    void FadeEffectsVolume(float _volume);
}
