/*
 * Makes an object pulse by moving its scale back and forth between its starting scale and ToScale,
 * taking TimeOut seconds each way, from a random starting phase.
 */
using UnityEngine;

public class CharacterBreathing : MonoBehaviour
{
    private bool isRebirth;
    private float nowTime;

    [SerializeField]
    private Vector3 ToScale = Vector3.one;
    [SerializeField]
    private float TimeOut = 1f;

    private Vector3 defaultScale;
    private Vector3 updateScale;
    // Use this for initialization
    void Start()
    {
        defaultScale = transform.localScale;
        updateScale = ToScale - defaultScale;
        nowTime = UnityEngine.Random.Range(0f, TimeOut);
        SetScale();
    }

    // Update is called once per frame
    void Update()
    {
        // nowTime ping-pongs between 0 and TimeOut, and isRebirth means it is heading back toward
        // the starting scale. The clamp runs after SetScale, so one frame can overshoot slightly.
        nowTime += isRebirth ? -Time.deltaTime : Time.deltaTime;
        SetScale();

        if (nowTime < 0f)
        {
            nowTime = 0f;
            isRebirth = false;
        }
        if (nowTime > TimeOut)
        {
            nowTime = TimeOut;
            isRebirth = true;
        }
    }

    private void SetScale()
    {
        // With TimeOut 1 and nowTime 0.25, the scale sits a quarter of the way from defaultScale
        // to ToScale.
        var rate = nowTime / TimeOut;
        transform.localScale = defaultScale + (updateScale * rate);
    }
}
