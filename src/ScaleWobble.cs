using UnityEngine;

public class ScaleWobble : MonoBehaviour
{
    float amount;//The height of the bounce
    float speed;//The speed of the bounce
    float stretch;//How much the bounce will stretch the object
    float decay;//How quick the bounce will diminish

    float startTime;

    /// <summary>
    /// Scale oscillates around 1 by amount. The divisor 1/(t*decay) makes the swing above amount
    /// until t*decay reaches 1; with decay 2 it is 10 times amount at t = 0.05.
    /// </summary>
    private void Update()
    {
        float elapsedT = Time.time - startTime;

        float decayFactor = 1;
        // Before Play, startTime is 0, so elapsed time is counted from scene start.
        if (elapsedT != 0 && decay != 0) decayFactor = 1 / (elapsedT * decay);

        float scaleX = Mathf.Sin(elapsedT * speed) * decayFactor * amount + 1;
        // Y is offset by stretch cycles of 2π before multiplying by speed.
        float scaleY = Mathf.Sin((elapsedT + Mathf.PI * 2 * stretch) * speed) * decayFactor * amount + 1;

        transform.localScale = new Vector3(scaleX, scaleY, transform.localScale.z);
    }

    //The bounce initializer, allows us to set how higher, how stretched and how fast the object will bounce.
    public ScaleWobble Init(float _amount, float _speed, float _stretch, float _decay)
    {
        amount = _amount;
        speed = _speed;
        stretch = _stretch;
        decay = _decay;

        return this;
    }

    public void Play()
    {
        startTime = Time.time;
    }
}
